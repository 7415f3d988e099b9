/*
 * Builds a page template as a zero-spacing vertical stack: a green navigation bar on top and a
 * content presenter below it that fills the rest. Colors and fonts are looked up through
 * FindResource, so a missing key throws while the template is being built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Simplicity.UI.XF;
using Lottie.Forms;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        private object CreateNavigationPageTemplate()
        {
            var layout = new StackLayout
            {
                Spacing = 0d
            };

            // The left action shows "Cancel" only on Android and iOS; on other platforms its label
            // is null.
            var navigationBar = new NavigationProgressBar
            {
                BackgroundColor = (Color)FindResource("PeltebexGreen400"),
                LeftActionLabelText = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS ? "Cancel" : null,
                LeftActionFontFamily = (string)FindResource("PeltebexSixInch"),
                TitleFontFamily = (string)FindResource("PeltebexFootLong")
            };
            navigationBar.SetValue(NavigationProgressBar.LeftActionColorProperty, Color.White);
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.SetValue(NavigationProgressBar.TitleTextColorProperty, Color.White);
            // The bar's title follows the Title property of the control this template is applied
            // to.
            navigationBar.SetBinding(NavigationProgressBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            // FillAndExpand gives the templated content all the height left below the bar.
            var contentPresenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            layout.Children.Add(contentPresenter);

            return layout;
        }

        private object FindResource(string key)
        {
            // A key in this dictionary wins over the same key in application resources.
            if (TryGetValue(key, out object value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
