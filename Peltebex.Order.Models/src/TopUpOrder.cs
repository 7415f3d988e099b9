/*
 * Top-up request body: the card number to top up and the decimal amount.
 */
using System;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class TopUpOrder
    {
        [System.Runtime.Serialization.DataMember]
        public string CardNumber { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Decimal Amount { get; set; }
    }
}
