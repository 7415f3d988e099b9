using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Peltebex.Order.Models.Utilities
{
    /// <summary>
    /// Unit of a distance or range. Same names and values as the settings' DistanceUnits, so a
    /// value converts between them by cast. KM is another name for Kilometers.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DistanceUnits
    {
        Kilometers = 0,
        Miles = 1,
        KM = Kilometers
    }
}
