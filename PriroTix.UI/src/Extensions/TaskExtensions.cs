using System.Threading.Tasks;

namespace PriroTix.UI.Extensions
{
    /// <summary>
    /// Class TaskExtensions.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Fire-and-forget. Exceptions from unfinished or faulted tasks are observed and discarded,
        /// while tasks already finished successfully or cancelled are skipped.
        /// </summary>
        public static void Forget(this Task task)
        {
            if (!task.IsCompleted || task.IsFaulted) // only care about tasks that may fault or are faulted
            { 
                // use "_" to mute the compiler warning that we're not awaiting the result
                _ = ForgetAwaited(task);
            }
        }

        /// <summary>
        /// Will Await the specified task.
        /// </summary>
        /// <returns>The await.</returns>
        /// <param name="task">Task.</param>
        private static async Task ForgetAwaited(Task task)
        {
            try
            {
                // ConfigureAwait(false) keeps the continuation off the captured context.
                await task.ConfigureAwait(false);
            }
            catch
            {
                //no need to handle this exception
            }
        }
    }
}
