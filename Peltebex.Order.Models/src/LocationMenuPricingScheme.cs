/*
 * Names a pricing scheme and holds its price table, keyed by string.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class LocationMenuPricingScheme
	{
		[DataMember]
		public string PricingScheme { get; set; }
		[DataMember]
		public LocationMenuItemPrices Prices { get; set; }
	}
}
