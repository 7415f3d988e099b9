/*
 * Request body listing the payments used to complete a top-up order.
 */
using Peltebex.Order.Models;
using System.Collections.Generic;

namespace PriroTix.UI.Models
{
    public class TopupOrderCompleteRequest
    {
        public List<ConfirmOrderPayment> Payments { get; set; }
    }
}
