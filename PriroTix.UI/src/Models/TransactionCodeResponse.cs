/*
 * A transaction code together with the time until which it is valid.
 */
namespace PriroTix.UI.Models
{
    using System;

    public class TransactionCodeResponse
    {
        public string TransactionCode { get; set; } = null!;

        public DateTime ValidTo { get; set; }
    }
}
