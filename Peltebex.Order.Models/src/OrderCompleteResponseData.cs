/*
 * Extends the order response with the time the order is expected to be ready and its status.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderCompleteResponseData : OrderResponseData
    {
        [DataMember]
        public DateTime ExpectedReadyTime { get; set; }

        [DataMember]
        public OrderStatus OrderStatus { get; set; }
    }
}
