/*
 * Checks that LocationSummaryData finds the locations within a radius of a point, nearest first,
 * and checks LocationSummary distances in both units and its geohash.
 */
using System;
using System.Linq;
using Peltebex.Order.Models;
using Peltebex.Order.Models.Utilities;
using Xunit;

namespace PriroTix.Tests.Models
{
    public class GeoLocatorTests
    {
        [Fact]
        public void NearestLocationsWithinRangeAreFoundNearestFirst()
        {
            var data = new LocationSummaryData
            {
                Locations = new[]
                {
                    new LocationSummary { Id = "parramatta", Latitude = -33.8150, Longitude = 151.0011 },
                    new LocationSummary { Id = "melbourne", Latitude = -37.8136, Longitude = 144.9631 },
                    new LocationSummary { Id = "no-position" },
                    new LocationSummary { Id = "town-hall", Latitude = -33.8731, Longitude = 151.2065 },
                }
            };

            // A radius of 25 keeps the two nearby entries and drops the distant one and the one
            // with no coordinates; the expected order puts the closest first.
            var found = data.FindLocations(-33.8688, 151.2093, 25);

            Assert.Equal(new[] { "town-hall", "parramatta" }, found.Select(l => l.Id));
            var melbourne = data.Locations[1];
            Assert.InRange(melbourne.GetDistanceTo(new GeoCoordinate(-33.8688, 151.2093)), 712, 716);
            // The default-unit range, about 714, is about 1.61 times this miles range, as
            // kilometres would be.
            Assert.InRange(melbourne.GetDistanceTo(new GeoCoordinate(-33.8688, 151.2093), DistanceUnits.Miles), 442, 445);
            Assert.Equal("u4pruydqq", new LocationSummary { Latitude = 57.64911, Longitude = 10.40744 }.GeoHash);
        }
    }
}
