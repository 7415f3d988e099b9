using System;
using System.Collections.Generic;
using System.Linq;

namespace Peltebex.Order.Models.Utilities
{
    /// <summary>
    /// Great-circle (haversine) distances on a sphere of the earth's mean radius, and range search
    /// over ILocatable items.
    /// </summary>
    public static class GeoLocator
    {
        private const double EarthRadiusKilometers = 6371.0088;
        private const double KilometersPerMile = 1.609344;

        /// <summary>
        /// Distance along the earth's surface between two positions, in units.
        /// </summary>
        public static double DistanceBetween(GeoCoordinate from, GeoCoordinate to, DistanceUnits units)
        {
            double fromLatitude = ToRadians(from.Latitude);
            double toLatitude = ToRadians(to.Latitude);
            double latitudeDelta = toLatitude - fromLatitude;
            double longitudeDelta = ToRadians(to.Longitude - from.Longitude);

            double a = Math.Pow(Math.Sin(latitudeDelta / 2), 2) + Math.Cos(fromLatitude) * Math.Cos(toLatitude) * Math.Pow(Math.Sin(longitudeDelta / 2), 2);
            double kilometers = 2 * EarthRadiusKilometers * Math.Asin(Math.Min(1, Math.Sqrt(a)));

            return units == DistanceUnits.Miles ? kilometers / KilometersPerMile : kilometers;
        }

        /// <summary>
        /// The locations within range (inclusive, in rangeUnits) of the given position, nearest
        /// first. Locations without a position are left out; null locations give an empty list.
        /// </summary>
        public static List<T> FindLocations<T>(IEnumerable<T> locations, double latitude, double longitude, double range, DistanceUnits rangeUnits) where T : ILocatable
        {
            var origin = new GeoCoordinate(latitude, longitude);
            return (locations ?? Enumerable.Empty<T>())
                .Where(location => location?.GeoCoordinate != null)
                .Select(location => new { Location = location, Distance = DistanceBetween(origin, location.GeoCoordinate, rangeUnits) })
                .Where(found => found.Distance <= range)
                .OrderBy(found => found.Distance)
                .Select(found => found.Location)
                .ToList();
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
