/*
 * Keeps restaurant location data in a two-level cache: ApplicationModel.Instance.RestaurantCache
 * in memory, and the persistent CacheHelper store under one key. Reads try memory first and copy a
 * stored cache into memory along with its selected restaurant. Writes update memory before
 * persisting. Selection helpers keep ApplicationModel.Instance.SelectedRestaurant in step with
 * CurrentSelectedRestaurant. Timestamp helpers record check and confirm times, and
 * UpdateRestaurantCacheAsync applies a fresh server list, handling a selected restaurant that has
 * stopped delivering.
 */
using Newtonsoft.Json;
using Simplicity.UI.XF.Helpers;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
    public static class RestaurantCacheHelper
    {
        #region Private Properties

        private static bool debugRestaurantCacheHelper = false;
        /// <summary>
        /// The single store key used for every read, save and clear of this cache.
        /// </summary>
        private const string KEY = "RESTAURANT-LOCATION-CACHE-KEY";

        #endregion Private Properties

        #region Public Methods

        public static async Task<RestaurantCache> GetDataAsync()
        {
            RestaurantCache retVal = null;
            if (ApplicationModel.Instance.RestaurantCache != null)
            {
                retVal = ApplicationModel.Instance.RestaurantCache;
            }
            else
            {
                // Loads from the store only when memory is empty. A null result is also placed in
                // memory, so the next call reads the store again.
                retVal = await CacheHelper.GetDataAsync<RestaurantCache>(KEY);
                ApplicationModel.Instance.RestaurantCache = retVal;
                if (retVal != null)
                    ApplicationModel.Instance.SelectedRestaurant = retVal.CurrentSelectedRestaurant;
            }

            return retVal;
        }

        public static RestaurantCache GetData()
        {
            RestaurantCache retVal = null;
            if (ApplicationModel.Instance.RestaurantCache != null)
            {
                retVal = ApplicationModel.Instance.RestaurantCache;
            }
            else
            {
                // Synchronous twin of GetDataAsync, with the same memory-first order.
                retVal = CacheHelper.GetData<RestaurantCache>(KEY);
                ApplicationModel.Instance.RestaurantCache = retVal;
                if (retVal != null)
                    ApplicationModel.Instance.SelectedRestaurant = retVal.CurrentSelectedRestaurant;
            }

            return retVal;
        }

        public static async Task SaveDataAsync(RestaurantCache data)
        {
            // Memory is updated only for non-null data, but the store is written either way.
            if (data != null)
            {
                ApplicationModel.Instance.RestaurantCache = data;
                ApplicationModel.Instance.SelectedRestaurant = data.CurrentSelectedRestaurant;
            }

            await CacheHelper.SaveDataAsync<RestaurantCache>(KEY, data);
        }

        public static async Task ClearCacheAsync()
        {
            // Memory is cleared before the store, so reads during the await already find nothing
            // in memory.
            ApplicationModel.Instance.RestaurantCache = null;
            ApplicationModel.Instance.SelectedRestaurant = null;
            await CacheHelper.ClearCacheAsync(KEY);
        }

        #region Helper Methods

        public static async Task<Restaurant> GetSelectedRestaurantAsync()
        {
            Restaurant retVal = null;
            if (ApplicationModel.Instance.SelectedRestaurant != null)
            {
                retVal = ApplicationModel.Instance.SelectedRestaurant;
            }
            else
            {
                // When the cache holds no selection, null is written back, so the next call falls
                // through to the cache again.
                var restaurantCache = await GetDataAsync();
                if (restaurantCache?.CurrentSelectedRestaurant != null)
                {
                    retVal = restaurantCache.CurrentSelectedRestaurant;
                }

                ApplicationModel.Instance.SelectedRestaurant = retVal;
            }

            return retVal;
        }

        public static Restaurant GetSelectedRestaurant()
        {
            Restaurant retVal = null;
            if (ApplicationModel.Instance.SelectedRestaurant != null)
            {
                retVal = ApplicationModel.Instance.SelectedRestaurant;
            }
            else
            {
                var restaurantCache = GetData();
                if (restaurantCache?.CurrentSelectedRestaurant != null)
                {
                    retVal = restaurantCache.CurrentSelectedRestaurant;
                }

                ApplicationModel.Instance.SelectedRestaurant = retVal;
            }

            return retVal;
        }

        public static async Task ClearSelectedRestaurantAsync()
        {
            // The in-memory selection is cleared first, then the stored cache is saved without it,
            // which also updates memory through SaveDataAsync.
            ApplicationModel.Instance.SelectedRestaurant = null;
            RestaurantCache restaurantCache = await GetDataAsync();
            if (restaurantCache != null)
            {
                restaurantCache.CurrentSelectedRestaurant = null;
                await SaveDataAsync(restaurantCache);
            }
        }

        public static List<Restaurant> GetRestaurantList()
        {
            var restaurantCache = GetData();
            return restaurantCache?.RestaurantLocationList;
        }

        public static Restaurant GetRestaurantById(string restaurantId)
        {
            var restaurantCache = GetData();
            // When there is no cache or no location list, null is returned.
            return restaurantCache?.RestaurantLocationList?.FirstOrDefault(x => x.Id == restaurantId);
        }

        /// <summary>
        /// Runs synchronously and matches by Id in the same way as GetRestaurantById.
        /// </summary>
        public static Restaurant FindRestaurantAsync(string restaurantId)
        {
            var restaurantCache = GetData();
            Restaurant retVal = restaurantCache?.RestaurantLocationList
                ?.FirstOrDefault(x => x.Id == restaurantId);
            return retVal;
        }

        public static bool ShouldCheckForUpdate()
        {
            var restaurantCache = GetData();
            // With no cache at all, an update check is due.
            return restaurantCache?.ShouldCheck ?? true;
        }

        public static async Task Checked()
        {
            // Creates and persists an empty cache when none exists, so the timestamp is always
            // saved.
            var restaurantCache = await GetDataAsync() ?? new RestaurantCache();
            // DateTime.Now converts to a DateTimeOffset carrying the local offset; the UTC
            // comparisons in ShouldCheck still work because they compare instants.
            restaurantCache.LastChecked = DateTime.Now;
            await SaveDataAsync(restaurantCache);
        }

        public static async Task CheckedForUpdatedRestaurantCacheAsync(DateTimeOffset? serverTime)
        {
            // Records the server's time as LastChecked instead of the device clock.
            var appSettingsCache = GetData() ?? new RestaurantCache();
            appSettingsCache.LastChecked = serverTime;
            await SaveDataAsync(appSettingsCache);
        }

        public static async Task ConfirmRestaurantCacheStillValidAsync(DateTimeOffset? serverTime)
        {
            var restaurantCache = GetData() ?? new RestaurantCache();
            // Setting LastConfirmed restarts the expiry period used by Expired.
            restaurantCache.LastConfirmed = serverTime;
            await SaveDataAsync(restaurantCache);
        }

        public static async Task UpdateRestaurantCacheAsync(DataResponse<RestaurantData> result, PageType calledFrom)
        {
            var restaurantCache = GetData() ?? new RestaurantCache();

            // The list, LastModified and LastConfirmed are all replaced together, so the cache
            // counts as fresh from the server time.
            restaurantCache.RestaurantLocationList = result.Data.Locations;
            restaurantCache.LastModified = result.LastModified;
            restaurantCache.LastConfirmed = result.ServerTime;

            // Looks up the current selection by Id in the new list. If it is not found, the old
            // selection object is kept unchanged.
            var selectedRestaurant = result.Data.Locations
                .FirstOrDefault(x => x.Id == restaurantCache.CurrentSelectedRestaurant?.Id);
            if (selectedRestaurant != null)
            {
                // Captured before the selection is replaced, so it reflects the restaurant's
                // delivery state before the update.
                bool couldDeliver = restaurantCache.CurrentSelectedRestaurant?.CanDeliver == true;
                restaurantCache.CurrentSelectedRestaurant = selectedRestaurant;
                ApplicationModel.Instance.SelectedRestaurant = selectedRestaurant;

                // Only a change from delivering to not delivering clears the cart and the delivery
                // location and switches to non-delivery, after which the selected restaurant's
                // menu data is reloaded.
                if (couldDeliver && !selectedRestaurant.CanDeliver)
                {
                    ApplicationModel.Instance.ClearCart();
                    await DeliveryLocationCacheHelper.ClearCacheAsync();
                    ApplicationModel.Instance.IsDelivery = false;
                    await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();

                    // The popup appears only for calls from the order landing page; other callers
                    // get the state change without a message.
                    if (calledFrom == PageType.OrderLanding)
                    {
                        AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.General, Simplicity.UI.XF.PromptTypes.GeneralPromptType.Error);
                        await PopupMessage.ShowMessage(AppResources.ErrorMessages.DeliveryOrder_NoLongerAvailable_Title,
                            AppResources.ErrorMessages.DeliveryOrder_NoLongerAvailable);
                    }
                }
            }

            // Persisted last, so every change above is saved together.
            await SaveDataAsync(restaurantCache);
        }

        #endregion Helper Methods

        #endregion Public Methods
    }
}
