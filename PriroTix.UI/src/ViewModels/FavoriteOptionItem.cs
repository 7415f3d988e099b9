/*
 * An option id with nested child options, forming a tree.
 */
using System.Collections.Generic;

namespace PriroTix.UI.ViewModels
{
    public class FavoriteOptionItem
    {
        public string OptionId { get; set; }
        public List<FavoriteOptionItem> Options { get; set; }
    }
}
