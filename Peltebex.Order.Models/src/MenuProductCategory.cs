/*
 * A product's link to a category id and its position there, used by Menu.FindProductsByCategory
 * for sorting.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class MenuProductCategory
	{
		#region Properties
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public int? SortOrder { get; set; }
		#endregion
	}
}
