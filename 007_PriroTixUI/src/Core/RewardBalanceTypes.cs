namespace PriroTix.UI.Core
{
    /// <summary>
    /// Whether a reward balance is shown as money or as points.
    /// </summary>
    public enum RewardBalanceTypes
    {
        Currency,
        Points
    }
}
