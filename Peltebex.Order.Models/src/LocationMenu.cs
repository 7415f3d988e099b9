/*
 * A Menu tied to one location, adding its location id and pricing scheme name to the inherited
 * menu data.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class LocationMenu : Menu
	{
		#region Properties
		[DataMember]
		public string LocationId { get; set; }
		[DataMember]
		public string PricingScheme { get; set; }
		#endregion
	}
}
