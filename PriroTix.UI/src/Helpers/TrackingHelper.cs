/*
 * Decides whether analytics collection may run, based on the app tracking permission reached
 * through an ITrackingManager from the DependencyService. On iOS, when tracking is available, it
 * logs the system prompt and asks the user, passing the answer to HandleEventTracking. When
 * tracking is unavailable on iOS, and always on Android, it treats the permission as granted.
 * HandleEventTracking then either records the opt-in on the AppTrackingState, saves it and turns
 * analytics on, or, on a refusal, calls DisableTracking. Without a registered tracking manager
 * nothing happens, and IsTrackingEnabled reports false.
 */
using System;
using PriroTix.UI.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Simplicity.UI.XF.IDependencies;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;

namespace PriroTix.UI.Helpers
{
	public class TrackingHelper
	{
		#region Fields

		private static bool m_DebugTracking = false;

		#endregion

		#region Methods

		public static bool IsTrackingEnabled()
		{
			var trackingManager = DependencyService.Get<ITrackingManager>();
			if (trackingManager != null)
			{
				return trackingManager.IsTrackingEnabled();
			}

			return false;
        }

		/// <summary>
		/// Being async void, this cannot be awaited, so callers carry on before the iOS permission
		/// answer arrives.
		/// </summary>
		public static async void RegisterTrackingToAnalytics(AppTrackingState appTrackingState = null)
		{
			var trackingManager = DependencyService.Get<ITrackingManager>();
			if (trackingManager != null)
			{
				//if iOS get authorization and wait for response to see if can enable analytics reporting
				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					if (trackingManager.IsTrackingAvailable())
					{
						// The prompt is logged to analytics before the authorization request is
						// made.
						AnalyticsHelper.TrackPopup(PromptType.System, SystemPromptType.TrackingRequest);

						await trackingManager.RequestTrackingAuthorizationAsync((status) => HandleEventTracking(status, appTrackingState, m_DebugTracking));
					}
					else
					{
						HandleEventTracking(PermissionStatus.Granted, appTrackingState, m_DebugTracking);
					}
				}
				else if (DeviceInfo.Platform == DevicePlatform.Android)
				{
					// Android grants without asking; platforms other than iOS and Android get no
					// handling at all.
					HandleEventTracking(PermissionStatus.Granted, appTrackingState, m_DebugTracking);
				}
			}
		}

        /// <summary>
        /// This is called by settings
        /// </summary>
        public static void DisableTracking(AppTrackingState appTrackingState)
        {
            // Only iOS changes anything here, so on other platforms a refusal leaves opt-in and
            // analytics as they were.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // With a null state nothing is saved, but analytics collection is still turned
                // off.
                if (appTrackingState != null)
                {
                    appTrackingState.TrackOptIn = false;
                    AppTrackingStateHelper.SetState(appTrackingState);
                }
                AnalyticsServiceHelper.SetAnalyticsCollectionEnabled(false);
            }
        }

		private static void HandleEventTracking(PermissionStatus status, AppTrackingState appTrackingState = null, bool debugTracking = false)
		{
			if (!status.Equals(PermissionStatus.Granted))
			{
				DisableTracking(appTrackingState);
			}
			else
			{
				// With a granted status but no state object, analytics is left as it was; the
				// refusal path, by contrast, disables it regardless.
				if (appTrackingState != null)
				{
					appTrackingState.TrackOptIn = true;

					AppTrackingStateHelper.SetState(appTrackingState);
					AnalyticsServiceHelper.SetAnalyticsCollectionEnabled(true);
				}
			}
		}
		#endregion
	}
}
