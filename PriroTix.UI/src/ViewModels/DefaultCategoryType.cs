/*
 * Names three built-in categories: favourites, offers and recent.
 */
namespace PriroTix.UI.ViewModels
{
    public enum DefaultCategoryType
    {
        Favourites,
        Offers,
        Recent
    }
}
