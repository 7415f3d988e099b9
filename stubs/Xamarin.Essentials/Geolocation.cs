// Stands in for Xamarin.Essentials 1.8.1: Geolocation, GeolocationRequest, GeolocationAccuracy,
// Location, Placemark and PermissionStatus. The phone's position comes from the PRIROTIX_LOCATION
// environment setting ("latitude,longitude") or from the host (Geolocation.SetLocation); with
// neither, location services are off, as the phone reports them.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone's position.
    /// </summary>
    public static class Geolocation
    {
        static Location hostLocation;
        static Location lastKnown;

        /// <summary>
        /// For the host (the app never calls it): where the phone is; null turns location services off
        /// (then the PRIROTIX_LOCATION setting, if any, applies again).
        /// </summary>
        public static void SetLocation(Location location) => hostLocation = location;

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(lastKnown);

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var current = hostLocation ?? FromSetting();
            if (current == null)
                return Task.FromException<Location>(new FeatureNotEnabledException("Location services are not enabled on device."));

            lastKnown = new Location(current) { Timestamp = DateTimeOffset.UtcNow };
            return Task.FromResult(new Location(lastKnown));
        }

        static Location FromSetting()
        {
            var setting = Environment.GetEnvironmentVariable("PRIROTIX_LOCATION");
            if (string.IsNullOrWhiteSpace(setting))
                return null;

            var parts = setting.Split(',');
            double latitude, longitude;
            if (parts.Length != 2 ||
                !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude) ||
                !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                return null;

            return new Location(latitude, longitude);
        }
    }

    /// <summary>
    /// How accurate and how quick a position must be.
    /// </summary>
    public class GeolocationRequest
    {
        public GeolocationRequest()
        {
            Timeout = TimeSpan.Zero;
            DesiredAccuracy = GeolocationAccuracy.Default;
        }

        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            Timeout = TimeSpan.Zero;
            DesiredAccuracy = accuracy;
        }

        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            Timeout = timeout;
            DesiredAccuracy = accuracy;
        }

        public TimeSpan Timeout { get; set; }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public override string ToString() => $"{nameof(DesiredAccuracy)}: {DesiredAccuracy}, {nameof(Timeout)}: {Timeout}";
    }

    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }

    /// <summary>
    /// A position on the earth.
    /// </summary>
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public Location(Location point)
        {
            if (point == null)
                throw new ArgumentNullException(nameof(point));

            Latitude = point.Latitude;
            Longitude = point.Longitude;
            Timestamp = point.Timestamp;
        }

        public DateTimeOffset Timestamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString() =>
            $"{nameof(Latitude)}: {Latitude}, {nameof(Longitude)}: {Longitude}, {nameof(Timestamp)}: {Timestamp}";
    }

    /// <summary>
    /// An address and its position.
    /// </summary>
    public class Placemark
    {
        public Location Location { get; set; }

        public string CountryCode { get; set; }

        public string CountryName { get; set; }

        public string FeatureName { get; set; }

        public string PostalCode { get; set; }

        public string SubLocality { get; set; }

        public string Thoroughfare { get; set; }

        public string SubThoroughfare { get; set; }

        public string Locality { get; set; }

        public string AdminArea { get; set; }

        public string SubAdminArea { get; set; }
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }
}
