/*
 * Keeps values as JSON strings in the Xamarin.Forms Application.Current.Properties store, and the
 * nested ProfileBased class adds the current profile id to each key. Reads turn the stored string
 * back into T. When reading fails, the key is blanked by writing an empty string: "clearing" here
 * leaves the entry in place with empty content. Writes serialize the value, then await
 * SavePropertiesAsync so it persists, and any error is caught and dropped. Export and ExportAll
 * write one key or the whole store to text files under the cache path from IFileSystemHelper.
 * Import and ImportAll read those files back and store the values without serializing them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using static PriroTix.UI.Helpers.CacheHelper;

namespace PriroTix.UI.Helpers
{
    public static class CacheHelper
    {
        /// <summary>
        /// Only ExportAll uses these settings: the dump is indented, dates are written as UTC, and
        /// null values are left out.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings serializerSettings = new Newtonsoft.Json.JsonSerializerSettings() { Formatting = Newtonsoft.Json.Formatting.Indented,
            DateTimeZoneHandling=  Newtonsoft.Json.DateTimeZoneHandling.Utc,
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
        };

        /// <summary>
        /// Profile Cache manager
        /// Use ONLY for profile based data! Keys will be generated based on profile id
        /// </summary>
        public static class ProfileBased
        {
            /// <summary>
            /// The stored key is the caller's key plus "-" plus ProfileID, so "orders" for profile
            /// "42" becomes "orders-42". Throws ArgumentNullException when there is no state or the
            /// profile id is empty. A missing key returns a new T, not default.
            /// </summary>
            public static async Task<T> GetDataAsync<T>(string key) where T : new()
            {
                var retVal = new T();

                var appState = ApplicationStateHelper.GetState();
                if (appState != null && !string.IsNullOrEmpty(appState.ProfileID))
                {
                    var profileBasedKey = key + "-" + appState.ProfileID;

                    try
                    {
                        if (Application.Current.Properties.ContainsKey(profileBasedKey))
                        {
                            // The "as" cast yields null for any non-string value, such as one
                            // stored by ImportAll; the catch below then handles the failure.
                            var data = Application.Current.Properties[profileBasedKey] as string;
                            var deserializedData = JsonConvert.DeserializeObject<T>(data);
                            // If deserialization returns null, the freshly made T is kept.
                            if (deserializedData != null) retVal = deserializedData;
                        }
                    }
                    catch
                    {
                        // This calls the top-level ClearCacheAsync with the key that already has
                        // the suffix, so "-ProfileID" is not added a second time.
                        await CacheHelper.ClearCacheAsync(profileBasedKey);
                    }
                }
                else
                {
                    throw new ArgumentNullException("profileId", "[CacheHelper.ProfileBased ] - profileId can not be null or empty.");
                }

                return retVal;
            }

            /// <summary>
            /// Uses the same key scheme and profile check as GetDataAsync. Serialization and
            /// persistence errors are caught, so callers cannot tell whether the save worked.
            /// </summary>
            public static async Task SaveDataAsync<T>(string key, T data)
            {
                var appState = ApplicationStateHelper.GetState();
                if (appState != null && !string.IsNullOrEmpty(appState.ProfileID))
                {
                    var profileBasedKey = key + "-" + appState.ProfileID;

                    try
                    {
                        var json = JsonConvert.SerializeObject(data);
                        Application.Current.Properties[profileBasedKey] = json;
                        await Application.Current.SavePropertiesAsync();
                    }
                    catch (Exception ex)
                    {
                        var t = ex.Message;
                    }
                }
                else
                {
                    throw new ArgumentNullException("profileId", "[CacheHelper.ProfileBased ] - profileId can not be null or empty.");
                }
            }

            /// <summary>
            /// Writes an empty string instead of removing the entry, so ContainsKey stays true for
            /// this profile key afterwards.
            /// </summary>
            public static async Task ClearCacheAsync(string key)
            {
                var appState = ApplicationStateHelper.GetState();
                if (appState != null && !string.IsNullOrEmpty(appState.ProfileID))
                {
                    var profileBasedKey = key + "-" + appState.ProfileID;

                    try
                    {
                        Application.Current.Properties[profileBasedKey] = string.Empty;
                        await Application.Current.SavePropertiesAsync();
                    }
                    catch (Exception ex)
                    {
                        var t = ex.Message;
                    }
                }
                else
                {
                    throw new ArgumentNullException("profileId", "[CacheHelper.ProfileBased ] - profileId can not be null or empty.");
                }
            }
        }

        /// <summary>
        /// Unlike GetData and ProfileBased.GetDataAsync, a missing key returns default(T), which is
        /// null for reference types. Any error while reading blanks the key.
        /// </summary>
        public static async Task<T> GetDataAsync<T>(string key) where T : new()
        {
            var retVal = new T();

            try
            {
                if (Application.Current.Properties.ContainsKey(key))
                {
                    var data = Application.Current.Properties[key] as string;
                    var deserializedData = JsonConvert.DeserializeObject<T>(data);
                    if (deserializedData != null) retVal = deserializedData;
                }
                else
                {
                    retVal = default(T);
                }
            }
            catch (Exception ex)
            {
                var t = ex.Message;

                await CacheHelper.ClearCacheAsync(key);
            }

            return retVal;
        }

        /// <summary>
        /// Synchronous form of GetDataAsync, but a missing key returns a new T. On failure the
        /// clear starts without being awaited, so it may finish after this method returns.
        /// </summary>
        public static T GetData<T>(string key) where T : new()
        {
            var retVal = new T();
            try
            {
                if (Application.Current.Properties.ContainsKey(key))
                {
                    var data = Application.Current.Properties[key] as string;
                    var deserializedData = JsonConvert.DeserializeObject<T>(data);
                    if (deserializedData != null) retVal = deserializedData;
                }
            }
            catch 
            {
                ClearCacheAsync(key);
            }

            return retVal;
        }

        /// <summary>
        /// Errors from serializing or persisting are caught and ignored.
        /// </summary>
        public static async Task SaveDataAsync<T>(string key, T data)
        {
            try
            {
                var json = JsonConvert.SerializeObject(data);
                Application.Current.Properties[key] = json;
                await Application.Current.SavePropertiesAsync();
            }
            catch (Exception ex)
            {
                var t = ex.Message;
            }
        }

        /// <summary>
        /// Stores data exactly as given, with no JSON serialization. Import passes the file text,
        /// which Export wrote from an already-serialized entry; ImportAll passes the values it
        /// parsed. completeAction runs only after persistence succeeds, and an exception skips it.
        /// </summary>
        public static async Task SaveImportDataAsync<T>(string key, T data, Action completeAction = null)
        {
            try
            {
                Application.Current.Properties[key] = data;
                await Application.Current.SavePropertiesAsync();

                if (completeAction != null)
                {
                    completeAction?.Invoke();
                }
            }
            catch (Exception ex)
            {
                var t = ex.Message;
            }
        }

        /// <summary>
        /// Blanks the key and awaits persistence. Both steps run inside the try, so failures are
        /// dropped.
        /// </summary>
        public static async Task ClearCacheAsync(string key)
        {
            try
            {
                Application.Current.Properties[key] = string.Empty;
                await Application.Current.SavePropertiesAsync();
            }
            catch (Exception ex)
            {
                var t = ex.Message;
            }
        }

        /// <summary>
        /// SavePropertiesAsync is not awaited, so persistence ends after this returns and the catch
        /// does not see its errors.
        /// </summary>
        public static void ClearCache(string key)
        {
            try
            {
                Application.Current.Properties[key] = string.Empty;
                Application.Current.SavePropertiesAsync();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Matches against key names only. For example, EndsWith with "MENU-CACHE-COUNTRY-KEY"
        /// finds "3-MENU-CACHE-COUNTRY-KEY". Any other enum value falls through to Contains.
        /// </summary>
        public static List<string> FindKeys(string partialKey, CacheHelperPartialKeyPosition pos = CacheHelperPartialKeyPosition.Contains)
        {
            var retVal = new List<string>();

            switch (pos)
            {
                case CacheHelperPartialKeyPosition.StartsWith:
                    retVal = Application.Current.Properties.Where(x => x.Key.StartsWith(partialKey)).Select(i => i.Key).ToList();
                    break;
                case CacheHelperPartialKeyPosition.EndsWith:
                    retVal = Application.Current.Properties.Where(x => x.Key.EndsWith(partialKey)).Select(i => i.Key).ToList();
                    break;
                case CacheHelperPartialKeyPosition.Contains:
                default:
                    retVal = Application.Current.Properties.Where(x => x.Key.Contains(partialKey)).Select(i => i.Key).ToList();
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Does nothing for a null or empty key. Otherwise it writes the stored string to
        /// "&lt;cache path&gt;/&lt;cacheGroupName&gt;/&lt;key&gt;-&lt;local timestamp&gt;.txt" and
        /// creates the folder first if it is missing.
        /// </summary>
        public static void Export(string cacheGroupName, string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                var data = Application.Current.Properties[key] as string;

                var cachePath = Path.Combine(DependencyService.Get<IFileSystemHelper>().GetCachePath(), cacheGroupName);
                var filePath = Path.Combine(cachePath, string.Format("{0}-{1:yyyyMMddhhmmss}.txt", key, DateTime.Now));
                if (!Directory.Exists(cachePath))
                {
                    Directory.CreateDirectory(cachePath);
                }
                CacheHelper.WriteFile(filePath, data);
            }
        }

        /// <summary>
        /// Serializes every property, including blanked entries, into one timestamped file under
        /// the "All" folder of the cache path.
        /// </summary>
        public static void ExportAll()
        {
            var properties = Application.Current.Properties;
            var data = JsonConvert.SerializeObject(properties, serializerSettings);

            var cachePath = Path.Combine(DependencyService.Get<IFileSystemHelper>().GetCachePath(), "All");
            var filePath = Path.Combine(cachePath, string.Format("{0:yyyyMMddhhmmss}.txt", DateTime.Now));
            if (!Directory.Exists(cachePath))
            {
                Directory.CreateDirectory(cachePath);
            }
            CacheHelper.WriteFile(filePath, data);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. Nothing happens, and completeAction
        /// is not called, when the file is missing, unreadable or parses to an empty dictionary.
        /// </summary>
        public static async void  ImportAll<T>(string filePath, Action<T> completeAction, T parameter)
        {
            if (File.Exists(filePath))
            {
                var fileData = CacheHelper.ReadFile(filePath);
                var data = JsonConvert.DeserializeObject<IDictionary<string, object>>(fileData);
                if (data != null && data.Count > 0)
                {
                    // The store is emptied first so that keys not in the file do not survive the
                    // import.
                    Application.Current.Properties.Clear();

                    foreach (var p in data)
                    {
                        // Each entry is saved and persisted one at a time before the next one
                        // starts.
                        await SaveImportDataAsync(p.Key, p.Value);
                    }

                    completeAction.Invoke(parameter);
                }
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. An empty or unreadable file leaves
        /// the key untouched. Otherwise the key is blanked, then set to the raw file text, and
        /// completeAction runs once that text has persisted.
        /// </summary>
        public static async void Import(string key, string filePath, Action completeAction = null)
        {
            if (File.Exists(filePath))
            {
                var data = CacheHelper.ReadFile(filePath);
                if (!string.IsNullOrEmpty(data))
                {
                    await CacheHelper.ClearCacheAsync(key);
                    await CacheHelper.SaveImportDataAsync(key, data, completeAction);
                }
            }
        }

        /// <summary>
        /// Write errors are caught, so a failed export leaves no trace.
        /// </summary>
        private static void WriteFile(string filePath, string data)
        {
            try
            {
                File.WriteAllText(filePath, data);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Returns null when the file is missing or reading it fails; callers treat null the same
        /// as empty.
        /// </summary>
        private static string ReadFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    return File.ReadAllText(filePath);
                }
            }
            catch(Exception ex) { }

            return null;
        }
    }
}
