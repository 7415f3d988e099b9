/*
 * Result of creating a top-up order: confirmation code, OrderRSN and order totals.
 */
namespace PriroTix.UI.Models
{
    public class TopupOrderCreateResponse
    {
        public string ConfirmationCode { get; set; }
        public string OrderRSN { get; set; }
        public TopupOrderTotals Totals { get; set; }
    }
}
