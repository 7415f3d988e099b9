using Xamarin.Essentials;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// The parts of an address, as a geocoder or place search returns them, plus the unit number.
    /// </summary>
    public class PlacemarkData
    {
        private string m_AddressLine1;
        private string m_AddressLine2;

        public string UnitNumber { get; set; }

        public string SubThoroughfare { get; set; }

        public string Thoroughfare { get; set; }

        public string SubLocality { get; set; }

        public string Locality { get; set; }

        public string SubAdminArea { get; set; }

        public string AdminArea { get; set; }

        public string CountryCode { get; set; }

        public string CountryName { get; set; }

        public string PostalCode { get; set; }

        public Location Location { get; set; }

        /// <summary>
        /// The street line; until set, the street number and street, e.g. "12 Main St".
        /// </summary>
        public string AddressLine1
        {
            get => m_AddressLine1 ?? Join(SubThoroughfare, Thoroughfare);
            set => m_AddressLine1 = value;
        }

        /// <summary>
        /// The town line; until set, the locality, state and postal code, e.g. "Springfield VIC 3000".
        /// </summary>
        public string AddressLine2
        {
            get => m_AddressLine2 ?? Join(Locality, AdminArea, PostalCode);
            set => m_AddressLine2 = value;
        }

        /// <summary>
        /// Builds a placemark from the geocoder's.
        /// </summary>
        public static PlacemarkData FromPlacemark(Placemark placemark)
        {
            return new PlacemarkData
            {
                SubThoroughfare = placemark.SubThoroughfare,
                Thoroughfare = placemark.Thoroughfare,
                SubLocality = placemark.SubLocality,
                Locality = placemark.Locality,
                SubAdminArea = placemark.SubAdminArea,
                AdminArea = placemark.AdminArea,
                CountryCode = placemark.CountryCode,
                CountryName = placemark.CountryName,
                PostalCode = placemark.PostalCode,
                Location = placemark.Location
            };
        }

        private static string Join(params string[] parts)
        {
            return string.Join(" ", System.Array.FindAll(parts, part => !string.IsNullOrWhiteSpace(part)));
        }
    }
}
