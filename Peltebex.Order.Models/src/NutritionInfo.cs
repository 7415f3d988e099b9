/*
 * Serializable nutrition figures, holding only an energy value as a decimal.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[Serializable]
	[DataContract]
	public class NutritionInfo
	{
		[DataMember]
		public decimal Energy { get; set; }
	}
}
