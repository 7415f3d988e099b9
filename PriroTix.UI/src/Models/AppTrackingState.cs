/*
 * Holds a single tracking opt-in flag, which the tracking-state helper stores as JSON.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Services;
namespace PriroTix.UI.Models
{
    public class AppTrackingState
    {
        public bool TrackOptIn { get; set; }
    }
}
