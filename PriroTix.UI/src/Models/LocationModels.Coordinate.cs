/*
 * A longitude and latitude pair; either one may be left null.
 */
namespace PriroTix.UI.Models
{
    public class Coordinate
    {
        public double? Longitude { get; set; }

        public double? Latitude { get; set; }
    }
}
