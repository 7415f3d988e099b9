using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Kind of order a location takes or an order is.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderCategory>))]
    public enum OrderCategory
    {
        Unknown = 0,
        Order = 1,
        Catering = 2,
        cateringbuffet = 3
    }
}
