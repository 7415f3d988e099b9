/*
 * Splits a card balance change into a bonus value and a standard value, both decimal.
 */
using System;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class CardBalanceDelta
    {
        [System.Runtime.Serialization.DataMember]
        public Decimal BonusValue { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Decimal StandardValue { get; set; }
    }
}
