/*
 * Serializable order totals with subtotal, tax, delivery fee, total, discounts and optional reward
 * and gift values.
 */
using System;
using System.Runtime.Serialization;

using Simplicity;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class Totals
    {
        [DataMember]
        public decimal SubTotal { get; set; } = decimal.Zero;

        [DataMember]
        public decimal TotalTax { get; set; } = decimal.Zero;

        [DataMember]
        public decimal DeliveryFee { get; set; }

        [IgnoreDataMember]
        public string DeliveryFeeItemId { get; set; }

        /// <summary>
        /// Not serialized, like DeliveryFeeItemId, so only DeliveryFee reaches serialized output.
        /// </summary>
        [IgnoreDataMember]
        public decimal? DeliveryFeeExclusive { get; set; }

        [DataMember]
        public decimal Total { get; set; } = decimal.Zero;

        /// <summary>
        /// Created up front so both discount amounts start at zero when built through a
        /// constructor.
        /// </summary>
        [DataMember]
        public TotalsDiscounts Discounts { get; set; } = new TotalsDiscounts();

        /// <summary>
        /// Nullable so an absent reward or gift value is distinct from zero.
        /// </summary>
        [DataMember]
        public decimal? RewardValue { get; set; }

        [DataMember]
        public decimal? GiftValue { get; set; }
    }

    [Serializable]
    [DataContract]
    public class TotalsDiscounts
    {
        [DataMember]
        public decimal PromotionDiscount { get; set; } = decimal.Zero;

        [DataMember]
        public decimal VoucherDiscount { get; set; } = decimal.Zero;
    }
}
