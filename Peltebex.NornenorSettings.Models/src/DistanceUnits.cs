/*
 * Distance units, read and written by name through StringEnumConverter, e.g. "Miles".
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DistanceUnits
    {
        Kilometers = 0,
        Miles = 1
    }
}
