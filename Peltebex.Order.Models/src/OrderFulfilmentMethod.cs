using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// How an order is handed over. PickUp is another spelling of Pickup.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderFulfilmentMethod>))]
    public enum OrderFulfilmentMethod
    {
        Unknown = 0,
        Pickup = 1,
        Delivery = 2,
        NotSpecified = 3,
        Standard = 4,
        PickUp = Pickup
    }
}
