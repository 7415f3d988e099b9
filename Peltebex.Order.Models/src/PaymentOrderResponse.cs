/*
 * Order details returned inside PaymentCompleteResponse: ids and number, expected ready time,
 * delivery window, category, voucher outcomes and totals. Its members match OrderCreateResponse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PaymentOrderResponse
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
        /// OrderCategory here, unlike the OrderType enum on PaymentCompleteResponse itself.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public OrderCategory OrderType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<OrderVoucherApplied> Vouchers { get; set; }

        /// <summary>
        /// Initialised to a new Totals, so it is non-null unless replaced.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Totals Totals { get; set; } = new Totals();
    }
}
