using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Channel an order is placed through.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<OrderSource>))]
    public enum OrderSource
    {
        Unknown = 0,
        Mobile = 1,
        MobileApp = 2,
        web = 3
    }
}
