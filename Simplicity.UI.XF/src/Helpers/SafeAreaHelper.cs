using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// The screen's safe area insets (notch and home indicator), as the platform reports them on
    /// the page shown; a platform without them reports none.
    /// </summary>
    public static class SafeAreaHelper
    {
        public static bool HasTopSafeArea()
        {
            return TopSafeAreaSize() > 0;
        }

        public static bool HasBottomSafeArea()
        {
            return BottomSafeAreaSize() > 0;
        }

        public static double TopSafeAreaSize()
        {
            return SafeAreaInsets().Top;
        }

        public static double BottomSafeAreaSize()
        {
            return SafeAreaInsets().Bottom;
        }

        private static Thickness SafeAreaInsets()
        {
            var page = Xamarin.Forms.Application.Current?.MainPage;
            if (page is Xamarin.Forms.NavigationPage navigationPage && navigationPage.CurrentPage != null)
                page = navigationPage.CurrentPage;

            return page?.On<iOS>().SafeAreaInsets() ?? new Thickness(0);
        }
    }
}
