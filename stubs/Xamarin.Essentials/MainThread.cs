// Stands in for Xamarin.Essentials 1.8.1: MainThread. The host names its UI thread with
// MainThread.SetMainThread; until then no UI thread exists and work runs where it is asked.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Runs work on the phone's UI thread.
    /// </summary>
    public static class MainThread
    {
        static SynchronizationContext mainContext;
        static int mainThreadId;

        /// <summary>Whether the caller runs on the UI thread.</summary>
        public static bool IsMainThread => mainContext == null || Thread.CurrentThread.ManagedThreadId == mainThreadId;

        /// <summary>
        /// For the host (the app never calls it), called on the UI thread: work for the UI thread
        /// is posted to the given context.
        /// </summary>
        public static void SetMainThread(SynchronizationContext context)
        {
            mainContext = context;
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                mainContext.Post(_ => action(), null);
        }

        public static Task InvokeOnMainThreadAsync(Action action) =>
            InvokeOnMainThreadAsync(() =>
            {
                action();
                return true;
            });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread)
                return Task.FromResult(func());

            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    tcs.TrySetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) =>
            InvokeOnMainThreadAsync(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return true;
            });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
                return funcTask();

            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    tcs.TrySetResult(await funcTask().ConfigureAwait(false));
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
