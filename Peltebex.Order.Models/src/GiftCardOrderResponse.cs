/*
 * Result of a placed gift card order: its order number, confirmation code and RSN, plus the order
 * Totals.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class GiftCardOrderResponse
    {
        [DataMember]
        public string OrderNumber { get; set; }

        [DataMember]
        public string ConfirmationCode { get; set; }

        [DataMember]
        public string OrderRSN { get; set; }

        /// <summary>
        /// An instance built with new starts with an empty Totals rather than null.
        /// </summary>
        [DataMember]
        public Totals Totals { get; set; } = new Totals();
    }
}
