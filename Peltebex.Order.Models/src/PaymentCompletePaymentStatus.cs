using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Payment outcome reported when a payment completes.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<PaymentCompletePaymentStatus>))]
    public enum PaymentCompletePaymentStatus
    {
        Unknown = 0
    }
}
