/*
 * Record of a payment attempt with a provider: merchant reference and authorization code, amount
 * and currency, success flag, transaction and payment dates, response text, card details and ids.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class PaymentLog
    {
        [DataMember]
        public PaymentGatewayType PaymentProvider { get; set; }

        [DataMember]
        public string MerchantReference { get; set; }

        [DataMember]
        public string AuthorizationCode { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public string Currency { get; set; }

        [DataMember]
        public bool PaymentSuccess { get; set; }

        [DataMember]
        public DateTime TransactionDate { get; set; }

        [DataMember]
        public DateTimeOffset? PaymentDate { get; set; }

        [DataMember]
        public string ResponseText { get; set; }

        [DataMember]
        public string CardName { get; set; }

        [DataMember]
        public string CardType { get; set; }

        /// <summary>
        /// Not a data member; joins month then year with no separator, e.g. "07" and "26" give
        /// "0726", and a null part formats as empty.
        /// </summary>
        public string CardExpiry
        {
            get
            {
                return string.Format("{0}{1}", CardExpiryMonth, CardExpiryYear);
            }
        }

        [DataMember]
        public string CardExpiryMonth { get; set; }

        [DataMember]
        public string CardExpiryYear { get; set; }

        [DataMember]
        public string CardNumber { get; set; }

        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public string PaymentId { get; set; }

        /// <summary>
        /// Reversed and TransactionType have no DataMember, so under the DataContract they are left
        /// out of serialized output and live only on the object.
        /// </summary>
        public bool Reversed { get; set; }

        public PaymentLogTransactionType TransactionType { get; set; }

    }
}
