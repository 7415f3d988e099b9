using Xamarin.Essentials;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// A place the user is at or picked: its address as text, its parts and its coordinates.
    /// </summary>
    public class LocationData
    {
        /// <summary>
        /// The whole address on one line.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The address without its street line.
        /// </summary>
        public string AddressWithoutStreet { get; set; }

        /// <summary>
        /// The street number and name.
        /// </summary>
        public string StreetNameAndNumber { get; set; }

        /// <summary>
        /// Apartment, suite or floor, as the user typed it.
        /// </summary>
        public string ApartmentSuiteOrFloor { get; set; }

        public Location Location { get; set; }

        public PlacemarkData Placemark { get; set; }
    }
}
