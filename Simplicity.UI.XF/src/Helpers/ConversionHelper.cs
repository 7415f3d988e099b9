using Xamarin.Essentials;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// Unit conversions.
    /// </summary>
    public static class ConversionHelper
    {
        /// <summary>
        /// Screen pixels in device-independent units, e.g. 1080 px at density 3 is 360.
        /// </summary>
        public static double PixelsToDevicePixels(int pixels)
        {
            var density = DeviceDisplay.MainDisplayInfo.Density;
            return density > 0 ? pixels / density : pixels;
        }
    }
}
