/*
 * Result of validating an order: ids, ready time, delivery window, category, per-voucher applied
 * flags and totals. OrderValidateV2Response extends it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderValidateResponse
    {
        [DataMember]
        public string OrderId { get; set; }

        [DataMember]
        public string OrderRSN { get; set; }

        [DataMember]
        public DateTime ExpectedReadyTime { get; set; }

        [DataMember]
        public EstimatedTime EstimatedDeliveryTime { get; set; }

        [DataMember]
        public OrderCategory OrderType { get; set; }

        [DataMember]
        public List<OrderVoucherApplied> Vouchers { get; set; }

        /// <summary>
        /// Pre-created so callers can fill totals without a null check.
        /// </summary>
        [DataMember]
        public Totals Totals { get; set; } = new Totals();
    }
}
