using System.Collections.Generic;
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlTemplates : ResourceDictionary
    {
        private View CreateNavigationBarPageContent()
        {
            var layout = new StackLayout();
            // Zero spacing keeps the content flush against the navigation bar.
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = (Color)GetStaticResource("OnionPurple");
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftWhite"));
            navigationBar.LeftActionLabelText = GetBackLabelText();
            navigationBar.SetValue(NavigationBar.LeftActionColorProperty, Color.White);
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.LeftActionFontFamily = (string)GetStaticResource("PeltebexSixInch");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
            navigationBar.TitleFontFamily = (string)GetStaticResource("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            // Title is template-bound, so each page using this template shows its own Title; a
            // page with no Title leaves the bar title empty.
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            // FillAndExpand lets the page content take all height below the bar; without it the
            // content would size to itself and leave a gap.
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            return layout;
        }

        private static string GetBackLabelText()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                return "Back";
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                return "";
            }

            // Platforms other than iOS and Android get null rather than an empty string.
            return null;
        }

        private object GetStaticResource(string key)
        {
            // The local dictionary is searched first, so a key here overrides the application's
            // resources of the same name.
            if (TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Throws rather than returning null so a missing key fails here instead of in a cast.
            throw new KeyNotFoundException($"Static resource '{key}' not found.");
        }
    }
}
