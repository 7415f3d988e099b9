/*
 * Result of a top-up: order number, confirmation code, RSN as a string, and totals that start as a
 * new Totals instance.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class TopUpOrderResponse
    {
        [DataMember]
        public string OrderNumber { get; set; }

        [DataMember]
        public string ConfirmationCode { get; set; }

        [DataMember]
        public string OrderRSN { get; set; }

        [DataMember]
        public Totals Totals { get; set; } = new Totals();
    }
}
