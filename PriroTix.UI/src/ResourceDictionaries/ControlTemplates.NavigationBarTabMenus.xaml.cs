/*
 * Builds page layouts in code for control templates. Each layout stacks a navigation bar, a
 * content presenter and a menu tab bar. The green variant has a coloured bar with a white title.
 * The back variant has a white bar with a left action hooked to NavigationBar_LeftActionTapped.
 * Both bind the bar title to the templated page's Title and read colours and fonts by key through
 * FindResource.
 */
using System.Collections.Generic;
using Simplicity.UI.XF;
using PriroTix.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : Xamarin.Forms.ResourceDictionary
    {
        private object CreateGreenNavigationLayout()
        {
            var layout = new StackLayout();
            // Zero spacing keeps the bar, the content and the tab bar flush, with no gaps between
            // them.
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = FindResource<Color>("PeltebexGreen400");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
            navigationBar.TitleFontFamily = FindResource<string>("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            // FillAndExpand gives the page content all the height left over, which pushes the tab
            // bar to the bottom.
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            layout.Children.Add(new MenuTabBar());

            return layout;
        }

        private object CreateBackNavigationLayout()
        {
            var layout = new StackLayout();
            layout.SetValue(StackLayout.SpacingProperty, 0d);

            var navigationBar = new NavigationBar();
            navigationBar.SetValue(VisualElement.BackgroundColorProperty, Color.White);
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftGreen"));
            // iOS shows "Back" beside the chevron, Android shows an empty label, and any other
            // platform gets null.
            navigationBar.LeftActionLabelText = Device.RuntimePlatform == Device.iOS
                ? "Back"
                : Device.RuntimePlatform == Device.Android ? "" : null;
            navigationBar.LeftActionColor = FindResource<Color>("PeltebexGreen400");
            // Each call builds a new bar and adds its own subscription to this handler.
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.LeftActionFontFamily = FindResource<string>("PeltebexSixInch");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
            navigationBar.TitleFontFamily = FindResource<string>("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 15d);
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            layout.Children.Add(new MenuTabBar());

            return layout;
        }

        /// <summary>
        /// Looks in this dictionary first, then in the application resources if an application
        /// exists. It throws KeyNotFoundException when neither has the key. A stored value of
        /// another type fails at the cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            object value;
            if (TryGetValue(key, out value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
