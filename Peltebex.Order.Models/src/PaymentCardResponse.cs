/*
 * Card state returned after payment: number, status text, and separate gift and reward balances,
 * each a CardBalance with its own currency and delta.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PaymentCardResponse
    {
        [System.Runtime.Serialization.DataMember]
        public string CardNumber { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string CardStatus { get; set; }

        [System.Runtime.Serialization.DataMember]
        public CardBalance GiftBalance { get; set; }

        [System.Runtime.Serialization.DataMember]
        public CardBalance RewardBalance { get; set; }
    }
}
