/*
 * Stores the state of the rate-the-app prompt as one RateAppData record under a fixed cache key.
 * The trigger methods, for a completed order or a saved favourite, create the record when none is
 * cached. The three answer methods read the record synchronously, so one must already exist. Each
 * answer records that the user was asked and clears both trigger flags, so a new trigger is needed
 * before the next prompt. Choosing to rate later also stores a UTC time computed from the
 * configured period type and value.
 */
using System;
using System.Threading.Tasks;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Services;

namespace PriroTix.UI.Helpers
{
    public class RateAppData
    {
        public bool HaveRated { get; set; }
        public bool HaveAskedToRate { get; set; }
        public DateTime? FirstAskTime { get; set; }
        public bool ShouldAskLater { get; set; }
        public DateTime? ShouldAskLaterTime { get; set; }
        public bool CompletedOrder { get; set; }
        public bool SavedFavourite { get; set; }

        /// <summary>
        /// No method here sets the two error-delay fields; saves only carry them along.
        /// </summary>
        public bool ErrorDelayActive { get; set; }
        public DateTime? AskAfterErrorTime { get; set; }
    }

    public static class RateAppHelper
    {
        const string KEY = "RATE-THE-APP-KEY";

        public static async Task<RateAppData> GetDataAsync()
        {
            return await CacheHelper.GetDataAsync<RateAppData>(KEY);
        }

        public static RateAppData GetData()
        {
            return CacheHelper.GetData<RateAppData>(KEY);
        }

        public static async Task SaveDataAsync(RateAppData data)
        {
            await CacheHelper.SaveDataAsync<RateAppData>(KEY, data);
        }

        public static async Task ClearCacheAsync()
        {
            await CacheHelper.ClearCacheAsync(KEY);
        }

        public static async Task CompletedOrderAsync()
        {
            // Uses the synchronous read; a missing record is replaced by a new one with only this
            // flag set.
            RateAppData rateAppData = RateAppHelper.GetData();
            if (rateAppData == null)
                rateAppData = new RateAppData() { CompletedOrder = true };
            else
            {
                rateAppData.CompletedOrder = true;
            }

            await RateAppHelper.SaveDataAsync(rateAppData);
        }

        public static async Task SavedFavouriteAsync()
        {
            RateAppData rateAppData = RateAppHelper.GetData();
            if (rateAppData == null)
                rateAppData = new RateAppData() { SavedFavourite = true };
            else
            {
                rateAppData.SavedFavourite = true;
            }

            await SaveDataAsync(rateAppData);
        }
        
        public static async Task HaveRatedAsync()
        {
            RateAppData rateAppData = RateAppHelper.GetData();
            // Expects GetData to return an existing record, as the other answer methods do;
            // ShouldAskLater and its time are kept as they were.
            rateAppData.HaveRated = true;
            rateAppData.CompletedOrder = false;
            rateAppData.SavedFavourite = false;
            rateAppData.HaveAskedToRate = true;
            await RateAppHelper.SaveDataAsync(rateAppData);
        }

        public static async Task MaybeRateLaterAsync()
        {
            RateAppData rateAppData = RateAppHelper.GetData();
            rateAppData.HaveRated = false;
            rateAppData.ShouldAskLater = true;
            // Example: with Days and a value of 3, the next ask time is the current UTC time plus
            // three days.
            rateAppData.ShouldAskLaterTime = GetRateAppLaterTime();
            rateAppData.CompletedOrder = false;
            rateAppData.SavedFavourite = false;
            rateAppData.HaveAskedToRate = true;

            await RateAppHelper.SaveDataAsync(rateAppData);
        }

        public static async Task DontRateAsync()
        {
            RateAppData rateAppData = RateAppHelper.GetData();
            rateAppData.HaveRated = false;
            // ShouldAskLater is turned off, but any earlier ShouldAskLaterTime stays stored.
            rateAppData.ShouldAskLater = false;
            rateAppData.CompletedOrder = false;
            rateAppData.SavedFavourite = false;
            rateAppData.HaveAskedToRate = true;
            await RateAppHelper.SaveDataAsync(rateAppData);
        }

        private static DateTime? GetRateAppLaterTime()
        {
            DateTime? showLaterTime = null;

            // Same mapping as the notification delay: Weeks multiplies the value by 7, and Months
            // or any unlisted period type uses AddMonths, so a value is always returned.
            switch (Core.Config.AppSettings.AskToRatePeriodType)
            {
                case Core.PeriodTypes.Seconds:
                    {
                        showLaterTime = DateTime.UtcNow.AddSeconds(Core.Config.AppSettings.AskToRateAgainAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Minutes:
                    {
                        showLaterTime = DateTime.UtcNow.AddMinutes(Core.Config.AppSettings.AskToRateAgainAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Hours:
                    {
                        showLaterTime = DateTime.UtcNow.AddHours(Core.Config.AppSettings.AskToRateAgainAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Days:
                    {
                        showLaterTime = DateTime.UtcNow.AddDays(Core.Config.AppSettings.AskToRateAgainAfterValue);
                    }
                    break;
                case Core.PeriodTypes.Weeks:
                    {
                        showLaterTime = DateTime.UtcNow.AddDays(Core.Config.AppSettings.AskToRateAgainAfterValue * 7);
                    }
                    break;
                case Core.PeriodTypes.Months:
                default:
                    {
                        showLaterTime = DateTime.UtcNow.AddMonths(Core.Config.AppSettings.AskToRateAgainAfterValue);
                    }
                    break;
            }

            return showLaterTime;
        }
    }
}
