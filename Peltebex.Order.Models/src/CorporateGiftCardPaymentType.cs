using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// How a corporate gift card order is paid.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<CorporateGiftCardPaymentType>))]
    public enum CorporateGiftCardPaymentType
    {
        Unknown = 0
    }
}
