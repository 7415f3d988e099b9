/*
 * Builds the view tree for a page control template: a white navigation bar, a thin grey separator,
 * and a content area, stacked with no spacing. Bar taps on either side go to this class's
 * handlers, and the bar's title follows the templated page's Title.
 */
#pragma warning disable
using System.Collections.Generic;
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PriroTix.UI.ResourceDictionaries {
    public partial class ControlTemplates : global::Xamarin.Forms.ResourceDictionary {

        private View LoadNavigationPageTemplate() {
            var layout = new StackLayout { Spacing = 0d };

            var navigationBar = new NavigationBar { BackgroundColor = Color.White };
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, new ImageSourceConverter().ConvertFromInvariantString(""));
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
            // The cast throws if the PeltebexFootLong resource is not a string.
            navigationBar.TitleFontFamily = (string)FindResource("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            // TemplateBinding reads Title from the control this template is applied to, so title
            // changes show up here.
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            navigationBar.SetValue(NavigationBar.RightActionImageSourceProperty, new ImageSourceConverter().ConvertFromInvariantString("CloseGreen"));
            navigationBar.RightActionTapped += NavigationBar_RightActionTapped;
            layout.Children.Add(navigationBar);

            var separator = new BoxView {
                Color = (Color)FindResource("Grey40"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 0.6
            };
            layout.Children.Add(separator);

            // FillAndExpand gives the page content all remaining height, keeping the bar and
            // separator at the top.
            layout.Children.Add(new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand });

            return layout;
        }
    }
}
