/*
 * Formats dates and times for display using localized AppResources strings and the current
 * culture's short time pattern. A pattern containing "H" selects 24-hour output everywhere here.
 * Otherwise a 12-hour form is built, and GetAmPmDesignator adds the resource AM or PM symbol when
 * the culture defines designators. Delivery labels are handed to DeliveryHelper, and
 * GetDateByString parses a day string back into a date.
 */
using System;
using System.Globalization;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Core;

namespace PriroTix.UI.Helpers
{
    public class DateHelper
    {
        public static string GetDayOfWeek(DateTime date)
        {
            string retVal = string.Empty;
            // Only the date parts are compared, so the time of day does not matter. Other days are
            // looked up by the English enum name, such as "Monday".
            if (date.Date == DateTime.Today.Date) retVal = AppResources.DaysOfWeek.Today;
            else if (date.Date == (DateTime.Today.AddDays(1)).Date) retVal = AppResources.DaysOfWeek.Tomorrow;
            else retVal = AppResources.DaysOfWeek.ResourceManager.GetString(date.DayOfWeek.ToString());

            return retVal;
        }

        public static string GetTimeLabel(DateTime date)
        {
            if(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H")) // is 24 hour time
                return date.ToString("HH:mm"); // 24 hour time

            // For example, 14:05 becomes "2:05", then the PM symbol is added with no space
            // between.
            string retVal = string.Format("{0:h:mm}", date);
            if (!String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator) && !String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator))
            {
                retVal += GetAmPmDesignator(date.TimeOfDay);
            }
            return retVal;
        }

        /// <summary>
        /// Delivery times become a range computed by DeliveryHelper from settings. Otherwise the
        /// result matches the single-argument overload.
        /// </summary>
        public static string GetTimeLabel(DateTime date, RemoteOrderSettings settings, bool isDelivery = false, PageType callerPageType = PageType.NotSpecified)
        {
            String retVal;

            if (isDelivery)
            {
                retVal = DeliveryHelper.GetDeliveryTimeRange(DeliveryHelper.GetDeliveryTimeFrom(date, settings, callerPageType), DeliveryHelper.GetDeliveryTimeTo(date, settings, callerPageType), callerPageType);
            }
            else
            {
                if (CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H")) // is 24 hour time
                    return date.ToString("HH:mm"); // 24 hour time

                retVal = string.Format("{0:h:mm}", date);
                if (!String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator) && !String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator))
                {
                    retVal += GetAmPmDesignator(date.TimeOfDay);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Only the time of day of each date is passed on; the date parts are dropped.
        /// </summary>
        public static string GetTimeLabel(DateTime fromDate, DateTime toDate, PageType callerPageType = PageType.NotSpecified)
        {
            return DeliveryHelper.GetDeliveryTimeRange(fromDate.TimeOfDay, toDate.TimeOfDay, callerPageType);
        }

        /// <summary>
        /// Hours 12 to 23 give the PM symbol; all other hours, including midnight, give the AM
        /// symbol.
        /// </summary>
        public static string GetAmPmDesignator(TimeSpan timeSpan)
        {
            int hours = timeSpan.Hours;
            string retVal = AppResources.Format.AM_Symbol;
            switch (hours)
            {
                case 0:
                    hours = 12;
                    break;
                default:
                    if (hours >= 12)
                    {
                        retVal = AppResources.Format.PM_Symbol;
                    }
                    break;
            }

            return retVal;
        }


        /// <summary>
        /// Uses TimeSpan.Hours, 0 to 23, so whole days are ignored. A 24-hour culture gets
        /// zero-padded "09:05". Otherwise hour 0 becomes 12 and 13 to 23 drop by 12, so 13:05 gives
        /// "1:05" plus the PM symbol. If the culture has no designators, the unconverted "13:05" is
        /// returned.
        /// </summary>
        public static string GetTimeLabel(TimeSpan timeSpan, bool isAMPMDesignatorIncluded = true, bool is24HoursTime = false)
        {
            int hours = timeSpan.Hours;
            int minutes = timeSpan.Minutes;

            // Return 24 hours time if device time format is set to 24 hours format
            if (CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H"))
            {
                return string.Format("{0:00}:{1:00}", hours, minutes);
            }

            // The hour is not padded here, so 9:05 reads "9:05".
            string retVal = string.Format("{0:0}:{1:00}", hours, minutes);

            // Returns the unconverted 24-hour value, such as "13:05", before any 12-hour
            // conversion is done.
            if (is24HoursTime)
                return retVal;

            if (!String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator) && !String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator))
            {
                switch (hours)
                {
                    case 0:
                        hours = 12;
                        break;
                    default:
                        if (hours > 12)
                        {
                            hours -= 12;
                        }
                        break;
                }

                if (isAMPMDesignatorIncluded)
                {
                    retVal = string.Format("{0:0}:{1:00}{2}", hours, minutes, GetAmPmDesignator(timeSpan));
                }
                else
                {
                    retVal = string.Format("{0:0}:{1:00}", hours, minutes);
                }
            }

            return retVal;
        }


        public static DateTime? GetDateByString(string day, DateTime date)
        {
            if (string.IsNullOrEmpty(day)) return null;

            DateTime? retVal = null;
            try
            {
                var years = date.ToString("yyyy", CultureInfo.InvariantCulture);

                // The day string is expected in the form weekday, day number, short month name;
                // the year of date is appended to match "ddd d MMM yyyy" in the invariant culture.
                // A failed parse leaves null.
                var success = DateTime.TryParseExact(day + " " + years, "ddd d MMM yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);

                if (success)
                {
                    retVal = result;
                }
            }
            catch (Exception ex)
            {

            }

            return retVal;
        }

        public static string GetDayOfWeekShortName(DateTime date)
        {
            // Resource keys are the numeric weekday, from "0" for Sunday to "6" for Saturday.
            return AppResources.DaysOfWeekShort.ResourceManager.GetString(string.Format("{0}", (int)date.DayOfWeek));
        }

        public static string GetDayOfWeekLongName(DateTime date)
        {
            return AppResources.DaysOfWeekLong.ResourceManager.GetString(string.Format("{0}", (int)date.DayOfWeek));
        }

        public static string GetSortMonthName(DateTime date)
        {
            // Resource keys are the month number, "1" through "12".
            return AppResources.MonthsShort.ResourceManager.GetString(string.Format("{0}", date.Month));
        }

        public static string GetLongMonthName(DateTime date)
        {
            return AppResources.MonthsLong.ResourceManager.GetString(string.Format("{0}", date.Month));
        }

        public static string GetDayLabel(DateTime date)
        {
            // Joins the short weekday, the unpadded day number and the short month name, with
            // spaces between them.
            return string.Format("{0} {1} {2}", GetDayOfWeekShortName(date), date.Day, GetSortMonthName(date));
        }
    }
}
