/*
 * Decides whether a cached menu has expired and whether it should be rechecked, using stored
 * timestamps and the settings in AppSettings.CacheConfig.Menu. ShouldCheck and Expired are
 * recomputed on every read. ShouldCheck reads Expired first, and reading Expired can clear
 * LastModified as a side effect, so the order of reads matters. Both calculations add a configured
 * count of a PeriodTypes unit to a stored timestamp and compare the result with the current UTC
 * time. Both also treat a timestamp more than ten minutes ahead of now as due.
 */
using System;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;

namespace PriroTix.UI.Models
{
    public class MenuCache
    {
        private DateTimeOffset? m_LastModified;
        private DateTimeOffset? m_LastChecked;

        public DateTimeOffset? LastModified
        {
            get => m_LastModified;
            set
            {
                if (m_LastModified != value)
                {
                    m_LastModified = value;
                }
            }
        }
        public DateTimeOffset? LastChecked
        {
            get => m_LastChecked;
            set
            {
                if (m_LastChecked != value)
                {
                    m_LastChecked = value;
                }
            }
        }
        /// <summary>
        /// Computed by VerifyShouldCheck on each read. That method reads Expired first, so reading
        /// ShouldCheck can also clear LastModified.
        /// </summary>
        public bool ShouldCheck => VerifyShouldCheck();

        private DateTimeOffset? m_LastConfirmed;

        public DateTimeOffset? LastConfirmed
        {
            get => m_LastConfirmed;
            set
            {
                if (m_LastConfirmed != value)
                {
                    m_LastConfirmed = value;
                }
            }
        }

        /// <summary>
        /// Computed by CheckIfMenuExpired on each read, which may set LastModified to null as a
        /// side effect.
        /// </summary>
        public bool Expired => CheckIfMenuExpired();
        public string Version { get; set; }

        bool m_DebugMenuCache = true;
        /// <summary>
        /// Returns true at once when the menu is expired, has never been checked, or was last
        /// checked more than ten minutes ahead of now. Otherwise it adds RecheckAfterValue units of
        /// RecheckPeriodType to LastChecked and compares that next-check point with the current UTC
        /// time.
        /// </summary>
        private bool VerifyShouldCheck(string callingClass = "")
        {
            bool shallCheckMenu = true;

            bool menuUpdated = true;

            //: If the menu is expired or hasnt been checked, just return true
            if (Expired) return menuUpdated;

            if (LastChecked == null) return menuUpdated;

            //: If for some reason, the last time you checked is in the future from now, just return true   
            if (LastChecked > DateTimeOffset.UtcNow.AddMinutes(10)) return menuUpdated;

            int diffInTime = 0;
            // The default branch below counts in days any PeriodTypes value that no case matches.
            PeriodTypes recheckPeriodType = AppSettings.CacheConfig.Menu.RecheckPeriodType;

            int diffInPeriodType = 0;
            DateTimeOffset? nextCheckPeriod = null;
            DateTimeOffset dtUtcNow = DateTimeOffset.UtcNow;

            DateTimeOffset lastChecked = LastChecked ?? DateTimeOffset.MinValue;

            // diffInTime is the time left until the next check, in whole units of the period type,
            // truncated toward zero by the int cast. It turns negative once the next-check point
            // has passed. Example with Minutes and RecheckAfterValue 30: a check made 10 minutes
            // ago gives nextCheckPeriod now+20 min and diffInTime 20.
            switch (recheckPeriodType)
            {
                case PeriodTypes.Seconds:
                    nextCheckPeriod = lastChecked.AddSeconds(AppSettings.CacheConfig.Menu.RecheckAfterValue);
                    diffInTime = (int)(nextCheckPeriod.Value - dtUtcNow).TotalSeconds;
                    break;
                case PeriodTypes.Minutes:
                    nextCheckPeriod = lastChecked.AddMinutes(AppSettings.CacheConfig.Menu.RecheckAfterValue);
                    diffInTime = (int)(nextCheckPeriod.Value - dtUtcNow).TotalMinutes;
                    if (diffInTime == 0)
                    {
                        diffInPeriodType = (int)(nextCheckPeriod.Value - dtUtcNow).TotalSeconds;
                    }
                    break;
                case PeriodTypes.Hours:
                    nextCheckPeriod = lastChecked.AddHours(AppSettings.CacheConfig.Menu.RecheckAfterValue);
                    diffInTime = (int)(nextCheckPeriod.Value - dtUtcNow).TotalHours;
                    break;
                case PeriodTypes.Weeks:
                    nextCheckPeriod = lastChecked.AddDays(AppSettings.CacheConfig.Menu.RecheckAfterValue * 7);
                    // The cast applies to TotalDays before the integer division, so 13.9 days
                    // becomes 13 and then 1 week.
                    diffInTime = (int)(nextCheckPeriod.Value - dtUtcNow).TotalDays / 7;
                    break;
                case PeriodTypes.Months:
                    // Months are added as calendar months, but the remaining time is counted in
                    // 30-day blocks.
                    nextCheckPeriod = lastChecked.AddMonths(AppSettings.CacheConfig.Menu.RecheckAfterValue);
                    diffInTime = (int)(nextCheckPeriod.Value - dtUtcNow).TotalDays / 30;
                    break;
                default:
                    nextCheckPeriod = lastChecked.AddDays(AppSettings.CacheConfig.Menu.RecheckAfterValue);
                    diffInTime = (int)(nextCheckPeriod.Value - dtUtcNow).TotalDays;
                    break;
            }

            // This is true when LastChecked lies far enough ahead of now. Example with Seconds and
            // a value of 30: LastChecked 5 minutes ahead gives diffInTime 330, so a check is
            // requested.
            var diffIsWithinWindow = diffInTime > AppSettings.CacheConfig.Menu.RecheckAfterValue;

            // Otherwise a check is due when no LastModified is recorded or the next-check point
            // has passed. Example: a check made 40 minutes ago with 30 Minutes gives
            // nextCheckPeriod now−10 min, so the result is true.
            if (diffIsWithinWindow)
            {
                //Menu was checked greater than the amount of time in settings
                shallCheckMenu = true;
            }
            else
            {
                //has to be more than x[period] since last modified? 
                shallCheckMenu = LastModified == null || nextCheckPeriod < dtUtcNow;
            }

            return shallCheckMenu;
        }


        /// <summary>
        /// Adds ExpiresAfterValue units of ExpiryPeriodType to LastConfirmed and reports the menu
        /// as expired once that point is behind the current UTC time.
        /// </summary>
        private bool CheckIfMenuExpired()
        {
            bool isMenuExpired = true;
            // A null LastConfirmed counts from DateTimeOffset.MinValue. With ordinary settings the
            // expiry point then lies long in the past and the menu reads as expired.
            DateTimeOffset lastConfirmed = LastConfirmed ?? DateTimeOffset.MinValue;


            DateTimeOffset? nextExpiryPeriod = null;
            DateTimeOffset dtUtcNow = DateTimeOffset.UtcNow;
            int diffInTime = 0;
            PeriodTypes expiryPeriodType = AppSettings.CacheConfig.Menu.ExpiryPeriodType;

            int diffInPeriodType = 0;

            //If last confirmed date is greater than 10 minutes from now, treat the menu as expired
            if (lastConfirmed > dtUtcNow.AddMinutes(10)) return true;

            // Uses the same period arithmetic as VerifyShouldCheck, but with the expiry settings
            // instead of the recheck ones.
            switch (expiryPeriodType)
            {
                case PeriodTypes.Seconds:
                    nextExpiryPeriod = lastConfirmed.AddSeconds(AppSettings.CacheConfig.Menu.ExpiresAfterValue);
                    diffInTime = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalSeconds;
                    break;
                case PeriodTypes.Minutes:
                    nextExpiryPeriod = lastConfirmed.AddMinutes(AppSettings.CacheConfig.Menu.ExpiresAfterValue);
                    diffInTime = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalMinutes;
                    if (diffInTime == 0)
                    {
                        diffInPeriodType = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalSeconds;
                    }
                    break;
                case PeriodTypes.Hours:
                    nextExpiryPeriod = lastConfirmed.AddHours(AppSettings.CacheConfig.Menu.ExpiresAfterValue);
                    diffInTime = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalHours;
                    break;
                case PeriodTypes.Weeks:
                    nextExpiryPeriod = lastConfirmed.AddDays(AppSettings.CacheConfig.Menu.ExpiresAfterValue * 7);
                    diffInTime = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalDays / 7;
                    break;
                case PeriodTypes.Months:
                    nextExpiryPeriod = lastConfirmed.AddMonths(AppSettings.CacheConfig.Menu.ExpiresAfterValue);
                    diffInTime = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalDays / 30;
                    break;
                default:
                    nextExpiryPeriod = lastConfirmed.AddDays(AppSettings.CacheConfig.Menu.ExpiresAfterValue);
                    diffInTime = (int)(nextExpiryPeriod.Value - dtUtcNow).TotalDays;
                    break;
            }

            // This is true when the expiry point is more than a full period ahead, as when
            // LastConfirmed is slightly in the future, and that case is reported as expired.
            var diffIsWithinWindow = diffInTime > AppSettings.CacheConfig.Menu.ExpiresAfterValue;

            if (diffIsWithinWindow)
            {
                isMenuExpired = true;
                // Once LastModified is cleared, a later VerifyShouldCheck that reaches its final
                // test sees it as null and requests a check.
                LastModified = null;
            }
            else
            {
                // Example with Hours and ExpiresAfterValue 2: confirmed 3 hours ago puts the
                // expiry point one hour back, so the menu is expired. Confirmed 1 hour ago puts it
                // one hour ahead, so it is not.
                isMenuExpired = nextExpiryPeriod.Value < dtUtcNow;
            }

            return isMenuExpired;

        }

    }
}
