/*
 * Cached restaurant location data, with two time-based checks driven by the location cache
 * settings. Expired measures LastConfirmed plus the configured expiry period against the current
 * UTC time. ShouldCheck reports whether a fresh server check is due and counts an expired cache as
 * due. Both add the configured value in the configured unit, and any unit not listed is treated as
 * days.
 */
using System;
using System.Collections.Generic;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Models;
using PriroTix.UI.Services;

namespace PriroTix.UI.Helpers
{
    public class RestaurantCache : BaseCacheHelperModel
    {
        #region Public Properties

        /// <summary>
        /// The full location list, replaced as a whole when fresh data is applied.
        /// </summary>
        public List<Restaurant> RestaurantLocationList { get; set; }

        public Restaurant CurrentSelectedRestaurant { get; set; }

        /// <summary>
        /// The server time at which the cached list was last confirmed valid; null counts as never
        /// confirmed.
        /// </summary>
        public DateTimeOffset? LastConfirmed { get; set; }

        public bool ShouldCheck
        {
            get
            {
                return VerifyShouldCheck();
            }
        }

        public bool Expired
        {
            get { return CheckIfRestaurantCacheExpired(); }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Despite the local names, the result means a check is due. It returns true when the cache
        /// has expired, LastChecked is null, LastChecked lies more than 10 minutes ahead of now, or
        /// LastModified is null. Otherwise it returns true only when LastChecked plus the recheck
        /// period is already past.
        /// </summary>
        private bool VerifyShouldCheck()
        {
            bool isExpired = false;
            bool isValid = true;

            if (Expired) return isValid;

            if (LastChecked == null) return isValid;

            DateTimeOffset currentTime = DateTimeOffset.UtcNow;

            // A LastChecked too far in the future would otherwise hold off rechecks until that
            // time passed.
            if (LastChecked > currentTime.AddMinutes(10)) return isValid;

            DateTimeOffset expiry;
            switch (AppSettings.CacheConfig.Locations.RecheckPeriodType)
            {
                case PeriodTypes.Seconds:
                    expiry = ((DateTimeOffset)LastChecked)
                        .AddSeconds(AppSettings.CacheConfig.Locations.RecheckAfterValue);
                    break;

                case PeriodTypes.Minutes:
                    expiry = ((DateTimeOffset)LastChecked)
                        .AddMinutes(AppSettings.CacheConfig.Locations.RecheckAfterValue);
                    break;

                case PeriodTypes.Hours:
                    expiry = ((DateTimeOffset)LastChecked)
                        .AddHours(AppSettings.CacheConfig.Locations.RecheckAfterValue);
                    break;

                case PeriodTypes.Weeks:
                    // There is no day unit in this switch; weeks are converted to days, so a value
                    // of 2 adds 14 days.
                    expiry = ((DateTimeOffset)LastChecked)
                        .AddDays((AppSettings.CacheConfig.Locations.RecheckAfterValue * 7));
                    break;

                case PeriodTypes.Months:
                    expiry = ((DateTimeOffset)LastChecked)
                        .AddMonths(AppSettings.CacheConfig.Locations.RecheckAfterValue);
                    break;

                default:
                    expiry = ((DateTimeOffset)LastChecked)
                        .AddDays(AppSettings.CacheConfig.Locations.RecheckAfterValue);
                    break;
            }

            // Example: with unit Hours, value 6 and LastChecked at 08:00 UTC, the expiry is 14:00,
            // so at 14:01 this returns true. A null LastModified forces true whatever the times.
            isExpired = (LastModified == null || expiry < currentTime);

            return isExpired;
        }

        private bool CheckIfRestaurantCacheExpired()
        {
            // A null LastConfirmed becomes MinValue, so any expiry built from it is long past and
            // the cache reads as expired.
            DateTimeOffset lastConfirmed = LastConfirmed ?? DateTimeOffset.MinValue;
            DateTimeOffset currentTime = DateTimeOffset.UtcNow;

            DateTimeOffset expiry;
            switch (AppSettings.CacheConfig.Locations.ExpiryPeriodType)
            {
                case PeriodTypes.Seconds:
                    expiry = lastConfirmed.AddSeconds(AppSettings.CacheConfig.Locations.ExpiresAfterValue);
                    break;

                case PeriodTypes.Minutes:
                    expiry = lastConfirmed.AddMinutes(AppSettings.CacheConfig.Locations.ExpiresAfterValue);
                    break;

                case PeriodTypes.Hours:
                    expiry = lastConfirmed.AddHours(AppSettings.CacheConfig.Locations.ExpiresAfterValue);
                    break;

                case PeriodTypes.Weeks:
                    expiry = lastConfirmed.AddDays((AppSettings.CacheConfig.Locations.ExpiresAfterValue * 7));
                    break;

                case PeriodTypes.Months:
                    expiry = lastConfirmed.AddMonths(AppSettings.CacheConfig.Locations.ExpiresAfterValue);
                    break;

                default:
                    expiry = lastConfirmed.AddDays(AppSettings.CacheConfig.Locations.ExpiresAfterValue);
                    break;
            }

            // DateTimeOffset comparison is by instant, so offsets on stored times do not change
            // the result.
            return expiry < currentTime;
        }

        #endregion Private Methods
    }
}
