/*
 * Extends the generic order with timing, customer, fulfilment, delivery and voucher data for a
 * request. The delivery fee fields are ignored by data-contract serialization, so they exist only
 * in memory, while the rest are data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// The item type must be an OrderItem whose combo items are of that same type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OrderRequest<TOrderItem, TOrderOption> : Order<TOrderItem, TOrderOption> where TOrderItem : OrderItem<TOrderOption, TOrderItem> where TOrderOption : OrderOption
    {
        /// <summary>
        /// Nullable times let a request omit a pickup or ready time.
        /// </summary>
        [DataMember]
        public DateTime? PickupTime { get; set; }

        [DataMember]
        public DateTime? ExpectedReadyTime { get; set; }

        [DataMember]
        public EstimatedTime EstimatedDeliveryTime { get; set; }

        [DataMember]
        public CustomerDetails Customer { get; set; }

        [DataMember]
        public OrderFulfilmentMethod FulfilmentMethod { get; set; }

        [DataMember]
        public List<string> Vouchers { get; set; }

        [DataMember]
        public string OrderNote { get; set; }

        [DataMember]
        public OrderDeliveryMethod DeliveryMethod { get; set; }

        [DataMember]
        public string DeliveryStatus { get; set; }

        [DataMember]
        public string DeliveryTrackingUrl { get; set; }

        /// <summary>
        /// Nullable, so no fee is distinct from a zero fee.
        /// </summary>
        [IgnoreDataMember]
        public decimal? DeliveryFee { get; set; }
        [IgnoreDataMember]
        public string DeliveryFeeItemId { get; set; }
        [IgnoreDataMember]
        public string DeliveryFeeBuildId { get; set; }
        [IgnoreDataMember]
        public string DeliveryQuoteId { get; set; }
        [IgnoreDataMember]
        public string DeliveryProvider { get; set; }

        [DataMember]
        public NutritionInfo TotalNutrition { get; set; } = new NutritionInfo();
    }
}
