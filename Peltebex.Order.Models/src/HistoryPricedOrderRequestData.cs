/*
 * Extends the history order request with priced totals and the payment details used to confirm it,
 * both serialized as data members.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class HistoryPricedOrderRequestData : HistoryOrderRequestData
    {
        [DataMember]
        public Totals Totals { get; set; }

        [DataMember]
        public ConfirmOrderRequestData PaymentDetails { get; set; }

        public HistoryPricedOrderRequestData()
        {
        }
    }
}
