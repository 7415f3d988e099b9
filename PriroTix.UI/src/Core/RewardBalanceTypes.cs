namespace PriroTix.UI.Core
{
    /// <summary>
    /// Whether a reward balance is shown as money or as points.
    /// </summary>
    public enum RewardBalanceTypes
    {
        Currency,
        Points,
        /// <summary>
        /// A money reward, named by its value (its resources mirror Currency's).
        /// </summary>
        Value = Currency
    }
}
