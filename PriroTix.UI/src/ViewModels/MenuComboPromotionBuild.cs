/*
 * Extends a MenuComboPromotion with a build ID held as a string.
 */
using Peltebex.Order.Models;

namespace PriroTix.UI.ViewModels
{
    public class MenuComboPromotionBuild : MenuComboPromotion
    {
        public string BuildId { get; set; }
    }
}
