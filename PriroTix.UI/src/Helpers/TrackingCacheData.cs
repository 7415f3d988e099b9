/*
 * Holds the saved state of the tracking-permission prompt: whether it was asked, whether to ask
 * again later, when, and a countdown in seconds.
 */
using System;

namespace PriroTix.UI.Helpers
{
    public class TrackingCacheData
    {
        public bool HaveAsked { get; set; }

        public bool ShouldShowLater { get; set; }
       
        public DateTime? NextTimeToShow { get; set; }

        public int? TimeLeftToShowPermissionRequestOnHomePage { get; set; }
    }
}
