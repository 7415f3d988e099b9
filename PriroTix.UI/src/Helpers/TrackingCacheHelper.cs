/*
 * Saves the tracking-permission prompt state in the cache under a fixed key and applies the user's
 * choices to it. GetDataAsync returns the stored record, or creates and saves a fresh one when
 * none exists or its countdown is missing. DontShowAgain and ShowAgainLater load that record,
 * change its flags and save it back. ShowAgainLater works out the next showing time from the
 * period type and value set in AppSettings. Saves swallow exceptions, so a failed write does not
 * reach the caller.
 */
using System;
using System.Threading.Tasks;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;

namespace PriroTix.UI.Helpers
{
    public static class TrackingCacheHelper
    {
        private const string KEY = "TRACKING-PERMISSION-KEY";

        /// <summary>
        /// Starting countdown value, written into new records and again each time ShowAgainLater
        /// runs.
        /// </summary>
        private const int SECONDS_LEFT_TO_SHOW_PERMISSION_REQUEST_ON_HOMEPAGE = 2;

        public static async Task<TrackingCacheData> GetDataAsync()
        {
            var data = await CacheHelper.GetDataAsync<TrackingCacheData>(KEY);

            // A stored record without a countdown is treated like no record at all: every field,
            // including NextTimeToShow, is replaced with defaults.
            if (data is null || !data.TimeLeftToShowPermissionRequestOnHomePage.HasValue)
            {
                data = new TrackingCacheData
                {
                    HaveAsked = false,
                    ShouldShowLater = false,
                    TimeLeftToShowPermissionRequestOnHomePage = SECONDS_LEFT_TO_SHOW_PERMISSION_REQUEST_ON_HOMEPAGE
                };

                // The defaults are saved at once, so the next call finds a complete record and
                // returns it unchanged.
                await SaveDataAsync(data);
            }

            return data;
        }

        public static async Task SaveDataAsync(TrackingCacheData data)
        {
            try
            {
                await CacheHelper.SaveDataAsync<TrackingCacheData>(KEY, data);
            }
            catch (Exception e)
            {
                //appResources could be null as it was already deleted by AppEntry.PageDisappearing (race condition)
                var ex = e;
            }
        }

        public static async Task ClearCacheAsync()
        {
            await CacheHelper.ClearCacheAsync(KEY);
        }

        public static async Task ClearForAllUsersAsync()
        {
            //Account for the fact that there may be old cache with tracking userid
            var keys = CacheHelper.FindKeys(KEY, CacheHelperPartialKeyPosition.Contains);

            // Keys are cleared one at a time, each awaited before the next; a null entry is passed
            // on as an empty string.
            foreach(var key in keys)
            {
                await CacheHelper.ClearCacheAsync(key ?? string.Empty);
            }
        }

        public static async Task DontShowAgain()
        {
            // The record is loaded or created first, so the stored countdown and next time are
            // kept; only the two flags change.
            var data = await GetDataAsync();
            data.HaveAsked = true;
            data.ShouldShowLater = false;

            await TrackingCacheHelper.SaveDataAsync(data);
        }

		public static async Task ShowAgainLater()
		{
            var data = await GetDataAsync();
            data.HaveAsked = true;
            data.ShouldShowLater = true;
            data.NextTimeToShow = GetShowLaterTime();
            // The countdown is reset to 2 so that the home-page delay starts over after each
            // postponement.
            data.TimeLeftToShowPermissionRequestOnHomePage = SECONDS_LEFT_TO_SHOW_PERMISSION_REQUEST_ON_HOMEPAGE;

            await TrackingCacheHelper.SaveDataAsync(data);
        }

        /// <summary>
        /// Adds the configured count of the configured unit to the current UTC time; for example,
        /// Weeks with a value of 3 gives UtcNow plus 21 days. Every branch assigns a value.
        /// </summary>
        private static DateTime? GetShowLaterTime()
        {
			DateTime? result = null;

			switch (AppSettings.ShowTrackingRequestAfterPeriodType)
			{
                case PeriodTypes.Seconds:
                    result = DateTime.UtcNow.AddSeconds(AppSettings.ShowTrackingRequestAfterValue);
                    break;
                
                case PeriodTypes.Minutes:
                    result = DateTime.UtcNow.AddMinutes(AppSettings.ShowTrackingRequestAfterValue);
                    break;
				
                case PeriodTypes.Hours:
					result = DateTime.UtcNow.AddHours(AppSettings.ShowTrackingRequestAfterValue);
					break;
				
                case PeriodTypes.Days:
					result = DateTime.UtcNow.AddDays(AppSettings.ShowTrackingRequestAfterValue);
					break;
				
                case PeriodTypes.Weeks:
					result = DateTime.UtcNow.AddDays(AppSettings.ShowTrackingRequestAfterValue * 7);
					break;
				//PeriodTypes.Months is either set or in default where months period is used
				default:
					result = DateTime.UtcNow.AddMonths(AppSettings.ShowTrackingRequestAfterValue);
					break;
			}

			return result;
		}
    }
}
