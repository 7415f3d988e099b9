/*
 * A pickup day's date paired with its display label.
 */
using System;
namespace PriroTix.UI.Models
{
    public class PickupDay
    {
        public DateTime Day { get; set; }
        public string DayLabel { get; set; }
    }
}
