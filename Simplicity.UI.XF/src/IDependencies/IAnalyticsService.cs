using System.Collections.Generic;

namespace Simplicity.UI.XF.IDependencies
{
    /// <summary>
    /// An analytics back end that events are sent to.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Turns the collection of analytics data on or off.
        /// </summary>
        void SetAnalyticsCollectionEnabled(bool enabled);

        /// <summary>
        /// Sends an event with its parameters.
        /// </summary>
        void TrackEvent(string name, Dictionary<string, string> parameters);
    }
}
