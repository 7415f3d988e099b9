// Stand-in for the Android host: what the Droid head does for this app (MainActivity's
// LoadApplication(new App()) and the platform services it registers), and the server stand-in the
// app talks to here. Used by the host program and by the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using PeltebexApi;
using PhoneHost.Services;
using PriroTix;
using PriroTix.UI.Core;
using PriroTix.UI.Game;
using PriroTix.UI.Services;
using Simplicity.UI.XF.IDependencies;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;

namespace PhoneHost
{
	/// <summary>
	/// Runs the app on the phone stand-in: <see cref="Init"/> installs the platform with the app's
	/// platform services and popups, <see cref="Start"/> starts the app as Android does, and
	/// <see cref="UseServer"/> points the app's settings at the server in use.
	/// </summary>
	public static class AppHost
	{
		#region Fields

		/// <summary>The environment setting naming a running server stand-in (its origin) for the host to use instead of its own.</summary>
		public const string ServerVariable = "PRIROTIX_SERVER";

		private static bool m_ServicesRegistered;

		#endregion

		#region Methods

		/// <summary>
		/// Installs the platform (<see cref="PhonePlatform.Init"/>), shows the app's popup stack over
		/// its pages, and registers the platform services the Droid head registers (once per process).
		/// </summary>
		public static void Init()
		{
			PhonePlatform.Init();
			PhonePlatform.PopupStack = () => PopupNavigation.Instance.PopupStack;
			if (m_ServicesRegistered)
				return;
			DependencyService.Register<IClearCookiesService, ClearCookiesService>();
			DependencyService.Register<INavigationBarHelper, NavigationBarHelper>();
			DependencyService.Register<IStatusBarHelper, StatusBarHelper>();
			DependencyService.Register<IPushNotificationService, PushNotificationService>();
			DependencyService.Register<ITrackingManager, TrackingManager>();
			DependencyService.Register<IAnalyticsService, AnalyticsService>();
			DependencyService.Register<INetworkService, NetworkService>();
			DependencyService.Register<IFileSystemHelper, FileSystemHelper>();
			DependencyService.Register<IGameFactory, GameFactory>();
			DependencyService.Register<IAppRating, AppRating>();
			m_ServicesRegistered = true;
		}

		/// <summary>
		/// Starts the app as Android's activity does (<see cref="PhonePlatform.StartApplication"/>):
		/// creates <see cref="App"/>, hands it the link it was opened with, if any, and starts it; the
		/// app then shows its splash page and goes on when the splash animation ends.
		/// </summary>
		public static App Start(Uri appLink = null)
		{
			Init();
			return (App)PhonePlatform.StartApplication(CreateApp, appLink);
		}

		/// <summary>
		/// Creates the app as LoadApplication(new App()) does, on the UI thread the platform gives
		/// it, which becomes the device API's UI thread too.
		/// </summary>
		public static App CreateApp()
		{
			Xamarin.Essentials.MainThread.SetMainThread(SynchronizationContext.Current);
			return new App();
		}

		/// <summary>
		/// Starts the server stand-in in this process on a free loopback port and returns it; its
		/// origin is <c>Urls.First()</c>.
		/// </summary>
		public static WebApplication StartServer()
		{
			WebApplication server = PeltebexServer.Create(new[] { "--urls", $"http://{IPAddress.Loopback}:0" });
			// Off the UI thread: the server's continuations must not wait for the phone's queue.
			Task.Run(() => server.StartAsync()).GetAwaiter().GetResult();
			return server;
		}

		/// <summary>Stops a server started by <see cref="StartServer"/>.</summary>
		public static void StopServer(WebApplication server)
		{
			Task.Run(async () =>
			{
				await server.StopAsync();
				await server.DisposeAsync();
			}).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Points the loaded settings at the server at <paramref name="origin"/> (e.g. http://host:port):
		/// the origin of the server bases is replaced in the API bases, and its host and port in the
		/// domain names, web view, hand-off and external links.
		/// </summary>
		public static void UseServer(string origin)
		{
			// Config reads config.xml from the app's assembly, looked for among those loaded.
			RuntimeHelpers.RunClassConstructor(typeof(App).TypeHandle);
			AppConfig settings = Config.AppSettings;
			Uri from = new Uri(settings.APIConfig.ConfigServer);
			Uri to = new Uri(origin);
			string fromOrigin = from.GetLeftPart(UriPartial.Authority), toOrigin = to.GetLeftPart(UriPartial.Authority);
			foreach (PropertyInfo property in typeof(APIConfig).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
			{
				if (property.GetValue(settings.APIConfig) is string value)
					property.SetValue(settings.APIConfig, value.Replace(fromOrigin, toOrigin));
			}
			settings.DomainName = settings.DomainName?.Replace(from.Authority, to.Authority);
			foreach (DomainName domain in settings.DomainNames ?? new List<DomainName>())
				domain.Fqdn = domain.Fqdn?.Replace(from.Authority, to.Authority);
			IEnumerable<ExternalLink> links = (settings.WebViewUrls ?? new List<WebViewUrl>()).Cast<ExternalLink>()
				.Concat(settings.HandOffUrls ?? new List<HandOffUrl>())
				.Concat(settings.ExternalLinks ?? new List<ExternalLink>());
			foreach (ExternalLink link in links)
				link.Url = link.Url?.Replace(from.Authority, to.Authority);
		}

		#endregion
	}
}
