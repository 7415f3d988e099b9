/*
 * Caches the country menu in two places: in memory on ApplicationModel.Instance.CountryMenu, and
 * in storage through CacheHelper under a key built from VERSION and KEY_SUFFIX. Reads use the
 * in-memory copy when its Version matches; otherwise they load from storage and keep the result in
 * memory. Saves stamp the version and update both copies. The update methods record server times
 * for a check, a not-modified confirmation or a fresh menu. The clear methods blank the current
 * key, or every key ending with the current or an older suffix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Peltebex.Order.Models;
using PriroTix.UI.Models;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Adds the menu itself to MenuCache, whose Version, LastChecked, LastConfirmed and
    /// LastModified are set by the methods below.
    /// </summary>
    public class CountryMenuCache : MenuCache
    {
        public Menu Menu { get; set; }
    }

    public static class CountryMenuCacheHelper
    {
        const string KEY_SUFFIX = "MENU-CACHE-COUNTRY-KEY";

        /// <summary>
        /// Changing this value changes the storage key, so reads ignore entries saved under another
        /// version; ClearAllAsync still finds those entries by suffix.
        /// </summary>
        const string VERSION = "3";

        /// <summary>
        /// For example, "3" gives "3-MENU-CACHE-COUNTRY-KEY".
        /// </summary>
        static string GetKey(string version)
        {
            return version + "-" + KEY_SUFFIX;
        }

        public static void Export()
        {
            CacheHelper.Export("CountryMenu", CountryMenuCacheHelper.GetKey(VERSION));
        }

        public static void Import(string filePath, Action completeAction = null)
        {
            CacheHelper.Import(CountryMenuCacheHelper.GetKey(VERSION), filePath, completeAction);
        }

        public static async Task<CountryMenuCache> GetDataAsync()
        {
            var retVal = new CountryMenuCache();

            if (ApplicationModel.Instance.CountryMenu != null && ApplicationModel.Instance.CountryMenu.Version == VERSION)
            {
                retVal = ApplicationModel.Instance.CountryMenu;
            }
            else
            {
                // CacheHelper.GetDataAsync returns null when the key is absent, so both the result
                // and the in-memory copy can be null here. The loaded Version is not checked.
                retVal = await CacheHelper.GetDataAsync<CountryMenuCache>(CountryMenuCacheHelper.GetKey(VERSION) ?? "");
                ApplicationModel.Instance.CountryMenu = retVal;
            }

            return retVal;
        }

        public static CountryMenuCache GetData()
        {
            CountryMenuCache retVal = null;

            if (ApplicationModel.Instance.CountryMenu != null && ApplicationModel.Instance.CountryMenu.Version == VERSION)
            {
                retVal = ApplicationModel.Instance.CountryMenu;
            }
            else
            {
                // CacheHelper.GetData returns a new object rather than null, so callers get a
                // non-null value. An empty object has no Version, though, so the next read goes to
                // storage again.
                retVal = CacheHelper.GetData<CountryMenuCache>(CountryMenuCacheHelper.GetKey(VERSION) ?? "");
                ApplicationModel.Instance.CountryMenu = retVal;
            }

            return retVal;
        }

        public static async Task SaveDataAsync(CountryMenuCache data)
        {
            // A null value skips the version stamp but is still saved, both in memory and in
            // storage.
            if (data != null) data.Version = VERSION;
            ApplicationModel.Instance.CountryMenu = data;

            await CacheHelper.SaveDataAsync<CountryMenuCache>(CountryMenuCacheHelper.GetKey(VERSION) ?? "", data);
        }

        public static async Task CheckedForUpdatedMenuAsync(DateTimeOffset? serverTime)
        {
            var menuCache = CountryMenuCacheHelper.GetData();
            // Keeps the cached menu and only moves LastChecked forward.
            menuCache.LastChecked = serverTime;
            await SaveDataAsync(menuCache);
        }

        //Received a 304 /not modified response
        public static async Task ConfirmMenuStillValidAsync(DateTimeOffset? serverTime)
        {
            var menuCache = CountryMenuCacheHelper.GetData();
            menuCache.LastConfirmed = serverTime;
            menuCache.LastChecked = serverTime;
            await SaveDataAsync(menuCache);
        }

        //Received a 200 / ok response
        public static async Task UpdateMenuAsync(Menu menu, DateTimeOffset? lastmodified, DateTimeOffset? serverTime)
        {
            // Builds a new cache that fully replaces the previous entry.
            var data = new CountryMenuCache
            {
                Menu = menu,
                LastModified = lastmodified,
                LastConfirmed = serverTime,
                LastChecked = serverTime
            };
            await SaveDataAsync(data);
        }

        public static async Task ClearCacheAsync()
        {
            // Memory is cleared first so the next read goes to storage, which now holds an empty
            // string.
            ApplicationModel.Instance.CountryMenu = null;
            await CacheHelper.ClearCacheAsync(CountryMenuCacheHelper.GetKey(VERSION) ?? "");
        }

        public static async Task ClearAllAsync()
        {
            await ClearAllOldKeysAsync();

            // The suffix match catches the keys of every version, including the current one.
            List<string> keys = CacheHelper.FindKeys(CountryMenuCacheHelper.KEY_SUFFIX, CacheHelperPartialKeyPosition.EndsWith);
            foreach (string key in keys)
            {
                await CacheHelper.ClearCacheAsync(key ?? "");
            }
        }

        /// <summary>
        /// older versions of app used the key "COUNTRY-MENU-CACHE-KEY" - this is a one-time op to clear that
        /// </summary>
        public static async Task ClearAllOldKeysAsync()
        {
            // An EndsWith match catches the older key with any prefix in front of it.
            List<string> keys = CacheHelper.FindKeys("COUNTRY-MENU-CACHE-KEY", CacheHelperPartialKeyPosition.EndsWith);
            foreach (string key in keys)
            {
                await CacheHelper.ClearCacheAsync(key ?? "");
            }
        }
    }
}
