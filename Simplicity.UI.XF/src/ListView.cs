using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's <see cref="Xamarin.Forms.ListView"/>, for its platform renderer to draw.
    /// </summary>
    public class ListView : Xamarin.Forms.ListView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListView"/> class.
        /// </summary>
        public ListView()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListView"/> class with the cell caching
        /// strategy XAML gives as its CachingStrategy attribute.
        /// </summary>
        public ListView([Parameter("CachingStrategy")] ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
