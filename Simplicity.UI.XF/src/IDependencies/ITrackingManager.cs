using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Simplicity.UI.XF.IDependencies
{
    /// <summary>
    /// The platform's app-tracking consent, resolved through the DependencyService.
    /// </summary>
    public interface ITrackingManager
    {
        /// <summary>
        /// Whether the platform asks the user for tracking consent.
        /// </summary>
        bool IsTrackingAvailable();

        /// <summary>
        /// Whether the user has allowed tracking.
        /// </summary>
        bool IsTrackingEnabled();

        /// <summary>
        /// Asks the user for tracking consent; the callback gets the answer.
        /// </summary>
        Task RequestTrackingAuthorizationAsync(Action<PermissionStatus> completion);
    }
}
