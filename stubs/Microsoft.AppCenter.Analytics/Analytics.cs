// Stands in for Microsoft.AppCenter.Analytics.Analytics (Microsoft.AppCenter.Analytics 4.x): once
// started through AppCenter.Start and while enabled, the events the app tracks go to AppCenterLog's
// file. Nothing is sent.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Event tracking.
    /// </summary>
    public static class Analytics
    {
        const string LogTag = "AppCenterAnalytics";
        static bool enabled = true;

        /// <summary>Turns tracking on or off.</summary>
        public static Task SetEnabledAsync(bool enabled)
        {
            Analytics.enabled = enabled;
            AppCenterLog.Info(LogTag, enabled ? "Analytics enabled." : "Analytics disabled.");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records an event with its properties. Ignored, as by the SDK, until Analytics is started
        /// or while it is disabled.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics)))
            {
                AppCenterLog.Error(LogTag, "Analytics service is not started; the event is not tracked.");
                return;
            }

            if (!enabled)
                return;

            var text = properties == null || properties.Count == 0
                ? string.Empty
                : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            AppCenterLog.Info(LogTag, $"Event '{name}' tracked.{text}");
        }
    }
}
