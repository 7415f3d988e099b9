/*
 * Loads a restaurant's menu for one fulfilment method and keeps it in the shared fields
 * m_LocationMenu and m_RestaurantMenuCategories, which LoadCartData then relies on. A cached menu
 * is used directly unless there is no cache entry or it is flagged for checking. In those cases
 * the server is asked with the cached menu id and last-modified value, so a NotModified reply
 * reuses the cached copy. Errors are reported to analytics, and with an expired cache off the Home
 * page the user may be asked to retry, which calls the method again. LoadCartData checks the menu
 * with HasValidMenuAsync, then fills or clears the sticky cart summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using Peltebex.Order.Models;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        #region Methods

        /// <summary>
        /// Exceptions are not rethrown; they are stored in Exception. IsValid is set true only on
        /// paths that produced a menu or a NotModified answer.
        /// </summary>
        public async Task<ApiResponse<LocationMenu>> GetLocationMenuWithResponseAsync(string restaurantId, OrderFulfilmentMethod fulfilmentMethod,
            PageType calledFromPage, CancellationToken? cancellationToken)
        {
            var request = new Request();
            var returnValue = new ApiResponse<LocationMenu>();

            try
            {
                var tempLocationMenuCache = await LocationMenuCacheHelper.GetDataAsync(restaurantId, fulfilmentMethod);

                // The server is contacted when no cache entry exists or its ShouldCheck flag is
                // true. Every other case falls through to the cache-only branch at the end.
                if (tempLocationMenuCache == null || tempLocationMenuCache?.ShouldCheck == true)
                {
                    // With no cache entry, the menu id and last-modified arguments are null, so
                    // the server has nothing to compare against.
                    returnValue.DataResponse = await request.GetOrderMenuDataAsync(restaurantId,
                        AppSettings.LocaleConfig.DefaultLocale.Code, GetFulfilmentMethod(fulfilmentMethod),
                        tempLocationMenuCache?.Menu?.Id, tempLocationMenuCache?.LastModified, null);

                    // This runs before the result is checked, so a failed request still counts as
                    // a check. Device UTC time is used when the server sends no time.
                    LocationMenuCacheHelper.UpdateMenuLastChecked(restaurantId, fulfilmentMethod,
                        returnValue.DataResponse.ServerTime ?? DateTime.UtcNow);

                    // NotModified counts as success even when ErrorCode is not zero.
                    if (returnValue.DataResponse.ErrorCode == 0 || returnValue.DataResponse.StatusCode == HttpStatusCode.NotModified)
                    {
                        AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetLocationMenu, returnValue.DataResponse.Data is not null,
                            returnValue.DataResponse.ErrorCode, returnValue.DataResponse.StatusCode);

                        // We only need to re-cache the location
                        if (returnValue.DataResponse.StatusCode == HttpStatusCode.NotModified)
                        {
                            // If NotModified arrives with no cache entry, the menu and categories
                            // become null.
                            m_LocationMenu = tempLocationMenuCache?.Menu;
                            returnValue.Data = m_LocationMenu;
                            m_RestaurantMenuCategories = m_LocationMenu?.Categories?.ToList();

                            // If value cached doesn't match server time, it means that at some point the menu was modified
                            if (tempLocationMenuCache != null)
                                await LocationMenuCacheHelper.ConfirmMenuStillValidAsync(restaurantId, fulfilmentMethod, returnValue.ServiceResponse.ServerTime);
                        }
                        else
                        {
                            m_LocationMenu = returnValue.DataResponse.Data;
                            // When the new menu has no categories, m_RestaurantMenuCategories
                            // keeps the list from an earlier load.
                            var categories = m_LocationMenu?.Categories;
                            if (categories != null)
                            {
                                m_RestaurantMenuCategories = new List<MenuCategory>();
                                m_RestaurantMenuCategories.AddRange(categories);
                            }
                            // The LastModified and ServerTime saved here are what the next
                            // conditional request sends back.
                            await LocationMenuCacheHelper.UpdateMenuAsync(restaurantId, fulfilmentMethod,
                                m_LocationMenu, returnValue.DataResponse.LastModified, returnValue.DataResponse.ServerTime);
                        }

                        returnValue.IsValid = true;
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetLocationMenu, returnValue.DataResponse.ErrorCode, returnValue.DataResponse.StatusCode);

                        // Set menu if we get this specific error code
                        if (returnValue.DataResponse.ErrorCode == 24041)
                        {
                            // m_LocationMenu is not reassigned on this path, so the categories
                            // come from whatever menu an earlier call left in the field. IsValid
                            // is not set.
                            m_RestaurantMenuCategories = m_LocationMenu?.Categories?.ToList();
                        }
                        else if (returnValue.DataResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            // A ServiceUnavailable reply skips the cached-menu retry prompt.
                            returnValue.IsValid = false;
                            AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetLocationMenu,
                                returnValue.DataResponse.ErrorCode, returnValue.DataResponse.StatusCode);
                        }
                        else if (cancellationToken?.IsCancellationRequested != true)
                        {
                            // If a cached version of the menu exists, it's expired, and there was a connection
                            // or other non-user error, try and re-use the cached version
                            if (tempLocationMenuCache?.Expired == true)
                            {
                                // On home, we can't handle retry, since none of the code is here!
                                if (calledFromPage != PageType.Home)
                                {
                                    // The retry prompt is reached only when the cache entry
                                    // exists, has expired, and the page is not Home.
                                    var result = await RetryGetMenuAsync(returnValue.DataResponse.ErrorCode, returnValue.DataResponse.StatusCode, calledFromPage);
                                    if (result == Simplicity.UI.XF.Popup.PopupDialogResult.Positive)
                                    {
                                        // Accepting replaces the whole response with a fresh call,
                                        // which can prompt again if it fails the same way.
                                        returnValue = await GetLocationMenuWithResponseAsync(restaurantId, fulfilmentMethod,
                                            calledFromPage, cancellationToken);
                                    }
                                    else
                                    {
                                        // Declining marks the error handled, goes Home and cancels
                                        // the token. Callers sharing that token then see
                                        // cancellation.
                                        returnValue.DataResponse.ErrorWasHandled = true;
                                        NavigationHelper.GoTo(PageType.Home, true);

                                        AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetLocationMenu,
                                            returnValue.DataResponse.ErrorCode, returnValue.DataResponse.StatusCode);

                                        CancelToken(cancellationToken);
                                    }
                                }
                                else
                                {
                                    // On Home there is no prompt; the error is marked handled and
                                    // logged only.
                                    returnValue.DataResponse.ErrorWasHandled = true;
                                    AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetLocationMenu, 
                                        returnValue.DataResponse.ErrorCode, returnValue.DataResponse.StatusCode);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // tempLocationMenuCache is non-null here, because the condition above sent
                    // null entries to the server branch.
                    m_LocationMenu = tempLocationMenuCache.Menu;
                    m_RestaurantMenuCategories = m_LocationMenu?.Categories?.ToList();
                    returnValue.Data = m_LocationMenu;
                    returnValue.IsValid = true;
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is stored quietly, with no analytics or exception tracking.
                returnValue.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                // Connectivity failures are also stored without being reported.
                returnValue.Exception = ex;
            }
            catch (Exception ex)
            {
                returnValue.Exception = ex;
                
                // Only exceptions that NetworkHelper does not class as network errors are sent to
                // AppCenter.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, calledFromPage);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or observe its exceptions. The cart
        /// fields change after the menu check finishes.
        /// </summary>
        public async void LoadCartData(PageType fromPage)
        {
            var cart = ApplicationModel.Instance.Cart;

            // With no cart, the sticky cart properties keep their previous values.
            if (cart is not null)
            {
                var hasValidMenu = await HasValidMenuAsync();

                if (hasValidMenu)
                {
                    // A null CartItems makes the comparison false, which hides the cart.
                    ShowStickyCart = cart.CartItems?.Count() > 0;

                    if (ShowStickyCart)
                    {
                        // For example, items priced 3.50 × 2 and 1.00 × 1 give a CartTotal of 8.00
                        // and a CartQuantity of "3".
                        CartTotal = cart.CartItems?.Sum(x => x.Price * x.Quantity) ?? 0;
                        CartQuantity = cart.CartItems?.Sum(x => x.Quantity).ToString();
                    }
                }
                else
                {
                    // Without a valid menu the summary is cleared, so stale totals are not shown.
                    ShowStickyCart = false;
                    CartTotal = decimal.Zero;
                    CartQuantity = string.Empty;

                    // The check avoids navigating to OrderLanding when that is already the calling
                    // page.
                    if (fromPage != PageType.OrderLanding)
                        NavigationHelper.GoTo(PageType.OrderLanding);
                }
            }
        }

        #endregion
    }
}
