/*
 * A read-only pair of a product and one of its builds, set once in the constructor.
 * Menu.FindProductBuild creates one for each build and keys it by the build id.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class MenuProductBuildLookup
	{
		#region Private Members

		private MenuProduct m_Product = null;
		#endregion Private Members

		#region Properties
		[DataMember]
		public MenuProduct Product
		{
			get
			{
				return m_Product;
			}
		}

		private MenuBuild m_Build = null;
		#endregion Properties
		[DataMember]
		public MenuBuild Build
		{
			get
			{
				return m_Build;
			}
		}

		#region Constructors
		public MenuProductBuildLookup(MenuProduct product, MenuBuild build)
		{
			m_Product = product;
			m_Build = build;
		}
		#endregion Constructors
	}
}
