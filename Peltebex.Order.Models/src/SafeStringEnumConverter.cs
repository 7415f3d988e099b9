/*
 * Reads JSON enums like StringEnumConverter but yields default(T) when reading fails.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Peltebex.Order.Models
{
    public class SafeStringEnumConverter<T> : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)

        {
            T value;
            try
            {
                value = (T)base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                // Only JsonSerializationException is absorbed; an unmatched value gives
                // default(T), the zero member for an enum or null for a nullable one.
                value = default(T);
            }
            return value;
        }
    }
}
