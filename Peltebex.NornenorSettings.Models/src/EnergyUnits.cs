/*
 * Energy units read by name; the alias members share values, so "KJ" and "Kilojoules" both give 0.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum EnergyUnits
    {
        Kilojoules = 0,
        Calories = 1,
        // Other spellings the app reads these under.
        KJ = Kilojoules,
        Kilojules = Kilojoules,
        KCal = Calories,
        Kal = Calories
    }
}
