/*
 * Balance of one card in a given currency, with an optional available amount and a delta that
 * splits the change into bonus and standard parts.
 */
using System;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class CardBalance
    {
        [System.Runtime.Serialization.DataMember]
        public Decimal Balance { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Decimal? BalanceAvailable { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Currency { get; set; }

        [System.Runtime.Serialization.DataMember]
        public CardBalanceDelta Delta { get; set; }
    }
}
