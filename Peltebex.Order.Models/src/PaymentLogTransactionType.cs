using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Kind of transaction a PaymentLog records.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<PaymentLogTransactionType>))]
    public enum PaymentLogTransactionType
    {
        Unknown = 0
    }
}
