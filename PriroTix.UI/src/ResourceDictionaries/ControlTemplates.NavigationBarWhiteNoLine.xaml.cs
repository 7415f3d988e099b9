/*
 * Builds the view trees used as the content of the page and popup control templates. Each method
 * stacks a NavigationBar above a ContentPresenter in a StackLayout and binds the bar's title to
 * the templated control's Title. Both route the left action tap to the same
 * NavigationBar_LeftActionTapped handler, so back and close share one handler. Colors and font
 * families come from resource lookups that are cast directly.
 */
using System.Collections.Generic;
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace PriroTix.UI.ResourceDictionaries
{
    /// <summary>
    /// A ResourceDictionary that defines control templates for a ContentPage (pages and popups)
    /// </summary>
    public partial class ControlTemplates : ResourceDictionary
    {
        /// <summary>
        /// Content of the page template: a navigation bar with a back action above the page content.
        /// </summary>
        private View CreatePageTemplateContent()
        {
            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = Color.White;
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftGreen"));
            navigationBar.LeftActionLabelText = GetBackLabelText();
            // The cast unboxes the looked-up value, so a resource under this key that is not a
            // Color throws InvalidCastException here.
            navigationBar.LeftActionColor = (Color)FindResource("PeltebexGreen400");
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.LeftActionFontFamily = (string)FindResource("PeltebexSixInch");
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
            navigationBar.TitleFontFamily = (string)FindResource("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            // TemplateBinding resolves against the control the template is applied to, so the bar
            // shows that page's Title and follows its changes.
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));

            // FillAndExpand lets the presenter take the height left below the bar.
            var contentPresenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Zero spacing keeps the bar flush against the content, and children stack in
            // insertion order, so adding the bar first puts it on top.
            var layout = new StackLayout
            {
                Spacing = 0
            };
            layout.Children.Add(navigationBar);
            layout.Children.Add(contentPresenter);
            return layout;
        }

        /// <summary>
        /// Content of the popup template: a navigation bar with a close action above the popup content.
        /// </summary>
        private View CreatePopupTemplateContent()
        {
            var navigationBar = new NavigationBar();
            navigationBar.BackgroundColor = Color.White;
            navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("CloseGreen"));
            // Unlike the page template, no left action label, color or font is set here, so those
            // keep NavigationBar's own values.
            navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
            navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
            navigationBar.TitleFontFamily = (string)FindResource("PeltebexFootLong");
            navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            navigationBar.SetValue(NavigationBar.RightActionImageSourceProperty, ImageSource.FromFile(""));

            var contentPresenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var layout = new StackLayout
            {
                Spacing = 0
            };
            layout.Children.Add(navigationBar);
            layout.Children.Add(contentPresenter);
            return layout;
        }
    }
}
