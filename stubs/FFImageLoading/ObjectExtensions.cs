// Stands in for FFImageLoading's ObjectExtensions (Xamarin.FFImageLoading 2.4): disposing an
// object that may be null or already disposed.
using System;

namespace FFImageLoading
{
    /// <summary>
    /// Extension methods the image loader offers on any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Disposes the object; a null object or one already disposed is passed over.
        /// </summary>
        /// <returns>true when Dispose ran to the end.</returns>
        public static bool TryDispose(this IDisposable obj)
        {
            if (obj == null)
                return false;

            try
            {
                obj.Dispose();
                return true;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
