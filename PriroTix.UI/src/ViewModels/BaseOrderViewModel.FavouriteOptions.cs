/*
 * Turns a saved favourite's chosen options into OrderOption entries for one menu build, each with
 * the build's price and an energy value for the build's type.
 * GetFavouritesAvailableOptionsForBuildId checks every favourite option id against seven build
 * categories in a fixed order: bread, cheese, extra, sauce, vegetable, seasonings and protein.
 * Each hit becomes one entry, and option ids the build does not carry are dropped. A bread hit
 * also gets nested customisation entries from GetCustomOptionsForBread, which repeats the same
 * match, price and energy steps against the bread's own customisation list.
 */
using PriroTix.AppResources;
using PriroTix.UI.Services;
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PriroTix.UI.Helpers;
using Simplicity.Internationalization;
using Xamarin.Forms;
using Xamarin.Essentials;
using PriroTix.UI.Extensions;
using Newtonsoft.Json;

namespace PriroTix.UI.ViewModels
{
	public partial class BaseOrderViewModel : BaseViewModel
	{
		/// <summary>
		/// The result holds entries in favourite order, and within each favourite in the category
		/// order below. favouritesItemOptions is enumerated directly, and build.BuildTypeId selects
		/// which build-type nutrition row supplies the energy value.
		/// </summary>
		private List<OrderOption> GetFavouritesAvailableOptionsForBuildId(MenuBuild build, MenuOptions menuOptions, IEnumerable<FavoriteItemOption> favouritesItemOptions)
		{
			var retVal = new List<OrderOption>();

			// With no build there is nothing to match against, so the caller gets an empty list
			// rather than null.
			if (build == null)
				return retVal;

			// A menu category counts only when menuOptions, the category and its IsVisible flag
			// are all present and true; otherwise its menu is null. Matched options in that
			// category then get null OptionNutrition, and so do those in a visible category whose
			// Items is empty.
			var breadMenu = menuOptions?.Bread?.IsVisible == true ? menuOptions.Bread?.Items : null;
			var breadCustomisationMenu = menuOptions?.BreadCustomizations?.IsVisible == true ? menuOptions.BreadCustomizations?.Items : null;
			var cheeseMenu = menuOptions?.Cheese?.IsVisible == true ? menuOptions.Cheese?.Items : null;
			var extraMenu = menuOptions?.Extra?.IsVisible == true ? menuOptions.Extra?.Items : null;
			var sauceMenu = menuOptions?.Sauce?.IsVisible == true ? menuOptions.Sauce?.Items : null;
			var seasoningsMenu = menuOptions?.Seasonings?.IsVisible == true ? menuOptions.Seasonings?.Items : null;
			var vegetableMenu = menuOptions?.Vegetable?.IsVisible == true ? menuOptions.Vegetable?.Items : null;
			var proteinMenu = menuOptions?.Protein?.IsVisible == true ? menuOptions.Protein?.Items : null;

			// A missing category on the build leaves its options null, so the null-conditional
			// FirstOrDefault below yields null and that category contributes nothing.
			var buildBreadOptions = build.Options?.Bread?.Options;
			var buildCheeseOptions = build.Options?.Cheese?.Options;
			var buildExtraOptions = build.Options?.Extra?.Options;
			var buildSauceOptions = build.Options?.Sauce?.Options;
			var buildVegetableOptions = build.Options?.Vegetable?.Options;
			var buildSeasoningOptions = build.Options?.Seasonings?.Options;
			var buildProteinOptions = build.Options?.Protein?.Options;

			// There is no deduplication: an id found in two categories gives two entries. For
			// example, three favourite options of which two exist in the build's sauce list and
			// one in no list give two entries.
			foreach (var option in favouritesItemOptions)
			{
				// Matching uses Id only and takes the first hit, so a duplicate id within one
				// category is counted once.
				var breadOption = buildBreadOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if (breadOption != null)
				{
					var customBreadOption = breadOption.Customizations;
					// OptionName comes from the favourite rather than the build, and Price falls
					// back to 0 when the build has none. Nested Options stays null, not an empty
					// list, unless the favourite recorded sub-options. A favourite id absent from
					// the menu dictionary yields a default pair whose Value is null, so
					// GetEnergyValue is passed null nutrition.
					var orderOption = new OrderOption
					{
						Id = breadOption.Id,
						OptionName = option.OptionName,
						Options = option.Options != null && option.Options.Any() ? GetCustomOptionsForBread(option.Options, customBreadOption, breadCustomisationMenu, build.BuildTypeId) : null,
						OptionNutrition = breadMenu == null || !breadMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(breadMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = breadOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}

				// Cheese and the five categories after it follow the bread pattern without nested
				// customisations.
				var cheeseOption = buildCheeseOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if (cheeseOption != null)
				{
					var orderOption = new OrderOption
					{
						Id = cheeseOption.Id,
						OptionName = option.OptionName,
						OptionNutrition = cheeseMenu == null || !cheeseMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(cheeseMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = cheeseOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}

				var extraOption = buildExtraOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if (extraOption != null)
				{
					var orderOption = new OrderOption
					{
						Id = extraOption.Id,
						OptionName = option.OptionName,
						OptionNutrition = extraMenu == null || !extraMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(extraMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = extraOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}

				// A favourite option matched here still runs the vegetable, seasoning and protein
				// checks below.
				var sauceOption = buildSauceOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if(sauceOption != null)
				{
					var orderOption = new OrderOption
					{
						Id = sauceOption.Id,
						OptionName = option.OptionName,
						OptionNutrition = sauceMenu == null || !sauceMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(sauceMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = sauceOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}

				var vegetableOption = buildVegetableOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if (vegetableOption != null)
				{
					var orderOption = new OrderOption
					{
						Id = vegetableOption.Id,
						OptionName = option.OptionName,
						OptionNutrition = vegetableMenu == null || !vegetableMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(vegetableMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = vegetableOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}

				var seasoningOption = buildSeasoningOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if (seasoningOption != null)
				{
					var orderOption = new OrderOption
					{
						Id = seasoningOption.Id,
						OptionName = option.OptionName,
						OptionNutrition = seasoningsMenu == null || !seasoningsMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(seasoningsMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = seasoningOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}

				// Protein is the last category checked, so a protein match is the last entry added
				// for this favourite option.
				var proteinOption = buildProteinOptions?.FirstOrDefault(x => x.Id == option.OptionId);
				if (proteinOption != null)
				{
					var orderOption = new OrderOption
					{
						Id = proteinOption.Id,
						OptionName = option.OptionName,
						OptionNutrition = proteinMenu == null || !proteinMenu.Any() ? null : new NutritionInfo
						{
							Energy = NutritionHelper.GetEnergyValue(proteinMenu.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
						},
						Price = proteinOption.Price ?? 0
					};
					retVal.Add(orderOption);
				}
			}
			// The list may be empty if no favourite option id matches any build category.
			return retVal;
		}

		/// <summary>
		/// Keeps favourite sub-options that match a customisation on the bread by id, preserving
		/// their input order. It drops the rest, and drops all of them when customOptions is null.
		/// Energy is looked up with FirstOrDefault over the dictionary rather than its indexer, so
		/// a missing key gives a null Value instead of throwing.
		/// </summary>
		private List<OrderOption> GetCustomOptionsForBread(IEnumerable<FavoriteItemOption> options, MenuBuildOption[] customOptions, Dictionary<string, MenuOption> breadMenuCustomisationOptions, string buildTypeId)
		{
			return options.Select(x => new { item = customOptions?.FirstOrDefault(a => a.Id == x.OptionId), x })
				.Where(a => a.item != null)
				.Select(d => new OrderOption
				{
					Id = d.item.Id,
					OptionName = d.x.OptionName,
					OptionNutrition = breadMenuCustomisationOptions == null || !breadMenuCustomisationOptions.Any() ? null : new NutritionInfo
					{
						Energy = NutritionHelper.GetEnergyValue(breadMenuCustomisationOptions.FirstOrDefault(x => x.Key == d.x.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == buildTypeId)?.Nutrition)
					},
					Price = d.item.Price ?? 0
				}).ToList();
		}

		/// <summary>
		/// Same as the overload above, but it matches on the order option's Id instead of OptionId.
		/// </summary>
		private List<OrderOption> GetCustomOptionsForBread(IEnumerable<OrderOption> options, MenuBuildOption[] customOptions, Dictionary<string, MenuOption> breadMenuCustomisationOptions, string buildTypeId)
		{
			// The same rules hold here: unmatched ids are dropped, OptionName is taken from the
			// input option, and Price falls back to 0 when the customisation has none.
			return options.Select(x => new { item = customOptions?.FirstOrDefault(a => a.Id == x.Id), x })
				.Where(a => a.item != null)
				.Select(d => new OrderOption
				{
					Id = d.item.Id,
					OptionName = d.x.OptionName,
					OptionNutrition = breadMenuCustomisationOptions == null || !breadMenuCustomisationOptions.Any() ? null : new NutritionInfo
					{
						Energy = NutritionHelper.GetEnergyValue(breadMenuCustomisationOptions.FirstOrDefault(x => x.Key == d.x.Id).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == buildTypeId)?.Nutrition)
					},
					Price = d.item.Price ?? 0
				}).ToList();
		}
	}
}
