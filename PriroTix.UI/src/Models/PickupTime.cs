/*
 * A pickup time value paired with its display label.
 */
using System;
namespace PriroTix.UI.Models
{
    public class PickupTime
    {
        public DateTime Time { get; set; }
        public string TimeLabel { get; set; }
    }
}
