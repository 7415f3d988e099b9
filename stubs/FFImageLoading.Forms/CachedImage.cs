// Stands in for FFImageLoading.Forms.CachedImage (Xamarin.FFImageLoading.Forms 2.4): an image with
// the placeholders shown while it loads and when it fails. Source and Aspect are the Image's own;
// loading and drawing are the platform renderer's part.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An image fetched through the image loader, with loading and error placeholders.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder),
            typeof(ImageSource), typeof(CachedImage), default(ImageSource));

        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder),
            typeof(ImageSource), typeof(CachedImage), default(ImageSource));

        /// <summary>The image shown while the source loads.</summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        /// <summary>The image shown when the source fails to load.</summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }
    }
}
