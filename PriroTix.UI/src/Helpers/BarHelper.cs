/*
 * Sets the navigation bar's background and text colours on the current main page, and sets the
 * status bar colour through a platform IStatusBarHelper from DependencyService. The combined
 * methods apply these steps in order: status bar, then title bar background, then text.
 */
using System.Drawing;
using Simplicity.UI.XF.IDependencies;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public class BarHelper
    {
        public static void SetTitleBarColor(Element parent, Xamarin.Forms.Color color)
        {
            parent.SetValue(NavigationPage.BarBackgroundColorProperty, color);
        }

        public static void SetStatusBarColor(System.Drawing.Color color, bool darkTint = false)
        {
            // If no platform implementation is registered, Get yields null and the status bar is
            // left unchanged.
            var statusBarBackground = DependencyService.Get<IStatusBarHelper>();
            statusBarBackground?.SetColor(color, darkTint);
        }

        public static void SetTitleBarColor(Xamarin.Forms.Color color)
        {
            PriroTix.UI.Helpers.BarHelper.SetTitleBarColor(Xamarin.Forms.Application.Current.MainPage, color);
        }

        /// <summary>
        /// Requires Application.Current.MainPage to be a NavigationPage. Otherwise the as-cast
        /// gives null and the assignment throws.
        /// </summary>
        public static void SetTitleBarTextColor(Xamarin.Forms.Color color)
        {
            (Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarTextColor = color;
        }

        public static void SetTitleBarColors(Xamarin.Forms.Color backgroundColor, Xamarin.Forms.Color textColor)
        {
            SetTitleBarColor(backgroundColor);
            SetTitleBarTextColor(textColor);
        }

        public static void SetTopBarColors(Xamarin.Forms.Color backgroundColor, Xamarin.Forms.Color textColor, bool useDarkStatusIcons = false)
        {
            SetStatusBarColor(backgroundColor, useDarkStatusIcons);
            SetTitleBarColor(backgroundColor);
            SetTitleBarTextColor(textColor);
        }

        /// <summary>
        /// Leaves the title text colour unchanged, unlike the three-argument overload.
        /// </summary>
        public static void SetTopBarColors(Xamarin.Forms.Color backgroundColor, bool useDarkStatusIcons = false)
        {
            SetStatusBarColor(backgroundColor, useDarkStatusIcons);
            SetTitleBarColor(backgroundColor);
        }

        /// <summary>
        /// Makes the status bar transparent with dark icons so they stay readable over a light
        /// page. StatusBarDarkBackground asks for light icons instead.
        /// </summary>
        public static void StatusBarLightBackground()
        {
            SetStatusBarColor(Xamarin.Forms.Color.Transparent, true);
        }

        public static void StatusBarDarkBackground()
        {
            SetStatusBarColor(Xamarin.Forms.Color.Transparent, false);
        }
    }
}
