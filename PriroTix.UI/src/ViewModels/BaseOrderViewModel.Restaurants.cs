/*
 * Restaurant-related operations for the order screens: loading the restaurant list through a local
 * cache, fetching one restaurant, saving a favourite menu item, converting times between the
 * device and restaurant time zones, and asking the service whether a restaurant is open and which
 * order times it offers. Each remote call builds a new Request, usually passes the reply through
 * VerifyServiceResponse, and records the outcome with AnalyticsServiceHelper. The methods named
 * WithResponseAsync return an ApiResponse that carries the data, an IsValid flag and any caught
 * exception, and show no popups. GetRestaurantAsync, AddToFavouriteItemAsync and
 * CheckRestaurantAvailableTimesAsync show popups themselves. GetRestaurantOpenAndOnlineStatus is
 * built on IsRestaurantOpenAndOnlineWithResponseAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Simplicity.Internationalization;
using Simplicity.UI.XF;
using PromptTypes = Simplicity.UI.XF.PromptTypes;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using Xamarin.Forms;
using AnalyticsHelper = Simplicity.UI.XF.Helpers.AnalyticsHelper;
using PopupDialogResult = Simplicity.UI.XF.Popup.PopupDialogResult;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Returns the restaurant list, from the cache when it is fresh and otherwise from the
        /// service. Exceptions are caught and stored in Exception rather than thrown, so the caller
        /// decides what to show. IsValid becomes true in three cases: new data arrived, the server
        /// answered NotModified, or the cache was used without a call.
        /// </summary>
        internal async Task<ApiResponse<RestaurantData, List<Restaurant>>> GetRestaurantsWithResponseAsync(PageType calledFrom, bool forceUpdate = false, CancellationToken? cancellationToken = null, bool swallowRetryError = false)
        {
            ApiResponse<RestaurantData, List<Restaurant>> retVal = new ApiResponse<RestaurantData, List<Restaurant>>();
            // Data starts as an empty list, so paths that never assign it return an empty list
            // instead of null. The ErrorCode 0 path can still set it to null if the reply has no
            // locations.
            retVal.Data = new List<Restaurant>();
            Request request = new Request();
            try
            {
                var restaurantData = await RestaurantCacheHelper.GetDataAsync();
                // The server is asked when nothing is cached, when the cache says it should be
                // checked, or when the caller forces it.
                if (restaurantData == null || restaurantData.ShouldCheck || forceUpdate)
                {
                    // The cached LastModified is sent so the server can answer NotModified. It is
                    // null on a first load, when a full list is expected.
                    retVal.DataResponse = await request.GetRestaurantLocations(null, restaurantData?.LastModified, cancellationToken);
                    // If the service call did not result in a network error then mark the cache as checked (even if it fails we don't want to keep spamming the service)
                    // A network error throws before this point, so the cache is not marked as checked and a retry can check again.
                    await RestaurantCacheHelper.CheckedForUpdatedRestaurantCacheAsync(retVal?.DataResponse?.ServerTime);

                    if (retVal.DataResponse != null)
                    {
                        // Processing goes on only if VerifyServiceResponse accepts the reply.
                        // Otherwise IsValid stays false and Data stays the empty list.
                        if (await VerifyServiceResponse(retVal.DataResponse))
                        {
                            // ErrorCode 0 means a fresh list. It becomes the result and replaces
                            // the cached copy.
                            if (retVal.DataResponse.ErrorCode == 0)
                            {
                                retVal.IsValid = true;
                                AnalyticsServiceHelper.TrackApiCall(calledFrom, ApiEndpoint.GetLocations, retVal.DataResponse.Data != null, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                                retVal.Data = retVal.DataResponse.Data?.Locations;
                                
                                await RestaurantCacheHelper.UpdateRestaurantCacheAsync(retVal.DataResponse, calledFrom);
                            }
                            else if (retVal.DataResponse.StatusCode == HttpStatusCode.NotModified)
                            {
                                // NotModified means the cached list is still current. It is
                                // returned as-is, with an empty list if the cache held none, and
                                // the cache is told it was confirmed at the server's time.
                                retVal.IsValid = true;
                                AnalyticsServiceHelper.TrackApiCall(calledFrom, ApiEndpoint.GetLocations, false, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                                retVal.Data = restaurantData?.RestaurantLocationList ?? new List<Restaurant>();
                                
                                await RestaurantCacheHelper.ConfirmRestaurantCacheStillValidAsync(retVal?.DataResponse?.ServerTime);
                            }
                            else if (retVal.DataResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                            {
                                // Service unavailable: the call is reported as invalid, with no
                                // retry prompt and no navigation.
                                retVal.IsValid = false;
                                AnalyticsServiceHelper.TrackApiError(calledFrom, ApiEndpoint.GetLocations, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                            }
                            else
                            {
                                // When the caller's token is already cancelled, no prompt,
                                // navigation or tracking happens here and IsValid stays false.
                                if (cancellationToken?.IsCancellationRequested != true)
                                {
                                    // The user is offered a retry only when the cached data has
                                    // expired. If it has not expired, the result is marked invalid
                                    // and Data stays the empty list.
                                    if (restaurantData?.Expired == true)
                                    {
                                        // Choosing Ok runs the whole method again and replaces
                                        // this result with the new one. The retry prompt can
                                        // appear again each time the new attempt fails the same
                                        // way.
                                        if ((await RetryGetRestaurantLocationListAsync(retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode, calledFrom)) == PopupDialogResult.Ok)
                                        {
                                            retVal = await GetRestaurantsWithResponseAsync(calledFrom, forceUpdate, cancellationToken);
                                        }
                                        else
                                        {
                                            // When the user declines, ErrorWasHandled tells
                                            // callers not to show another error. The app then
                                            // returns to the Home page unless it is already there,
                                            // and the caller's token is passed to CancelToken.
                                            retVal.DataResponse.ErrorWasHandled = true;
                                            if (calledFrom != PageType.Home)
                                            {
                                                NavigationHelper.GoTo(PageType.Home, true);
                                            }

                                            AnalyticsServiceHelper.TrackApiError(calledFrom, ApiEndpoint.GetLocations, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                                            CancelToken(cancellationToken);
                                        }
                                    }
                                    else
                                    {
                                        retVal.IsValid = false;
                                        AnalyticsServiceHelper.TrackApiError(calledFrom, ApiEndpoint.GetLocations, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cache path: the cached list is read synchronously and treated as valid
                    // without any network call.
                    retVal.Data = RestaurantCacheHelper.GetRestaurantList();
                    retVal.IsValid = true;
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is recorded on the result only. Nothing is tracked and no popup is
                // shown.
                retVal.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                retVal.Exception = ex;
            }
            catch (Exception ex)
            {
                retVal.Exception = ex;
                // Only exceptions that NetworkHelper does not class as network failures are sent
                // to crash tracking.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, calledFrom);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns one restaurant by id, or null on any failure. The popup for that failure is
        /// shown here. Analytics and error popups are always attributed to
        /// PageType.OrderConfirmation, whatever the caller.
        /// </summary>
        internal async Task<Restaurant> GetRestaurantAsync(string restaurantId, bool forceUpdate = false)
        {
            Restaurant restaurant = null;
            Request request = new Request();
            try
            {
                // A server call is made when the cache reports it should be checked or the caller
                // forces it. Otherwise the restaurant is looked up in the cache by id.
                if (RestaurantCacheHelper.ShouldCheckForUpdate() || forceUpdate)
                {
                    var restaurantData = RestaurantCacheHelper.GetDataAsync();

                    // The token is null when there is no valid app state, and the request is still
                    // sent with that null token.
                    ApplicationState appState = VerifyValidAppState();
                        var result = await request.GetRestaurantById(appState?.Token, restaurantId);

                        bool okToContinue = await VerifyServiceResponse(result);

                        if (okToContinue)
                        {
                            // The cache is marked as checked only after the reply passes
                            // verification, so a rejected reply leaves the next call free to check
                            // again.
                            RestaurantCacheHelper.Checked();

                            if (result.ErrorCode == 0)
                            {
                                AnalyticsServiceHelper.TrackApiCall(PageType.OrderConfirmation, ApiEndpoint.GetLocationsById, result.Data != null, result.ErrorCode, result.StatusCode);
                                restaurant = result.Data;

                                UpdateRestaurantAsync(restaurant, result.LastModified);
                            }
                            else
                            {
                                AnalyticsServiceHelper.TrackApiError(PageType.OrderConfirmation, ApiEndpoint.GetLocationsById, result.ErrorCode, result.StatusCode);
                                // The popup gets the server's error code, status, detail and
                                // description.
                                PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.OrderConfirmation, result.ErrorDetail, result.ErrorDescription);
                            }
                        }
                }
                else
                {
                    restaurant = RestaurantCacheHelper.GetRestaurantById(restaurantId);
                }
            }
            catch (OperationCanceledException)
            {
                // The timeout popup is shown only while the view model is alive and its own
                // CancellationSource has not been cancelled. A cancellation requested through that
                // source, or one that arrives after disposal, stays silent.
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.OrderConfirmation);
                // int.MinValue is passed as both error and status code because an exception
                // produced no server reply.
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.OrderConfirmation);
            }

            return restaurant;
        }


        /// <summary>
        /// Saves a customised order item as a favourite under its Name, with its options mapped by
        /// MapOrderOptionsToFavouriteOptions. Returns true on success, and also true if the view
        /// model was disposed while the request ran; in that case no message is shown. On each path
        /// that shows a popup, NotBusy is called first so the busy state ends before the message
        /// appears.
        /// </summary>
        public async Task<bool> AddToFavouriteItemAsync(string rsn, CustomOrderItem data, PageType calledFromPage, CancellationToken? cancellationToken = null)
        {
            Request request = new Request();
            bool retVal = false;
            try
            {
                ApplicationState appState = VerifyValidAppState();
                // Without a valid app state nothing is sent, no popup is shown and the method
                // returns false.
                if (appState != null)
                {
                    MenuFavouriteItemRequestData requestData = new MenuFavouriteItemRequestData
                    {
                        Name = data.Name,
                        Options = MapOrderOptionsToFavouriteOptions(data.Options)
                    };

                    // The item's BuildId goes to the service alongside the name and option tree.
                    var result = await request.AddMenuFavourites(appState.Token, data.BuildId, requestData, cancellationToken);

                    bool okToContinue = await VerifyServiceResponse(result);

                    // After disposal, no popups or analytics are produced and true is returned.
                    if (IsDisposed)
                    {
                        return true;
                    }

                    // Success needs all three: a verified reply, HTTP 200, and ErrorCode 0.
                    if (okToContinue && result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                    {
                        // No longer busy
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiCall(calledFromPage, ApiEndpoint.SaveFavoriteMenu, true, result.ErrorCode, result.StatusCode);
                        AnalyticsHelper.TrackPopup(PromptTypes.PromptType.Popup, PromptTypes.GeneralPromptType.Status);
                        await PopupMessage.ShowMessage(OrderHistoryPage.AddedToFavouriteHeader, OrderHistoryPage.AddedToFavouriteMessage);


                        // The rate-app helper is notified only after the user has dismissed the
                        // confirmation popup.
                        await RateAppHelper.SavedFavouriteAsync();

                        retVal = true;
                    }
                    else if ((result.ErrorCode == 24086)) // Duplicate name, but this is worth special handling as the correct message needs to be shown
                    {
                        // No longer busy
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.SaveFavoriteMenu, result.ErrorCode, result.StatusCode);
                        AnalyticsHelper.TrackPopup(PromptTypes.PromptType.Popup, PromptTypes.GeneralPromptType.Error);
                        // A general error title is shown with the app's own duplicate-name text
                        // instead of the server's description, and the result stays false.
                        await PopupMessage.ShowMessage(ErrorMessages.General_ErrorMessage_Title, OrderHistoryPage.DuplicateFavouriteName);
                    }
                    else
                    {
                        // No longer busy
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiError(calledFromPage, ApiEndpoint.SaveFavoriteMenu, result.ErrorCode, result.StatusCode);
                        // Any other failure, including a reply that failed verification, shows the
                        // generic error popup with the server's details.
                        await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, calledFromPage, result.ErrorDetail, result.ErrorDescription);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The timeout popup is suppressed when the caller's own token was cancelled or the
                // view model has been disposed.
                if (!IsDisposed && cancellationToken?.IsCancellationRequested != true)
                {
                    // No longer busy
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                // No longer busy
                NotBusy();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Network-class exceptions are not sent to crash tracking, but the generic error
                // popup is still shown.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, calledFromPage);
                }
                // No longer busy
                NotBusy();
                await PopupMessage.Error(int.MinValue, int.MinValue, calledFromPage);
            }

            return retVal;
        }

        /// <summary>
        /// Builds the favourite option tree to two levels: each top-level option and its direct
        /// sub-options, each keeping only its Id. Deeper levels are dropped. A null or empty input
        /// gives null, not an empty list. Example: options A with subs X and Y, and B with none,
        /// give [A{X,Y}, B{Options=null}].
        /// </summary>
        internal List<FavoriteOptionItem> MapOrderOptionsToFavouriteOptions(IList<OrderOption> dataOptions)
        {
            if (dataOptions != null && dataOptions.Any())
            {
                List<FavoriteOptionItem> retVal = new List<FavoriteOptionItem>();

                foreach (var item in dataOptions)
                {
                    FavoriteOptionItem thisOption = new FavoriteOptionItem()
                    {
                        OptionId = item.Id
                    };

                    if (item.Options != null && item.Options.Any())
                    {
                        foreach (var subOption in item.Options.Select(subOption => new FavoriteOptionItem() { OptionId = subOption.Id }))
                        {
                            // The sub-list is created only when a first sub-option exists, so
                            // options without subs keep Options as null.
                            if (thisOption.Options == null)
                            {
                                thisOption.Options = new List<FavoriteOptionItem>();
                            }

                            thisOption.Options.Add(subOption);
                        }
                    }

                    retVal.Add(thisOption);
                }

                return retVal;
            }

            return null;
        }

        /// <summary>
        /// Converts a restaurant's wall-clock time, with the zone given as an IANA id, to device
        /// local time. The time is rebuilt from year to second, so milliseconds and ticks are
        /// dropped. Example: 12:00 in a UTC+10 zone becomes 02:00 on a UTC+0 device.
        /// </summary>
        internal static DateTime RestaurantTimeToLocalTime(string restaurantTimeZone, DateTime restaurantTime)
        {
            TimeZoneInfo restaurantTimeZoneInfo = TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone(restaurantTimeZone);
            TimeZoneInfo localTimeZoneInfo = TimeZoneInfo.Local;
            // Must be unspecified time sent to ConvertTime()
            var restTimeUnspecified = new DateTime(restaurantTime.Year, restaurantTime.Month, restaurantTime.Day, restaurantTime.Hour, restaurantTime.Minute, restaurantTime.Second, DateTimeKind.Unspecified);
            // ConvertTime throws ArgumentException when the Kind is Utc or Local and does not
            // match the source zone. Rebuilding with an Unspecified Kind avoids that for any input
            // Kind.
            return TimeZoneInfo.ConvertTime(restTimeUnspecified, restaurantTimeZoneInfo, localTimeZoneInfo);
        }

        /// <summary>
        /// The inverse of RestaurantTimeToLocalTime: device local time to the restaurant's
        /// wall-clock time, also truncated to whole seconds. Example: 02:00 on a UTC+0 device
        /// becomes 12:00 for a UTC+10 restaurant.
        /// </summary>
        internal static DateTime LocalTimeToRestaurantTime(string restaurantTimeZone, DateTime localTime)
        {
            TimeZoneInfo localTimeZoneInfo = TimeZoneInfo.Local;
            TimeZoneInfo restaurantTimeZoneInfo = TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone(restaurantTimeZone);
            // Must be unspecified time sent to ConvertTime()
            var localTimeUnspecified = new DateTime(localTime.Year, localTime.Month, localTime.Day, localTime.Hour, localTime.Minute, localTime.Second, DateTimeKind.Unspecified);
            return TimeZoneInfo.ConvertTime(localTimeUnspecified, localTimeZoneInfo, restaurantTimeZoneInfo);
        }

        /// <summary>
        /// Returns the first restaurant whose Id matches, so with duplicate ids the first one wins.
        /// Returns null when the collection is null or nothing matches.
        /// </summary>
        public Restaurant GetRestaurant(IReadOnlyCollection<Restaurant> restaurants, string locationId)
        {
            return restaurants?.FirstOrDefault(x => x.Id == locationId);
        }

        internal DateTimeOffset? GetRestaurantTimeOffset(Restaurant restaurant, DateTime now)
        {
            if (restaurant == null)
            {
                return null;
            }

            // The device time is first turned into the restaurant's wall-clock time, then handed
            // to the restaurant's GetLocationTime to produce the offset value.
            var time = LocalTimeToRestaurantTime(restaurant.TimeZone, now);

            return restaurant.GetLocationTime(time);
        }

        internal DateTimeOffset? GetExpectedReadyTimeOffset(Restaurant restaurant, DateTime? expectedReadyTime)
        {
            if (restaurant == null || !expectedReadyTime.HasValue)
            {
                return null;
            }

            // Unlike GetRestaurantTimeOffset, the ready time is passed to GetLocationTime without
            // any time-zone conversion.
            return restaurant.GetLocationTime(expectedReadyTime.Value);
        }

        internal async Task<ApiResponse<RestaurantAvailability>> IsRestaurantOpenAndOnlineWithResponseAsync(Restaurant selectedRestaurant, PageType callerPageType, CancellationToken? cancellationToken = null)
        {
            Request request = new Request();
            ApiResponse<RestaurantAvailability> retVal = new ApiResponse<RestaurantAvailability>();

            try
            {
                ApplicationState appState = VerifyValidAppState();

                string token = appState?.Token;

                // This method does not call VerifyServiceResponse.
                // GetRestaurantOpenAndOnlineStatus verifies the reply afterwards.
                retVal.DataResponse = await request.GetRestaurantAvailability(selectedRestaurant.Id, token, cancellationToken);

                // Both ErrorCode 0 and NotModified count as success. The availability is also
                // written onto the restaurant object passed in, so anything holding that object
                // sees the new value.
                if (retVal.DataResponse.ErrorCode == 0 || retVal.DataResponse.StatusCode == HttpStatusCode.NotModified)
                {
                    AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.GetLocationStatus, retVal.DataResponse.Data != null, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                    selectedRestaurant.Availability = retVal.DataResponse.Data;
                    retVal.Data = retVal.DataResponse.Data;
                    retVal.IsValid = true;
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationStatus, retVal.DataResponse.ErrorCode, retVal.DataResponse.StatusCode);
                }
            }
            catch (OperationCanceledException ex)
            {
                retVal.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                retVal.Exception = ex;
            }
            catch (Exception ex)
            {
                retVal.Exception = ex;
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Three-way result: true when the restaurant is open and reported online. False when it is
        /// closed, offline, has no online flag, or the response is invalid. Null when
        /// VerifyServiceResponse or ProcessReponseErrorMessage stops processing.
        /// </summary>
        internal async Task<bool?> GetRestaurantOpenAndOnlineStatus(Restaurant restaurant, PageType callerPageType, CancellationToken? cancellationToken = null)
        {
            bool? retVal = null;

            var getRestaurantStatusTask = IsRestaurantOpenAndOnlineWithResponseAsync(restaurant, callerPageType, cancellationToken);

            // The task is awaited before its Result is read, so reading Result below does not
            // block.
            await getRestaurantStatusTask;

            bool okToContinue = true;
            // The service response is verified only when one is present. Without it, okToContinue
            // stays true and processing goes on to the business-error check.
            if (getRestaurantStatusTask.Result?.ServiceResponse != null)
            {
                okToContinue = await VerifyServiceResponse(getRestaurantStatusTask.Result.ServiceResponse);
            }

            if (okToContinue)
            {
                // If everything was ok with the service response, process whatever error was in the business answer (if any)
                okToContinue = ProcessReponseErrorMessage(callerPageType, getRestaurantStatusTask.Result);
            }

            if (okToContinue)
            {
                if (getRestaurantStatusTask.Result?.IsValid == true)
                {
                    var selectedRestaurantAvailability = getRestaurantStatusTask.Result.Data;
                    if (selectedRestaurantAvailability != null && selectedRestaurantAvailability.IsOpen)
                    {
                        // A missing IsOnline value is treated the same as offline.
                        if (selectedRestaurantAvailability.IsOnline != null)
                        {
                            if (selectedRestaurantAvailability.IsOnline.Value)
                            {
                                retVal = true;
                            }
                            else
                            {
                                retVal = false;
                            }
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the enum member name, "Catering" or "Order", as the order-type string the
        /// available-times request expects.
        /// </summary>
        internal string GetCartOrderType(bool isCatering)
        {
            if (isCatering)
            {
                return Enum.GetName(typeof(OrderCategory), OrderCategory.Catering);
            }

            return Enum.GetName(typeof(OrderCategory), OrderCategory.Order);
        }

        internal OrderCategory GetOrderCategory(bool isCatering)
        {
            if (isCatering)
            {
                return OrderCategory.Catering;
            }

            return OrderCategory.Order;
        }

        // Cart API
        internal async Task<List<DateTime>> CheckRestaurantAvailableTimesAsync(Restaurant selectedRestaurant, DateTime? dateTime, PageType callerPageType, bool isCatering = false, bool? isOnline = null, string fulfilmentMethod = null)
        {
            // Returns the restaurant's available order times, or null. Null covers failures, a
            // reply without data, and an empty list alike, so callers cannot tell these apart.
            // Error popups are shown here.
            Request request = new Request();
            try
            {
                ApplicationState appState = VerifyValidAppState();
                string token = appState?.Token;

                var result = await request.GetRestaurantLocationAvailableTimes(selectedRestaurant.Id, dateTime, GetCartOrderType(isCatering), isOnline, fulfilmentMethod);

                bool okToContinue = await VerifyServiceResponse(result);

                if (okToContinue)
                {
                    if (result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.Data != null, result.ErrorCode, result.StatusCode);

                        if (result.Data != null)
                        {
                            // An empty time list is turned into null, the same value the failure
                            // paths return.
                            if (result.Data.AvailableTimes == null || !result.Data.AvailableTimes.Any())
                            {
                                return null;
                            }

                            return result.Data.AvailableTimes;
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.ErrorCode, result.StatusCode);
                        PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, callerPageType);
                    }
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.ErrorCode, result.StatusCode);
                    // Unlike the WithResponse version, a reply that fails verification still gets
                    // an error popup, with the server's detail.
                    PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, callerPageType, result.ErrorDetail);
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, callerPageType);
                PopupMessage.Error(int.MinValue, int.MinValue, callerPageType);
            }

            return null;
        }

        // Cart API
        internal async Task<ApiResponse<LocationAvailableTimesResponse, List<DateTime>>> CheckRestaurantAvailableTimesWithResponseAsync(Restaurant selectedRestaurant, DateTime? dateTime, PageType callerPageType, CancellationToken? cancellationToken = null, bool isCatering = false, bool? isOnline = null, string fulfilmentMethod = null)
        {
            // Returns available times without showing popups. IsValid is true whenever ErrorCode
            // is 0, even if the reply holds no times; in that case Data stays null.
            ApiResponse<LocationAvailableTimesResponse, List<DateTime>> retVal = new ApiResponse<LocationAvailableTimesResponse, List<DateTime>>();
            Request request = new Request();

            try
            {
                // A null restaurant means no request is made, and the result comes back invalid
                // with no exception recorded.
                if (selectedRestaurant != null)
                {
                    var result = await request.GetRestaurantLocationAvailableTimes(selectedRestaurant.Id, dateTime, GetCartOrderType(isCatering), isOnline, fulfilmentMethod);

                    if (await VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            // A successful call is tracked only when times are present. A
                            // successful reply without times is not tracked at all.
                            if (result.Data?.AvailableTimes != null)
                            {
                                AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.Data?.AvailableTimes != null, result.ErrorCode, result.StatusCode);
                                retVal.Data = result.Data.AvailableTimes;
                            }
                            retVal.IsValid = true;
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.ErrorCode, result.StatusCode);
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.ErrorCode, result.StatusCode);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                retVal.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                retVal.Exception = ex;
            }
            catch (Exception ex)
            {
                retVal.Exception = ex;
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                }
            }

            return retVal;
        }

        internal bool IsCatering(OrderCategory orderType)
        {
            return orderType == OrderCategory.Catering;
        }
    }
}
