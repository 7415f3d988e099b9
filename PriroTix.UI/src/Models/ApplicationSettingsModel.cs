using System;
using System.Runtime.Serialization;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Cached app settings with the times they were modified, checked and confirmed. Expiry and
    /// recheck are computed on every read from the CacheConfig periods, so the result depends on
    /// the current clock.
    /// </summary>
    public class ApplicationSettingsModel : ApplicationSettingsResponse
    {
        [DataMember]
        public DateTimeOffset? LastModified { get; set; }

        [DataMember]
        public DateTimeOffset? LastChecked { get; set; }

        [DataMember]
        public DateTimeOffset? LastConfirmed { get; set; }

        /// <summary>
        /// For fetching the status of the ShouldCheck result
        /// </summary>
        public bool ShouldCheck => VerifyShouldCheck();

        /// <summary>
        /// For fetching the expired status of the saved app settings in mobile
        /// </summary>
        public bool Expired => CheckIfAppSettingsExpired();

        /// <summary>
        /// Verify if we need to ask for more Application Settings from NornenorSettings API
        /// </summary>
        /// <returns></returns>
        private bool VerifyShouldCheck()
        {
            bool result = false;
            int interval = 0;

            bool bRecheck = true;

            /* we cant proceed if already expired */
            if (this.Expired)
                return bRecheck;

            /* we cant proceed if we hasnt checked */
            if (this.LastChecked == null)
                return bRecheck;

            DateTimeOffset lastModifiedTimeOffset;
            DateTimeOffset lastCheckedTimeOffset;
            DateTimeOffset? calcInterval;

            lastModifiedTimeOffset = DateTimeOffset.UtcNow;

            /* we cant proceed if checked is very recent, meaning, max every 10 mins, if we need to check */
            if (LastChecked > lastModifiedTimeOffset.AddMinutes(10))
                return bRecheck;

            switch (Config.AppSettings.CacheConfig.AppSettings.RecheckPeriodType)
            {
                case PeriodTypes.Seconds:
                    // The Seconds, Minutes, Hours and Months branches set interval from clock
                    // fields, but interval is never read; only calcInterval decides the result
                    // below.
                    calcInterval = (LastChecked ?? DateTime.MinValue).AddSeconds(Config.AppSettings.CacheConfig.AppSettings.RecheckAfterValue);
                    interval = calcInterval.Value.Second - lastModifiedTimeOffset.Second;
                    break;

                case PeriodTypes.Minutes:
                    calcInterval = (LastChecked ?? DateTime.MinValue).AddMinutes(Config.AppSettings.CacheConfig.AppSettings.RecheckAfterValue);
                    interval = calcInterval.Value.Minute - lastModifiedTimeOffset.Minute;
                    break;

                case PeriodTypes.Hours:
                    calcInterval = (LastChecked ?? DateTime.MinValue).AddHours(Config.AppSettings.CacheConfig.AppSettings.RecheckAfterValue);
                    interval = calcInterval.Value.Hour - lastModifiedTimeOffset.Hour;
                    break;

                case PeriodTypes.Weeks:
                    calcInterval = (LastChecked ?? DateTime.MinValue).AddDays(Config.AppSettings.CacheConfig.AppSettings.RecheckAfterValue * 7);
                    interval = (calcInterval.Value.Day - lastModifiedTimeOffset.Day) / 7;
                    break;

                case PeriodTypes.Months:
                    calcInterval = (LastChecked ?? DateTime.MinValue).AddMonths(Config.AppSettings.CacheConfig.AppSettings.RecheckAfterValue);
                    interval = calcInterval.Value.Month - lastModifiedTimeOffset.Month;
                    break;

                default:
                    calcInterval = (LastChecked ?? DateTime.MinValue).AddDays(Config.AppSettings.CacheConfig.AppSettings.RecheckAfterValue);
                    interval = calcInterval.Value.Day - lastModifiedTimeOffset.Day;
                    break;
            }

            // A recheck is due when no LastModified has been stored or the recheck time has
            // already passed. Example: LastChecked 09:00 with 30 Minutes gives 09:30, so at 09:31
            // this returns true.
            bRecheck = LastModified == null || calcInterval < lastModifiedTimeOffset;

            if (bRecheck) 
            {
                /* check if necesary to be lower than the recheck value so that we will been need to call the API again */
            }
            else
            {
                /* don't need to check since it will still be valid from our current saved validation */
            }

            return bRecheck;
        }

        /// <summary>
        /// Check if Application Settings is not expired based on the last Confirmed time which is based on the Last Modified of the Cache API Result
        /// </summary>
        /// <returns></returns>
        private bool CheckIfAppSettingsExpired()
        {
            bool result = false;

            // A null LastConfirmed counts from DateTimeOffset.MinValue, so any non-negative expiry
            // period gives a time in the past and the settings read as expired.
            DateTimeOffset lastConfirmed = LastConfirmed ?? DateTimeOffset.MinValue;
            DateTimeOffset? expiry = null;
            var utcNow = DateTimeOffset.UtcNow;
            int interval = 0;

            switch (Config.AppSettings.CacheConfig.AppSettings.ExpiryPeriodType)
            {
                case PeriodTypes.Seconds:
                    expiry = lastConfirmed.AddSeconds(Config.AppSettings.CacheConfig.AppSettings.ExpiresAfterValue);
                    interval = expiry.Value.Second - utcNow.Second;
                    break;

                case PeriodTypes.Minutes:
                    expiry = lastConfirmed.AddMinutes(Config.AppSettings.CacheConfig.AppSettings.ExpiresAfterValue);
                    interval = expiry.Value.Minute - utcNow.Minute;
                    break;

                case PeriodTypes.Hours:
                    expiry = lastConfirmed.AddHours(Config.AppSettings.CacheConfig.AppSettings.ExpiresAfterValue);
                    interval = expiry.Value.Hour - utcNow.Hour;
                    break;

                case PeriodTypes.Weeks:
                    // Weeks are added as days times 7. A very large ExpiresAfterValue can overflow
                    // the int multiply or push AddDays past DateTimeOffset.MaxValue, which throws.
                    expiry = lastConfirmed.AddDays(Config.AppSettings.CacheConfig.AppSettings.ExpiresAfterValue * 7);
                    interval = (expiry.Value.Day - utcNow.Day) / 7;
                    break;

                case PeriodTypes.Months:
                    expiry = lastConfirmed.AddMonths(Config.AppSettings.CacheConfig.AppSettings.ExpiresAfterValue);
                    interval = expiry.Value.Month - utcNow.Month;
                    break;

                default:
                    expiry = lastConfirmed.AddDays(Config.AppSettings.CacheConfig.AppSettings.ExpiresAfterValue);
                    interval = expiry.Value.Day - utcNow.Day;
                    break;
            }

            // Expired once the computed expiry is strictly earlier than now. Example: confirmed
            // 10:00 with 2 Hours expires when now passes 12:00.
            result = expiry.Value < utcNow;

            if (result)
            {
                /* meaning we have expired, we need to call again Nornenor Application Settings - Get */
            }
            else 
            {
                /* meaning we are still, so no need to call Nornenor Application Settings - Get */
            }

            return result;
        }
    }
}
