/*
 * Outcome of completing a payment: order type, amended confirmation code, card and order details,
 * and separate order, loyalty and payment statuses. Four PaymentCompleteError members report
 * failures of the order, loyalty, payment reversal and loyalty reversal steps separately.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PaymentCompleteResponse
    {
        [System.Runtime.Serialization.DataMember]
        public OrderType OrderType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string AmendedConfirmationCode { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PaymentCardResponse Card { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PaymentOrderResponse Order { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PaymentCompleteOrderStatus OrderStatus { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PaymentCompleteLoyaltyStatus LoyaltyStatus { get; set; }

        [System.Runtime.Serialization.DataMember]
        public PaymentCompletePaymentStatus PaymentStatus { get; set; }

        /// <summary>
        /// Each error object starts non-null with ErrorCode 0 and a null description, so callers
        /// can set its fields directly and readers need no null check unless it is replaced.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public PaymentCompleteError OrderError { get; set; } = new PaymentCompleteError();

        [System.Runtime.Serialization.DataMember]
        public PaymentCompleteError LoyaltyError { get; set; } = new PaymentCompleteError();

        [System.Runtime.Serialization.DataMember]
        public PaymentCompleteError PaymentReversalError { get; set; } = new PaymentCompleteError();

        [System.Runtime.Serialization.DataMember]
        public PaymentCompleteError LoyaltyReversalError { get; set; } = new PaymentCompleteError();
    }
}
