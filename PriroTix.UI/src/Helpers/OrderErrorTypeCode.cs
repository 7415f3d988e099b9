/*
 * Codes an order error as a payment or an order error; each value carries a readable Description.
 */
using System.ComponentModel;

namespace PriroTix.UI.Helpers
{
    public enum OrderErrorTypeCode
    {
        [Description("Payment Code")]
        PC,
        [Description("Order Code")]
        OC
    }
}
