/*
 * Pairs a voucher code with whether it was applied to the order.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderVoucherApplied
    {
        [DataMember]
        public string VoucherCode { get; set; }

        [DataMember]
        public bool IsApplied { get; set; }
    }
}
