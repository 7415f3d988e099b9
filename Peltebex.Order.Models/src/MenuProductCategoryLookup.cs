/*
 * Groups a product, its link to one category and the matching top-level MenuCategory.
 * Menu.FindProductsByCategory builds these, and Category is null when no top-level category has
 * that id.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class MenuProductCategoryLookup
	{
		#region Constructors
		public MenuProductCategoryLookup(MenuProduct product, MenuProductCategory productCategory, MenuCategory category)
		{
			Product = product;
			ProductCategory = productCategory;
			Category = category;
		}
		#endregion Constructors

		#region Properties
		[DataMember]
		public MenuProduct Product { get; set; }
		[DataMember]
		public MenuProductCategory ProductCategory { get; set; }
		[DataMember]
		public MenuCategory Category { get; set; }
		#endregion
	}
}
