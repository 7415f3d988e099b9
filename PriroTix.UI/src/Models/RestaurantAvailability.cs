/*
 * Open state and an optional online state of a restaurant.
 */
namespace PriroTix.UI.Models
{
    public class RestaurantAvailability
    {
        public bool IsOpen { get; set; }
        public bool? IsOnline { get; set; }
    }
}
