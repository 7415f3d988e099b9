/*
 * Filters the options of a recently ordered item down to those the item's menu build still offers,
 * rebuilding each one with the build's price and with energy from the visible menu option data. It
 * also finds the menu product that owns a favourite or recent item's build, keeps one cart-change
 * subscription per instance, and shows retry/cancel error popups for failed menu and location
 * loads. The option filter relies on the build's per-category option lists for membership and
 * price, and on the menu's visible category items only for nutrition. The popup helpers are
 * static, record an analytics event first, and return the dialog result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using PriroTix.UI.Helpers;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Drinks return every option as given. For other builds, each saved option is looked up by
        /// Id in the build's category lists in a fixed order: bread, cheese, extra, sauce,
        /// vegetable, seasonings, protein. The first category that contains the Id produces a new
        /// OrderOption, with the Id and price from the build, the name from the saved option and
        /// energy from the menu data. An option found in no category is dropped. For example, three
        /// saved options of which only two Ids are in the build give a two-item result.
        /// </summary>
        private List<OrderOption> GetRecentItemAvailableOptionsForBuildId(MenuBuild build, MenuOptions menuOptions, IEnumerable<OrderOption> options)
        {
            var result = new List<OrderOption>();

            // Without a build there is nothing to match against, so the caller gets an empty list
            // rather than null.
            if (build == null)
            {
                return result;
            }

            // ToList makes a new list, but it holds the same option objects, so drink options keep
            // their stored price and nutrition without any lookup.
            if (build.BuildType == Peltebex.Order.Models.BuildType.Drinks)
            {
                // all drink options are available
                return options.ToList();
            }


            // A category's menu items are used only when that category is marked visible;
            // otherwise the variable is null and options in that category get null
            // OptionNutrition, though they are still kept.
            var breadOptions = menuOptions?.Bread?.IsVisible == true ? menuOptions.Bread.Items : null;
            var breadCustomizationsOptions = menuOptions?.BreadCustomizations?.IsVisible == true ? menuOptions.BreadCustomizations.Items : null;
            var cheeseOptions = menuOptions?.Cheese?.IsVisible == true ? menuOptions.Cheese.Items : null;
            var extraOptions = menuOptions?.Extra?.IsVisible == true ? menuOptions.Extra.Items : null;
            var sauceOptions = menuOptions?.Sauce?.IsVisible == true ? menuOptions.Sauce.Items : null;
            var seasoningsOptions = menuOptions?.Seasonings?.IsVisible == true ? menuOptions.Seasonings.Items : null;
            var vegetableOptions = menuOptions?.Vegetable?.IsVisible == true ? menuOptions.Vegetable.Items : null;
            var proteinOptions = menuOptions?.Protein?.IsVisible == true ? menuOptions.Protein.Items : null;

            // Any missing link in these chains leaves the list null, and the ?.FirstOrDefault
            // calls below then yield null, so that category never matches.
            var menuBuildBreadOptions = build.Options?.Bread?.Options;
            var menuBuildCheeseOptions = build.Options?.Cheese?.Options;
            var menuBuildExtraOptions = build.Options?.Extra?.Options;
            var menuBuildSauceOptions = build.Options?.Sauce?.Options;
            var menuBuildVegetableOptions = build.Options?.Vegetable?.Options;
            var menuBuildSeasoningOptions = build.Options?.Seasonings?.Options;
            var menuBuildProteinOptions = build.Options?.Protein?.Options;

            foreach (OrderOption option in options)
            {
                // Bread is tested first, so if an Id appeared in more than one category, the
                // earliest category in this order decides the option's price and shape.
                MenuBuildBreadOption menuBuildBreadOption = menuBuildBreadOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildBreadOption != null)
                {
                    // Bread is the only category whose nested Options are rebuilt, through
                    // GetCustomOptionsForBread using the build's customizations, the visible bread
                    // customization items and the build type. A null or empty nested list stays
                    // null.
                    var newOption = new OrderOption
                    {
                        Id = menuBuildBreadOption.Id,
                        OptionName = option.OptionName,
                        Options = option.Options != null && option.Options.Any()
                            ? GetCustomOptionsForBread(option.Options, menuBuildBreadOption.Customizations, breadCustomizationsOptions, build.BuildTypeId)
                            : null,
                        OptionNutrition = breadOptions == null || !breadOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(breadOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildBreadOption.Price.GetValueOrDefault()
                    };
                    result.Add(newOption);
                    // Skipping the remaining categories ensures each saved option is added at most
                    // once.
                    continue;
                }

                // Cheese and the categories after it share one shape: Id and price from the build,
                // and energy from the matching visible category. They differ from bread only in
                // having no nested customizations.
                MenuBuildOption menuBuildCheeseOption = menuBuildCheeseOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildCheeseOption != null)
                {
                    var newOption = new OrderOption
                    {
                        Id = menuBuildCheeseOption.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = cheeseOptions == null || !cheeseOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(cheeseOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildCheeseOption.Price.GetValueOrDefault()
                    };

                    result.Add(newOption);
                    continue;
                }

                MenuBuildOption menuBuildExtraOption = menuBuildExtraOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildExtraOption != null)
                {
                    var newOption = new OrderOption
                    {
                        Id = menuBuildExtraOption.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = extraOptions == null || !extraOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(extraOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildExtraOption.Price.GetValueOrDefault()
                    };
                    result.Add(newOption);
                    continue;
                }

                MenuBuildOption menuBuildSauceOption = menuBuildSauceOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildSauceOption != null)
                {
                    var newOption = new OrderOption
                    {
                        Id = menuBuildSauceOption.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = sauceOptions == null || !sauceOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(sauceOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildSauceOption.Price.GetValueOrDefault()
                    };
                    result.Add(newOption);
                    continue;
                }

                MenuBuildOption menuBuildVegetableOption = menuBuildVegetableOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildVegetableOption != null)
                {
                    var newOption = new OrderOption
                    {
                        Id = menuBuildVegetableOption.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = vegetableOptions == null || !vegetableOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(vegetableOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildVegetableOption.Price.GetValueOrDefault()
                    };
                    result.Add(newOption);
                    continue;
                }

                MenuBuildOption menuBuildSeasoningsOption = menuBuildSeasoningOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildSeasoningsOption != null)
                {
                    var newOption = new OrderOption
                    {
                        Id = menuBuildSeasoningsOption.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = seasoningsOptions == null || !seasoningsOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(seasoningsOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildSeasoningsOption.Price.GetValueOrDefault()
                    };
                    result.Add(newOption);
                    continue;
                }

                // Protein is the last category, so after a match here the loop moves on without
                // needing a continue.
                MenuBuildOption menuBuildProteinOption = menuBuildProteinOptions?.FirstOrDefault(x => x.Id == option.Id);
                if (menuBuildProteinOption != null)
                {
                    var newOption = new OrderOption
                    {
                        Id = menuBuildProteinOption.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = proteinOptions == null || !proteinOptions.Any()
                           ? null
                           : new NutritionInfo
                           {
                               Energy = NutritionHelper.GetEnergyValue(proteinOptions.FirstOrDefault(x => x.Key == option.Id)
                                   .Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                           },
                        Price = menuBuildProteinOption.Price.GetValueOrDefault()
                    };
                    result.Add(newOption);
                }
            }

            // The result keeps the order of the input options, and it is never longer than the
            // input.
            return result;
        }

        /// <summary>
        /// Favourites are matched by ItemId and recent order items by BuildId against the Ids of
        /// each product's builds. The first product in enumeration order that contains the Id wins.
        /// Products with null Builds are passed over. Any other object type, or no match, returns
        /// null.
        /// </summary>
        private MenuProduct GetProduct(object obj, IEnumerable<MenuProduct> products)
        {
            switch (obj)
            {
                case FavouritesItem item:
                    foreach (MenuProduct product in products)
                    {
                        if (product.Builds?.Any(x => x.Id == item.ItemId) == true)
                        {
                            return product;
                        }
                    }
                    break;

                case RecentOrderItem item:
                    foreach (MenuProduct product in products)
                    {
                        if (product.Builds?.Any(x => x.Id == item.BuildId) == true)
                        {
                            return product;
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Removing any earlier subscription first means repeated calls leave only one
        /// CART_MODIFIED handler for this instance, bound to the latest fromPage. Without it, each
        /// call would add another handler and the cart would reload once per subscription.
        /// </summary>
        internal void SubscribeToCartData(PageType fromPage)
        {
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "CART_MODIFIED");
            MessagingCenter.Subscribe<MessageCenterData>(this, "CART_MODIFIED", (sender) =>
            {
                // A message may still arrive after this view model is disposed; the flag check
                // keeps the cart from reloading at that point.
                if (!IsDisposed)
                {
                    LoadCartData(fromPage);
                }
            });
        }


        /// <summary>
        /// Restaurant list failures use exactly the same popup as location failures, so this simply
        /// forwards all three arguments.
        /// </summary>
        public static async Task<PopupDialogResult> RetryGetRestaurantLocationListAsync(int errorCode, HttpStatusCode statusCode, PageType pageType)
        {
            return await RetryGetLocationsAsync(errorCode, statusCode, pageType);
        }

        /// <summary>
        /// Records a modal error popup in analytics before showing a retry/cancel dialog with the
        /// menu connectivity message. The awaited dialog result is returned to the caller as is.
        /// </summary>
        public static async Task<PopupDialogResult> RetryGetMenuAsync(int errorCode, HttpStatusCode statusCode, PageType pageType)
        {
            AnalyticsHelper.TrackPopup(PromptType.Modal, GeneralPromptType.Error);
            string retryButtonText = HomePage.Button_Retry;
            string cancelButtonText = HomePage.Button_Cancel;

            // The app error code, the HTTP status and the page type are all cast to int and
            // combined into one simplified code that the popup displays with the message.
            string simplifiedError = PopupMessage.GetSimplifiedErrorCode(errorCode, (int)statusCode, (int)pageType);

            var popupPage = new OkCancelPopupPage(
                      ErrorMessages.General_ErrorMessage_Title,
                      ErrorMessages.ConnectivityError_Menu,
                      retryButtonText,
                      cancelButtonText,
                      simplifiedErrorCode: simplifiedError);

            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Identical to the menu retry popup except for its message, which names the restaurant
        /// list instead of the menu.
        /// </summary>
        public static async Task<PopupDialogResult> RetryGetLocationsAsync(int errorCode, HttpStatusCode statusCode, PageType pageType)
        {
            AnalyticsHelper.TrackPopup(PromptType.Modal, GeneralPromptType.Error);
            string retryButtonText = HomePage.Button_Retry;
            string cancelButtonText = HomePage.Button_Cancel;

            string simplifiedError = PopupMessage.GetSimplifiedErrorCode(errorCode, (int)statusCode, (int)pageType);

            var popupPage = new OkCancelPopupPage(
                      ErrorMessages.General_ErrorMessage_Title,
                      ErrorMessages.ConnectivityError_RestaurantList,
                      retryButtonText,
                      cancelButtonText,
                      simplifiedErrorCode: simplifiedError);

            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Returns the enum member's name as a string. Enum.GetName returns null for a value that
        /// matches no defined member.
        /// </summary>
        public static string GetFulfilmentMethod(OrderFulfilmentMethod fulfilmentMethod)
        {
            return Enum.GetName(typeof(OrderFulfilmentMethod), fulfilmentMethod);
        }
    }
}
