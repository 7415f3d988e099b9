// Stands in for Xamarin.Essentials 1.8.1: Launcher, Browser, Map and PhoneDialer, with
// BrowserLaunchMode, MapLaunchOptions and NavigationMode. No other app is there to open, so each
// call records what the phone would have opened (as the Android intent's URI) in ExternalApps,
// where the host shows it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// For the host (the app never uses it): what the app asked the phone to open in other apps.
    /// </summary>
    public static class ExternalApps
    {
        static readonly List<string> opened = new List<string>();

        /// <summary>The URIs opened so far, oldest first.</summary>
        public static IReadOnlyList<string> Opened
        {
            get
            {
                lock (opened)
                    return opened.ToArray();
            }
        }

        internal static Task Open(string uri)
        {
            lock (opened)
                opened.Add(uri);

            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Opens a URI in the app that handles it.
    /// </summary>
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));

            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            return ExternalApps.Open(uri.AbsoluteUri);
        }
    }

    /// <summary>
    /// Opens a web page in the browser.
    /// </summary>
    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            return ExternalApps.Open(uri.AbsoluteUri);
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    /// <summary>
    /// Opens a place in the maps app.
    /// </summary>
    public static class Map
    {
        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            var lat = latitude.ToString(CultureInfo.InvariantCulture);
            var lng = longitude.ToString(CultureInfo.InvariantCulture);
            var uri = $"geo:{lat},{lng}?q={lat},{lng}";

            if (!string.IsNullOrWhiteSpace(options.Name))
                uri += $"({Uri.EscapeDataString(options.Name)})";

            if (options.NavigationMode != NavigationMode.None)
                uri = $"google.navigation:q={lat},{lng}";

            return ExternalApps.Open(uri);
        }
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }

        public string Name { get; set; }
    }

    public enum NavigationMode
    {
        None = 0,
        Default = 1,
        Bicycling = 2,
        Driving = 3,
        Transit = 4,
        Walking = 5
    }

    /// <summary>
    /// Opens the phone's dialer with a number.
    /// </summary>
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));

            ExternalApps.Open("tel:" + number);
        }
    }
}
