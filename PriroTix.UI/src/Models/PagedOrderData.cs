/*
 * Result shapes for paged order lists. PagedOrderData holds the page position, row counts and
 * totals. Two subclasses add the page's items, as favourite orders or as order-history entries.
 */
using System.Collections.Generic;
using Peltebex.Order.Models;

namespace PriroTix.UI.Models
{
    public class FavouriteOrderDataModel : PagedOrderData
    {
        public List<PricedFavoriteOrder> Items { get; set; }
    }

    public class OrderHistoryDataModel : PagedOrderData
    {
        public List<HistoryPricedOrderRequestData> Items { get; set; }
    }

    public class PagedOrderData
    {
        public int PageNumber { get; set; }
        public int PageStart { get; set; }
        public int PageEnd { get; set; }
        public int PageRowCount { get; set; }
        public int TotalPages { get; set; }
        public int TotalRows { get; set; }
    }
}
