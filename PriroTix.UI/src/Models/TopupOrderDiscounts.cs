/*
 * Promotion and voucher discount amounts for a top-up order.
 */
namespace PriroTix.UI.Models
{
    public class TopupOrderDiscounts
    {
        public decimal PromotionDiscount { get; set; }
        public decimal VoucherDiscount { get; set; }
    }
}
