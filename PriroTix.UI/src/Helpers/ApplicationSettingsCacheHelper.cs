/*
 * Keeps one ApplicationSettingsModel in CacheHelper under a single versioned key and reads or
 * updates it for the rest of the app. GetDataAsync and GetData create and store an empty model
 * when nothing is cached, so the section getters return null only when a nested section is
 * missing. The check and confirm methods load the model, stamp one server time on it and save it
 * back. UpdateAppSettingsAsync replaces the whole entry from a server response.
 */
using System.Threading.Tasks;
using System;

using Peltebex.NornenorSettings.Models;
using Xamarin.Essentials;
using PriroTix.UI.Services;
using PriroTix.UI.Models;

namespace PriroTix.UI.Helpers
{
    public static class ApplicationSettingsCacheHelper
    {
        /// <summary>
        /// VERSION and KEY_SUFFIX are constants, so their later declaration does not matter here.
        /// Changing VERSION gives a new key, and entries saved under the old key are then no longer
        /// read.
        /// </summary>
        private static string m_Key = $"{VERSION}-{KEY_SUFFIX}";
        private const string KEY_SUFFIX = "CONFIG-SETTIGS";
        private const string VERSION = "2";

        static bool debugAppSettingsCacheHelper = false;

		public static async Task<ApplicationSettingsModel> GetDataAsync()
        {
            var data = await CacheHelper.GetDataAsync<ApplicationSettingsModel>(m_Key);

            if (data == null)
            {
                data = new ApplicationSettingsModel();
                await SaveDataAsync(data);
            }

            return data;
        }

		/// <summary>
		/// Synchronous form of GetDataAsync: the save of a new default model is started without
		/// being awaited, so the model is returned before it is stored.
		/// </summary>
		public static ApplicationSettingsModel GetData()
		{
			var data = CacheHelper.GetData<ApplicationSettingsModel>(m_Key);

			if (data == null)
			{
				data = new ApplicationSettingsModel();
				SaveDataAsync(data);
			}

			return data;
		}

		public static async Task SaveDataAsync(ApplicationSettingsModel data)
        {
            await CacheHelper.SaveDataAsync(m_Key, data);
        }

        public static async Task ClearCacheAsync()
        {
            await CacheHelper.ClearCacheAsync(m_Key);
        }

        /// <summary>
        /// Goes through GetDataAsync, so an empty cache first gets a new default model, and that
        /// model's Version is returned as text.
        /// </summary>
        public static async Task<string> GetVersion()
        {
            var returnValue = string.Empty;

            var data = await ApplicationSettingsCacheHelper.GetDataAsync();

            if (data != null)
                returnValue = data.Version.ToString();

            return returnValue;
        }
        
        public static async Task<ApplicationSettings> GetAppSettingsAsync()
        {
            var data = await GetDataAsync();

            return data?.AppSettings;
        }

		public static ApplicationSettings GetAppSettings()
		{
			var data = GetData();

			return data?.AppSettings;
		}

		public static async Task<ModuleSettings> GetModules()
        {
            var data = await GetDataAsync();

            return data?.AppSettings?.Modules;
        }

        public static async Task<VersionCompatibility> GetVersionCompatibilityAsync()
        {
            var data = await GetDataAsync();

            return data?.AppSettings?.VersionCompatibility;
        }

        public static async Task<LoyaltySettings> GetLoyalty()
        {
            var data = await GetDataAsync();

            return data?.AppSettings?.Loyalty;
        }

        public static async Task<RemoteOrderSettings> GetRemoteOrder()
        {
            var data = await GetDataAsync();

            return data?.AppSettings?.RemoteOrder;
        }

        /// <summary>
        /// Uses the synchronous GetData, then saves the whole model with only LastChecked changed.
        /// </summary>
        public static async Task CheckedForUpdatedAppSettingsAsync(DateTimeOffset? serverTime)
        {
            var appSettingsCache = GetData();
            appSettingsCache.LastChecked = serverTime;
            await SaveDataAsync(appSettingsCache);
        }

        public static async Task ConfirmAppSettingsStillValidAsync(DateTimeOffset? serverTime)
        {
            var appSettingsCache = GetData();
            appSettingsCache.LastConfirmed = serverTime;
            await SaveDataAsync(appSettingsCache);
        }

        /// <summary>
        /// result.Data must not be null. The new model replaces the cached one outright, so
        /// LastChecked is not carried over and takes the model's default, while LastConfirmed is
        /// set to the response's server time.
        /// </summary>
        public static async Task UpdateAppSettingsAsync(DataResponse<ApplicationSettingsResponse> result)
        {
            var data = new ApplicationSettingsModel()
            {
                AppSettings = result.Data.AppSettings,
                ServerDate = result.Data.ServerDate,
                Version = result.Data.Version,
                LastModified = result.LastModified,
                LastConfirmed = result.ServerTime
            };
            await SaveDataAsync(data);
        }
    }
}
