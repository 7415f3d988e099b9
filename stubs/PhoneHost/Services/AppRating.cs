// Stand-in for the Android head's IAppRating: the app's page in the store is opened as the phone
// opens any address, through the device API's Launcher.
using PriroTix.UI.Services;
using Xamarin.Essentials;

namespace PhoneHost.Services
{
	/// <summary>Rating the app on the phone stand-in: opens the store address the app gives.</summary>
	public class AppRating : IAppRating
	{
		#region Methods

		/// <summary>Opens <paramref name="storeUrl"/> outside the app.</summary>
		public void RateApp(string storeUrl)
		{
			Launcher.OpenAsync(storeUrl);
		}

		#endregion
	}
}
