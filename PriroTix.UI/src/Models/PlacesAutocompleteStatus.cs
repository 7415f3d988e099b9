/*
 * Names the places-autocomplete reply statuses; OK is success and ZERO_RESULTS is an empty result.
 */
namespace PriroTix.UI.Models
{
    public enum PlacesAutocompleteStatus
    {
        OK, 
        ZERO_RESULTS, 
        INVALID_REQUEST,
        OVER_QUERY_LIMIT,
        REQUEST_DENIED,
        UNKNOWN_ERROR
    }
}
