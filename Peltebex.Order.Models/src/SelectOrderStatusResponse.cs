/*
 * Lightweight lookup result pairing an order's RSN with its public VirtualOrderStatus, without the
 * rest of the order.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SelectOrderStatusResponse
    {
        [System.Runtime.Serialization.DataMember]
        public Guid OrderRSN { get; set; }

        [System.Runtime.Serialization.DataMember]
        public VirtualOrderStatus OrderStatus { get; set; }
    }
}
