using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Loyalty outcome reported when a payment completes.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<PaymentCompleteLoyaltyStatus>))]
    public enum PaymentCompleteLoyaltyStatus
    {
        Unknown = 0
    }
}
