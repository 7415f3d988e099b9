/*
 * Builds delivery time labels and delivery estimates from remote-order settings. The two
 * GetDeliveryTimeRange overloads format a from–to pair of times of day through
 * DateHelper.GetTimeLabel. GetDeliveryTimeFrom and GetDeliveryTimeTo shift a start time by the
 * minimum or maximum estimated delivery lead time, and GetEstimatedDeliveryTimeRangeInMinutes adds
 * the order-ahead minimum lead time to both estimates and formats them into a page message. Every
 * lead time is an interval plus a value, converted to minutes the same way: Hour times 60, Day
 * times 1440, and anything else taken as minutes. Failures are logged to AppCenterHelper and shown
 * as an error popup, and the method returns its empty default instead of throwing.
 */
using Peltebex.NornenorSettings.Models;
using System;
using PriroTix.AppResources;
using PriroTix.UI.Core;

namespace PriroTix.UI.Helpers
{
    public static class DeliveryHelper
    {
        /// <summary>
        /// Calls GetTimeLabel with its third argument fixed to false. Returns an empty string if
        /// either end is null or if formatting throws.
        /// </summary>
        public static string GetDeliveryTimeRange(TimeSpan? fromTime, TimeSpan? toTime, PageType callerPageType = PageType.NotSpecified)
        {
            string displayRange = string.Empty;

            // * Please Note that fromTime and toTime could be null
            if (fromTime == null || toTime == null)
            {
                return displayRange;
            }

            try
            {
                displayRange = $"{DateHelper.GetTimeLabel(fromTime.Value, true, false)} - {DateHelper.GetTimeLabel(toTime.Value, true, false)}";
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, callerPageType);
                Core.PopupMessage.Error(callerPageType: callerPageType);
            }

            return displayRange;
        }

        /// <summary>
        /// Same as the overload above, but passes is24HoursTime through as GetTimeLabel's third
        /// argument, which defaults to true here; the other overload always passes false.
        /// </summary>
        public static string GetDeliveryTimeRange(TimeSpan? fromTime, TimeSpan? toTime, bool is24HoursTime = true, PageType callerPageType = PageType.NotSpecified)
        {
            string displayRange = string.Empty;

            // * Please Note that fromTime and toTime could be null
            if (!fromTime.HasValue || !toTime.HasValue)
            {
                return displayRange;
            }

            try
            {
                displayRange = $"{DateHelper.GetTimeLabel(fromTime.Value, true, is24HoursTime)} - {DateHelper.GetTimeLabel(toTime.Value, true, is24HoursTime)}";
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, callerPageType);
                Core.PopupMessage.Error(callerPageType: callerPageType);
            }

            return displayRange;
        }

        /// <summary>
        /// Returns the time of day at dateTime plus the minimum estimated delivery lead time. It
        /// returns null when settings or settings.Delivery is missing, or when the arithmetic
        /// throws. Only the time of day is kept, so results past midnight wrap: 23:30 plus an Hour
        /// lead of 1 gives 00:30.
        /// </summary>
        public static TimeSpan? GetDeliveryTimeFrom(DateTime dateTime, RemoteOrderSettings settings, PageType callerPageType = PageType.NotSpecified)
        {
            TimeSpan? timeSpan = null;

            if(settings?.Delivery is DeliverySettings deliverySettings)
            {
                try
                {
                    switch (deliverySettings.MinimumEstimatedDeliveryLeadTime.Interval)
                    {
                        case RemoteOrderInterval.Hour:
                            dateTime = dateTime.AddMinutes((deliverySettings.MinimumEstimatedDeliveryLeadTime.Value * 60));
                            break;
                        case RemoteOrderInterval.Day:
                            // One day is 24 * 60 = 1440 minutes, so a Day value of 2 adds 2880
                            // minutes.
                            dateTime = dateTime.AddMinutes((deliverySettings.MinimumEstimatedDeliveryLeadTime.Value * 24 * 60));
                            break;
                        default:
                            // Any interval other than Hour or Day is treated as a plain count of
                            // minutes.
                            dateTime = dateTime.AddMinutes(deliverySettings.MinimumEstimatedDeliveryLeadTime.Value);
                            break;
                    }

                    // AddMinutes throws ArgumentOutOfRangeException if the result leaves the
                    // DateTime range; the catch below turns that into a null result.
                    timeSpan = dateTime.TimeOfDay;
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                    Core.PopupMessage.Error(callerPageType: callerPageType);
                }
            }

            return timeSpan;
        }

        /// <summary>
        /// Same steps as GetDeliveryTimeFrom, but uses the maximum estimated lead time, so it marks
        /// the far end of the delivery window.
        /// </summary>
        public static TimeSpan? GetDeliveryTimeTo(DateTime dateTime, RemoteOrderSettings settings, PageType callerPageType = PageType.NotSpecified)
        {
            TimeSpan? timeSpan = null;

            if (settings?.Delivery is DeliverySettings deliverySettings)
            {
                try
                {
                    switch (deliverySettings.MaximumEstimatedDeliveryLeadTime.Interval)
                    {
                        case RemoteOrderInterval.Hour:
                            dateTime = dateTime.AddMinutes((deliverySettings.MaximumEstimatedDeliveryLeadTime.Value * 60));
                            break;
                        case RemoteOrderInterval.Day:
                            dateTime = dateTime.AddMinutes((deliverySettings.MaximumEstimatedDeliveryLeadTime.Value * 24 * 60));
                            break;
                        default:
                            dateTime = dateTime.AddMinutes(deliverySettings.MaximumEstimatedDeliveryLeadTime.Value);
                            break;
                    }

                    timeSpan = dateTime.TimeOfDay;
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                    Core.PopupMessage.Error(callerPageType: callerPageType);
                }
            }

            return timeSpan;
        }

        /// <summary>
        /// Returns empty unless both the chosen order-ahead schedule (catering or individual) and
        /// the delivery settings exist. The minimum lead time is added to both ends. Example: a
        /// MinimumLeadTime of Hour 1 (60 minutes), a minimum estimate of 15 minutes and a maximum
        /// estimate of 45 minutes give 75 and 105.
        /// </summary>
        public static string GetEstimatedDeliveryTimeRangeInMinutes(RemoteOrderSettings settings, bool isCatering = false, PageType callerPageType = PageType.NotSpecified)
        {
            string estimatedDeliveryTimeRange = string.Empty;

            RemoteOrderSchedule remoteOrderSchedule = isCatering ? settings?.OrderAhead?.Catering : settings?.OrderAhead?.Individual;

            if (remoteOrderSchedule != null && settings?.Delivery is DeliverySettings deliverySettings)
            {
                // Computed outside the try. GetMinimumLeadTimeInMinutes handles its own errors and
                // yields 0 when they occur, so a bad schedule still produces a message, just
                // without the lead time.
                int minimumLeadTime = GetMinimumLeadTimeInMinutes(settings, isCatering, callerPageType);

                try
                {
                    int minMinutesEta = 0;
                    int maxMinutesEta = 0;

                    switch (deliverySettings.MinimumEstimatedDeliveryLeadTime.Interval)
                    {
                        case RemoteOrderInterval.Hour:
                            minMinutesEta = minimumLeadTime + (deliverySettings.MinimumEstimatedDeliveryLeadTime.Value * 60);
                            break;
                        case RemoteOrderInterval.Day:
                            minMinutesEta = minimumLeadTime + (deliverySettings.MinimumEstimatedDeliveryLeadTime.Value * 24 * 60);
                            break;
                        default:
                            minMinutesEta = minimumLeadTime + deliverySettings.MinimumEstimatedDeliveryLeadTime.Value;
                            break;
                    }

                    switch (deliverySettings.MaximumEstimatedDeliveryLeadTime.Interval)
                    {
                        case RemoteOrderInterval.Hour:
                            maxMinutesEta = minimumLeadTime + (deliverySettings.MaximumEstimatedDeliveryLeadTime.Value * 60);
                            break;
                        case RemoteOrderInterval.Day:
                            maxMinutesEta = minimumLeadTime + (deliverySettings.MaximumEstimatedDeliveryLeadTime.Value * 24 * 60);
                            break;
                        default:
                            maxMinutesEta = minimumLeadTime + deliverySettings.MaximumEstimatedDeliveryLeadTime.Value;
                            break;
                    }

                    // OrderLanding uses its own resource string; every other caller, including
                    // NotSpecified, gets the HomePage message. Both receive minMinutesEta as
                    // argument 0 and maxMinutesEta as argument 1.
                    if(callerPageType == PageType.OrderLanding)
                    {
                        estimatedDeliveryTimeRange = string.Format(OrderLandingPage.DeliveryMessage, minMinutesEta, maxMinutesEta);
                    }
                    else
                    {
                        estimatedDeliveryTimeRange = string.Format(HomePage.DeliveryMessage, minMinutesEta, maxMinutesEta);
                    }
                }
                catch (Exception ex)
                {
                    // A FormatException from string.Format on a malformed resource string also
                    // lands here and leaves the result empty.
                    AppCenterHelper.TrackException(ex, callerPageType);
                    Core.PopupMessage.Error(callerPageType: callerPageType);
                }
            }

            return estimatedDeliveryTimeRange;
        }

        /// <summary>
        /// Converts the selected schedule's MinimumLeadTime to minutes with the same Hour/Day/other
        /// rule; Day 2, for example, gives 2880. Returns 0 when the schedule is missing or the
        /// conversion throws.
        /// </summary>
        private static int GetMinimumLeadTimeInMinutes(RemoteOrderSettings settings, bool isCatering = false, PageType callerPageType = PageType.NotSpecified)
        {
            int minimumLeadTime = 0;

            RemoteOrderSchedule remoteOrderSchedule = isCatering ? settings?.OrderAhead?.Catering : settings?.OrderAhead?.Individual;

            if (remoteOrderSchedule != null)
            {
                try
                {
                    switch (remoteOrderSchedule.MinimumLeadTime.Interval)
                    {
                        case RemoteOrderInterval.Hour:
                            minimumLeadTime = remoteOrderSchedule.MinimumLeadTime.Value * 60;
                            break;
                        case RemoteOrderInterval.Day:
                            minimumLeadTime = remoteOrderSchedule.MinimumLeadTime.Value * 24 * 60;
                            break;
                        default:
                            minimumLeadTime = remoteOrderSchedule.MinimumLeadTime.Value;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                    Core.PopupMessage.Error(callerPageType: callerPageType);
                }
            }

            return minimumLeadTime;
        }
    }
}
