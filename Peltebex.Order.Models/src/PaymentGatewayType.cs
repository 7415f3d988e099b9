using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Payment provider a location or payment log names.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<PaymentGatewayType>))]
    public enum PaymentGatewayType
    {
        Unknown = 0
    }
}
