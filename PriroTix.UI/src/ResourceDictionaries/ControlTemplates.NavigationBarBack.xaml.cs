/*
 * Builds, in code, a page control template: a zero-spacing vertical stack with a styled
 * NavigationBar above a ContentPresenter for the page's own content. Colors and fonts come from
 * FindStaticResource, which looks in this dictionary first and then in the application's
 * resources. The bar's title is bound to the Title of the templated page.
 */
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Simplicity.UI.XF;
using PriroTix.UI.Assets;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        private ControlTemplate CreateNavigationBarTemplate()
        {
            // Passing the factory method rather than a built view gives each templated page its
            // own fresh layout.
            return new ControlTemplate(CreateNavigationBarTemplateContent);
        }

        private object CreateNavigationBarTemplateContent()
        {
            var layout = new StackLayout();
            // Zero spacing keeps the bar flush against the content below it.
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = (Color)FindStaticResource("PeltebexGreen400");
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftWhite"));
            // On platforms other than Android and iOS the label text is left unset.
            if (Device.RuntimePlatform == Device.Android)
            {
                navigationBar.LeftActionLabelText = "";
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                navigationBar.LeftActionLabelText = "Back";
            }
            navigationBar.SetValue(NavigationBar.LeftActionColorProperty, Color.White);
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.LeftActionFontFamily = (string)FindStaticResource("PeltebexSixInch");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
            navigationBar.TitleFontFamily = (string)FindStaticResource("PeltebexFootLong");
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            // FillAndExpand lets the page content take all the height left below the bar.
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            return layout;
        }

        private object FindStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
            {
                return value;
            }

            // A key found in neither dictionary yields null.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
