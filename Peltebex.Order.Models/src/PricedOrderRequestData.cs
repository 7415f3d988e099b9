/*
 * Adds totals and payment details to an order request; the non-generic form fixes the item and
 * option types to the plain OrderItem and OrderOption.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[Serializable]
	[DataContract]
	public class PricedOrderRequestData : PricedOrderRequestData<OrderItem, OrderOption>
	{
		public PricedOrderRequestData() { }
	}

	[Serializable]
	[DataContract]
	public class PricedOrderRequestData<TOrderItem, TOrderOption> : OrderRequestData<TOrderItem, TOrderOption>
		where TOrderItem : OrderItem<TOrderOption, TOrderItem> where TOrderOption : OrderOption
	{
        [DataMember]
        public Totals Totals { get; set; }

        [DataMember]
        public ConfirmOrderRequestData PaymentDetails { get; set; }

        public PricedOrderRequestData() { }
	}
}
