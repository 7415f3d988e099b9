using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// How one payment of an order was made.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<ConfirmOrderPaymentType>))]
    public enum ConfirmOrderPaymentType
    {
        Unknown = 0,
        CreditCard = 1,
        Giftcard = 2,
        NornenorCredits = 3,
        NornenorGift = 4,
        ApiCreditCard = 5,
        ApiGiftCard = 6,
        ApiReward = 7,
        Stamp = 8
    }
}
