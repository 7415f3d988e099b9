using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Status of an order in the ordering system.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderStatus>))]
    public enum OrderStatus
    {
        Unknown = 0
    }
}
