using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Status of an order as the customer sees it.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<VirtualOrderStatus>))]
    public enum VirtualOrderStatus
    {
        Unknown = 0,
        Cancelled = 1,
        Delivered = 2
    }
}
