/*
 * Says when to check available times: always, never, or only when the order type changes.
 */
namespace PriroTix.UI.Models
{
    public enum AvailableTimesCheckOption
    {
        Always,
        Never,
        OnlyWhenOrderTypeChanges
    }
}
