// Stand-in for the Android head's ITrackingManager. Android asks no app-tracking consent (that is
// iOS's App Tracking Transparency): tracking is allowed and there is no prompt.
using System;
using System.Threading.Tasks;
using Simplicity.UI.XF.IDependencies;
using Xamarin.Essentials;

namespace PhoneHost.Services
{
	/// <summary>App-tracking consent as Android has it: no prompt, tracking allowed.</summary>
	public class TrackingManager : ITrackingManager
	{
		#region Methods

		/// <summary>False: Android has no tracking prompt.</summary>
		public bool IsTrackingAvailable()
		{
			return false;
		}

		/// <summary>True: nothing on Android withholds tracking.</summary>
		public bool IsTrackingEnabled()
		{
			return true;
		}

		/// <summary>Answers at once with the consent Android gives, as no prompt is shown.</summary>
		public Task RequestTrackingAuthorizationAsync(Action<PermissionStatus> completion)
		{
			completion?.Invoke(PermissionStatus.Granted);
			return Task.CompletedTask;
		}

		#endregion
	}
}
