using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// What an order buys.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderType>))]
    public enum OrderType
    {
        Unknown = 0,
        ProductOrder = 1,
        MerchandiseOrder = 2,
        TopUpOrder = 3
    }
}
