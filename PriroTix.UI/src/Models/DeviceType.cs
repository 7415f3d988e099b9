using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Device type
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceType
    {
        /// <summary>
        /// A device that has operating system IOS
        /// </summary>
        [EnumMember(Value = "iOS")]
        iOS,

        /// <summary>
        /// A device that has Android operating system
        /// </summary>
        [EnumMember(Value = "android")]
        Android
    }
}
