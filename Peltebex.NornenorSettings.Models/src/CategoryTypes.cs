/*
 * Lists the category names that CategorySettings.CategoryType accepts from settings JSON. Unlike
 * the alias members in EnergyUnits or TileTypes, each spelling here has its own numeric value.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Unknown names map to Unknown (0) through the safe converter.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<CategoryTypes>))]
    public enum CategoryTypes
    {
        /// <summary>
        /// Must stay 0, because the safe converter returns default(T) for unrecognized names.
        /// </summary>
        Unknown = 0,
        Subs = 1,
        Salads = 2,
        Wraps = 3,
        Breakfast = 4,
        Sides = 5,
        Drinks = 6,
        Catering = 7,
        Kids = 8,
        Paninis = 9,
        Chips = 10,
        Cookies = 11,
        Snacks = 12,
        Toasties = 13,
        /// <summary>
        /// None, NONE and none are three distinct values, so a check against None does not match
        /// the other two.
        /// </summary>
        None = 14,
        NONE = 15,
        none = 16,
        Sandwiches = 17,
        SANDWICH = 18,
        /// <summary>
        /// Wrap and WRAP are likewise separate from each other and from Wraps, as SALAD is from
        /// Salads.
        /// </summary>
        Wrap = 19,
        WRAP = 20,
        SALAD = 21,
        SIDE = 22,
        DRINK = 23,
        BREAKFAST = 24,
        HOT_FOOD = 25,
        MEAT_TREAT = 26,
        DESERT = 27,
        Combos = 28,
        Build = 29,
        CareCategoryId = 30,
        CateringAddons = 31,
        Favourites = 32,
        FootlongBreakfast = 33,
        Footlongs = 34,
        KidsPaks = 35,
        Normal = 36,
        Recent = 37,
        SaltySnacks = 38,
        Standard = 39
    }
}
