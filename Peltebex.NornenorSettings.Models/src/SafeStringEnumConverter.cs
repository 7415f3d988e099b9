/*
 * Wraps StringEnumConverter so that a value the base cannot read, such as an unknown name, yields
 * default(T) instead of a JsonSerializationException.
 */
using Newtonsoft.Json;
namespace Peltebex.NornenorSettings.Models
{
    public class SafeStringEnumConverter<T> : Newtonsoft.Json.Converters.StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return (T)base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                // For PromotionTypes this is Advertisement.
                return default(T);
            }
        }
    }
}
