/*
 * Builds the estimated pickup text for remote orders. It picks the catering or the individual
 * order-ahead schedule and converts that schedule's minimum lead time to minutes. It then adds the
 * configured pickup window to get the upper bound and formats both numbers into the resource
 * message for the calling page.
 */
using System;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using Peltebex.NornenorSettings.Models;

namespace PriroTix.UI.Helpers
{
    public static class PickupHelper
    {
        public static string GetEstimatedPickupTimeInMinutes(RemoteOrderSettings settings, bool isCatering = false, PageType callerPageType = PageType.NotSpecified)
        {
            string pickupMessage = string.Empty;

            if (settings != null)
            {
                // Null settings, a null OrderAhead or a null schedule leave the message empty, and
                // no error is shown.
                RemoteOrderSchedule pickupTimeData = isCatering ? settings.OrderAhead?.Catering : settings.OrderAhead?.Individual;

                if (pickupTimeData != null)
                {
                    int pickupTimeInMinutes;
                    int pickupTimeLimitInMinutes;
                    int pickupWindow = Config.AppSettings.PickupWindowInMinutes;

                    try
                    {
                        // Example: Hour with Value 2 gives 120 and Day with Value 1 gives 1440; an
                        // unlisted interval is treated as minutes.
                        switch (pickupTimeData.MinimumLeadTime.Interval)
                        {
                            case RemoteOrderInterval.Hour:
                                pickupTimeInMinutes = pickupTimeData.MinimumLeadTime.Value * 60;
                                break;
                            case RemoteOrderInterval.Day:
                                pickupTimeInMinutes = pickupTimeData.MinimumLeadTime.Value * 24 * 60;
                                break;
                            default:
                            case RemoteOrderInterval.Minute:
                                pickupTimeInMinutes = pickupTimeData.MinimumLeadTime.Value;
                                break;
                        }

                        // With a 120-minute lead time and a window of 15, the message would show
                        // 120 and 135.
                        pickupTimeLimitInMinutes = pickupTimeInMinutes + pickupWindow;

                        if (callerPageType == PageType.OrderLanding)
                        {
                            // Only the order landing page gets its own wording; every other caller
                            // uses the home page message.
                            pickupMessage = string.Format(OrderLandingPage.PickupMessage, pickupTimeInMinutes, pickupTimeLimitInMinutes);
                        }
                        else
                        {
                            pickupMessage = string.Format(HomePage.PickupMessage, pickupTimeInMinutes, pickupTimeLimitInMinutes);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while computing or formatting is reported and shown as a
                        // generic error popup, and the method still returns the empty message.
                        AppCenterHelper.TrackException(ex, callerPageType);
                        PopupMessage.Error(int.MinValue, int.MinValue, callerPageType);
                    }
                }
            }

            return pickupMessage;
        }
    }
}
