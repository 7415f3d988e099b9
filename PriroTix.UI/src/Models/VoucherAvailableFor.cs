/*
 * Flags for the order channels a voucher applies to: delivery, click and collect, in-restaurant
 * and third party.
 */
namespace PriroTix.UI.Models
{
    public class VoucherAvailableFor
    {
        public bool Delivery { get; set; }
        public bool ClickAndCollect { get; set; }
        public bool InRestaurant { get; set; }
        public bool ThirdParty { get; set; }
    }
}
