/*
 * Exposes a single call that cancels a task.
 */
namespace PriroTix.UI.Services
{
    public interface ICancelTask
    {
        void CancelTask();
    }
}
