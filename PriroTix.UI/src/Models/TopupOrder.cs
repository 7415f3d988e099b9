/*
 * Card number and amount, both as text, for a top-up order.
 */
namespace PriroTix.UI.Models
{
    public class TopupOrder
    {
        public string CardNumber { get; set; }
        public string Amount { get; set; }
    }

}
