/*
 * Caches location menus in two layers: a persistent store reached through CacheHelper under a
 * composed string key, and an in-process dictionary that holds one menu and one fulfilment method
 * per location id. Reads look in memory first. On a miss they load from the persistent store and
 * copy the result into memory. Saves write the persistent store and then refresh memory. The
 * persistent key joins VERSION, a normalised location id, the fulfilment method name and
 * KEY_SUFFIX, so entries written under another VERSION are never read here. Clearing removes
 * persistent entries and then empties the whole memory dictionary.
 */
using Peltebex.Order.Models;
using PriroTix.UI.Models;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
    public static class LocationMenuCacheHelper
    {
        #region PrivateAttributes

        /// <summary>
        /// Every composed key ends with this, and ClearAllAsync finds this helper's persistent
        /// entries by that ending.
        /// </summary>
        private const string KEY_SUFFIX = "MENU-CACHE-LOC-KEY";
        private const string VERSION = "3";
        /// <summary>
        /// Appended by GetLocationId to any location id that does not already end with these two
        /// characters.
        /// </summary>
        private const string LOCATION_DIVIDER_CHARS = "-0";

        #endregion

        #region Private functions

        /// <summary>
        /// Example: version "3", location "42" and a method whose enum name is N give
        /// "3-42-0-N-MENU-CACHE-LOC-KEY". A null or empty location id adds nothing, giving
        /// "3--N-MENU-CACHE-LOC-KEY".
        /// </summary>
        private static string GetKey(string locationId, OrderFulfilmentMethod fulfilmentMethod, string version)
        {
            var key = version +
                        "-" +
                        GetLocationId(locationId) +
                        "-" +
                        GetFulfilmentMethod(fulfilmentMethod) +
                        "-" +
                        KEY_SUFFIX;

            return key;
        }

        private static bool IsLocationEqual(string restaurantId)
        {
            bool locationMatch = false;
            // Returns false when there is no selected restaurant or it has no id.
            if (ApplicationModel.Instance.SelectedRestaurant?.Id != null)
            {
                locationMatch = ApplicationModel.Instance.SelectedRestaurant.Id.Equals(restaurantId, StringComparison.InvariantCulture);
            }

            return locationMatch;
        }

        private static bool IsFulfilmentMethodEqual(OrderFulfilmentMethod fulfilmentMethod)
        {
            return ApplicationModel.Instance.OrderFulfilmentMethod == fulfilmentMethod;
        }

        private static string GetLocationId(string locationId)
        {
            string customLocationId = (locationId != null) ? locationId.ToString(CultureInfo.InvariantCulture) : null;
            if (!String.IsNullOrEmpty(customLocationId))
            {
                // Takes the last two characters, or the whole string when it is shorter. "42"
                // becomes "42-0" and "7" becomes "7-0", while "42-0" is kept, so "42" and "42-0"
                // share one persistent key.
                string lastTwo = new string(customLocationId.Skip(Math.Max(0, customLocationId.Count() - 2)).ToArray());
                bool matchtest = lastTwo.Equals(LOCATION_DIVIDER_CHARS, StringComparison.InvariantCulture);
                if (!matchtest)
                {
                    customLocationId = (locationId + LOCATION_DIVIDER_CHARS).ToString(CultureInfo.InvariantCulture);
                }
            }

            return customLocationId;
        }

        private static string GetFulfilmentMethod(OrderFulfilmentMethod fulfilmentMethod)
        {
            // Enum.GetName returns null for a value that is not a defined member, and that null
            // adds nothing to the key.
            return Enum.GetName(typeof(OrderFulfilmentMethod), fulfilmentMethod);
        }

        #endregion

        #region Exposed Functions

        public static void Export(string locationId, OrderFulfilmentMethod fulfilmentMethod)
        {
            CacheHelper.Export("LocationMenu", GetKey(locationId, fulfilmentMethod, VERSION));
        }

        public static void Import(string locationId, OrderFulfilmentMethod fulfilmentMethod, string filePath, Action completeAction = null)
        {
            // Only the persistent store is touched, so a menu already held in memory for this
            // location keeps being returned until it is replaced or cleared.
            CacheHelper.Import(GetKey(locationId, fulfilmentMethod, VERSION), filePath, completeAction);
        }

        /// <summary>
        /// Memory cache functions
        /// </summary>
        /// <param name="locationId"></param>
        private static LocationMenuCache GetMemoryCacheData(string locationId, OrderFulfilmentMethod fulfilmentMethod)
        {
            LocationMenuCache retVal = null;

            // A null or empty id is always a miss.
            if (!string.IsNullOrEmpty(locationId))
            {
                // The lock makes ContainsKey and the indexer one step. Because every writer takes
                // the same lock, a Clear cannot run between them and make the indexer throw.
                lock (m_MemoryCacheSyncRoot)
                {
                    if (m_MemoryMenuCache.ContainsKey(locationId))
                    {
                        var entry = m_MemoryMenuCache[locationId];
                        var cacheMenu = entry?.MenuCache;
                        // A hit needs the stored menu's LocationId to equal the requested id
                        // exactly and the entry's method to match. Since a location holds one
                        // method at a time, switching methods always misses and reloads.
                        if ((cacheMenu != null) &&
                            (!string.IsNullOrEmpty(cacheMenu.Menu?.LocationId) && cacheMenu.Menu.LocationId.Equals(locationId, StringComparison.InvariantCulture)) &&
                            (entry.FulfilmentMethod == fulfilmentMethod))
                        {
                            retVal = cacheMenu;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Get Menu Async
        /// </summary>
        /// <param name="locationId"></param>
        /// <returns></returns>
        public static async Task<LocationMenuCache> GetDataAsync(string locationId, OrderFulfilmentMethod fulfilmentMethod)
        {
            LocationMenuCache retVal = GetMemoryCacheData(locationId, fulfilmentMethod);
            if (retVal == null)
            {
                retVal = await CacheHelper.GetDataAsync<LocationMenuCache>(GetKey(locationId, fulfilmentMethod, VERSION));
                // Runs even on a persistent miss; a null result is ignored there. The entry is
                // stored under the menu's own LocationId, so if that differs from the requested
                // id, the next read still misses.
                SetMemoryCacheData(retVal, fulfilmentMethod);
            }
            return retVal;
        }

        /// <summary>
        /// Get Menu - Not ASYNC
        /// </summary>
        /// <param name="locationId"></param>
        /// <returns></returns>
        private static LocationMenuCache GetData(string locationId, OrderFulfilmentMethod fulfilmentMethod)
        {
            LocationMenuCache retVal = GetMemoryCacheData(locationId, fulfilmentMethod);
            if (retVal == null)
            {
                // Same flow as GetDataAsync, using the blocking CacheHelper.GetData.
                retVal = CacheHelper.GetData<LocationMenuCache>(GetKey(locationId, fulfilmentMethod, VERSION));
                SetMemoryCacheData(retVal, fulfilmentMethod);
            }
            return retVal;
        }

        public static async Task<LocationMenuCache> GetSelectedRestaurantDataAsync()
        {
            LocationMenuCache retVal = null;

            // With no selected restaurant, neither cache layer is consulted and null is returned.
            if (ApplicationModel.Instance.SelectedRestaurant != null)
            {
                retVal = await GetDataAsync(ApplicationModel.Instance.SelectedRestaurant.Id, ApplicationModel.Instance.OrderFulfilmentMethod);
            }

            return retVal;
        }

        public static LocationMenuCache GetSelectedRestaurantData()
        {
            LocationMenuCache retVal = null;

            if (ApplicationModel.Instance.SelectedRestaurant != null)
            {
                retVal = GetData(ApplicationModel.Instance.SelectedRestaurant.Id, ApplicationModel.Instance.OrderFulfilmentMethod);
            }

            return retVal;
        }
        
        private static void SetMemoryCacheData(LocationMenuCache menuCache, OrderFulfilmentMethod fulfilmentMethod)
        {
            // The memory key comes from the menu itself, not from a caller's id. A null menu or an
            // empty id stores nothing.
            var locationId = menuCache?.Menu?.LocationId;
            if (!string.IsNullOrEmpty(locationId))
            {
                lock (m_MemoryCacheSyncRoot)
                {
                    MemoryCacheEntry cacheEntry = null;
                    if (m_MemoryMenuCache.ContainsKey(locationId))
                    {
                        // An existing entry is updated in place, replacing both the menu and the
                        // method, so loading a second method for a location evicts the first.
                        cacheEntry = m_MemoryMenuCache[locationId];
                        cacheEntry.MenuCache = menuCache;
                        cacheEntry.FulfilmentMethod = fulfilmentMethod;
                    }
                    else
                    {
                        cacheEntry = new MemoryCacheEntry { MenuCache = menuCache, FulfilmentMethod = fulfilmentMethod };
                        m_MemoryMenuCache[locationId] = cacheEntry;
                    }
                }
            }
        }

        /// <summary>
        /// Save menu
        /// </summary>
        /// <returns>The data async.</returns>
        /// <param name="data">Data.</param>
        public static async Task SaveDataAsync(string locationId, OrderFulfilmentMethod fulfilmentMethod, LocationMenuCache data)
        {
            // The version is stamped before the write, so stored data always carries the VERSION
            // it was keyed under.
            if (data != null)
                data.Version = VERSION;

            await CacheHelper.SaveDataAsync<LocationMenuCache>(GetKey(locationId, fulfilmentMethod, VERSION), data);
            // Memory is refreshed only after the persistent write completes. If that write throws,
            // memory keeps its previous entry.
            SetMemoryCacheData(data, fulfilmentMethod);
        }

        /// <summary>
        /// Changes only the in-memory copy, and only when the method matches; the persistent copy
        /// keeps its old LastChecked until the next save.
        /// </summary>
        public static void UpdateMenuLastChecked(string locationId, OrderFulfilmentMethod fulfilmentMethod, DateTimeOffset? serverTime)
        {
            // update in memory cache if command is for the memory cache
            if (!string.IsNullOrEmpty(locationId))
            {
                lock (m_MemoryCacheSyncRoot)
                {
                    if (m_MemoryMenuCache.ContainsKey(locationId))
                    {
                        var cacheEntry = m_MemoryMenuCache[locationId];
                        if ((cacheEntry.FulfilmentMethod == fulfilmentMethod) && (cacheEntry.MenuCache != null))
                        {
                            // Entries hold references, so this also changes any LocationMenuCache
                            // object a caller already got from a read.
                            cacheEntry.MenuCache.LastChecked = serverTime;
                        }
                    }
                }
            }
        }

        public static async Task ConfirmMenuStillValidAsync(string locationId, OrderFulfilmentMethod fulfilmentMethod, DateTimeOffset? serverTime)
        {
            // GetData may return null when nothing is cached for this location and method, and
            // then there is nothing to confirm.
            var menuCache = GetData(locationId, fulfilmentMethod);
            if (menuCache == null)
                return;
            // Both times are set on the cached object, then SaveDataAsync persists it and
            // refreshes memory.
            menuCache.LastChecked = serverTime;
            menuCache.LastConfirmed = serverTime;
            await SaveDataAsync(locationId, fulfilmentMethod, menuCache);
        }

        public static async Task UpdateMenuAsync(string locationId, OrderFulfilmentMethod fulfilmentMethod, LocationMenu menu, DateTimeOffset? lastmodified, DateTimeOffset? serverTime)
        {
            // Replaces the cached menu entirely; both the confirmation time and the check time
            // start at serverTime.
            var data = new LocationMenuCache
            {
                Menu = menu,
                LastModified = lastmodified,
                LastConfirmed = serverTime,
                LastChecked = serverTime
            };

            await SaveDataAsync(locationId, fulfilmentMethod, data);
        }

        private static void ClearMemoryCache()
        {
            lock (m_MemoryCacheSyncRoot)
            {
                m_MemoryMenuCache.Clear();
            }
        }

        /// <summary>
        /// Removes one persistent key but empties memory for every location, so the others reload
        /// from the persistent store on their next read.
        /// </summary>
        public static async Task ClearCacheAsync(string locationId, OrderFulfilmentMethod fulfilmentMethod)
        {
            await CacheHelper.ClearCacheAsync(GetKey(locationId, fulfilmentMethod, VERSION));
            ClearMemoryCache();
        }

        public static async Task ClearAllAsync()
        {
            // Removes keys ending with "MENU-CACHE-KEY" first, then every key ending with
            // KEY_SUFFIX across all versions and locations, and empties memory last.
            await ClearAllOldKeysAsync();
            var keys = CacheHelper.FindKeys(KEY_SUFFIX, CacheHelperPartialKeyPosition.EndsWith);
            foreach (string key in keys)
            {
                await CacheHelper.ClearCacheAsync(key);
            }
            ClearMemoryCache();
        }

        private static async Task ClearAllOldKeysAsync()
        {
            // "MENU-CACHE-LOC-KEY" does not end with this text, so current keys are left to
            // ClearAllAsync's second pass.
            var keys = CacheHelper.FindKeys("MENU-CACHE-KEY", CacheHelperPartialKeyPosition.EndsWith);
            foreach (string key in keys)
            {
                await CacheHelper.ClearCacheAsync(key);
            }
        }

        #endregion

        #region MemoryCache

        /// <summary>
        /// Pairs a menu with the fulfilment method it was stored for; the method starts as
        /// NotSpecified.
        /// </summary>
        private class MemoryCacheEntry
        {
            public LocationMenuCache MenuCache { get; set; }

            public OrderFulfilmentMethod FulfilmentMethod { get; set; } = OrderFulfilmentMethod.NotSpecified;
        }

        private static bool debugLocationMenuCacheHelper = false;

        /// <summary>
        /// Guards each check-then-act sequence on the dictionary below.
        /// </summary>
        private static readonly object m_MemoryCacheSyncRoot = new object();
        
        /// <summary>
        /// Keyed by the menu's LocationId as stored, without the normalisation used in persistent
        /// keys.
        /// </summary>
        private static ConcurrentDictionary<string, MemoryCacheEntry> m_MemoryMenuCache = new ConcurrentDictionary<string, MemoryCacheEntry>();

        #endregion
    }
}
