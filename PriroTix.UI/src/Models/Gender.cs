using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Customer gender
    /// </summary>
    [JsonConverter(typeof(GenderEnumConverter))]
    public enum Gender
    {
        /// <summary>
        /// Unknown gender
        /// </summary>
        Unknown,

        /// <summary>
        /// Male gender
        /// </summary>
        Male,

        /// <summary>
        /// Female gender
        /// </summary>
        Female,

        /// <summary>
        /// Non-binary gender
        /// </summary>
        NonBinary = 3,
    }
}
