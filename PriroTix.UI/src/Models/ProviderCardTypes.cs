using System.Runtime.Serialization;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Provider card types
    /// </summary>
    public enum ProviderCardTypes
    {
        /// <summary>
        /// American Express
        /// </summary>
        [EnumMember(Value = "AMEX")]
        AMEX,

        /// <summary>
        /// Serialized as MC, not the member name.
        /// </summary>
        [EnumMember(Value = "MC")]
        MASTERCARD,

        [EnumMember(Value = "VISA")]
        VISA,
    }
}
