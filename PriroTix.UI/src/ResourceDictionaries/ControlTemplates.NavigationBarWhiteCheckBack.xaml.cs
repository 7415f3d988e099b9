/*
 * Builds the visual tree for a control template: a vertical stack holding a white navigation bar,
 * a thin grey divider and a content presenter that fills the rest. Colours and fonts come through
 * GetStaticResource, which looks in this dictionary before the application's resources, and the
 * left action's label is chosen per platform.
 */
using Simplicity.UI.XF;
using PriroTix.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries 
{
    public partial class ControlTemplates : ResourceDictionary
{
        private View CreateNavigationBarWhiteCheckBackContent()
        {
            var layout = new StackLayout();
            // Zero spacing keeps the divider flush against the bar and the content flush against
            // the divider.
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.SetValue(VisualElement.BackgroundColorProperty, Color.White);
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftGreen"));
            navigationBar.LeftActionLabelText = GetLeftActionLabelText();
            navigationBar.LeftActionColor = (Color)GetStaticResource("PeltebexGreen400");
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.LeftActionFontFamily = (string)GetStaticResource("PeltebexSixInch");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
            navigationBar.TitleFontFamily = (string)GetStaticResource("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            // The title follows the templated parent's Title property, so it updates whenever that
            // changes.
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var divider = new BoxView();
            divider.Color = (Color)GetStaticResource("Grey40");
            divider.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            // A 0.6-unit height gives a hairline rule under the bar.
            divider.SetValue(VisualElement.HeightRequestProperty, 0.6);
            layout.Children.Add(divider);

            var presenter = new ContentPresenter();
            // The presenter expands to fill whatever height remains below the bar and divider.
            presenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(presenter);

            return layout;
        }

        private static string GetLeftActionLabelText()
        {
            // Android and iOS get different labels, and any other platform gets null.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return "";
                case Device.iOS:
                    return "Back";
                default:
                    return null;
            }
        }

        private object GetStaticResource(string key)
        {
            // An entry in this dictionary takes precedence over an application-level entry with
            // the same key.
            if (TryGetValue(key, out var value))
            {
                return value;
            }

            // Returns null when there is no current application or it has no resources.
            return Application.Current?.Resources?[key];
        }
    }
}
