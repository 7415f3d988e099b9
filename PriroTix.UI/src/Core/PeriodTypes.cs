/*
 * Names time units in order of growing length, from seconds up to months.
 */
namespace PriroTix.UI.Core
{
    public enum PeriodTypes
    {
        Seconds,
        Minutes,
        Hours,
        Days,
        Weeks,
        Months,
    }
}
