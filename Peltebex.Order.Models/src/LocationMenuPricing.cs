/*
 * Pairs a location id with the pricing scheme and price table that apply to it.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class LocationMenuPricing
	{
		[DataMember]
		public string LocationId { get; set; }
		[DataMember]
		public LocationMenuPricingScheme Pricing { get; set; }
	}
}
