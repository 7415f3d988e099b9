namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Serialized by name; an unlisted meal time throws during deserialization.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MealTimes
    {
        Breakfast = 0,
        Lunch = 1,
        Dinner = 2,
        /// <summary>
        /// No meal time applies now; set by the app, never sent by the server.
        /// </summary>
        None = 3
    }
}
