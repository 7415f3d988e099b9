/*
 * Builds display-ready favourites for one restaurant. It fetches the saved favourites from the
 * service, or reuses the cached list when the server answers Not Modified, then adds menu data,
 * category colours, price, energy and availability to each entry. Both methods run the same steps:
 * find the cached restaurant entry in ApplicationModel.Instance.AllFavourites, send its
 * LastUpdated value with the request, check the response, refresh the shared cache on fresh data,
 * and load the restaurant menu plus a menu fetched with no restaurant id as a fallback.
 * ProcessFavourites returns only the mapped list, while ProcessFavouritesWithData also returns the
 * raw service response. On an error response the list becomes null, the error is tracked and a
 * popup is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PriroTix.UI.Core;
using PriroTix.UI.Extensions;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// The result has three possible shapes that callers must tell apart: an empty list when
        /// VerifyServiceResponse fails or there are no items, null when the service reports an
        /// error, and otherwise one FavouritesItem per favourite in the order the source list holds
        /// them.
        /// </summary>
        public async Task<List<FavouritesItem>> ProcessFavourites(ApplicationSettings settings, ApplicationState appState,
                                                                  Request request, string restaurantId,
                                                                  PageType pagetype)
        {
            // Starts as an empty, non-null list, so a failed check or an empty favourites list
            // still returns something callers can iterate. Only the error branch below replaces it
            // with null.
            List<FavouritesItem> favourites = new List<FavouritesItem>();
            // The cached entry for this restaurant, if one exists, does two jobs: it supplies the
            // LastUpdated value for the request, and it supplies the items reused on Not Modified.
            // With no cache entry both are null.
            var restaurant = ApplicationModel.Instance.AllFavourites?.FirstOrDefault(r => r.RestaurantId == restaurantId);
            // The cached timestamp goes with the request, which is why a Not Modified status is
            // handled below. The view model's shared CancellationSource token is passed, so
            // cancelling it also stops this fetch.
            var responseData = await request.GetMenuFavourites(appState.Token, restaurantId, restaurant?.LastUpdated, CancellationSource.Token);
            // The response is examined only when this check returns true. Otherwise nothing below
            // runs and the initial empty list is returned.
            var response = await VerifyServiceResponse(responseData);
            if (response)
            {
                // Not Modified counts as success whatever ErrorCode holds, because the data then
                // comes from the local cache rather than the response body.
                if (responseData.ErrorCode == 0 || responseData.StatusCode == HttpStatusCode.NotModified)
                {
                    // App analytics
                    AnalyticsServiceHelper.TrackApiCall(pagetype, ApiEndpoint.GetMenuFavorite,
                                                        responseData.Data?.Items?.Count > 0,
                                                        responseData.ErrorCode, responseData.StatusCode);
                    // Chosen from one of two sources: the cached list on Not Modified, or the
                    // response body otherwise. Either source may leave it null.
                    List<FavoriteItem> items = null;
                    // With no cache entry for this restaurant, restaurant is null, items stays
                    // null and the method returns the empty list.
                    if (responseData.StatusCode == HttpStatusCode.NotModified)
                    {
                        // We need to use the cached items and see if the items and still available.
                        // This means we need the menu for the current location
                        items = restaurant?.FavouriteItems;
                    }
                    else
                    {
                        // Fresh items are taken from the response body, which may be null if the
                        // response carried no data.
                        items = responseData.Data?.Items; ;
                        // The shared cache is replaced with the fresh items and the server's
                        // LastModified value, so the next call sends that value and can get Not
                        // Modified back.
                        ApplicationModel.Instance.UpdateFavourites(items, restaurantId, responseData?.LastModified);
                    }

                    // Menus are loaded only when there is a non-null item list, so no menu is
                    // fetched for a missing list.
                    if (items != null)
                    {
                        // The restaurant's own menu, requested with fulfilment method Unknown. It
                        // is the main source for product builds, options, meal deal pricing and
                        // availability.
                        var menu = await GetMenuCacheAsync(pagetype, restaurantId, Peltebex.Order.Models.OrderFulfilmentMethod.Unknown);
                        // A menu requested with a null restaurant id, used only to look up product
                        // builds the restaurant menu lacks.
                        var menuFallback = await GetMenuCacheAsync(pagetype, null, Peltebex.Order.Models.OrderFulfilmentMethod.Unknown);
                        // An empty but non-null list skips the loop, leaving the result as an
                        // empty list.
                        if (items?.Count > 0)
                        {
                            for (var i = 0; i < items.Count; ++i)
                            {
                                var item = items[i];
                                // The build lookup checks the restaurant menu first. When that
                                // gives null it tries the fallback menu, and if that fails too
                                // buildLookUp stays null, so every later use of it is
                                // null-conditional.
                                var buildLookUp = menu.FindProductBuild(item.ItemId);
                                if (buildLookUp == null)
                                {
                                    buildLookUp = menuFallback.FindProductBuild(item.ItemId);
                                }

                                // Category settings are matched by Title in three steps. If a
                                // build was found, its category type's string form is used, so a
                                // type that prints as "Drinks" picks the entry titled "Drinks".
                                // Failing that, the item's own CategoryId is used. Otherwise there
                                // is no category.
                                CategorySettings categorySetting;
                                if (buildLookUp != null)
                                {
                                    categorySetting = settings.RemoteOrder.Presentation.Categories.FirstOrDefault(c => c.Title == buildLookUp?.Category?.CategoryType.ToString());
                                }
                                else if (!string.IsNullOrEmpty(item.CategoryId))
                                {
                                    categorySetting = settings.RemoteOrder.Presentation.Categories.FirstOrDefault(c => c.Title == item.CategoryId);
                                }
                                else
                                {
                                    categorySetting = null;
                                }

                                // When no category matched, or it has no Presentation, each
                                // Set…Color helper below receives null for its input.
                                var color = categorySetting?.Presentation;
                                var textColor = SetTextColor(color?.TextColor);
                                var altTextColor = SetAltTextColor(color?.AltTextColor);
                                var backgroundColor = SetBackgroundColor(color?.BackgroundColor);
                                var shadowColor = SetShadowColor(color?.ShadowColor);
                                FavouritesItem favourite = null;
                                MenuOption option = null;

                                // Availability is checked against the restaurant menu only, never
                                // the fallback. The one result sets IsAvailable and, inverted, all
                                // three not-available flags.
                                var available = item.IsAvailableForOrdering(menu);
                                // Items marked AlwaysCombo are priced as a meal deal, but only if
                                // their first stored option has an id. Without one they are priced
                                // like any other product.
                                if (item.BuildType == BuildType.AlwaysCombo) // Meal deal
                                {
                                    // Only the first stored option is used, even if the favourite
                                    // holds several.
                                    var optionId = item.Options?.FirstOrDefault()?.OptionId;
                                    // The option is taken from the menu when it can be found
                                    // there. Otherwise a MenuOption is built from the favourite's
                                    // stored option name and id, so Description below always has a
                                    // name source.
                                    if (!string.IsNullOrEmpty(optionId)) // Has meal deal option
                                    {
                                        // get option name
                                        option = menu?.FindOption(optionId) ?? new MenuOption { Name = item.Options?.FirstOrDefault()?.OptionName, Id = optionId };
                                        // Looks for the product's MealDeal build in the restaurant
                                        // menu only. The fallback menu is not searched here, so a
                                        // product found only in the fallback gets no meal deal
                                        // price.
                                        var buildType = menu?.Products?.FirstOrDefault(pr => pr.Id == item.ItemId)
                                                                     ?.Builds?.FirstOrDefault(x => x.BuildType == BuildType.MealDeal);
                                        var options = new List<MenuOption> { option };
                                        // Price and nutrition come from the MealDeal build
                                        // combined with the single chosen option. If no MealDeal
                                        // build was found, both are null.
                                        var priceAndNutrition = buildType != null ? menu?.CalculateBuildPriceAndNutrition(buildType, options) : null;
                                        var energy = NutritionHelper.GetEnergyValue(priceAndNutrition?.Nutrition);
                                        // When pricing was found the price is used directly, for
                                        // example 5.49 stays 5.49. When the build was missing the
                                        // price becomes 0m, and energy comes from a null nutrition
                                        // value.
                                        var lowestPrice = priceAndNutrition?.Price ?? 0m;
                                        // In this branch Description shows the option name, and
                                        // OptionId is set so the chosen option stays with the
                                        // favourite. ProductBuildType prefers the looked-up
                                        // build's type over the item's stored one. SubTitle is
                                        // filled only when the item itself is marked available.
                                        favourite = new FavouritesItem
                                        {
                                            Id = item.FavoriteId,
                                            Name = item.Name,
                                            ItemId = item.ItemId,
                                            Description = option.Name,
                                            BackgroundColor = backgroundColor,
                                            ShadowColor = shadowColor,
                                            NameColor = textColor,
                                            DescriptionColor = altTextColor,
                                            LowestPrice = lowestPrice,
                                            LowestEnergy = energy,
                                            ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                            ProductCategoryType = categorySetting?.CategoryType ?? Peltebex.NornenorSettings.Models.CategoryTypes.Unknown,
                                            SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp, categorySetting?.CategoryType) : string.Empty,
                                            Options = item.Options,
                                            OptionId = option?.Id,
                                            IsAvailable = available,
                                            IsItemNotAvailable = !available,
                                            IsItemPriceNotAvailable = !available,
                                            IsItemEnergyNotAvailable = !available,
                                        };
                                    }
                                    else
                                    {
                                        // An AlwaysCombo item with no usable option id takes the
                                        // product's minimum price and minimum nutrition from the
                                        // build lookup, falling back to 0m when no build was found
                                        // in either menu.
                                        favourite = new FavouritesItem
                                        {
                                            Id = item.FavoriteId,
                                            Name = item.Name,
                                            ItemId = item.ItemId,
                                            Description = item.ItemName,
                                            BackgroundColor = backgroundColor,
                                            ShadowColor = shadowColor,
                                            NameColor = textColor,
                                            DescriptionColor = altTextColor,
                                            LowestPrice = buildLookUp?.Product?.MinimumPrice ?? 0m,
                                            LowestEnergy = NutritionHelper.GetEnergyValue(buildLookUp?.Product?.MinimumNutrition),
                                            ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                            ProductCategoryType = categorySetting?.CategoryType ?? Peltebex.NornenorSettings.Models.CategoryTypes.Unknown,
                                            SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp, categorySetting?.CategoryType) : string.Empty,
                                            Options = item.Options,
                                            IsAvailable = available,
                                            IsItemNotAvailable = !available,
                                            IsItemPriceNotAvailable = !available,
                                            IsItemEnergyNotAvailable = !available,
                                        };
                                    }
                                }
                                else
                                {
                                    // The same lookup-based price and energy as above. Description
                                    // uses the item name, and OptionId is left unset.
                                    favourite = new FavouritesItem
                                    {
                                        Id = item.FavoriteId,
                                        Name = item.Name,
                                        ItemId = item.ItemId,
                                        Description = item.ItemName,
                                        BackgroundColor = backgroundColor,
                                        ShadowColor = shadowColor,
                                        NameColor = textColor,
                                        DescriptionColor = altTextColor,
                                        LowestPrice = buildLookUp?.Product?.MinimumPrice ?? 0m,
                                        LowestEnergy = NutritionHelper.GetEnergyValue(buildLookUp?.Product?.MinimumNutrition),
                                        ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                        ProductCategoryType = categorySetting?.CategoryType ?? Peltebex.NornenorSettings.Models.CategoryTypes.Unknown,
                                        SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp, categorySetting?.CategoryType) : string.Empty,
                                        Options = item.Options,
                                        IsAvailable = available,
                                        IsItemNotAvailable = !available,
                                        IsItemPriceNotAvailable = !available,
                                        IsItemEnergyNotAvailable = !available,
                                    };
                                }
                                // Set the image Uri and blurred image Uri
                                if (item.IsAvailable)
                                {
                                    // For available items the flag is passed as true and settings
                                    // as null. option is non-null only for a meal deal with an
                                    // option id.
                                    SetFavoriteImageProperties(favourite, buildLookUp, true, null, option);
                                }
                                else
                                {
                                    // Unavailable items pass the settings object along with the
                                    // false flag. Apart from the flag, this is the only difference
                                    // from the available call.
                                    SetFavoriteImageProperties(favourite, buildLookUp, item.IsAvailable, settings, option);
                                }
                                // Items are appended in loop order, so the result keeps the order
                                // of the source list.
                                favourites.Add(favourite);
                            }
                        } // favorites count > 0
                    } // items != null
                }
                else
                {
                    // Null rather than empty marks a service error, so callers can tell a failed
                    // fetch apart from a restaurant with no favourites.
                    favourites = null;
                    // App analytics for error resposne
                    AnalyticsServiceHelper.TrackApiError(pagetype, ApiEndpoint.GetMenuFavorite,
                                                         responseData.ErrorCode, responseData.StatusCode);
                    // The popup is awaited, so the method returns only after that call completes.
                    // The HTTP status is passed as its integer value.
                    await PopupMessage.Error(responseData.ErrorCode, (int)responseData.StatusCode, pagetype: pagetype, responseData.ErrorDetail, responseData.ErrorDescription);
                }
            }

            // Returns the built list, the initial empty list, or null from the error branch.
            return favourites;
        }

        /// <summary>
        /// Runs the same fetch, cache and mapping steps as ProcessFavourites, but returns both the
        /// raw service response and the mapped list. Callers can then read error codes, status or
        /// data even when the list is empty or null.
        /// </summary>
        public async Task<ApiResponse<MenuFavouriteData, List<FavouritesItem>>> ProcessFavouritesWithData(ApplicationSettings settings, ApplicationState appState,
                                                                                                        Request request, string restaurantId, PageType pagetype)
        {
            // Stays empty unless items are built, and becomes null only in the error branch,
            // matching the other method's rules.
            List<FavouritesItem> favourites = new List<FavouritesItem>();
            // Declared at method scope and overwritten for every item in the loop. It holds the
            // matched category's presentation colours, or null.
            CategoryPresentationSettings color;
            var restaurant = ApplicationModel.Instance.AllFavourites?.FirstOrDefault(r => r.RestaurantId == restaurantId);
            // The cached LastUpdated timestamp and the shared cancellation token are sent exactly
            // as in ProcessFavourites.
            var responseData = await request.GetMenuFavourites(appState.Token, restaurantId, restaurant?.LastUpdated, CancellationSource.Token);
            // When this check fails the body is skipped, but the response is still returned to the
            // caller inside the wrapper below.
            var response = await VerifyServiceResponse(responseData);
            if (response)
            {
                // Not Modified is accepted as success here too, since the data then comes from the
                // cache.
                if (responseData.ErrorCode == 0 || responseData.StatusCode == HttpStatusCode.NotModified)
                {
                    // App analytics
                    AnalyticsServiceHelper.TrackApiCall(pagetype, ApiEndpoint.GetMenuFavorite,
                                                        responseData.Data?.Items?.Count > 0,
                                                        responseData.ErrorCode, responseData.StatusCode);

                    List<FavoriteItem> items = null;
                    // On Not Modified the cached list is reused, and it may be null when this
                    // restaurant has no cache entry.
                    if (responseData.StatusCode == HttpStatusCode.NotModified)
                    {
                        // We need to use the cached items and see if the items and still available.
                        // This means we need the menu for the current location
                        items = restaurant?.FavouriteItems;
                    }
                    else
                    {
                        items = responseData.Data?.Items;
                        // Fresh items and the server's LastModified value replace the cached entry
                        // for this restaurant.
                        ApplicationModel.Instance.UpdateFavourites(items, restaurantId, responseData?.LastModified);
                    }

                    if (items != null)
                    {
                        // The restaurant menu handles pricing, options and availability. The
                        // null-restaurant menu below is used only when a product build is missing.
                        var menu = await GetMenuCacheAsync(pagetype, restaurantId, Peltebex.Order.Models.OrderFulfilmentMethod.Unknown);
                        var menuFallback = await GetMenuCacheAsync(pagetype, null, Peltebex.Order.Models.OrderFulfilmentMethod.Unknown);
                        if (items?.Count > 0)
                        {
                            for (var i = 0; i < items.Count; ++i)
                            {
                                var item = items[i];

                                // The build lookup again tries the restaurant menu first, then the
                                // fallback. A null result is handled by the null-conditional uses
                                // that follow.
                                var buildLookUp = menu.FindProductBuild(item.ItemId);
                                if (buildLookUp == null)
                                {
                                    buildLookUp = menuFallback.FindProductBuild(item.ItemId);
                                }

                                CategorySettings categorySetting;
                                if (buildLookUp != null)
                                {
                                    // A matched build's category type string is compared to
                                    // category Titles. If there is no build, the item's CategoryId
                                    // is used, and with neither no category applies.
                                    categorySetting = settings.RemoteOrder.Presentation.Categories.FirstOrDefault(c => c.Title == buildLookUp?.Category?.CategoryType.ToString());
                                }
                                else if (!string.IsNullOrEmpty(item.CategoryId))
                                {
                                    categorySetting = settings.RemoteOrder.Presentation.Categories.FirstOrDefault(c => c.Title == item.CategoryId);
                                }
                                else
                                {
                                    categorySetting = null;
                                }

                                color = categorySetting?.Presentation;
                                var textColor = SetTextColor(color?.TextColor);
                                var altTextColor = SetAltTextColor(color?.AltTextColor);
                                var backgroundColor = SetBackgroundColor(color?.BackgroundColor);
                                var shadowColor = SetShadowColor(color?.ShadowColor);
                                FavouritesItem favourite = null;
                                MenuOption option = null;

                                // Availability comes from the restaurant menu alone and drives all
                                // four availability flags.
                                var available = item.IsAvailableForOrdering(menu);
                                if (item.BuildType == BuildType.AlwaysCombo) //Meal deal
                                {
                                    var optionId = item.Options?.FirstOrDefault()?.OptionId;
                                    //get option name
                                    if (!string.IsNullOrEmpty(optionId))
                                    {
                                        // A menu option is preferred, and when it cannot be found
                                        // one is built from the stored option name and id.
                                        option = menu?.FindOption(optionId);
                                        if (option == null)
                                        {
                                            option = new MenuOption() { Name = item.Options?.FirstOrDefault()?.OptionName, Id = optionId };
                                        }

                                        // Only the restaurant menu's MealDeal build is priced.
                                        // Without one, LowestPrice is 0m.
                                        var buildType = menu?.Products?.FirstOrDefault(pr => pr.Id == item.ItemId)
                                                                     ?.Builds?.FirstOrDefault(x => x.BuildType == BuildType.MealDeal);
                                        List<MenuOption> options = new List<MenuOption> { option };
                                        // The chosen option is priced with the MealDeal build as a
                                        // one-element list.
                                        var priceAndNutrition = buildType != null ? menu?.CalculateBuildPriceAndNutrition(buildType, options) : null;
                                        var energy = NutritionHelper.GetEnergyValue(priceAndNutrition?.Nutrition);
                                        var lowestPrice = priceAndNutrition?.Price ?? 0m;
                                        // GetSubTitleForFavourite is called here with only the
                                        // build lookup, while ProcessFavourites also passes the
                                        // category type. Subtitles from the two methods can
                                        // therefore differ for the same item.
                                        favourite = new FavouritesItem()
                                        {
                                            Id = item.FavoriteId,
                                            Name = item.Name,
                                            ItemId = item.ItemId,
                                            Description = option.Name,
                                            BackgroundColor = backgroundColor,
                                            ShadowColor = shadowColor,
                                            NameColor = textColor,
                                            DescriptionColor = altTextColor,
                                            LowestPrice = lowestPrice,
                                            LowestEnergy = energy,
                                            ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                            ProductCategoryType = categorySetting?.CategoryType ?? Peltebex.NornenorSettings.Models.CategoryTypes.Unknown,
                                            SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp) : string.Empty,
                                            Options = item.Options,
                                            OptionId = option?.Id,
                                            IsAvailable = available,
                                            IsItemNotAvailable = !available,
                                            IsItemPriceNotAvailable = !available,
                                            IsItemEnergyNotAvailable = !available,
                                        };
                                    }

                                    else
                                    {
                                        // Without an option id, an AlwaysCombo item falls back to
                                        // the product's minimum price and nutrition from the
                                        // lookup.
                                        favourite = new FavouritesItem()
                                        {
                                            Id = item.FavoriteId,
                                            Name = item.Name,
                                            ItemId = item.ItemId,
                                            Description = item.ItemName,
                                            BackgroundColor = backgroundColor,
                                            ShadowColor = shadowColor,
                                            NameColor = textColor,
                                            DescriptionColor = altTextColor,
                                            LowestPrice = buildLookUp?.Product?.MinimumPrice ?? 0m,
                                            LowestEnergy = NutritionHelper.GetEnergyValue(buildLookUp?.Product?.MinimumNutrition),
                                            ProductCategoryType = categorySetting?.CategoryType ?? Peltebex.NornenorSettings.Models.CategoryTypes.Unknown,
                                            ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                            SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp) : string.Empty,
                                            Options = item.Options,
                                            IsAvailable = available,
                                            IsItemNotAvailable = !available,
                                            IsItemPriceNotAvailable = !available,
                                            IsItemEnergyNotAvailable = !available,
                                        };
                                    }
                                }
                                else
                                {
                                    // A standard favourite uses the lookup's minimum price and
                                    // energy, with 0m when no build was found.
                                    favourite = new FavouritesItem()
                                    {
                                        Id = item.FavoriteId,
                                        Name = item.Name,
                                        ItemId = item.ItemId,
                                        Description = item.ItemName,
                                        BackgroundColor = backgroundColor,
                                        ShadowColor = shadowColor,
                                        NameColor = textColor,
                                        DescriptionColor = altTextColor,
                                        LowestPrice = buildLookUp?.Product?.MinimumPrice ?? 0m,
                                        LowestEnergy = NutritionHelper.GetEnergyValue(buildLookUp?.Product?.MinimumNutrition),
                                        ProductCategoryType = categorySetting?.CategoryType ?? Peltebex.NornenorSettings.Models.CategoryTypes.Unknown,
                                        ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                        SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp) : string.Empty,
                                        Options = item.Options,
                                        IsAvailable = available,
                                        IsItemNotAvailable = !available,
                                        IsItemPriceNotAvailable = !available,
                                        IsItemEnergyNotAvailable = !available,
                                    };
                                }
                                // Set the image Uri and blurred image Uri
                                if (item.IsAvailable)
                                {
                                    // Available items get the true flag and no settings object.
                                    SetFavoriteImageProperties(favourite, buildLookUp, true, null, option);
                                }
                                else
                                {
                                    // Unavailable items pass the settings object with the false
                                    // flag.
                                    SetFavoriteImageProperties(favourite, buildLookUp, item.IsAvailable, settings, option);
                                }
                                // Appended in source order.
                                favourites.Add(favourite);
                            }
                        } // favorites count > 0
                    } // items != null
                }
                else
                {
                    // The list is set to null so callers can see the error, while the raw response
                    // is still returned in DataResponse.
                    favourites = null;
                    // App analytics for error resposne
                    AnalyticsServiceHelper.TrackApiError(pagetype, ApiEndpoint.GetMenuFavorite,
                                                         responseData.ErrorCode, responseData.StatusCode);
                    // The popup is awaited before the wrapper is built and returned.
                    await PopupMessage.Error(responseData.ErrorCode, (int)responseData.StatusCode, pagetype: pagetype, responseData.ErrorDetail, responseData.ErrorDescription);
                }
            }

            // DataResponse is the raw response in every path, including a failed check or an
            // error. Data holds the empty list, null, or the built favourites.
            return new ApiResponse<MenuFavouriteData, List<FavouritesItem>>
            {
                DataResponse = responseData,
                Data = favourites
            };
        }

    } // End of class
} // End of namespace
