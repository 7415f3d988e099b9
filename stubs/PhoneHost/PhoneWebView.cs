// Stand-in for Android's web view (Xamarin.Forms.Platform.Android's WebViewRenderer): loads a shown
// WebView's URL source, following the site's redirects, and raises Navigating before each address
// (the first and each redirect, as the renderer's LoadUrl and ShouldOverrideUrlLoading do) and
// Navigated at the end. The page itself is not drawn; the screen shows the address loaded.
using System;
using System.Net.Http;
using Xamarin.Forms;

namespace PhoneHost
{
	/// <summary>The phone's web view: what a WebView's source loads to and the events on the way.</summary>
	internal static class PhoneWebView
	{
		/// <summary>How many redirects one load follows, as a browser's limit.</summary>
		private const int MaximumRedirects = 10;

		/// <summary>Redirects are followed here, one Navigating each, so the client follows none.</summary>
		private static readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>Loads the web view's source now and whenever it changes, as its renderer does.</summary>
		public static void Attach(WebView web)
		{
			web.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == WebView.SourceProperty.PropertyName)
					Load(web);
			};
			Load(web);
		}

		/// <summary>Starts loading the source's address (on the UI thread's next turn, after the page has wired its handlers).</summary>
		private static void Load(WebView web)
		{
			if (web.Source is UrlWebViewSource source && Uri.TryCreate(source.Url, UriKind.Absolute, out Uri address))
				Device.BeginInvokeOnMainThread(() => Navigate(web, source, address, 0));
		}

		/// <summary>
		/// Raises Navigating for the address and, unless the app cancels it, fetches it: a redirect
		/// navigates on to its Location, anything else ends the load with Navigated. A newer source
		/// ends this load.
		/// </summary>
		private static void Navigate(WebView web, UrlWebViewSource source, Uri address, int redirects)
		{
			if (web.Source != source)
				return;
			IWebViewController controller = web;
			WebNavigatingEventArgs navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, address.AbsoluteUri);
			controller.SendNavigating(navigating);
			if (navigating.Cancel)
				return;
			m_Client.GetAsync(address).ContinueWith(task => Device.BeginInvokeOnMainThread(() =>
			{
				HttpResponseMessage response = task.IsCompletedSuccessfully ? task.Result : null;
				Uri location = response?.Headers.Location;
				if (web.Source != source)
					return;
				if (location != null && (int)response.StatusCode / 100 == 3 && redirects < MaximumRedirects)
				{
					Navigate(web, source, location.IsAbsoluteUri ? location : new Uri(address, location), redirects + 1);
					return;
				}
				WebNavigationResult result = response?.IsSuccessStatusCode == true ? WebNavigationResult.Success : WebNavigationResult.Failure;
				controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, address.AbsoluteUri, result));
			}));
		}
	}
}
