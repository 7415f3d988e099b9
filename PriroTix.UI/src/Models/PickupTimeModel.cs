/*
 * Wraps an optional pickup time and displays it as hh:mm. It shows "Now" when the hours and
 * minutes format as 00:00, and an empty string when unset. Implicit conversions map to and from
 * TimeSpan: a null TimeSpan? stays null, and a null model or time becomes TimeSpan.Zero.
 */
using System;
namespace PriroTix.UI.Models
{
    public class PickupTimeModel
    {
        public TimeSpan? Time { get; set; }
        public override string ToString()
        {
            if (Time is TimeSpan t)
            {
                var tps = string.Format(@"{0:hh\:mm}", Time);
                if (tps == "00:00") tps = "Now";
                return tps;
            }
            else
                return string.Empty;
        }

        public static implicit operator TimeSpan?(PickupTimeModel pickupTime) => pickupTime.Time;

        public static implicit operator TimeSpan(PickupTimeModel pickupTime) => pickupTime?.Time ?? default(TimeSpan);

        public static implicit operator PickupTimeModel(TimeSpan ts) => new PickupTimeModel { Time = ts };

        public static implicit operator PickupTimeModel(TimeSpan? ts) => new PickupTimeModel { Time = ts == null ? default : ts };
    }

}
