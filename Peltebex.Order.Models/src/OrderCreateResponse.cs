/*
 * Result of creating an order: identifiers, ready time, delivery window, category, voucher
 * outcomes and totals. The same members appear on OrderValidateResponse and PaymentOrderResponse.
 */
using System;
using System.Collections.Generic;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class OrderCreateResponse
    {
        [System.Runtime.Serialization.DataMember]
        public string OrderId { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string OrderRSN { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string OrderNumber { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DateTime ExpectedReadyTime { get; set; }

        [System.Runtime.Serialization.DataMember]
        public EstimatedTime EstimatedDeliveryTime { get; set; }

        /// <summary>
        /// Typed as OrderCategory despite the name; other responses use the OrderType enum under
        /// this name.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public OrderCategory OrderType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<OrderVoucherApplied> Vouchers { get; set; }

        /// <summary>
        /// Starts as a new Totals, so a fresh instance has non-null totals until replaced.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Totals Totals { get; set; } = new Totals();
    }
}
