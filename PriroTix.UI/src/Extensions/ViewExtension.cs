namespace PriroTix.UI.Extensions
{
    using Xamarin.Forms;
    
    /// <summary>
    /// Class ViewExtension.
    /// </summary>
    public static class ViewExtension
    {
        /// <summary>
        /// Ares the specified view.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view">The view.</param>
        /// <returns>A value indicating whether View is of the specified type.</returns>
        public static bool IsA<T>(this View view) => view.GetType().Name == typeof(T).Name;
    }
}
