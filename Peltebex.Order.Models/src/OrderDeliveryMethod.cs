using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// How a delivered order reaches the customer.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderDeliveryMethod>))]
    public enum OrderDeliveryMethod
    {
        Unknown = 0,
        Delivery = 1
    }
}
