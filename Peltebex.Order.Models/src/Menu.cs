using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
	/// <summary>
	/// A full menu with lazily built lookup caches; populate all data before the first lookup,
	/// since caches are never rebuilt.
	/// </summary>
	[DataContract]
	[Serializable]
	public class Menu
	{
		#region Private Members
		// lookup caches
		private Dictionary<string, MenuProductBuildLookup> m_ProductBuildLookup = null;
		/// <summary>
		/// Filled one category at a time, on first request for each id.
		/// </summary>
		private Dictionary<string, MenuProductCategoryLookup[]> m_ProductsByCategory = null;
		private Dictionary<string, MenuProduct> m_ProductLookup = null;
		#endregion Private Members

		#region Properties
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public string Culture { get; set; }
		[DataMember]
		public MenuCategory[] Categories { get; set; }
		[DataMember]
		public MenuProduct[] Products { get; set; }
		[DataMember]
		public MenuOptions Options { get; set; }
		[DataMember]
		public MenuModifierGroups ModifierGroups { get; set; }
		#endregion Properties

		#region Public Methods
		/// <summary>
		/// Returns null for null, empty or unknown ids. Duplicate build ids keep the last product's
		/// build.
		/// </summary>
		public MenuProductBuildLookup FindProductBuild(string buildId)
		{
			MenuProductBuildLookup result = null;

			// thread safe lazy loading
			if (m_ProductBuildLookup == null)
			{
				// Checked again under the lock so only one thread builds the dictionary. The field
				// is assigned only after filling, so no thread sees a partly filled lookup.
				lock (m_SyncRoot)
				{
					if (m_ProductBuildLookup == null)
					{
						Dictionary<string, MenuProductBuildLookup> lookup = new Dictionary<string, MenuProductBuildLookup>();

						// populate the product build lookup
						if (Products != null)
						{
							foreach (MenuProduct product in Products)
							{
								if (product.Builds != null)
								{
									foreach (MenuBuild build in product.Builds)
									{
										lookup[build.Id] = new MenuProductBuildLookup(product, build);
									}
								}
							}
						}

						m_ProductBuildLookup = lookup;
					}
				}
			}

			// get the result
			if (!String.IsNullOrEmpty(buildId) && m_ProductBuildLookup.ContainsKey(buildId))
			{ result = m_ProductBuildLookup[buildId]; }

			return result;
		}

		/// <summary>
		/// A null productId throws from ContainsKey. Duplicate MasterProductIds keep the last
		/// product.
		/// </summary>
		public MenuProduct FindProduct(string productId)
		{
			MenuProduct result = null;

			// thread safe lazy loading
			if (m_ProductLookup == null)
			{
				lock (m_SyncRoot)
				{
					if (m_ProductLookup == null)
					{
						Dictionary<string, MenuProduct> lookup = new Dictionary<string, MenuProduct>();

						// populate the product lookup
						if (Products != null)
						{
							foreach (MenuProduct prod in Products)
							{
								// A product with a null MasterProductId throws here.
								lookup[prod.MasterProductId] = prod;
							}
						}

						m_ProductLookup = lookup;
					}
				}
			}

			// get the result
			if (m_ProductLookup.ContainsKey(productId))
			{ result = m_ProductLookup[productId]; }

			return result;
		}

		public MenuOption FindOption(string optionId)
		{
			MenuOption result = null;

			// Options are searched on every call; there is no cache here.
			Dictionary<string, MenuOption> dic = Options?.AsDictionary;

			// check whether we have options to look through
			if (dic?.Count > 0)
			{
				// fetch option if we have it
				if (dic.ContainsKey(optionId))
				{ result = dic[optionId]; }
			}

			return result;
		}

		/// <summary>
		/// Results are ordered by the product's SortOrder in that category, with nulls first.
		/// Throws if Products or any product's Categories is null.
		/// </summary>
		public MenuProductCategoryLookup[] FindProductsByCategory(string categoryId)
		{
			MenuProductCategoryLookup[] result = null;

			// ensure we only enter block once
			if (m_ProductsByCategory == null || !m_ProductsByCategory.ContainsKey(categoryId))
			{
				// thread safe lazy loading
				lock (m_SyncRoot)
				{
					// ensure we only enter block once
					if (m_ProductsByCategory == null || !m_ProductsByCategory.ContainsKey(categoryId))
					{
						// find the category among the top level categories
						MenuCategory category = Categories?.FirstOrDefault(c => c.Id == categoryId);

						// Category may be null when categoryId is not a top-level category;
						// lookups are still built with it.
						List<MenuProductCategoryLookup> cachedResult = new List<MenuProductCategoryLookup>();

						// populate the product by category lookup
						foreach (MenuProduct prod in Products)
						{
							foreach (MenuProductCategory pcat in prod.Categories)
							{
								if (pcat.Id == categoryId)
								{ cachedResult.Add(new MenuProductCategoryLookup(prod, pcat, category)); }
							}
						}

						// copy the lookup so readers outside the lock never see it change
						Dictionary<string, MenuProductCategoryLookup[]> updated = m_ProductsByCategory == null
							? new Dictionary<string, MenuProductCategoryLookup[]>()
							: new Dictionary<string, MenuProductCategoryLookup[]>(m_ProductsByCategory);

						// cache the fetch by category lookup operation for the given category
						updated[categoryId] = cachedResult.OrderBy(lookup => lookup.ProductCategory.SortOrder).ToArray();
						m_ProductsByCategory = updated;
					}
				}
			}

			// return the result
			if (m_ProductsByCategory?.ContainsKey(categoryId) ?? false)
			{ result = m_ProductsByCategory[categoryId]; }

			return result;
		}

		/// <summary>
		/// Despite the parameter name, this looks up by build id and returns the product's first
		/// category.
		/// </summary>
		public MenuProductCategory FindCategoryByProduct(string productId)
		{
			MenuProductCategory result = null;

			MenuProductBuildLookup prodLookup = FindProductBuild(productId);

			if (prodLookup != null)
			{
				if (prodLookup.Product?.Categories?.Length > 0)
				{
					result = prodLookup.Product.Categories[0];
				}
			}

			return result;
		}

		/// <summary>
		/// Returns null when the build id is unknown; otherwise unknown option ids are dropped.
		/// </summary>
		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(string buildId, params string[] selectedOptions)
		{
			MenuProductPriceNutrition result = null;

			MenuProductBuildLookup buildLookup = FindProductBuild(buildId);

			if (buildLookup != null)
			{
				result = CalculateBuildPriceAndNutrition(buildLookup.Build, selectedOptions);
			}

			return result;
		}

		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(string buildId, IEnumerable<string> selectedOptions)
		{
			MenuProductPriceNutrition result = null;

			MenuProductBuildLookup buildLookup = FindProductBuild(buildId);

			if (buildLookup != null)
			{
				result = CalculateBuildPriceAndNutrition(buildLookup.Build, selectedOptions);
			}

			return result;
		}

		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(string buildId, IEnumerable<OrderOption> selectedOptions)
		{
			MenuProductPriceNutrition result = null;

			MenuProductBuildLookup buildLookup = FindProductBuild(buildId);

			if (buildLookup != null)
			{
				result = CalculateBuildPriceAndNutrition(buildLookup.Build, selectedOptions);
			}

			return result;
		}

		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(MenuBuild build, params string[] selectedOptions)
		{ return CalculateBuildPriceAndNutrition(build, (IEnumerable<string>)selectedOptions); }

		/// <summary>
		/// Ids not found on the menu are skipped and add neither price nor nutrition.
		/// </summary>
		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(MenuBuild build, IEnumerable<string> selectedOptions)
		{
			// create a list of option menu options
			List<MenuOption> options = new List<MenuOption>();

			if (selectedOptions != null)
			{
				// find all the given options
				foreach (string selectedOpt in selectedOptions)
				{
					MenuOption opt = FindOption(selectedOpt);

					if (opt != null)
					{ options.Add(opt); }
				}
			}

			// calculate the final price and nutrition
			return CalculateBuildPriceAndNutrition(build, options);
		}

		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(MenuBuild build, IEnumerable<MenuBuildOption> selectedOptions)
		{
			// create a list of option menu options
			List<MenuOption> options = new List<MenuOption>();

			if (selectedOptions != null)
			{
				// find all the given options
				foreach (MenuBuildOption menuBuildOption in selectedOptions)
				{
					MenuOption opt = FindOption(menuBuildOption.Id);

					if (opt != null)
					{ options.Add(opt); }
				}
			}

			// calculate the final price and nutrition
			return CalculateBuildPriceAndNutrition(build, options);
		}

		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(MenuBuild build, IEnumerable<OrderOption> selectedOptions)
		{
			// create a list of option menu options
			List<MenuOption> options = new List<MenuOption>();

			if (selectedOptions != null)
			{
				// find all the given options
				foreach (OrderOption orderOption in selectedOptions)
				{
					MenuOption opt = FindOption(orderOption.Id);

					if (opt != null)
					{ options.Add(opt); }
				}
			}

			// calculate the final price and nutrition
			return CalculateBuildPriceAndNutrition(build, options);
		}

		/// <summary>
		/// Price is the build price plus each option price, with nulls as 0. For example, 5.00 with
		/// options 0.50 and null gives 5.50. Nutrition uses each option's figures for this build
		/// type.
		/// </summary>
		public MenuProductPriceNutrition CalculateBuildPriceAndNutrition(MenuBuild build, IEnumerable<MenuOption> selectedOptions)
		{
			// calculate price
			decimal buildPrice = build.Price ?? 0;
			decimal price = buildPrice;

			// build nutrition
			MenuNutrition nutrition = new MenuNutrition(build.BaseNutrition ?? MenuNutrition.Empty);

			if (selectedOptions != null)
			{
				foreach (MenuOption option in selectedOptions)
				{
					if (option != null)
					{
						// add option price to build price
						price += option.Price ?? 0;

						MenuNutrition optNutrition = null;

						// Extra Cheese has no figures of its own, so it repeats the first selected
						// Cheese option's nutrition. Nothing is added if no cheese was chosen.
						if (option.ModifierGroupType == ModifierGroupType.Extra &&
							option.Name.Equals("Extra Cheese", StringComparison.InvariantCultureIgnoreCase))
						{
							// Throws if the sequence holds a null, because the lambda reads
							// o.ModifierGroupType.
							MenuOption cheeseOption = selectedOptions.FirstOrDefault(o => o.ModifierGroupType == ModifierGroupType.Cheese);
							optNutrition = cheeseOption?.BuildTypes?.FirstOrDefault(b => b.BuildTypeId == build.BuildTypeId)?.Nutrition;
						}
						else
						{
							optNutrition = option.BuildTypes?.FirstOrDefault(b => b.BuildTypeId == build.BuildTypeId)?.Nutrition;
						}

						if (optNutrition != null)
						{ nutrition.AddNutritionValues(optNutrition); }
					}
				}
			}

			// round the energy to 0 decimal places
			decimal roundedEnergyKj = RoundUpTo(nutrition.EnergyKj, decimal.One);
			// Energy values round up to whole units, so 812.2 kJ becomes 813.
			nutrition.SetNutritionValue(NutritionFact.EnergyKj, roundedEnergyKj);

			decimal roundedEnergyKcal = RoundUpTo(nutrition.EnergyKcal, decimal.One);
			nutrition.SetNutritionValue(NutritionFact.EnergyKcal, roundedEnergyKcal);

			// return the result
			return new MenuProductPriceNutrition(price, buildPrice, nutrition);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Rounds positive values up to a multiple of nearest, then truncates. 4.1 becomes 5. A
		/// negative remainder skips the step, so -4.1 truncates to -4.
		/// </summary>
		private decimal RoundUpTo(decimal value, decimal nearest)
		{
			decimal retVal = value;

			// get the rounding factor
			decimal remainder = decimal.Remainder(retVal, nearest);

			// if this equals 0, no rounding required
			if (remainder > decimal.Zero)
			{
				// round it up to the nearest value
				retVal += nearest - remainder;
			}

			// trim to remove non-decimal places
			retVal = decimal.Truncate(retVal);

			return retVal;
		}
		#endregion

		#region Lock Object
		// used for thread safe lazy loading
		private object m_SyncRoot = new object();

		[OnDeserializing]
		private void OnDeserializing(StreamingContext context)
		{ m_SyncRoot = new object(); }
		#endregion
	}
}
