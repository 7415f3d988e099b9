/*
 * Loads a restaurant's saved favourites and its location menu for a view model, each by combining
 * a local cache with a conditional server request. GetFavouritesWithResponse sends the
 * last-updated time held in ApplicationModel.Instance.AllFavourites. On a 304 Not Modified reply
 * it reuses the stored items, and otherwise it stores the fresh ones. It then matches each item
 * against the restaurant's cached menu and the menu cached without a restaurant id to build
 * display-ready FavouritesItem entries. GetLocationMenuAsync fills the shared m_LocationMenu and
 * m_RestaurantMenuCategories fields from LocationMenuCacheHelper, asking the server only when
 * there is no cache or the cache says a check is due.
 */
namespace PriroTix.UI.ViewModels
{
    using Newtonsoft.Json;
    using PriroTix.AppResources;
    using PriroTix.UI.Core;
    using PriroTix.UI.Helpers;
    using PriroTix.UI.Models;
    using PriroTix.UI.Services;
    using Simplicity.UI.XF.Popup;
    using Peltebex.Order.Models;
    using Peltebex.NornenorSettings.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class BaseOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Build favourites, filtered from all favourites
        /// </summary>
        /// <param name="settings">The settings</param>
        /// <param name="appState">The application state.</param>
        /// <param name="restaurantId">The restaurant identifier.</param>
        /// <param name="pagetype">The calling page type.</param>
        /// <returns>Api response containing favourites</returns>
        public async Task<ApiResponse<MenuFavouriteData, List<FavouritesItem>>> GetFavouritesWithResponse(ApplicationSettings settings, ApplicationState appState, Request request, string restaurantId, PageType pagetype)
        {
            // The response starts with an empty list as Data, so paths that finish without an
            // error still return an empty list rather than null; only a rejected reply and the
            // general exception path reset Data to null.
            var apiResponse = new ApiResponse<MenuFavouriteData, List<FavouritesItem>>();
            var result = new List<FavouritesItem>();
            apiResponse.Data = result;

            try
            {
                // The stored entry for this restaurant supplies the timestamp for the conditional
                // request and, on a 304 reply, the items to reuse; it is null when nothing has
                // been stored for this restaurant, and null is then sent as the timestamp.
                FavouritesPerRestaurant lastFavourite = ApplicationModel.Instance.AllFavourites?.FirstOrDefault(f => f.RestaurantId == restaurantId);

                var restaurantFavourites = await request.GetMenuFavourites(appState?.Token,
                                                                           restaurantId,
                                                                           lastFavourite?.LastUpdated);

                //request should only return 304 if it has not been updated so if there isn't any,
                //should not happen, but just extra sanity check in case
                if (await VerifyServiceResponse(restaurantFavourites))
                {
                    // A reply is accepted with error code 0 or with status 304; any other
                    // combination goes to the else branch, which clears Data and records the API
                    // error.
                    if (restaurantFavourites.ErrorCode == 0 || restaurantFavourites.StatusCode == HttpStatusCode.NotModified)
                    {
                        //track API call
                        AnalyticsServiceHelper.TrackApiCall(pagetype, ApiEndpoint.GetMenuFavorite, restaurantFavourites.Data?.Items?.Count > 0, restaurantFavourites.ErrorCode, restaurantFavourites.StatusCode);

                        List<FavoriteItem> items = null;

                        // A 304 reply carries no items, so the list saved by the previous fetch is
                        // reused; if nothing had been stored, items stays null and the loop is
                        // skipped, but the call still counts as valid.
                        if (restaurantFavourites.StatusCode == HttpStatusCode.NotModified)
                        {
                            items = lastFavourite?.FavouriteItems;
                        }
                        else
                        {
                            // A fresh reply's items and LastModified are stored together, so the
                            // next call sends that timestamp and can receive 304 if nothing has
                            // changed.
                            items = restaurantFavourites.Data?.Items;
                            ApplicationModel.Instance.UpdateFavourites(items, restaurantId, restaurantFavourites?.LastModified);
                        }

                        if (items != null)
                        {
                            if (items?.Count > 0)
                            {
                                // The restaurant's own menu is searched first, and the menu cached
                                // without a restaurant id serves as a fallback for products it
                                // lacks; only the restaurant menu is used for availability and
                                // option lookup.
                                var menu = await GetMenuCacheAsync(pagetype, restaurantId);
                                var quickOrder = await GetMenuCacheAsync(pagetype);

                                for (int i = 0; i < items?.Count; i++)
                                {
                                    FavoriteItem item = items[i];

                                    // buildLookUp stays null when neither menu has the product,
                                    // which drives the fallbacks for category, price and build
                                    // type below.
                                    MenuProductBuildLookup buildLookUp = menu?.FindProductBuild(item.ItemId);
                                    if (buildLookUp == null)
                                    {
                                        buildLookUp = quickOrder?.FindProductBuild(item.ItemId);
                                    }

                                    CategorySettings category = null;
                                    if (buildLookUp != null)
                                    {
                                        // The category comes from the first category of the
                                        // matched product; without a match it comes from the
                                        // CategoryId saved on the favourite, and with neither, no
                                        // category applies.
                                        category = settings.RemoteOrder.Presentation.Categories.FirstOrDefault(c => c.Id == buildLookUp.Product?.Categories?.FirstOrDefault()?.Id);
                                    }
                                    else if (!string.IsNullOrEmpty(item.CategoryId))
                                    {
                                        category = settings.RemoteOrder.Presentation.Categories.FirstOrDefault(c => c.Id == item.CategoryId);
                                    }
                                    else
                                    {
                                        category = null;
                                    }

                                    // With no category, or a category without presentation, each
                                    // colour setter receives null and so decides the colour by
                                    // itself.
                                    ColorSettings presentation = category?.Presentation;
                                    Color nameColor = SetTextColor(presentation?.TextColor);
                                    Color descriptionColor = SetAltTextColor(presentation?.AltTextColor);
                                    Color backgroundColor = SetBackgroundColor(presentation?.BackgroundColor);
                                    Color shadowColor = SetShadowColor(presentation?.ShadowColor);
                                    // Availability is checked against the restaurant menu only,
                                    // while SubTitle and the image branch below use
                                    // item.IsAvailable, so the two values can differ for the same
                                    // item.
                                    bool isAvailable = item.IsAvailableForOrdering(menu);
                                    // A Custom build is treated as a meal. Its description and
                                    // option lookup read the first saved option when one is
                                    // present; otherwise the item name is used as description.
                                    bool isMeal = item.BuildType == Peltebex.Order.Models.BuildType.Custom;

                                    // Without a matched product, LowestPrice is 0, GetEnergyValue
                                    // is passed null and ProductBuildType falls back to the
                                    // favourite's own BuildType. The three not-available flags are
                                    // all the negation of isAvailable.
                                    var favouriteItem = new FavouritesItem()
                                    {
                                        Id = item.FavoriteId,
                                        Name = item.Name,
                                        ItemId = item.ItemId,
                                        Description = isMeal ? item.Options?.FirstOrDefault()?.OptionName ?? item.ItemName : item.ItemName,
                                        BackgroundColor = backgroundColor,
                                        ShadowColor = shadowColor,
                                        NameColor = nameColor,
                                        DescriptionColor = descriptionColor,
                                        LowestPrice = buildLookUp?.Product?.MinimumPrice ?? 0,
                                        LowestEnergy = NutritionHelper.GetEnergyValue(buildLookUp?.Product?.MinimumNutrition),
                                        ProductBuildType = buildLookUp?.Build?.BuildType ?? item.BuildType,
                                        ProductCategoryType = category?.CategoryType ?? CategoryTypes.none,
                                        SubTitle = item.IsAvailable ? GetSubTitleForFavourite(buildLookUp, category?.CategoryType) : string.Empty,
                                        Options = item.Options,
                                        OptionId = item.Options?.FirstOrDefault()?.OptionId,
                                        IsAvailable = isAvailable,
                                        IsItemNotAvailable = !isAvailable,
                                        IsItemPriceNotAvailable = !isAvailable,
                                        IsItemEnergyNotAvailable = !isAvailable
                                    };

                                    MenuOption searchOption = null;

                                    // For a Custom build, the first saved option is looked up in
                                    // the restaurant menu for its image. When the menu lacks it, a
                                    // MenuOption is built from the saved id and name so that an
                                    // option is still passed on.
                                    if (isMeal && item.Options?.FirstOrDefault() != null)
                                    {
                                        string optionId = item.Options.FirstOrDefault().OptionId;
                                        searchOption = menu?.FindOption(optionId);

                                        if (searchOption == null)
                                        {
                                            searchOption = new MenuOption();
                                            searchOption.Name = item.Options.FirstOrDefault().OptionName;
                                            searchOption.Id = item.Options.FirstOrDefault().OptionId;
                                        }
                                    }

                                    // Available items pass true and no settings, while unavailable
                                    // items pass false together with settings, which only this
                                    // branch supplies.
                                    if (item.IsAvailable)
                                    {
                                        SetFavoriteImageProperties(favouriteItem, buildLookUp, isMenuItemAvailable: true, option: searchOption);
                                    }
                                    else
                                    {
                                        SetFavoriteImageProperties(favouriteItem, buildLookUp, item.IsAvailable, settings, option: searchOption);
                                    }

                                    // Entries are added in the order the reply or the stored list
                                    // holds them.
                                    result.Add(favouriteItem);
                                }

                                //no need to keep these menus but code will clean up memory
                                menu = null;
                                quickOrder = null;
                            }
                        }

                        // IsValid is set for every accepted reply, even when the resulting list is
                        // empty.
                        apiResponse.IsValid = true;

                        //memory clean up
                        items = null;
                    }
                    else
                    {
                        //set no results data to Response without a message
                        apiResponse.Data = null;

                        //track API error
                        AnalyticsServiceHelper.TrackApiError(pagetype, ApiEndpoint.GetMenuFavorite, restaurantFavourites.ErrorCode, restaurantFavourites.StatusCode);
                    }
                }

                //memory clean up
                lastFavourite = null;
                restaurantFavourites = null;
            }
            catch (OperationCanceledException e)
            {
                // Cancellation and connectivity failures keep the empty list in Data and are not
                // sent to AppCenter; only the exception is recorded on the response.
                apiResponse.Exception = e;
            }
            catch (ConnectivityException c)
            {
                apiResponse.Exception = c;
            }
            catch (Exception e)
            {
                //memory clean up
                apiResponse.Data = null;
                apiResponse.Exception = e;

                // Other exceptions are sent to AppCenter unless NetworkHelper classifies them as
                // network failures.
                if (!NetworkHelper.IsNetworkException(e)) { AppCenterHelper.TrackException(e, pagetype); }
            }

            // IsValid is not set on any exception path or when VerifyServiceResponse rejects the
            // reply, so callers judge the outcome from IsValid, Data and Exception.
            return apiResponse;
        }

        /// <summary>
        /// Requests the location menu.
        /// </summary>
        /// <param name="restaurantId">The restaurant identifier.</param>
        /// <param name="fulfilmentMethod">The fulfilment method.</param>
        /// <param name="calledFromPage">Page which called this service</param>
        /// <returns> True if menu is up to date and valid for use. False otherwise, and displays error message to user.</returns>
        protected async Task<bool> GetLocationMenuAsync(string restaurantId, OrderFulfilmentMethod fulfilmentMethod, PageType calledFromPage)
        {
            try
            {
                var request = new Request();
                var isValid = false;

                // The cache is keyed by both restaurant and fulfilment method, so each method has
                // its own menu and expiry.
                var cache = await LocationMenuCacheHelper.GetDataAsync(restaurantId, fulfilmentMethod);

                // A request goes out only when nothing is cached or the cache says a check is due;
                // otherwise the cached menu is used directly.
                if (cache == null || cache.ShouldCheck)
                {
                    // The cached menu id and LastModified make this a conditional request, and
                    // both are null when there is no cache. The locale is always the configured
                    // default.
                    var locationMenuData = await request.GetOrderMenuDataAsync(restaurantId, Core.Config.AppSettings.LocaleConfig.DefaultLocale.Code, GetFulfilmentMethod(fulfilmentMethod), cache?.Menu?.Id, cache?.LastModified);

                    //last checked should be updated regardless of response for expiry check
                    LocationMenuCacheHelper.UpdateMenuLastChecked(restaurantId, fulfilmentMethod, locationMenuData.ServerTime ?? DateTimeOffset.UtcNow);

                    //request should only return 304 if it has not been updated so if there isn't any,
                    //should not happen, but just extra sanity check in case
                    if (locationMenuData.ErrorCode == 0 || locationMenuData.StatusCode == HttpStatusCode.NotModified)
                    {
                        AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetLocationMenu, locationMenuData.Data != null, locationMenuData.ErrorCode, locationMenuData.StatusCode);

                        if (locationMenuData.StatusCode == HttpStatusCode.NotModified)
                        {
                            //not modified then use current cache
                            m_LocationMenu = cache?.Menu;
                            // On 304 the fields are filled from the cached menu, and its
                            // categories are copied into a new list. If there is no cache,
                            // m_LocationMenu becomes null and the method still returns true.
                            m_RestaurantMenuCategories = ((Peltebex.Order.Models.Menu)m_LocationMenu)?.Categories?.ToList();

                            //update timestamp anyway to reset expiry time
                            if (cache != null)
                            {
                                // Only an existing cache entry is confirmed, which resets its
                                // expiry with the server time.
                                await LocationMenuCacheHelper.ConfirmMenuStillValidAsync(restaurantId, fulfilmentMethod, locationMenuData.ServerTime);
                            }
                        }
                        else
                        {
                            m_LocationMenu = locationMenuData.Data;
                            var menuCategories = ((Peltebex.Order.Models.Menu)m_LocationMenu)?.Categories;

                            // If the new menu has no categories, m_RestaurantMenuCategories keeps
                            // its previous value rather than being cleared.
                            if (menuCategories != null)
                            {
                                m_RestaurantMenuCategories = new List<MenuCategory>();
                                m_RestaurantMenuCategories.AddRange(menuCategories);
                            }

                            //updates current stored cache
                            await LocationMenuCacheHelper.UpdateMenuAsync(restaurantId, fulfilmentMethod, m_LocationMenu, locationMenuData.LastModified, locationMenuData.ServerTime);
                        }

                        // On every error path isValid stays false unless a retry confirmed by the
                        // user succeeds.
                        isValid = true;
                    }
                    else
                    {
                        //no errors for not busy since this won't always bring back a response (e.g. 304)
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetLocationMenu, locationMenuData.ErrorCode, locationMenuData.StatusCode);

                        // For error code 24041 no popup is shown; the categories are rebuilt from
                        // whatever menu m_LocationMenu already holds, and false is returned.
                        if (locationMenuData.ErrorCode == 24041)
                        {
                            m_RestaurantMenuCategories = ((Peltebex.Order.Models.Menu)m_LocationMenu)?.Categories?.ToList();
                        }
                        else if (cache?.Expired ?? false)
                        {
                            // An expired cache cannot be used, so the user is offered a retry.
                            // Confirming calls this method again, which re-reads the cache and
                            // repeats the request, and this can repeat as often as the user
                            // confirms.
                            var result = await RetryGetMenuAsync(locationMenuData.ErrorCode, locationMenuData.StatusCode, calledFromPage);

                            if (result == PopupDialogResult.Confirmed)
                            {
                                isValid = await GetLocationMenuAsync(restaurantId, fulfilmentMethod, calledFromPage);
                            }
                            else
                            {
                                isValid = false;
                            }
                        }
                        else
                        {
                            // This branch runs when the cache is missing or not yet expired; only
                            // an error popup with the server's details is shown, and false is
                            // returned.
                            await PopupMessage.Error(
                                                     locationMenuData.ErrorCode,
                                                     (int)locationMenuData.StatusCode,
                                                     calledFromPage,
                                                     locationMenuData.ErrorDetail);
                        }
                    }
                }
                else
                {
                    //using cached menu so no error.
                    isValid = true;
                    // cache is non-null here because the null case took the request branch.
                    m_LocationMenu = cache.Menu;
                    m_RestaurantMenuCategories = ((Peltebex.Order.Models.Menu)m_LocationMenu)?.Categories?.ToList();
                }
 
                return isValid;

            }
            catch (OperationCanceledException)
            {
                // The timeout popup appears only while the view model is not disposed and its own
                // CancellationSource did not request the cancellation, so a deliberate
                // cancellation stays silent.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception error)
            {
                AppCenterHelper.TrackException(error, calledFromPage);
                // Unexpected exceptions are tracked and then shown with int.MinValue in place of
                // both the error code and the status code.
                await PopupMessage.Error(int.MinValue, int.MinValue, calledFromPage);
            }

            // Every catch path falls through to this point, so any exception yields false.
            return false;
        }
    }
}
