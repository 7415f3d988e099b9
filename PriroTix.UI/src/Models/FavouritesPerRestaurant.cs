/*
 * Groups favourite items under one restaurant id, with an optional last-updated time.
 */
using System;
using System.Collections.Generic;
using Peltebex.Order.Models;

namespace PriroTix.UI.Models
{
    public class FavouritesPerRestaurant
    {
        public DateTimeOffset? LastUpdated { get; set; }
        public string RestaurantId { get; set; }
        public List<FavoriteItem> FavouriteItems { get; set; }
    }
}
