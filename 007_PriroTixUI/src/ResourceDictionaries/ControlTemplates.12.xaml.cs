#pragma warning disable
using System.Collections.Generic;
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PriroTix.UI.ResourceDictionaries {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("ResourceDictionaries\\ControlTemplates.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ControlTemplates : global::Xamarin.Forms.ResourceDictionary {

        private View LoadNavigationPageTemplate() {
            // Zero spacing keeps the bar, divider and content flush; the divider alone separates
            // them.
            var layout = new StackLayout { Spacing = 0d };

            var navigationBar = new NavigationBar { BackgroundColor = Color.White };
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, new ImageSourceConverter().ConvertFromInvariantString(""));
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
            navigationBar.TitleFontFamily = (string)FindResource("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            // The title is bound to the templated page's Title, so each page using this template
            // supplies its own title and later changes to it show in the bar.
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

            // FillAndExpand lets the page content take all height left below the bar and divider.
            layout.Children.Add(new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand });

            return layout;
        }

        /// <summary>
        /// Looks first in this dictionary, then in the application's resources, so a key defined in
        /// both resolves to the local value.
        /// </summary>
        private object FindResource(string key) {
            if (TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            // A missing key throws instead of returning null, so the casts at the call sites never
            // receive null from here.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
