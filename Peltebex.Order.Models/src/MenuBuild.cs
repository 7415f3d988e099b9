/*
 * One size or variant of a menu product, with its price, nutrition figures and option groups,
 * serialized as a data contract. Two computed values stay out of JSON: the BuildType enum parsed
 * from BuildTypeId, and the default options gathered from the option groups and cached on first
 * read. Clone makes a shallow copy and clears that cache, so the copy recomputes the defaults from
 * its own Options.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class MenuBuild : ICloneable
	{
		#region Properties
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public string BuildTypeId { get; set; }
		[DataMember]
		public string BuildName { get; set; }
		[DataMember]
		public decimal? Price { get; set; }
		[DataMember]
		public MenuNutrition Nutrition { get; set; }
		[DataMember]
		public MenuNutrition BaseNutrition { get; set; }
		[DataMember]
		public MenuNutrition MinimumNutrition { get; set; }
		[DataMember]
		public MenuBuildOptions Options { get; set; }
		#endregion

		#region Properties - None Serialized
		[JsonIgnoreAttribute]
		public BuildType BuildType
		{
			get
			{
				BuildType retVal = BuildType.Unknown;
				int buildType;
				// Ids that cannot be parsed or are not defined, such as null or "abc", give
				// BuildType.Unknown.
				if (int.TryParse(BuildTypeId, out buildType) && Enum.IsDefined(typeof(BuildType), buildType))
				{
					retVal = (BuildType)buildType;
				}
				return retVal;
			}
		}

		[JsonIgnoreAttribute]
		public List<MenuBuildOption> DefaultOptions
		{
			get
			{
				// The list is computed once and kept, so later changes to Options are not seen
				// until the cache is cleared, as Clone does.
				if (m_DefaultOptions == null)
				{
					m_DefaultOptions = GetDefaultOptions();
				}
				return m_DefaultOptions;
			}
		}
		#endregion

		#region Private Members
		private List<MenuBuildOption> m_DefaultOptions;
		#endregion

		#region Private Methods
		private List<MenuBuildOption> GetDefaultOptions()
		{
			// Defaults are appended group by group in this fixed order, bread first, and a null
			// group or null option list is skipped.
			List<MenuBuildOption> retVal = new List<MenuBuildOption>();
			AddDefaultOptionsToList(retVal, Options?.Bread);
			AddDefaultOptionsToList(retVal, Options?.Cheese);
			AddDefaultOptionsToList(retVal, Options?.Extra);
			AddDefaultOptionsToList(retVal, Options?.Sauce);
			AddDefaultOptionsToList(retVal, Options?.Seasonings);
			AddDefaultOptionsToList(retVal, Options?.Vegetable);
			return retVal;
		}

		private void AddDefaultOptionsToList(List<MenuBuildOption> retVal, MenuBuildBreadOptionGroup breadGroup)
		{
			if (breadGroup?.Options != null)
			{
				// Only options whose IsDefault equals true are taken.
				retVal.AddRange(breadGroup.Options.Where(
					opt => opt.IsDefault == true));
			}
		}

		private void AddDefaultOptionsToList(List<MenuBuildOption> retVal, MenuBuildStandardOptionGroup optionsGroup)
		{
			if (optionsGroup?.Options != null)
			{
				retVal.AddRange(optionsGroup.Options.Where(
					opt => opt.IsDefault == true));
			}
		}
		#endregion

		#region ICloneable Implementation
		/// <summary>
		/// MemberwiseClone shares reference fields such as Options and Nutrition with the original.
		/// </summary>
		public object Clone()
		{
			MenuBuild retVal = this.MemberwiseClone() as MenuBuild;

			// reset cache
			retVal.m_DefaultOptions = null;

			return retVal;
		}

		#endregion
	}
}
