/*
 * Bridges plain sequences and UI-bound collections: one method wraps any enumerable in an
 * ObservableCollection, and the other clears such a collection by posting the clear to the
 * Xamarin.Forms main thread.
 */
namespace PriroTix.UI.Extensions
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Xamarin.Forms;

    /// <summary>
    /// Class ObservableExtension.
    /// </summary>
    public static class ObservableExtension
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            // The items are copied into a new collection, so later changes to the source are not
            // seen; a null source throws.
            return new ObservableCollection<T>(source);
        }
        public static void SafeClear<T>(this ObservableCollection<T> collection)
        {
            // The clear is queued rather than run now, so the collection may still hold its items
            // right after SafeClear returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                // A null collection is ignored inside the callback instead of throwing.
                collection?.Clear();
            });
        }
    }
}
