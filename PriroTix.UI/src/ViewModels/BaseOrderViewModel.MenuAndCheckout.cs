/*
 * Loads and caches the country menu, fetches card balances, confirms and completes the current
 * cart's order, builds favourite subtitles and images, and writes restaurant data into the
 * restaurant cache. Network results are checked by HTTP status plus an error code of 0, reported
 * to analytics, and on failure either turned into user popups or returned to the caller inside an
 * ApiResponse. State shared across these members includes ApplicationModel.Instance (Cart,
 * ApplicationSettings, fulfilment method), the cache helpers, the CancellationSource, and the
 * image base URL and resource assembly name fields. Order calls need a valid app state and a
 * non-empty cart; otherwise they return without a request.
 */
using Newtonsoft.Json;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using CardBalance = PriroTix.UI.Models.CardBalance;
using Menu = Peltebex.Order.Models.Menu;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Cancels the shared CancellationSource, not the passed token, and only when a token is
        /// given that can be cancelled. A null argument or CancellationToken.None (CanBeCanceled is
        /// false) leaves the source untouched.
        /// </summary>
        private void CancelToken(CancellationToken? cancellationToken = null)
        {
            if (cancellationToken != null && cancellationToken.HasValue)
            {
                if (cancellationToken.Value.CanBeCanceled)
                {
                    CancellationSource?.Cancel();
                }
            }
        }

        /// <summary>
        /// Returns the country menu from cache when it is present and unexpired, with no request;
        /// DataResponse then stays null. Otherwise it fetches the menu and then fetches or
        /// refreshes the application settings. IsValid false means the user declined a retry or the
        /// settings call returned Conflict. IsValid true with null Data means a failure whose codes
        /// sit in DataResponse. Cancellation and connectivity exceptions are rethrown, and other
        /// exceptions are stored in Exception.
        /// </summary>
        public async Task<ApiResponse<Menu>> GetCountryMenuWithResponseAsync(PageType calledFromPage, CancellationToken? cancellationToken = null, bool swallowRetryError = false)
        {
            ApiResponse<Menu> retVal = new ApiResponse<Menu>();
            // The cache object itself may be null, so every later read of it uses null-conditional
            // access.
            CountryMenuCache cache = await CountryMenuCacheHelper.GetDataAsync();
            if (cache?.Menu == null || cache.Expired)
            {
                try
                {
                    var request = new Request();
                    // Sends the cached menu Id with the request so the server can answer
                    // NotModified. When there is no cache, the Id is null.
                    Services.DataResponse<Menu> menuResult = await request.GetCountryMenuAsync(Core.Config.AppSettings.LocaleConfig.DefaultLocale.Code, cache?.Menu?.Id, null, cancellationToken);
                    retVal.DataResponse = menuResult;

                    // && binds tighter than ||, so this reads "no token, or a token that has not
                    // been cancelled". A cancelled token goes to the else branch below, which
                    // keeps the response but marks it cancelled.
                    if (cancellationToken == null || cancellationToken.HasValue && !cancellationToken.Value.IsCancellationRequested)
                    {
                        // NotModified counts as success whatever its ErrorCode. Any other status
                        // counts as success only when it is OK with ErrorCode 0.
                        if ((menuResult.StatusCode == HttpStatusCode.OK && menuResult.ErrorCode == 0) || menuResult.StatusCode == HttpStatusCode.NotModified)
                        {
                            AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetCountryMenu, menuResult.Data != null, menuResult.ErrorCode, menuResult.StatusCode);
                            if (menuResult.StatusCode == HttpStatusCode.NotModified)
                            {
                                // NotModified carries no menu body, so the cached copy stays the
                                // current menu.
                                await CountryMenuCacheHelper.ConfirmMenuStillValidAsync(menuResult.ServerTime);
                                // The returned Data is filled from the cache so callers see a menu
                                // the same way as after a full download.
                                menuResult.Data = cache.Menu;
                            }
                            else
                            {
                                // Stores the new menu together with its LastModified and the
                                // server time, for later expiry checks and conditional requests.
                                await CountryMenuCacheHelper.UpdateMenuAsync(menuResult.Data, menuResult.LastModified, menuResult.ServerTime);
                            }
                            // The menu is recorded here, but every settings failure branch below
                            // builds a new ApiResponse. A settings failure therefore returns
                            // without this menu.
                            retVal.Data = menuResult.Data;
                            retVal.IsValid = true;

                            // When no settings have been loaded yet, they are fetched
                            // unconditionally and always passed to Init on success.
                            if (ApplicationModel.Instance.ApplicationSettings == null)
                            {
                                Services.DataResponse<ApplicationSettingsResponse> dsResult = await request.GetNornenorAppSettings(null);

                                if (dsResult.StatusCode == HttpStatusCode.OK && dsResult.ErrorCode == 0)
                                {
                                    AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.Data != null, dsResult.ErrorCode, dsResult.StatusCode);
                                    await ApplicationSettingsCacheHelper.UpdateAppSettingsAsync(dsResult);
                                    // Init is fed from the cache after the update, so the model
                                    // gets the same data that was persisted rather than the raw
                                    // response.
                                    ApplicationModel.Instance.Init(await ApplicationSettingsCacheHelper.GetDataAsync(), calledFromPage);
                                }
                                else
                                {
                                    AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.ErrorCode, dsResult.StatusCode);

                                    // With swallowRetryError true, a settings failure is only
                                    // tracked. retVal keeps the menu with IsValid true.
                                    if (swallowRetryError == false)
                                    {
                                        Services.DataResponse<ApplicationSettingsResponse> result = dsResult;
                                        // Only a gateway timeout offers the retry dialog, and it
                                        // allows a single repeat. Conflict and other errors go
                                        // straight to the branches further down.
                                        if (result.StatusCode == HttpStatusCode.GatewayTimeout)
                                        {
                                            PopupDialogResult pageResult = await RetryGetMenuAsync(dsResult.ErrorCode, dsResult.StatusCode, calledFromPage);

                                            // Ok repeats the settings request once. Any other
                                            // dialog result ends with IsValid false and no data.
                                            if (pageResult == PopupDialogResult.Ok)
                                            {
                                                dsResult = await request.GetNornenorAppSettings(null);

                                                if (dsResult.StatusCode == HttpStatusCode.OK && dsResult.ErrorCode == 0)
                                                {
                                                    AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.Data != null, dsResult.ErrorCode, dsResult.StatusCode);
                                                    await ApplicationSettingsCacheHelper.UpdateAppSettingsAsync(dsResult);
                                                    ApplicationModel.Instance.Init(await ApplicationSettingsCacheHelper.GetDataAsync(), calledFromPage);
                                                }
                                                else
                                                {
                                                    AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.ErrorCode, dsResult.StatusCode);

                                                    // Conflict maps to IsValid false with no
                                                    // DataResponse, the same shape as a declined retry.
                                                    if (dsResult.StatusCode == HttpStatusCode.Conflict)
                                                    {
                                                        retVal = new ApiResponse<Menu>
                                                        {
                                                            IsValid = false,
                                                        };
                                                    }
                                                    else
                                                    {
                                                        // Other settings errors give IsValid true with null
                                                        // Data. The settings error and status codes are
                                                        // copied into a menu-typed DataResponse so the
                                                        // caller can report them.
                                                        retVal = new ApiResponse<Menu>
                                                        {
                                                            IsValid = true,
                                                            DataResponse = new Services.DataResponse<Menu>
                                                            {
                                                                Data = null,
                                                                ErrorCode = dsResult.ErrorCode,
                                                                StatusCode = dsResult.StatusCode
                                                            }
                                                        };
                                                    }
                                                }

                                            }
                                            else
                                            {

                                                retVal = new ApiResponse<Menu>
                                                {
                                                    IsValid = false,
                                                };
                                            }
                                        }
                                        else if (dsResult.StatusCode == HttpStatusCode.Conflict)
                                        {
                                            retVal = new ApiResponse<Menu>
                                            {
                                                IsValid = false,
                                            };
                                        }
                                        else
                                        {
                                            retVal = new ApiResponse<Menu>
                                            {
                                                IsValid = true,
                                                DataResponse = new Services.DataResponse<Menu>
                                                {
                                                    Data = null,
                                                    ErrorCode = dsResult.ErrorCode,
                                                    StatusCode = dsResult.StatusCode
                                                }
                                            };
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Settings already exist, so they are requested again to detect a
                                // change. Init runs only when LastModified differs from the loaded
                                // copy.
                                Services.DataResponse<ApplicationSettingsResponse> dsResult = await request.GetNornenorAppSettings(null);
                                Services.DataResponse<ApplicationSettingsResponse> result = dsResult;

                                if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                                {
                                    // Example: loaded settings and response both carry the same
                                    // LastModified, so only the call is tracked and the model is
                                    // not re-initialised.
                                    if (dsResult.LastModified != ApplicationModel.Instance.ApplicationSettings.LastModified)
                                    {
                                        AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.Data != null, dsResult.ErrorCode, dsResult.StatusCode);
                                        await ApplicationSettingsCacheHelper.UpdateAppSettingsAsync(dsResult);
                                        ApplicationModel.Instance.Init(await ApplicationSettingsCacheHelper.GetDataAsync(), calledFromPage);
                                    }
                                    else
                                    {
                                        AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.Data != null, dsResult.ErrorCode, dsResult.StatusCode);
                                    }
                                }
                                else
                                {
                                    AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.ErrorCode, dsResult.StatusCode);

                                    if (swallowRetryError == false)
                                    {
                                        // Same retry rules as the first-load path: only a gateway
                                        // timeout shows the dialog, Conflict gives IsValid false,
                                        // and other errors give IsValid true with codes and no
                                        // data.
                                        if (result.StatusCode == HttpStatusCode.GatewayTimeout)
                                        {
                                            PopupDialogResult pageResult = await RetryGetMenuAsync(dsResult.ErrorCode, dsResult.StatusCode, calledFromPage);

                                            if (pageResult == PopupDialogResult.Ok)
                                            {
                                                dsResult = await request.GetNornenorAppSettings(null);

                                                if (dsResult.StatusCode == HttpStatusCode.OK && dsResult.ErrorCode == 0)
                                                {
                                                    AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.Data != null, dsResult.ErrorCode, dsResult.StatusCode);
                                                    // After a successful retry, the settings are again
                                                    // re-initialised only when LastModified changed.
                                                    if (dsResult.LastModified != ApplicationModel.Instance.ApplicationSettings.LastModified)
                                                    {
                                                        await ApplicationSettingsCacheHelper.UpdateAppSettingsAsync(dsResult);
                                                        ApplicationModel.Instance.Init(await ApplicationSettingsCacheHelper.GetDataAsync(), calledFromPage);
                                                    }
                                                    else
                                                    {
                                                        AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.Data != null, dsResult.ErrorCode, dsResult.StatusCode);
                                                    }
                                                }
                                                else
                                                {
                                                    AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetNornenorSettingsAuth, dsResult.ErrorCode, dsResult.StatusCode);

                                                    if (dsResult.StatusCode == HttpStatusCode.Conflict)
                                                    {
                                                        retVal = new ApiResponse<Menu>
                                                        {
                                                            IsValid = false,
                                                        };
                                                    }
                                                    else
                                                    {
                                                        retVal = new ApiResponse<Menu>
                                                        {
                                                            IsValid = true,
                                                            DataResponse = new Services.DataResponse<Menu>
                                                            {
                                                                Data = null,
                                                                ErrorCode = dsResult.ErrorCode,
                                                                StatusCode = dsResult.StatusCode
                                                            }
                                                        };
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                retVal = new ApiResponse<Menu>
                                                {
                                                    IsValid = false,
                                                };
                                            }
                                        }
                                        else if (result.StatusCode == HttpStatusCode.Conflict)
                                        {
                                            retVal = new ApiResponse<Menu>
                                            {
                                                IsValid = false,
                                            };
                                        }
                                        else
                                        {
                                            retVal = new ApiResponse<Menu>
                                            {
                                                IsValid = true,
                                                DataResponse = new Services.DataResponse<Menu>
                                                {
                                                    Data = null,
                                                    ErrorCode = dsResult.ErrorCode,
                                                    StatusCode = dsResult.StatusCode
                                                }
                                            };
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Menu request failed. From here the settings are not touched at all.
                            AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetCountryMenu, menuResult.ErrorCode, menuResult.StatusCode);

                            if (swallowRetryError == false)
                            {
                                // Only a gateway timeout offers a retry. Any other menu error
                                // returns IsValid true with null Data and the menu's codes, unless
                                // swallowRetryError is set.
                                if (menuResult.StatusCode == HttpStatusCode.GatewayTimeout)
                                {

                                    PopupDialogResult result = await RetryGetMenuAsync(menuResult.ErrorCode, menuResult.StatusCode, calledFromPage);


                                    if (result == PopupDialogResult.Ok)
                                    {
                                        // The retry repeats the same locale, cached Id and token.
                                        // Unlike the first call, only OK with ErrorCode 0 counts
                                        // as success, so a NotModified reply here lands in the
                                        // error branch.
                                        Services.DataResponse<Menu> dr = await request.GetCountryMenuAsync(Core.Config.AppSettings.LocaleConfig.DefaultLocale.Code, cache?.Menu?.Id, null, cancellationToken);

                                        if (dr.StatusCode == HttpStatusCode.OK && dr.ErrorCode == 0)
                                        {
                                            AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetCountryMenu, dr.Data != null, dr.ErrorCode, dr.StatusCode);
                                            await CountryMenuCacheHelper.UpdateMenuAsync(dr.Data, dr.LastModified, dr.ServerTime);
                                            retVal = new ApiResponse<Menu> { Data = dr.Data, IsValid = true, DataResponse = dr };
                                        }
                                        else
                                        {
                                            AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetCountryMenu, dr.ErrorCode, dr.StatusCode);
                                            retVal = new ApiResponse<Menu>
                                            {
                                                IsValid = true,
                                                DataResponse = new Services.DataResponse<Menu>
                                                {
                                                    Data = null,
                                                    ErrorCode = dr.ErrorCode,
                                                    StatusCode = dr.StatusCode
                                                }
                                            };

                                        }
                                    }
                                    else
                                    {
                                        // A declined retry returns IsValid false with no
                                        // DataResponse.
                                        retVal = new ApiResponse<Menu>
                                        {
                                            IsValid = false,
                                        };
                                    }
                                }
                                else
                                {
                                    retVal = new ApiResponse<Menu>
                                    {
                                        IsValid = true,
                                        DataResponse = new Services.DataResponse<Menu>
                                        {
                                            Data = null,
                                            ErrorCode = menuResult.ErrorCode,
                                            StatusCode = menuResult.StatusCode
                                        }
                                    };
                                }
                            }
                        }
                    }
                    else
                    {
                        // Cancellation was noticed after the request returned. The response is
                        // kept, the exception is stored without throwing, and IsValid keeps its
                        // default.
                        retVal = new ApiResponse<Menu>
                        {
                            DataResponse = menuResult,
                            Exception = new OperationCanceledException()
                        };
                        // menuResult is the same object now held in retVal.DataResponse. The
                        // caller therefore also sees int.MinValue and NoContent, which mark a
                        // cancelled call for analytics.
                        menuResult.ErrorCode = int.MinValue;
                        menuResult.StatusCode = HttpStatusCode.NoContent;
                        AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetCountryMenu, menuResult.ErrorCode, menuResult.StatusCode);
                    }
                }
                catch (OperationCanceledException oce)
                {
                    retVal = new ApiResponse<Menu>
                    {
                        Exception = oce
                    };
                    // Cancellation and connectivity failures propagate to the caller, who must
                    // catch them; other exceptions are returned instead.
                    throw;
                }
                catch (ConnectivityException ce)
                {
                    retVal = new ApiResponse<Menu>
                    {
                        Exception = ce
                    };
                    throw;
                }
                catch (Exception ex)
                {
                    retVal = new ApiResponse<Menu>
                    {
                        Exception = ex
                    };

                    // Network failures are only stored in the response. Anything else is also
                    // reported to crash tracking.
                    if (!NetworkHelper.IsNetworkException(ex))
                    {
                        AppCenterHelper.TrackException(ex, calledFromPage);
                    }
                }
            }
            else
            {
                // Cache hit path: no analytics and no settings refresh happen here.
                retVal.Data = cache.Menu;
                retVal.IsValid = true;
            }

            return retVal;
        }

        /// <summary>
        /// Fetches the card balance for the token and wraps it in an ApiResponse. Unlike the menu
        /// call, every exception is captured and none is rethrown.
        /// </summary>
        public async Task<ApiResponse<CardBalance>> GetCardBalanceWithResponseAsync(string token, PageType calledFromPage, CancellationToken? cancellationToken = null)
        {
            Request request = new Request();
            ApiResponse<CardBalance> retVal = new ApiResponse<CardBalance>();

            try
            {
                retVal.DataResponse = await request.GetCardBalanceAsync(token, cancellationToken);

                // Success is judged by ErrorCode 0 alone, or by NotModified, without checking for
                // an OK status.
                if (retVal.DataResponse.ErrorCode == 0 || retVal.DataResponse.StatusCode == HttpStatusCode.NotModified)
                {
                    AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.GetCardBalance, retVal.DataResponse.Data != null, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                    retVal.IsValid = true;
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.GetCardBalance, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                }
            }
            catch (OperationCanceledException oce)
            {
                // Cancellation and connectivity exceptions are stored without crash tracking, so
                // callers must check Exception as well as IsValid.
                retVal.Exception = oce;
            }
            catch (ConnectivityException ce)
            {
                retVal.Exception = ce;
            }
            catch (Exception ex)
            {
                retVal.Exception = ex;

                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, calledFromPage);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Maps the Xamarin runtime platform to the order platform. Any platform other than Android
        /// or iOS yields All.
        /// </summary>
        public OrderPlatform GetOrderPlatform()
        {
            OrderPlatform returnVal = OrderPlatform.All;

            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    returnVal = OrderPlatform.Android;
                    break;

                case Device.iOS:
                    returnVal = OrderPlatform.iOS;
                    break;
            }

            return returnVal;
        }

        /// <summary>
        /// Confirms the cart's order with the chosen payment split and returns the payment gateway
        /// URL. It returns an empty string when the app state is invalid, the cart is missing or
        /// empty, the call fails, or no URL comes back; each failure case shows a popup.
        /// </summary>
        public async Task<string> ConfirmOrderAsync(decimal? rewardValue, decimal? giftValue, decimal? creditCardValue, PageType calledFromPage)
        {
            string paymentUrl = string.Empty;

            try
            {
                ApplicationState appState = VerifyValidAppState();

                if (appState != null)
                {
                    Cart cart = ApplicationModel.Instance.Cart;

                    if (cart != null)
                    {
                        if (cart.CartItems.Count > 0)
                        {
                            Models.Restaurant restaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();

                            // Each amount that is non-null adds one payment, in the order reward,
                            // gift card, credit card. A zero amount is still sent. Example: reward
                            // null, gift 5 and card 0 give two payments, gift card then credit
                            // card.
                            List<ConfirmOrderPayment> payments = new List<ConfirmOrderPayment>();
                            if (rewardValue != null)
                            {
                                ConfirmOrderPayment payment = new ConfirmOrderPayment
                                {
                                    Value = rewardValue,
                                    Type = ConfirmOrderPaymentType.ApiReward
                                };
                                payments.Add(payment);
                            }
                            if (giftValue != null)
                            {
                                ConfirmOrderPayment payment = new ConfirmOrderPayment
                                {
                                    Value = giftValue,
                                    Type = ConfirmOrderPaymentType.ApiGiftCard,
                                };
                                payments.Add(payment);
                            }
                            if (creditCardValue != null)
                            {
                                ConfirmOrderPayment payment = new ConfirmOrderPayment
                                {
                                    Value = creditCardValue,
                                    Type = ConfirmOrderPaymentType.ApiCreditCard,
                                };
                                payments.Add(payment);
                            }
                            var orderData = new Peltebex.Order.Models.ConfirmOrderRequestData { Payments = payments };

                            Request request = new Request();
                            // The order is identified by the cart's OrderRSN and authorised with
                            // the app state's token.
                            Services.DataResponse<OrderConfirmResponseData> result = await request.ConfirmOrder(appState.Token, cart.OrderRSN, orderData);

                            if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                            {
                                AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.ConfirmOrder, true, 0, HttpStatusCode.OK);

                                // A successful reply without a URL is treated as an invalid
                                // gateway. The user gets an error popup and the method returns an
                                // empty string.
                                if (!string.IsNullOrEmpty(result.Data?.URL))
                                    paymentUrl = result.Data?.URL;
                                else
                                {

                                    AnalyticsHelper.TrackPopup(PromptType.PopupDialog, GeneralPromptType.Ok);
                                    PopupMessage.ShowMessage(ErrorMessages.OrderError_Title, ErrorMessages.OrderError_InvalidGateway, null);
                                }


                            }
                            else
                            {
                                AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.ConfirmOrder, result.ErrorCode, result.StatusCode);
                                // Server-side errors show a popup built from the error code,
                                // status, and detail and description texts.
                                await PopupMessage.Error(result.ErrorCode, (int) result.StatusCode, calledFromPage, result.ErrorDetail, result.ErrorDescription);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation raised through the shared source, or after disposal, stays
                // silent. Any other cancellation is shown to the user as a connection timeout.
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    NotBusy();
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, calledFromPage);
                // int.MinValue for both codes marks an unexpected client-side exception in the
                // error popup.
                await PopupMessage.Error(int.MinValue, int.MinValue, calledFromPage);
            }

            return paymentUrl;
        }


        /// <summary>
        /// Completes the cart's order with the same guards and error handling as ConfirmOrderAsync.
        /// The response data is not read; only success or failure is tracked and shown.
        /// </summary>
        public async Task CompleteOrderAsync(PageType calledFromPage)
        {
            try
            {
                ApplicationState appState = VerifyValidAppState();

                if (appState != null)
                {
                    Cart cart = ApplicationModel.Instance.Cart;

                    if (cart != null)
                    {
                        if (cart.CartItems.Count > 0)
                        {
                            Request request = new Request();
                            Services.DataResponse<OrderCompleteResponseData> result = await request.CompleteOrder(appState.Token, cart.OrderRSN);

                            if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                            {
                                AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.CompleteOrder, true, 0, HttpStatusCode.OK);
                            }
                            else
                            {
                                AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.CompleteOrder, result.ErrorCode, result.StatusCode);
                                await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, calledFromPage, result.ErrorDetail, result.ErrorDescription);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    NotBusy();
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                NotBusy();
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                NotBusy();
                AppCenterHelper.TrackException(ex, calledFromPage);
                await PopupMessage.Error(int.MinValue, int.MinValue, calledFromPage);
            }
        }


        /// <summary>
        /// Reads a menu from cache only, with no network request. An empty restaurant Id means the
        /// country menu. Otherwise the location menu is keyed by the Id and the fulfilment method
        /// currently in ApplicationModel. It returns null when nothing is cached.
        /// </summary>
        public async Task<Menu> GetMenuCacheAsync(string restaurantId = null)
        {
            Menu returnValue = null;
            if (string.IsNullOrEmpty(restaurantId))
            {
                // load country menu
                CountryMenuCache countryMenuCache = await CountryMenuCacheHelper.GetDataAsync();
                returnValue = countryMenuCache?.Menu;
            }
            else
            {
                // load location menu
                LocationMenuCache locationMenuCache = await LocationMenuCacheHelper.GetDataAsync(restaurantId, ApplicationModel.Instance.OrderFulfilmentMethod);
                returnValue = locationMenuCache?.Menu;
            }

            return returnValue;
        }

        /// <summary>
        /// Network-backed overload: it goes through the fetch methods and their caches, and returns
        /// only the menu, or null. It uses the passed fulfilment method (default Pickup), not the
        /// one in ApplicationModel.
        /// </summary>
        public async Task<Menu> GetMenuCacheAsync(PageType calledFrom, string restaurantId = null, OrderFulfilmentMethod orderFulfilmentMethod = OrderFulfilmentMethod.Pickup)
        {

            Menu returnValue = null;


            if (string.IsNullOrEmpty(restaurantId))
            {
                // swallowRetryError is false here, so a gateway timeout can show a retry popup.
                // Cancellation and connectivity exceptions from the country call propagate out of
                // this method.
                var result = await GetCountryMenuWithResponseAsync(calledFrom, CancellationSource?.Token, false);
                if (result != null)
                {
                    returnValue = result.Data;
                }

            }
            else
            {
                var result = await GetLocationMenuWithResponseAsync(restaurantId, orderFulfilmentMethod, calledFrom, CancellationSource?.Token);
                if (result != null)
                {
                    returnValue = result.Data;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Wrapper that drops the response details and returns the favourites list, or null when
        /// the response is null.
        /// </summary>
        public async Task<List<FavouritesItem>> GetFavourites(ApplicationSettings settings, ApplicationState appState, Request request, string restaurantId, PageType pagetype)
        {
            var response = await GetFavouritesWithResponse(settings, appState, request, restaurantId, pagetype);
            return response?.Data;
        }
        /// <summary>
        /// Chooses a "from" price label for a favourite. A product with fewer than two builds
        /// always gets the plain From label. Otherwise the build type decides, then the category
        /// type, and the plain From label is the fallback.
        /// </summary>
        private string GetSubTitleForFavourite(MenuProductBuildLookup buildLookUp, CategoryTypes? categoryCategoryType)
        {
            string title = null;
            // Comparing a null length with 1 gives false, so a product without builds counts as
            // having no more sizes.
            bool hasMoreSizes = buildLookUp?.Product?.Builds?.Length > 1;

            if (buildLookUp?.Product?.Builds == null && categoryCategoryType == null || !hasMoreSizes)
            {
                title = CategoriesPage.From;
            }
            else
            {
                if (buildLookUp?.Build != null)
                {
                    // Example: a product with two builds whose selected build is va6 gets
                    // SixInchFrom. A build type not listed here leaves title null, so the category
                    // switch below decides.
                    switch (buildLookUp.Build.BuildType)
                    {
                        case BuildType.va6:
                        case BuildType.vaBkfst6:
                        case BuildType.va3:
                        case BuildType.va3CP:
                            title = CategoriesPage.SixInchFrom;
                            break;

                        case BuildType.wrapCrumble:
                        case BuildType.va3CP1002:
                            title = CategoriesPage.RegularFrom;
                            break;

                        case BuildType.small:
                        case BuildType.smallCrumble:
                            title = CategoriesPage.SmallFrom;
                            break;
                    }
                }

                if (string.IsNullOrEmpty(title))
                {
                    // Example: an unlisted build in the Sandwiches category gives SixInchFrom. A
                    // category not listed here falls through to From below.
                    switch (categoryCategoryType)
                    {
                        case CategoryTypes.Sandwiches:
                            title = CategoriesPage.SixInchFrom;
                            break;

                        case CategoryTypes.Salads:
                            title = CategoriesPage.SmallFrom;
                            break;

                        case CategoryTypes.Wrap:
                            title = CategoriesPage.RegularFrom;
                            break;
                    }
                }
            }

            if (string.IsNullOrEmpty(title))
            {
                title = CategoriesPage.From;
            }

            return title;
        }

        /// <summary>
        /// Sets a favourite's placeholder image resource and its image URL. The build type comes
        /// from the looked-up product's build when present, otherwise from the favourite's stored
        /// build type. That type also picks the media type used to choose among the product's
        /// images.
        /// </summary>
        private void SetFavoriteImageProperties(FavouritesItem favorite, MenuProductBuildLookup product, bool isMenuItemAvailable = true, ApplicationSettings settings = null, MenuOption option = null)
        {
            MediaType mediaType;

            // Placeholder strings are "resource name, assembly name" pairs built from the resource
            // assembly field. Build types without a case leave the placeholder unchanged and use
            // the footlong media type.
            switch (product?.Build?.BuildType ?? favorite.ProductBuildType)
            {
                case BuildType.va6:
                case BuildType.vaBkfst6:
                    mediaType = MediaType.WebCarouselImage6Inch;
                    // va6 and vaBkfst6 are the only build types that use the 6-inch carousel
                    // image. Breakfast favourites get their own placeholder.
                    if (favorite.ProductCategoryType == CategoryTypes.Breakfast)
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Sub6Inch_Breakfast.png, {m_ResourceAssemblyName}";
                    }
                    else
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Sub6Inch.png, {m_ResourceAssemblyName}";
                    }
                    break;

                case BuildType.va3:
                case BuildType.va3CP:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    if (favorite.ProductCategoryType == CategoryTypes.Breakfast)
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.SubFootlong_Breakfast.png, {m_ResourceAssemblyName}";
                    }
                    else
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.SubFootlong.png, {m_ResourceAssemblyName}";
                    }
                    break;

                case BuildType.mapak2:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.KidsPak.png, {m_ResourceAssemblyName}";
                    break;

                case BuildType.small:
                case BuildType.smallCrumble:
                case BuildType.reg:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Salad.png, {m_ResourceAssemblyName}";
                    break;

                case BuildType.wrap:
                case BuildType.wrapCrumble:
                case BuildType.va3CP1002:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Wrap.png, {m_ResourceAssemblyName}";
                    break;

                case BuildType.vaCat:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Catering.png, {m_ResourceAssemblyName}";
                    break;

                case BuildType.pcisc1:
                case BuildType.pcisc1002:
                case BuildType.scPlain1002:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    // Shared side and drink build types pick the placeholder by the favourite's
                    // category, with Sides as the fallback.
                    if (favorite.ProductCategoryType == CategoryTypes.Chips)
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Chips.png, {m_ResourceAssemblyName}";
                    }
                    else if (favorite.ProductCategoryType == CategoryTypes.Drinks)
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Drink.png, {m_ResourceAssemblyName}";
                    }
                    else if (favorite.ProductCategoryType == CategoryTypes.Snacks)
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Snacks.png, {m_ResourceAssemblyName}";
                    }
                    else if (favorite.ProductCategoryType == CategoryTypes.Toasties)
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Toasties.png, {m_ResourceAssemblyName}";
                    }
                    else
                    {
                        favorite.PlaceholderImageResource = $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Sides.png, {m_ResourceAssemblyName}";
                    }
                    break;

                default:
                    mediaType = MediaType.WebCarouselImageFootlong;
                    break;
            }

            // An option image takes precedence over product images. If no matching image is found,
            // ImageUrl keeps whatever value it had before.
            if (option != null)
            {
                favorite.ImageUrl = GetProductOptionsImageUrl(product?.Build?.BuildType ?? favorite.ProductBuildType, option);
            }
            else
            {
                if (product?.Product?.Images != null)
                {
                    MenuImage image = product.Product.Images.FirstOrDefault(img => img.MediaType == mediaType);

                    if (!string.IsNullOrEmpty(image?.ImageUrl))
                    {
                        // Server image paths are relative, so the base URL is prefixed.
                        favorite.ImageUrl = m_ImageBaseUrl + image.ImageUrl;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the full image URL of a menu option for the given build type, or null. It also
        /// returns null when the option, its images or a matching image are missing, or when the
        /// shared source has been cancelled.
        /// </summary>
        public string GetProductOptionsImageUrl(BuildType productBuildType, MenuOption option)
        {
            MediaType mediaType = MediaType.Unknown;

            string imageUrl = null;

            if (CancellationSource?.IsCancellationRequested == true)
                return imageUrl;

            // The listed sub and side build types use the Classic image. Every other build type
            // uses Retro.
            switch (productBuildType)
            {
                case BuildType.va6:
                case BuildType.vaBkfst6:
                case BuildType.va3:
                case BuildType.pcisc1:
                case BuildType.va3CP:
                case BuildType.va3CP1002:
                case BuildType.scPlain1002:
                case BuildType.pcisc1002:
                    mediaType = MediaType.WebCarouselImageClassic;
                    break;

                default:
                    mediaType = MediaType.WebCarouselImageRetro;
                    break;
            }

            string url = option?.Images?.FirstOrDefault(p => p.MediaType == mediaType)?.ImageUrl;
            if (!string.IsNullOrEmpty(url))
            {
                imageUrl = $"{m_ImageBaseUrl}{url}";
            }
            return imageUrl;
        }

        /// <summary>
        /// Navigation command handler. It sets the navigating flag first, then sends the user to
        /// choose a pickup date and time when the cart has none, otherwise to the cart. Cart is
        /// read without a null check, so a cart must exist.
        /// </summary>
        private void ViewCart(Object obj)
        {
            IsNavigatingToOtherPage = true;
            // Check if cart has pickup date time
            if (ApplicationModel.Instance.Cart.PickupDate == null)
            {
                NavigationHelper.GoTo(PageType.ChangeOrderDateTime);
            }
            else
            {
                NavigationHelper.GoTo(PageType.Cart);
            }
        }


        /// <summary>
        /// Replaces the whole cached restaurant list and saves it. LastModified is overwritten only
        /// when a value is given. Being async void, callers cannot await the save.
        /// </summary>
        public async void UpdateRestaurantListAsync(List<Models.Restaurant> restaurantLocations, DateTimeOffset? lastModified)
        {
            RestaurantCache restaurantCache = await RestaurantCacheHelper.GetDataAsync();
            restaurantCache.RestaurantLocationList = restaurantLocations;

            if (lastModified.HasValue)
            {
                restaurantCache.LastModified = lastModified;
            }

            await RestaurantCacheHelper.SaveDataAsync(restaurantCache);
        }

        /// <summary>
        /// Replaces one restaurant in the cached list, matching on Id, then saves. The new entry is
        /// appended, so its position in the list changes. Every exception, including a missing
        /// cache or list, is swallowed silently, and callers cannot await it.
        /// </summary>
        public async void UpdateRestaurantAsync(Models.Restaurant restaurant, DateTimeOffset? lastModified)
        {
            try
            {
                RestaurantCache restaurantCache = await RestaurantCacheHelper.GetDataAsync();

                //HACK because of different memory reference for locations entry
                Models.Restaurant oldRestaurantData = restaurantCache.RestaurantLocationList.FirstOrDefault(x => x.Id == restaurant.Id);
                // When no entry matches, FirstOrDefault yields null and the restaurant is simply
                // added.
                restaurantCache.RestaurantLocationList.Remove(oldRestaurantData);
                restaurantCache.RestaurantLocationList.Add(restaurant);

                if (lastModified.HasValue)
                {
                    restaurantCache.LastModified = lastModified;
                }

                await RestaurantCacheHelper.SaveDataAsync(restaurantCache);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows a Retry/Cancel popup for a failed restaurant-list load and returns the user's
        /// choice. The popup includes a simplified error code built from the error code, HTTP
        /// status and page type. The popup is tracked for analytics before it is shown.
        /// </summary>
        public static async Task<PopupDialogResult> RetryGetRestaurantLocationsAsync(int errorCode, HttpStatusCode statusCode, PageType pageType)
        {
            AnalyticsHelper.TrackPopup(PromptType.PopupDialog, GeneralPromptType.Ok);

            string retryButtonText = PriroTix.AppResources.HomePage.Button_Retry;
            string cancelButtonText = PriroTix.AppResources.HomePage.Button_Cancel;
            string simplifiedError = PopupMessage.GetSimplifiedErrorCode(errorCode, (int)statusCode, (int)pageType);

            OkCancelPopupPage popupPage = new OkCancelPopupPage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.ConnectivityError_RestaurantList, retryButtonText, cancelButtonText, null, null, simplifiedError);
            return await popupPage.ShowDialogAsync();
        }

    }
}
