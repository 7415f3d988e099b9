/*
 * Optional image references for a voucher's banner, detail, thumbnail and voucher views.
 */
namespace PriroTix.UI.Models
{
    public class VoucherImages
    {
        public string? Banner { get; set; }
        public string? Detail { get; set; }
        public string? Thumbnail { get; set; }
        public string? Voucher { get; set; }
    }
}
