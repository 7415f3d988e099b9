/*
 * A menu product with its builds and category links, serialized as a data contract.
 * Build(specifier) returns the build picked for Smallest, Largest or LowestPrice from a dictionary
 * that EvaluateBuilds fills on first use, and MinimumPrice and MinimumNutrition read through it.
 * The picks come from each build's BuildType first, then fall back to price and position in the
 * array. Clone makes a shallow copy and drops the cache, so the copy evaluates its own picks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class MenuProduct : ICloneable
	{
		#region Properties
		[DataMember]
		public string MasterProductId {  get;  set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string ImageUrl { get; set; }
		[DataMember]
		public List<MenuImage> Images { get; set; }
		[DataMember]
		public MenuBuild[] Builds { get; set; }
		[DataMember]
		public MenuProductCategory[] Categories { get; set; }

		/// <summary>
		/// Gives 0 when there are no builds or when the chosen build has no price.
		/// </summary>
		[JsonIgnore]
		public decimal MinimumPrice { get { return this.Build(BuildSpecifier.LowestPrice)?.Price ?? 0; } }

		/// <summary>
		/// Null when there are no builds, or when the Smallest build has neither MinimumNutrition
		/// nor Nutrition set.
		/// </summary>
		[JsonIgnore]
		public MenuNutrition MinimumNutrition
		{
			get
			{
				MenuBuild minimumBuild = this.Build(BuildSpecifier.Smallest);
				return minimumBuild?.MinimumNutrition ?? minimumBuild?.Nutrition;
			}
		}
		#endregion

		#region ICloneable Implementation
		/// <summary>
		/// The copy shares the Builds array but starts with an empty cache.
		/// </summary>
		public object Clone()
		{
			MenuProduct retVal = this.MemberwiseClone() as MenuProduct;

			// reset cache
			retVal.m_BuildBySpecifier = null;

			return retVal;
		}
		#endregion

		#region Helper Methods
		public MenuBuild Build(BuildSpecifier buildSpecifier)
		{
			MenuBuild retVal = null;

			// ensure the builds have been evaluated
			if (m_BuildBySpecifier == null)
			{ EvaluateBuilds(); }

			// finally, find the build matching the given selection
			if (m_BuildBySpecifier.ContainsKey(buildSpecifier))
			{ retVal = m_BuildBySpecifier[buildSpecifier]; }

			return retVal;
		}

		// prepopulate some bits of useful data
		private void EvaluateBuilds()
		{
			// Example: a Sub6Inch at 5 and a SubFootlong at 8 give Smallest = the 6-inch, Largest
			// = the footlong and LowestPrice = the 6-inch.
			MenuBuild lowestPriceBuild = null;
			MenuBuild largestBuild = null;
			MenuBuild smallestBuild = null;
			MenuBuild dvSmallestBuild = null;

			// The dictionary is created before the null check, so when Builds is null it stays
			// empty, every specifier returns null, and it is not rebuilt on later calls.
			m_BuildBySpecifier = new Dictionary<BuildSpecifier, MenuBuild>();

			// find the smallest, largest and least expensive builds
			if (Builds != null)
			{
				// find
				foreach (MenuBuild build in Builds)
				{
					// When several builds fall in the same size group, the last one in the array
					// wins.
					switch (build.BuildType)
					{
						case BuildType.Sub6Inch:
						case BuildType.Sub6InchWithEgg:
						case BuildType.RegularSalad:
						case BuildType.RegularWrap:
						case BuildType.BreakfastWrap:
						case BuildType.Melt6Inch:
							dvSmallestBuild = build;
							break;

						case BuildType.SubFootlong:
						case BuildType.SubFootlongWithEgg:
						case BuildType.LargeWrap:
						case BuildType.LargeSalad:
						case BuildType.MeltFootlong:
						case BuildType.ProFootlong:
							largestBuild = build;
							break;
					}

					// Builds with no price count only for the size groups and the position
					// fallbacks.
					if (build.Price != null)
					{
						if (lowestPriceBuild == null)
						{ lowestPriceBuild = build; }
						else if (build.Price < lowestPriceBuild.Price)
						{ lowestPriceBuild = build; }

						// Because of >=, this ends as the highest-priced build, the last one on
						// ties, so prices 5, 8, 8 pick the third.
						if (smallestBuild == null)
						{ smallestBuild = build; }
						else if (build.Price >= smallestBuild.Price)
						{ smallestBuild = build; }
					}
				}

				// ensure the smallest build is set for an item
				if (dvSmallestBuild == null)
				{
					// With no size match, the cheapest priced build counts as smallest, else the
					// first build in the array.
					dvSmallestBuild = lowestPriceBuild;

					if (dvSmallestBuild == null && Builds?.Length > 0)
					{ dvSmallestBuild = Builds?[0]; }
				}

				// ensure the largest build is set for an item
				if (largestBuild == null)
				{
					// Falls back to the highest-priced build found in the loop, else the last
					// build in the array.
					largestBuild = smallestBuild;

					if (largestBuild == null && Builds?.Length > 0)
					{ largestBuild = Builds[Builds.Length - 1]; }
				}

				// finally, ensure the lowestprice is set
				if (lowestPriceBuild == null)
				{ lowestPriceBuild = dvSmallestBuild; }

				// finally, update the caches
				m_BuildBySpecifier[BuildSpecifier.Smallest] = dvSmallestBuild;
				m_BuildBySpecifier[BuildSpecifier.Largest] = largestBuild;
				m_BuildBySpecifier[BuildSpecifier.LowestPrice] = lowestPriceBuild;
			}
		}
		#endregion Helper Methods

		#region Private Members
		/// <summary>
		/// Null until the first Build call, and reset to null by Clone.
		/// </summary>
		private Dictionary<BuildSpecifier, MenuBuild> m_BuildBySpecifier = null;
		#endregion Private Members
	}
}
