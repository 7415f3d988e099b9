/*
 * Data-contract payload for confirming an order, carrying a list of payments, each with an
 * optional amount, a type, a save flag and an id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class ConfirmOrderRequestData
    {
        [DataMember]
        public List<ConfirmOrderPayment> Payments { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ConfirmOrderPayment
    {
        /// <summary>
        /// Nullable, so a payment can be sent without an amount.
        /// </summary>
        [DataMember]
        public decimal? Value { get; set; }

        [DataMember]
        public ConfirmOrderPaymentType Type { get; set; }

        [DataMember]
        public bool SavePaymentMethod { get; set; }

        [DataMember]
        public string PaymentId { get; set; }
    }
}
