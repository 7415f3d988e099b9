using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Order outcome reported when a payment completes.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<PaymentCompleteOrderStatus>))]
    public enum PaymentCompleteOrderStatus
    {
        Unknown = 0
    }
}
