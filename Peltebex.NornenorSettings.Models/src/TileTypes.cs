/*
 * Tile kinds read by name; "Favourites" and "Recents" share values with Favorites and
 * RecentOrders.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TileTypes
    {
        Category = 0,
        Favorites = 1,
        Offers = 2,
        RecentOrders = 3,
        // Other spellings the app reads these under.
        Favourites = Favorites,
        Recents = RecentOrders
    }
}
