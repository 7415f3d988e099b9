/*
 * Maps a place-details JSON reply. PlaceData holds a status, attributions and a Result. The
 * Result's Geometry gives a point location and a viewport box, and its address components each
 * carry long and short names with type tags. GooglePlaceDetailsResult adds the
 * IGenericServiceResponse members, so the parsed data and the call outcome travel as one object.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using PriroTix.UI.Services;

namespace PriroTix.UI.Models
{
    public class GpsLocation
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }
        [JsonProperty("lng")]
        public double Lng { get; set; }
    }

    /// <summary>
    /// Northeast and Southwest have identical lat/lng shapes but are kept as separate types for the
    /// viewport's two corners.
    /// </summary>
    public class Northeast
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }
        [JsonProperty("lng")]
        public double Lng { get; set; }
    }

    public class Southwest
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }
        [JsonProperty("lng")]
        public double Lng { get; set; }
    }

    public class Viewport
    {
        [JsonProperty("northeast")]
        public Northeast Northeast { get; set; }
        [JsonProperty("southwest")]
        public Southwest Southwest { get; set; }
    }

    public class Geometry
    {
        [JsonProperty("location")]
        public GpsLocation Location { get; set; }
        [JsonProperty("viewport")]
        public Viewport Viewport { get; set; }
    }

    public class Result
    {
        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }

        [JsonProperty("address_components")]
        public List<AddressComponent> AddressComponent { get; set; }
    }

    public class PlaceData
    {
        /// <summary>
        /// Elements are typed as object, so each holds whatever Json.NET produces for an untyped
        /// value.
        /// </summary>
        [JsonProperty("html_attributions")]
        public List<object> Html_Attributions { get; set; }
        [JsonProperty("result")]
        public Result Result { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }
        [JsonProperty("short_name")]
        public string ShortName { get; set; }
        [JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    public class GooglePlaceDetailsResult : PlaceData, IGenericServiceResponse
    {
        #region Service Response
        public int ErrorCode { get; set; }
        public System.Net.HttpStatusCode StatusCode { get; set; }
        public Exception Exception { get; set; }
        public DateTimeOffset? LastModified { get; set; }
        #endregion
    }

}
