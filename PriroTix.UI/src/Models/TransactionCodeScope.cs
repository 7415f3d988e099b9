/*
 * Request data that ties a transaction code to a profile, a scope name and an amount.
 */
namespace PriroTix.UI.Models
{
    using System;

    public class TransactionCodeScope
    {
        public string ProfileID { get; set; } = null!;
        public string Scope { get; set; } = null!;
        public Decimal Amount { get; set; }
    }
}
