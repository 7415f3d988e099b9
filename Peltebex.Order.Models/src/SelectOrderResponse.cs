/*
 * Full order record as selected for a caller: type, RSN, number and reference, one slot for each
 * kind of order, payment details, totals and public status. ProductOrder uses the generic
 * OrderRequestData with OrderItem and OrderOption. IgnoreDataMember members keep internal data out
 * of the serialized form, including store and location ids, the PaymentLog and transaction id,
 * balances and creation time.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SelectOrderResponse
    {
        [System.Runtime.Serialization.DataMember]
        public OrderType OrderType { get; set; }

        /// <summary>
        /// A Guid here, whereas the order create and validate responses carry OrderRSN as a string.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid OrderRSN { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string OrderNumber { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string OrderReference { get; set; }

        [System.Runtime.Serialization.DataMember]
        public OrderRequestData<OrderItem, OrderOption> ProductOrder { get; set; }

        [System.Runtime.Serialization.DataMember]
        public TopUpOrderRequestData TopupOrder { get; set; }

        [System.Runtime.Serialization.DataMember]
        public GiftCardOrderRequestData IndividualEGiftOrder { get; set; }

        [System.Runtime.Serialization.DataMember]
        public CorporateGiftCardOrderRequestData CorporateEGiftOrder { get; set; }

        [System.Runtime.Serialization.DataMember]
        public MerchandiseOrderRequestData MerchandiseOrder { get; set; }

        [System.Runtime.Serialization.DataMember]
        public ConfirmOrderRequestData PaymentDetails { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Totals Totals { get; set; }

        /// <summary>
        /// Status exposed to callers; InternalOrderStatus holds the internal one and is never
        /// serialized.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public VirtualOrderStatus OrderStatus { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public OrderStatus InternalOrderStatus { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string LabelCode { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string CardNumber { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string StoreID { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string LocationID { get; set; }

        /// <summary>
        /// The payment log for this order, kept on the object but excluded from the contract.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public PaymentLog PaymentLog { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public string TransactionID { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public Decimal RewardBalance { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public Decimal GiftBalance { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public Decimal RewardDelta { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public Decimal GiftDelta { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime CreatedOn { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public Guid OrganisationRSN { get; set; }

        /// <summary>
        /// Json.NET checks ShouldSerialize plus the property name before writing, so a null
        /// ProductOrder is omitted instead of written as null. Virtual so subclasses can alter the
        /// rule.
        /// </summary>
        public virtual bool ShouldSerializeProductOrder()
        {
            return ProductOrder != null;
        }

        public virtual bool ShouldSerializeTopupOrder()
        {
            return TopupOrder != null;
        }

        public virtual bool ShouldSerializeIndividualEGiftOrder()
        {
            return IndividualEGiftOrder != null;
        }

        /// <summary>
        /// The four order slots with these methods are skipped when null; MerchandiseOrder and
        /// PaymentDetails have none and follow the serializer's null handling.
        /// </summary>
        public virtual bool ShouldSerializeCorporateEGiftOrder()
        {
            return CorporateEGiftOrder != null;
        }
    }
}
