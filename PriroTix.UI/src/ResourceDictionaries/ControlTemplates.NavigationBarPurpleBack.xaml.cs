/*
 * Builds a page template's visual tree in code: a vertical stack with a purple navigation bar on
 * top and a content presenter below it. The bar's title follows the templated control's Title. Its
 * left action shows a white chevron with text from GetBackLabelText, and tapping it calls
 * NavigationBar_LeftActionTapped.
 */
using System.Collections.Generic;
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        private View CreateNavigationBarPurpleBackContent()
        {
            var layout = new StackLayout();
            // Zero spacing keeps the presented content directly under the bar with no gap.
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
            // TemplateBinding reads "Title" from the control the template is applied to, so the
            // bar updates whenever that title changes.
            navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
            layout.Children.Add(navigationBar);

            var contentPresenter = new ContentPresenter();
            // FillAndExpand lets the presented content take all the height left below the bar.
            contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            layout.Children.Add(contentPresenter);

            return layout;
        }
    }
}
