/*
 * Top-up request that ties a profile ID, an order source and a platform to the card number and
 * amount being topped up.
 */
using Peltebex.Order.Models;

namespace PriroTix.UI.Models
{
    public class TopupOrderRequest
    {
        public string ProfileId { get; set; }
        public OrderSource Source { get; set; }
        public OrderPlatform Platform { get; set; }
        public TopupOrder Order { get; set; }
    }

}
