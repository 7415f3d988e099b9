/*
 * Lists when a receipt section prints: always, never, first or last.
 */
namespace Peltebex.Game.Models
{
    public enum PrintOnReceipt
    {
        Always = 0,

        Never = 1,

        FirstReceipt = 2,

        LastReceipt = 3
    }
}
