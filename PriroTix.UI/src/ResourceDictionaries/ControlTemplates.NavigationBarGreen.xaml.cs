/*
 * Builds a page frame with no navigation bar: a green stack holding only a ContentPresenter, so
 * the templated page's content fills it over the green background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        private View CreateGreenContentLayout()
        {
            // FindStaticResource checks this dictionary and then the application resources; a key
            // found in neither gives null, and the Color cast then throws.
            var layout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = (Color)FindStaticResource("PeltebexGreen400")
            };

            // FillAndExpand lets the hosted page content take the remaining height of the stack.
            var presenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            layout.Children.Add(presenter);
            return layout;
        }
    }
}
