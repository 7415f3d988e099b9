/*
 * Banner target kinds, serialized by name; a newly constructed banner has None.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PromotionTargetTypes
    {
        None = 0,
        WebPage = 1,
        Advertisement = 2
    }
}
