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
        Toasties = 13
    }
}
