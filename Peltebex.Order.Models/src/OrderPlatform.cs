using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Device platform an order is placed from.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderPlatform>))]
    public enum OrderPlatform
    {
        Unknown = 0,
        All = 1,
        Android = 2,
        iOS = 3
    }
}
