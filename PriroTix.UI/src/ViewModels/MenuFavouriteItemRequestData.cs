/*
 * Request payload naming a favourite item and its option tree.
 */
namespace PriroTix.UI.ViewModels
{
    public class MenuFavouriteItemRequestData
    {
        public string Name { get; set; }
        public System.Collections.Generic.List<FavoriteOptionItem> Options { get; set; }
    }
}
