using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlTemplates : ResourceDictionary
    {
        private View CreateGreenContentLayout()
        {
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

        /// <summary>
        /// Looks in this dictionary first, then falls back to the application-wide resources; the
        /// fallback indexer throws if the key is absent there too.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
