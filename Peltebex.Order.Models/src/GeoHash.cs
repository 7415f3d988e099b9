/*
 * Turns a latitude and longitude into a geohash by halving a longitude range and a latitude range
 * in turn, recording which half holds the point as one bit each time; every five bits become one
 * character. The hash has exactly precision characters, and each extra character names a smaller
 * cell. A precision of 0 gives an empty string.
 */
using System.Text;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Standard geohash: longitude and latitude bits interleaved (longitude first) and written in
    /// the geohash base32 alphabet, five bits a character.
    /// </summary>
    public static class GeoHash
    {
        private const string Base32 = "0123456789bcdefghjkmnpqrstuvwxyz";

        /// <summary>
        /// Encodes a position into precision characters, e.g. (57.64911, 10.40744, 11) gives
        /// "u4pruydqqvj".
        /// </summary>
        public static string Encode(double latitude, double longitude, int precision)
        {
            var hash = new StringBuilder(precision);
            double minLatitude = -90, maxLatitude = 90;
            double minLongitude = -180, maxLongitude = 180;
            bool evenBit = true;
            int bit = 0;
            int value = 0;

            while (hash.Length < precision)
            {
                if (evenBit)
                {
                    double middle = (minLongitude + maxLongitude) / 2;
                    // A point exactly on the middle counts as the upper half and gives bit 1.
                    if (longitude >= middle)
                    {
                        value = (value << 1) | 1;
                        minLongitude = middle;
                    }
                    else
                    {
                        value <<= 1;
                        maxLongitude = middle;
                    }
                }
                else
                {
                    double middle = (minLatitude + maxLatitude) / 2;
                    if (latitude >= middle)
                    {
                        value = (value << 1) | 1;
                        minLatitude = middle;
                    }
                    else
                    {
                        value <<= 1;
                        maxLatitude = middle;
                    }
                }
                // Longitude comes first, so even-numbered characters hold three longitude bits and
                // two latitude bits, and odd-numbered ones the reverse.
                evenBit = !evenBit;

                // After five bits value is at most 31, so it always indexes the 32-character
                // alphabet; bits 1,0,1,1,0 give 22.
                if (++bit == 5)
                {
                    hash.Append(Base32[value]);
                    bit = 0;
                    value = 0;
                }
            }
            return hash.ToString();
        }
    }
}
