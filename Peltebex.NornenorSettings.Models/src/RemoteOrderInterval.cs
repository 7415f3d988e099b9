/*
 * Schedule interval units read by name; singular aliases share the plural values, so "Hour" and
 * "Hours" both read as 1.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum RemoteOrderInterval
    {
        Minutes = 0,
        Hours = 1,
        Days = 2,
        // Other spellings the app reads these under.
        Minute = Minutes,
        Hour = Hours,
        Day = Days
    }
}
