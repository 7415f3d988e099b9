/*
 * Money amounts of a top-up order, held as decimal, plus a nested discounts object.
 */
namespace PriroTix.UI.Models
{
    public class TopupOrderTotals
    {
        public decimal SubTotal { get; set; }
        public decimal TotalTax { get; set; }
        public TopupOrderDiscounts Discounts { get; set; }
        public decimal DeliveryFee { get; set; }
        public decimal Total { get; set; }
    }
}
