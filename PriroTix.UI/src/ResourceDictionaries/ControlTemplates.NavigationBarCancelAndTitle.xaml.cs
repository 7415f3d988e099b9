/*
 * Builds two page templates in code, each a vertical stack with a coloured navigation bar on top
 * and a content presenter filling the rest. The bar's title is bound to the templated page's
 * Title. The cancel variant adds a tappable left action with a per-platform label. Colours and
 * fonts come from resource lookups.
 */
using Xamarin.Forms;

using Simplicity.UI.XF;

using PriroTix.UI.CustomRenderers;
using PriroTix.UI.Views;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        private StackLayout LoadCancelNavigationTemplate()
        {
            var layout = new StackLayout();
            // Zero spacing removes the stack's default gap, so the bar sits flush against the page
            // content.
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = GetResource<Color>("PeltebexGreen400");
            navigationBar.LeftActionLabelText = GetPlatformText("Cancel", "Cancel");
            navigationBar.SetValue(NavigationBar.LeftActionColorProperty, Color.White);
            // Each call to this method subscribes the handler on a new bar instance.
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.LeftActionFontFamily = GetResource<string>("PeltebexSixInch");
            navigationBar.SetValue(NavigationBar.LeftActionFontSizeProperty, 17d);
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
            navigationBar.TitleFontFamily = GetResource<string>("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            // TemplateBinding reads Title from the control using this template, so each page's own
            // title appears in the bar.
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            // FillAndExpand gives the page content all remaining height below the bar.
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            return layout;
        }

        private StackLayout LoadTitleNavigationTemplate()
        {
            var layout = new StackLayout();
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = GetResource<Color>("PeltebexYellow400");
            // An empty left label and no tap handler make this a title-only bar.
            navigationBar.SetValue(NavigationBar.LeftActionLabelTextProperty, "");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
            navigationBar.TitleFontFamily = GetResource<string>("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            return layout;
        }

        private T GetResource<T>(string key)
        {
            // Looks in this dictionary first, then application resources; a null
            // Application.Current counts as not found. The cast throws if the stored value is
            // another type.
            if (TryGetValue(key, out var value) || (Application.Current?.Resources?.TryGetValue(key, out value) ?? false))
                return (T)value;
            // A missing key yields default, such as a null font family string.
            return default(T);
        }

        private static string GetPlatformText(string android, string iOS)
        {
            if (Device.RuntimePlatform == Device.Android)
                return android;
            if (Device.RuntimePlatform == Device.iOS)
                return iOS;
            // Platforms other than Android and iOS get a null label.
            return null;
        }
    }
}
