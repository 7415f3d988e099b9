/*
 * Shapes for address search. Prediction and its parts map snake_case JSON keys through
 * JsonProperty. PlacesLocationPredictions wraps a list of predictions with a status, and
 * GoogleAddressSearchResponse adds the IGenericServiceResponse members, so one object carries both
 * the parsed predictions and the call outcome. AddressInfo is an app-side shape that splits one
 * Address string into two display lines.
 */
using System;
using Newtonsoft.Json;
using PriroTix.UI.Services;
using System.Collections.Generic;

namespace PriroTix.UI.Models
{

    public class AddressInfo
    {
        public string Address { get; set; }

        public List<PlacesMatchedSubstring> MatchedSubstrings { get; set; }
        /// <summary>
        /// Returns the text before the first comma, or the whole string if there is no comma. For
        /// example, "12 Main St, Springfield, IL" gives "12 Main St". Both line properties call
        /// Split on Address, so Address must be set before either is read.
        /// </summary>
        public string AddressLine1 => Address.Split(new[] {','}, 2)[0];
        /// <summary>
        /// Gives " Springfield, IL" trimmed to "Springfield, IL"; gives an empty string
        /// when Address has no comma.
        /// </summary>
        public string AddressLine2
        {
            get
            {
                string[] parts = Address.Split(new[] {','}, 2);
                return parts.Length > 1 ? parts[1].TrimStart() : string.Empty;
            }
        }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public string PlaceId { get; set; }
        /// <summary>
        /// Reuses the StructureFormatting shape that predictions carry.
        /// </summary>
        public StructureFormatting FormattedAddress { get; set; }
    }

    public class PlacesMatchedSubstring
    {
        [JsonProperty("length")]
        public int Length { get; set; }

        [JsonProperty("offset")]
        public int Offset { get; set; }
    }

    public class PlacesTerm
    {
        [JsonProperty("offset")]
        public int Offset { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class StructureFormatting
    {
        [JsonProperty("main_text")]
        public string MainText { get; set; }

        [JsonProperty("main_text_matched_substrings")]
        public List<PlacesMatchedSubstring> MainTextMatchedSubstrings { get; set; }

        [JsonProperty("secondary_text")]
        public string SecondaryText { get; set; }
    }

    public class Prediction
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("matched_substrings")]
        public List<PlacesMatchedSubstring> MatchedSubstrings { get; set; }

        [JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("structured_formatting")]
        public StructureFormatting StructuredFormatting { get; set; }

        [JsonProperty("terms")]
        public List<PlacesTerm> Terms { get; set; }

        [JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    /// <summary>
    /// The service-response members have no JsonProperty attributes. Unlike the prediction fields,
    /// they bind under their own property names when serialized.
    /// </summary>
    public class GoogleAddressSearchResponse : PlacesLocationPredictions, IGenericServiceResponse
    {
        #region Service Response
        public int ErrorCode { get; set; }
        public System.Net.HttpStatusCode StatusCode { get; set; }
        public Exception Exception { get; set; }
        public DateTimeOffset? LastModified { get; set; }
        #endregion
    }

    public class PlacesLocationPredictions
    {
        [JsonProperty("predictions")]
        public List<Prediction> Predictions { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
