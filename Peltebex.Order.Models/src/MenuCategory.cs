/*
 * A menu category with display text, images, an optional sort order and nested subcategories of
 * the same type, serialized as a data contract. Menu.FindProductsByCategory searches only the
 * top-level array, not these nested categories.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class MenuCategory
	{
		#region Properties
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string ImageUrl { get; set; }
		[DataMember]
		public List<MenuImage> Images { get; set; }
		[DataMember]
		public int? SortOrder { get; set; }
		[DataMember]
		public MenuCategory[] Categories { get; set; }
		#endregion
	}
}
