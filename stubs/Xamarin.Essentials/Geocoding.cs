// Stands in for Xamarin.Essentials 1.8.1: Geocoding. No geocoding service is there, so the places
// it knows are those the host gives with Geocoding.SetPlacemarks (none until then: nothing is found).
// An address finds the places whose street it names (those also naming the postcode or town first);
// a position finds the places within a kilometre of it, nearest first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Turns addresses into positions and positions into addresses.
    /// </summary>
    public static class Geocoding
    {
        const double NearbyKilometres = 1.0;

        static Placemark[] placemarks = new Placemark[0];

        /// <summary>
        /// For the host (the app never calls it): the places the geocoder knows.
        /// </summary>
        public static void SetPlacemarks(IEnumerable<Placemark> known) => placemarks = known?.ToArray() ?? new Placemark[0];

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            if (location == null)
                throw new ArgumentNullException(nameof(location));

            return GetPlacemarksAsync(location.Latitude, location.Longitude);
        }

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            IEnumerable<Placemark> found = placemarks
                .Where(p => p.Location != null)
                .Select(p => new { Placemark = p, Distance = Kilometres(latitude, longitude, p.Location.Latitude, p.Location.Longitude) })
                .Where(p => p.Distance <= NearbyKilometres)
                .OrderBy(p => p.Distance)
                .Select(p => p.Placemark)
                .ToList();

            return Task.FromResult(found);
        }

        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            IEnumerable<Location> found = placemarks
                .Where(p => p.Location != null && Names(address, p.Thoroughfare) && (string.IsNullOrEmpty(p.SubThoroughfare) || Names(address, p.SubThoroughfare)))
                .OrderByDescending(p => (Names(address, p.PostalCode) ? 1 : 0) + (Names(address, p.Locality) ? 1 : 0))
                .Select(p => new Location(p.Location))
                .ToList();

            return Task.FromResult(found);
        }

        static bool Names(string address, string part) =>
            !string.IsNullOrWhiteSpace(part) && address.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>The great-circle distance between two positions.</summary>
        static double Kilometres(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd)
        {
            const double earthRadiusKilometres = 6371.0;
            double Radians(double degrees) => degrees * Math.PI / 180.0;

            var dLat = Radians(latitudeEnd - latitudeStart);
            var dLon = Radians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(latitudeStart)) * Math.Cos(Radians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return earthRadiusKilometres * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
