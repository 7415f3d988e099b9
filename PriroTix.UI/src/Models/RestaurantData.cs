/*
 * Wraps a list of restaurant locations under Locations.
 */
using System.Collections.Generic;

namespace PriroTix.UI.Models
{
    public class RestaurantData
    {
        public List<Restaurant> Locations { get; set; }
    }
}
