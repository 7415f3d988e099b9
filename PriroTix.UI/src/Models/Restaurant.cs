/*
 * Restaurant extends LocationSummary with display text for a store list. This covers address
 * lines, a city, state and postcode description, opening and closing messages, a 24-hour test, and
 * delivery fee, minimum order and next-slot text. Its computed properties are rebuilt on each read
 * from the inherited Address, open state, operating hours, Features and DeliveryFees, plus global
 * app settings and localized resource strings. Reading PickupUntilTime also sets OrderHereText or
 * ScheduleOrderText, so those stay unset until it has been read. DeliveryFeeAndMinOrderText
 * combines GetDeliveryFee with the two GetTodaysNextDeliverySlot methods: the first picks a date
 * and window, and the second formats them.
 */
using System;
using Peltebex.Order.Models;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using System.Linq;
using PriroTix.UI.Extensions;
using PriroTix.AppResources;

namespace PriroTix.UI.Models
{
    public class Restaurant : LocationSummary
    {
        /// <summary>
        /// The display name is the first address line, so it is empty when Address is null.
        /// </summary>
        public string Name => AddressLine1;
        public string AddressLine1 => Address?.Line1 ?? "";
        public string AddressLine2 => Address?.Line2 ?? "";
        public bool AddressHasLine2 => !String.IsNullOrEmpty(AddressLine2);
        public string AddressLine3
        {
            get
            {
                return Address?.Line3 ?? "";
            }
        }

        public bool AddressHasLine3 => !String.IsNullOrEmpty(AddressLine3);

        /// <summary>
        /// Joins City, State and PostCode with single spaces, skipping empty parts. For example, C,
        /// S and P give "C S P", and S with P but no city gives "S P".
        /// </summary>
        public string Description
        {
            get
            {
                var description = Address?.City ?? "";
                if (!String.IsNullOrEmpty(Address?.City))
                {
                    if (!String.IsNullOrEmpty(Address?.State))
                    {
                        description = $"{description} {Address?.State}";
                    }

                }
                else
                {
                    description += Address?.State;
                }

                if (!String.IsNullOrEmpty(Address?.PostCode))
                {
                    description = $"{description} {Address?.PostCode}";
                }
                return description;
            }
        }

        public string FullAddressLine
        {
            get
            {
                // AddressLine2 and AddressLine3 are added only when non-empty, each after ", ",
                // and Description is always appended the same way. For example, L1, L3 and "C S P"
                // give "L1, L3, C S P".
                var addressLine1 = AddressLine1 ?? "";
                if (AddressHasLine2)
                    addressLine1 += $", {AddressLine2}";

                if (AddressHasLine3)
                    addressLine1 += $", {AddressLine3}";

                addressLine1 += $", {Description}";

                return addressLine1;
            }
        }

        public string Distance { get; set; }
        public double DistanceValue { get; set; }

        /// <summary>
        /// Builds the pickup message from TodaysCurrentOrNextOperatingWindow. When closed, it shows
        /// the collect-from text with the window's opening time, or the closed text if there is
        /// none. When open, it shows the pickup-until text with the closing time, or pickup-anytime
        /// if there is none. Each branch also sets its button caption.
        /// </summary>
        public string PickupUntilTime
        {
            get
            {
                string time;
                if (IsLocationClosed)
                {
                    ScheduleOrderText = PriroTix.AppResources.FindAPeltebex.ButtonText_ScheduleOrder;
                    OperatingHour operatingHour = TodaysCurrentOrNextOperatingWindow;
                    //if restaurant opens later, then show the closed time
                    if (operatingHour?.Open == null)
                    {
                        time = PriroTix.AppResources.SelectRestaurantPage.ButtonText_RestaurantClose;
                    }
                    else
                    {
                        time = String.Format(PriroTix.AppResources.SelectRestaurantPage.CollectFrom, RestaurantOpenCloseTime(operatingHour.Open));
                    }

                }
                else
                {
                    var operatingHour = TodaysCurrentOrNextOperatingWindow;
                    OrderHereText = PriroTix.AppResources.FindAPeltebex.ButtonText_OrderHere;
                    if (operatingHour?.Close == null)
                    {
                        time = PriroTix.AppResources.FindAPeltebex.PickupAnytime;
                    }
                    else
                    {
                        time = String.Format(PriroTix.AppResources.FindAPeltebex.PickupUntil, RestaurantOpenCloseTime(operatingHour.Close));
                    }
                }

                return time;
            }
        }

        public string OrderHereText { get; set; }

        public string ScheduleOrderText { get; set; }

        /// <summary>
        /// Empty when the location is closed, null when it is open but the window has no closing
        /// time, and otherwise the localized close-time text.
        /// </summary>
        public string CloseTimeText
        {
            get
            {
                string text;
                if (IsLocationClosed)
                {
                    text = string.Empty;
                }
                else
                {
                    OperatingHour operatingHour = TodaysCurrentOrNextOperatingWindow;
                    if (operatingHour?.Close == null)
                    {
                        text = null;
                    }
                    else
                    {
                        text = String.Format(PriroTix.AppResources.SelectRestaurantPage.Restaurant_CloseTime, RestaurantOpenCloseTime(operatingHour.Close));
                    }
                }

                return text;
            }
        }

        /// <summary>
        /// The opening counterpart of CloseTimeText: empty while open, null when closed with no
        /// opening time in the window, and otherwise the localized open-time text.
        /// </summary>
        public string OpenTimeText
        {
            get
            {
                string text;
                if (IsOpen)
                {
                    text = string.Empty;
                }
                else
                {
                    OperatingHour operatingHour = TodaysCurrentOrNextOperatingWindow;
                    if (operatingHour?.Open == null)
                    {
                        text = null;
                    }
                    else
                    {
                        text = String.Format(PriroTix.AppResources.SelectRestaurantPage.Restaurant_OpenTime, RestaurantOpenCloseTime(operatingHour.Open));
                    }
                }

                return text;
            }
        }

        /// <summary>
        /// True only when OperatingHours exists, has an Open or a Close value, and
        /// RestaurantOpeningDuration accepts the pair, which needs both values.
        /// </summary>
        public bool Is24HoursStore
        {
            get
            {
                bool is24Hour = false;
                var operatingHours = OperatingHours;
                if (operatingHours != null)
                {
                    if ((!IsRestaurantClosed(operatingHours.Open, operatingHours.Close)) &&
                       (RestaurantOpeningDuration(OperatingHours.Open, OperatingHours.Close)))
                    {
                        is24Hour = true;
                    }
                }
                return is24Hour;
            }
        }

        public bool IsLocationClosed => !IsOpen;

        public RestaurantAvailability Availability { get; set; }

        // Checks if restaurant is open for full 24 hrs
        public bool RestaurantOpeningDuration(TimeSpan? startTime, TimeSpan? endTime)
        {
            if (startTime == null) return false;
            if (endTime == null) return false;
            var ts = new TimeSpan(endTime.Value.Ticks - startTime.Value.Ticks);

            // Whole hours are truncated toward zero before the test. 00:00 to 1.00:00 gives 24 and
            // true, equal times give 0 and true, and 06:00 to 22:00 gives 16 and false.
            return ((int)(ts.TotalHours) == 24) || ((int)(ts.TotalHours) == 0);
        }

        // Checks if restaurant is closed
        public bool IsRestaurantClosed(TimeSpan? startTime, TimeSpan? endTime)
        {
            // Counts as closed only when both times are missing; a single missing time does not.
            return (startTime == null && endTime == null);
        }

        public string RestaurantOpenCloseTime(TimeSpan? timeSpan)
        {
            // A null time yields a null label.
            if (timeSpan == null) return null;
            return DateHelper.GetTimeLabel(timeSpan.Value, true, false);
        }

        public bool LocationEnabled => AppSettings.LocationEnabled;

        public string NormalizedSearchString { get; set; }

        /// <summary>
        /// Delivery is offered only when the app's Delivery module is on and the restaurant
        /// supports self delivery, direct delivery or both.
        /// </summary>
        public bool CanDeliver => ApplicationModel.Instance.Modules.Delivery && (Features.HasFranchiseeSelfDelivery || Features.HasDirectDelivery);

        /// <summary>
        /// Read from the global remote-order settings rather than per restaurant; a missing level
        /// anywhere along the chain gives 0.
        /// </summary>
        public decimal DeliveryMinOrderValue => ApplicationModel.Instance.ApplicationSettings.AppSettings.RemoteOrder?.Delivery?.MinimumOrderValue ?? 0;

        public string DeliveryFee => GetDeliveryFee();

        /// <summary>
        /// Picks the fee text from the delivery features. With both features it shows one fee when
        /// the two fees match, or else a range, such as 2.50 and 3.99 formatted and joined by " -
        /// ". With one feature it shows that fee, counting a missing value as 0. With neither it
        /// returns an empty string.
        /// </summary>
        public string GetDeliveryFee()
        {
            string deliveryFee = string.Empty;

            if (Features.HasFranchiseeSelfDelivery && Features.HasDirectDelivery)
            {
                decimal minDeliveryFee = Math.Min(DeliveryFees?.SelfDeliveryFee ?? 0, DeliveryFees?.WhiteLabelDeliveryFee ?? 0);
                decimal maxDeliveryFee = Math.Max(DeliveryFees?.SelfDeliveryFee ?? 0, DeliveryFees?.WhiteLabelDeliveryFee ?? 0);

                //Both values are equal
                if (DeliveryFees?.SelfDeliveryFee == DeliveryFees?.WhiteLabelDeliveryFee)
                {
                    // If DeliveryFees is null, both sides above compare equal and the
                    // null-conditional chain leaves deliveryFee null rather than empty.
                    deliveryFee = DeliveryFees?.SelfDeliveryFee.FormatCurrency();
                }
                else
                {
                    //If franchisee is capable of both self and direct delivery, then we display a range of delivery fee
                    deliveryFee = minDeliveryFee.FormatCurrency() + " - " + maxDeliveryFee.FormatCurrency();
                }
            }
            else if (Features.HasFranchiseeSelfDelivery)
            {
                decimal selfDeliveryFee = DeliveryFees?.SelfDeliveryFee ?? 0;
                deliveryFee = selfDeliveryFee.FormatCurrency();
            }
            else if (Features.HasDirectDelivery)
            {
                decimal whiteLabelDeliveryFee = DeliveryFees?.WhiteLabelDeliveryFee ?? 0;
                deliveryFee = whiteLabelDeliveryFee.FormatCurrency();
            }

            return deliveryFee;
        }

        public string DeliveryFeeText => GetDeliveryFeeText();

        /// <summary>
        /// Returns an empty string unless CanDeliver holds, so the app's Delivery module gates this
        /// text but not DeliveryFee itself.
        /// </summary>
        private string GetDeliveryFeeText()
        {
            string deliveryFee = string.Empty;
            if (CanDeliver)
            {
                deliveryFee = string.Format(PriroTix.AppResources.FindAPeltebex.DeliveryFee, DeliveryFee);
            }

            return deliveryFee;
        }


        /// <summary>
        /// Picks the date and open/close times of the next delivery window, then has the overload
        /// format them. Returns an empty string when neither delivery feature is on.
        /// </summary>
        private string GetTodaysNextDeliverySlot()
        {
            string nextDeliverySlot;
            DateTime currentSlotDate = DateTime.Today;

            TimeSpan? nextDeliverySlotOpen;
            TimeSpan? nextDeliverySlotClose;

            if (Features?.HasDirectDelivery ?? false)
            {
                // Direct delivery uses the first of today's operating hours, dated today.
                OperatingHour deliverHour = TodaysOperatingHours?.FirstOrDefault();
                nextDeliverySlotOpen = deliverHour?.Open;
                nextDeliverySlotClose = deliverHour?.Close;
            }
            else if (Features?.HasFranchiseeSelfDelivery ?? false)
            {
                var deliveryWindow = TodaysCurrentOrNextDeliveryWindow;

                // With no window, or one that is not for today, the search starts from tomorrow
                // with GetNextDeliveryWindow, and the date then advances to that window's weekday.
                if (deliveryWindow == null || currentSlotDate.DayOfWeek != deliveryWindow.DayOfWeek)
                {
                    currentSlotDate = currentSlotDate.AddDays(1);

                    deliveryWindow = GetNextDeliveryWindow(currentSlotDate);
                    nextDeliverySlotOpen = deliveryWindow?.Open;
                    nextDeliverySlotClose = deliveryWindow?.Close;

                    if (deliveryWindow != null)
                    {
                        // Weekdays repeat every seven days, so for a valid weekday this stops
                        // within six steps. For example, starting on Saturday toward a Monday
                        // window, it moves to Sunday and then to Monday.
                        while (currentSlotDate.DayOfWeek != deliveryWindow.DayOfWeek)
                        {
                            currentSlotDate = currentSlotDate.AddDays(1);
                        }
                    }
                }
                else
                {
                    nextDeliverySlotOpen = deliveryWindow?.Open;
                    nextDeliverySlotClose = deliveryWindow?.Close;
                }
            }
            else
            {
                return string.Empty;
            }


            nextDeliverySlot = GetTodaysNextDeliverySlot(currentSlotDate, nextDeliverySlotOpen, nextDeliverySlotClose);

            return nextDeliverySlot;
        }

        /// <summary>
        /// Formats the slot that starts at nextSlotDay plus the open time; a null open time gives
        /// an empty string.
        /// </summary>
        private string GetTodaysNextDeliverySlot(DateTime nextSlotDay, TimeSpan? nextDeliverySlotOpen, TimeSpan? nextDeliverySlotClose)
        {
            string nextDeliverySlot = string.Empty;
            if (nextDeliverySlotOpen != null)
            {
                var nextSlot = nextSlotDay + nextDeliverySlotOpen.Value;

                string nextSlotTime = string.Empty;
                // The culture's AM/PM designator, with dots removed and lower-cased ("PM" becomes
                // "pm"), is appended to the formatted time.
                string nextSlotTimeFormat = nextSlot.ToString("tt").Replace(".", "").ToLower();
                // Only the day of the month is compared with today's, not the month or year.
                if (DateTime.Today.Day == nextSlot.Day)
                {
                    // Before the slot opens today, the opening time is shown. Once it has opened,
                    // the closing time is shown with the deliver-until text, or nothing if there
                    // is no closing time. For example, with open 17:00 and close 21:00, the text
                    // shows 17:00 at 15:00 and 21:00 at 18:00.
                    if (DateTime.Now < nextSlot)
                    {
                        nextSlotTime = nextSlot.ToString(PriroTix.AppResources.Format.TodaysDeliverySlotFormat);
                        nextDeliverySlot = string.Format(PriroTix.AppResources.FindAPeltebex.TodaysNextDeliverySlot, $"{nextSlotTime}{nextSlotTimeFormat}");

                    }
                    else
                    {
                        //we should be showing closing
                        if (nextDeliverySlotClose != null)
                        {
                            var nextSlotClose = nextSlotDay + nextDeliverySlotClose.Value;
                            nextSlotTimeFormat = nextSlotClose.ToString("tt").Replace(".", "").ToLower();
                            nextSlotTime = nextSlotClose.ToString(PriroTix.AppResources.Format.TodaysDeliverySlotFormat);
                            nextDeliverySlot = string.Format(PriroTix.AppResources.FindAPeltebex.DeliverUntil, $"{nextSlotTime}{nextSlotTimeFormat}");

                        }
                    }
                }
                else
                {
                    // A slot on another day uses NextDeliverySlotFormat and keeps the designator
                    // taken from the opening time.
                    nextSlotTime = nextSlot.ToString(PriroTix.AppResources.Format.NextDeliverySlotFormat);
                    nextDeliverySlot = string.Format(PriroTix.AppResources.FindAPeltebex.TodaysNextDeliverySlot, $"{nextSlotTime}{nextSlotTimeFormat}");
                }
            }

            return nextDeliverySlot;
        }

        /// <summary>
        /// Fills the localized template with the fee text, the formatted minimum order value and
        /// the next-slot text, recomputing all three on each read.
        /// </summary>
        public string DeliveryFeeAndMinOrderText => string.Format(PriroTix.AppResources.FindAPeltebex.DeliveryFeeMinimumOrder, DeliveryFee, DeliveryMinOrderValue.FormatCurrency(), GetTodaysNextDeliverySlot());
    }
}
