/*
 * Converts ApplicationVersion to and from a JSON string through ApplicationVersion.TryParse and
 * ToString.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using System;

    public class ApplicationVersionConverter : JsonConverter<ApplicationVersion>
    {
        public override ApplicationVersion ReadJson(JsonReader reader, Type objectType, ApplicationVersion existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only a non-empty string that TryParse accepts yields a version; numbers, nulls,
            // empty strings and unparsable text all read as null instead of throwing.
            return reader.Value is string stringValue 
                ? string.IsNullOrEmpty(stringValue) ? null : ApplicationVersion.TryParse(stringValue, out var appVersion) ? appVersion : null 
                : null;
        }

        public override void WriteJson(JsonWriter writer, ApplicationVersion value, JsonSerializer serializer)
        {
            var stringValue = value.ToString();
            // An empty ToString result is written as JSON null, matching how ReadJson treats an
            // empty string.
            if (string.IsNullOrEmpty(stringValue))
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(stringValue);
        }
    }
}
