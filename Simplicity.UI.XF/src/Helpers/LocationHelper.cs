using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// Finds where the device is and what address that is, and the coordinates of an address.
    /// </summary>
    public static class LocationHelper
    {
        /// <summary>
        /// The device's location and its address. The location comes from the last known fix, or a
        /// new one when there is none; the address from reverse geocoding it, and stays empty when
        /// nothing is found. Returns null when the device has no location. Essentials' exceptions
        /// (feature not enabled, permission) reach the caller.
        /// </summary>
        public static async Task<LocationData> GetLocationDataAsync()
        {
            var location = await Geolocation.GetLastKnownLocationAsync()
                ?? await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));

            if (location == null)
                return null;

            var locationData = new LocationData { Location = location };

            var placemark = (await Geocoding.GetPlacemarksAsync(location))?.FirstOrDefault();
            if (placemark != null)
            {
                locationData.Placemark = PlacemarkData.FromPlacemark(placemark);
                locationData.Placemark.Location = location;
                locationData.StreetNameAndNumber = locationData.Placemark.AddressLine1;
                locationData.AddressWithoutStreet = locationData.Placemark.AddressLine2;
                locationData.Address = string.Join(", ", new[] { locationData.StreetNameAndNumber, locationData.AddressWithoutStreet }
                    .Where(part => !string.IsNullOrEmpty(part)));
            }

            return locationData;
        }

        /// <summary>
        /// The coordinates of an address, or null when it is empty or not found.
        /// </summary>
        public static async Task<Location> GetLocationFromAddressAsync(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return null;

            return (await Geocoding.GetLocationsAsync(address))?.FirstOrDefault();
        }
    }
}
