// Stand-in for the Android head's IClearCookiesService (CookieManager.RemoveAllCookies).
using System.Net;
using PriroTix.UI.Services;

namespace PhoneHost.Services
{
	/// <summary>Clears the phone's cookie store, so web pages and requests start without an earlier session.</summary>
	public class ClearCookiesService : IClearCookiesService
	{
		#region Methods

		/// <summary>Expires every cookie the app holds.</summary>
		public void ClearAllCookies()
		{
			foreach (Cookie cookie in PhoneCookies.Container.GetAllCookies())
				cookie.Expired = true;
		}

		#endregion
	}
}
