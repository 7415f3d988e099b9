/*
 * Shapes a card summary: card details, gift and reward dollar amounts grouped by expiry month and
 * year, and the latest transactions. Every nested member is nullable, so callers must check each
 * level before reading it. The dollar amounts are float, not decimal.
 */
namespace PriroTix.UI.Models
{
    public class CardSummary
    {
        public CardDetails? CardDetails { get; set; }
        public Rewardgiftdollarsexpirysummary? RewardGiftDollarsExpirySummary { get; set; }
        public TransactionHistoryLast? TransactionHistoryLast { get; set; }
    }

    public class Rewardgiftdollarsexpirysummary
    {
        public GiftDollarExpiry[]? GiftDollarExpires { get; set; }
        public RewarddollarExpiry[]? RewardDollarExpires { get; set; }
    }

    public class GiftDollarExpiry
    {
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
        public float GiftDollar { get; set; }
    }

    public class RewarddollarExpiry
    {
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
        public float RewardDollar { get; set; }
    }

    public class TransactionHistoryLast
    {
        public Transaction[]? Transactions { get; set; }
    }
}
