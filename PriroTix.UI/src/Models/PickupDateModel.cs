/*
 * Wraps an optional pickup date. It displays the date in the resource Date_FormatString, then " -
 * " and the weekday from DateHelper, or an empty string when unset. Implicit conversions let it
 * stand in for DateTime: converting in keeps only the date part, and a null model or date converts
 * to default(DateTime).
 */
using System;
using PriroTix.UI.Helpers;
using PriroTix.AppResources;

namespace PriroTix.UI.Models
{
    public class PickupDateModel
    {
        public DateTime? Date { get; set; }

        public override string ToString()
        {
            if (Date is DateTime dt)
            {
                var dts = dt.ToString(Format.Date_FormatString);
                var dateOfWeek = DateHelper.GetDayOfWeek(Date.Value);
                return $"{dts} - {dateOfWeek}";
            }
            else
            {
                return string.Empty;
            }
        }

        public static implicit operator DateTime?(PickupDateModel pickupDate) => pickupDate.Date;

        public static implicit operator DateTime(PickupDateModel pickupDate) => pickupDate?.Date ?? default(DateTime);

        public static implicit operator PickupDateModel(DateTime dt) => new PickupDateModel { Date = dt.Date };

        public static implicit operator PickupDateModel(DateTime? dt) => new PickupDateModel { Date = dt?.Date };
    }
}
