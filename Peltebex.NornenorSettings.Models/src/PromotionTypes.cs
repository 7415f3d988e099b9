/*
 * Promotion kinds read through SafeStringEnumConverter, so an unrecognised name becomes
 * Advertisement, the zero value, instead of an error.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(SafeStringEnumConverter<PromotionTypes>))]
    public enum PromotionTypes
    {
        Advertisement = 0,
        Category = 1,
        Product = 2,
        Merchandise = 3,
        Game = 4,
        Generic = 5,
        External = 6
    }
}
