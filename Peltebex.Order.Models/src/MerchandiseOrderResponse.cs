/*
 * Result of a placed merchandise order: its number and RSN, plus Totals, which starts empty rather
 * than null when the response is built with new.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MerchandiseOrderResponse
    {
        [DataMember]
        public string OrderNumber { get; set; }

        [DataMember]
        public string OrderRSN { get; set; }

        [DataMember]
        public Totals Totals { get; set; } = new Totals();
    }
}
