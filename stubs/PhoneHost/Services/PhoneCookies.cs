// Stand-in for the Android host: the phone's cookie store (Android.Webkit.CookieManager), which the
// app's HTTP handlers and web views share.
using System.Net;

namespace PhoneHost.Services
{
	/// <summary>The cookies the phone keeps for the app: one store for every HTTP handler the host hands out.</summary>
	public static class PhoneCookies
	{
		/// <summary>The app's cookies.</summary>
		public static CookieContainer Container { get; } = new CookieContainer();
	}
}
