// Stands in for Xamarin.Essentials 1.8.1: Geocoding. No geocoding service is there, so the geocoder
// finds no place for a position and no position for an address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Turns addresses into positions and positions into addresses; here it finds none.
    /// </summary>
    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            if (location == null)
                throw new ArgumentNullException(nameof(location));

            return Task.FromResult(Enumerable.Empty<Placemark>());
        }

        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            return Task.FromResult(Enumerable.Empty<Location>());
        }
    }
}
