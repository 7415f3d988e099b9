using System;

namespace Peltebex.Order.Models.Utilities
{
    /// <summary>
    /// A position on the earth in decimal degrees.
    /// </summary>
    [Serializable]
    public class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
