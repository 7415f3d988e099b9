/*
 * Keeps the notification-permission prompt state as one NotificationCacheData record under a fixed
 * cache key. GetDataAsync replaces a missing or incomplete record with defaults and saves them, so
 * every other method can read, change and save back a non-null record. DontShowAgain and
 * ShowAgainLater record the user's answer. ShowAgainLater also stores the next UTC showing time,
 * computed from the configured period type and value.
 */
using System;
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
    public class NotificationCacheData
    {
        public bool HaveAsked { get; set; }
        public bool ShouldShowLater { get; set; }
        public DateTime? NextTimeToShow { get; set; }
        public int? TimeLeftToShowPermissionRequest { get; set; }
    }

    public static class NotificationCacheHelper
    {
        const string KEY = "NOTIFICATIONS-PERMISSION-KEY";

        #region Get Data
        public static async Task<NotificationCacheData> GetDataAsync()
        {
            NotificationCacheData data = await CacheHelper.GetDataAsync<NotificationCacheData>(KEY);
            // A record without TimeLeftToShowPermissionRequest is treated like no record and
            // replaced, so its earlier flags and NextTimeToShow are dropped.
            if (data == null || !data.TimeLeftToShowPermissionRequest.HasValue)
            {
                data = new NotificationCacheData()
                {
                    HaveAsked = false,
                    ShouldShowLater = false,
                    TimeLeftToShowPermissionRequest = 60,
                };
                // Saving the defaults here means the next read finds them instead of rebuilding
                // them.
                await SaveDataAsync(data);
            }

            return data;
        }
        #endregion

        public static async Task SaveDataAsync(NotificationCacheData data)
        {
            // Cache write failures are swallowed, so callers, including GetDataAsync, never see a
            // save error.
            try
            {
                await CacheHelper.SaveDataAsync<NotificationCacheData>(KEY, data);
            }
            catch (Exception ex)
            {
            }
        }

        public static async Task ClearCacheAsync()
        {
            await CacheHelper.ClearCacheAsync(KEY);
        }

        public static async Task ClearForAllUsersAsync()
        {
            // Matches every cache key that contains KEY, not only the exact key, so longer keys
            // built around it are cleared one by one.
            var notitificationKeys = CacheHelper.FindKeys(KEY, CacheHelperPartialKeyPosition.Contains);
            foreach (var key in notitificationKeys)
            {
                await CacheHelper.ClearCacheAsync(key ?? "");
            }
        }

        public static async Task DontShowAgain()
        {
            NotificationCacheData data = await GetDataAsync();
            // NextTimeToShow is left as it was; only the two flags change.
            data.HaveAsked = true;
            data.ShouldShowLater = false;

            await SaveDataAsync(data);
        }

        public static async Task ShowAgainLater()
        {
            NotificationCacheData data = await GetDataAsync();
            data.HaveAsked = true;
            data.ShouldShowLater = true;
            data.NextTimeToShow = GetShowLaterTime();
            // Restores the same value of 60 that GetDataAsync gives a new record.
            data.TimeLeftToShowPermissionRequest = 60;

            await SaveDataAsync(data);
        }


        private static DateTime? GetShowLaterTime()
        {
            DateTime? showLaterTime = null;

            // Based on UTC. Weeks uses days times 7, so a value of 2 gives now plus 14 days.
            // Months and any other period type use AddMonths, so every branch assigns a value and
            // null is never returned.
            switch (Core.Config.AppSettings.ShowNotificationAfterPeriodType)
            {
                case Core.PeriodTypes.Seconds:
                    {
                        showLaterTime = DateTime.UtcNow.AddSeconds(Core.Config.AppSettings.ShowNotificationAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Minutes:
                    {
                        showLaterTime = DateTime.UtcNow.AddMinutes(Core.Config.AppSettings.ShowNotificationAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Hours:
                    {
                        showLaterTime = DateTime.UtcNow.AddHours(Core.Config.AppSettings.ShowNotificationAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Days:
                    {
                        showLaterTime = DateTime.UtcNow.AddDays(Core.Config.AppSettings.ShowNotificationAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Weeks:
                    {
                        showLaterTime = DateTime.UtcNow.AddDays(Core.Config.AppSettings.ShowNotificationAfterValue * 7);
                    }
                    break;
                case Core.PeriodTypes.Months:
                default:
                    {
                        showLaterTime = DateTime.UtcNow.AddMonths(Core.Config.AppSettings.ShowNotificationAfterValue);
                    }
                    break;
            }

            return showLaterTime;
        }
    }
}
