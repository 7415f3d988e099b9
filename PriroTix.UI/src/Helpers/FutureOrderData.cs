/*
 * Holds one stored future order: its identifier, the restaurant, the pickup or delivery time, and
 * the delivery address when IsDelivery is set.
 */
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using System;

namespace PriroTix.UI.Helpers
{
	public class FutureOrderData : ExtendedBindableObject
	{
		public string OrderRsn { get; set; }

		public Restaurant OrderedFrom { get; set; }

		public DateTime PickupOrDeliveryTime { get; set; }

		public bool IsDelivery { get; set; }

		public Peltebex.Order.Models.Address DeliveryAddress { get; set; }
	}
}
