using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Simplicity.UI.XF.IDependencies;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// The event tracking service used when the configured provider is App Center: events go to
    /// App Center Analytics.
    /// </summary>
    public class AppCenterAnalyticsService : IAnalyticsService
    {
        public void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Analytics.SetEnabledAsync(enabled);
        }

        public void TrackEvent(string name, Dictionary<string, string> parameters)
        {
            Analytics.TrackEvent(name, parameters);
        }
    }
}
