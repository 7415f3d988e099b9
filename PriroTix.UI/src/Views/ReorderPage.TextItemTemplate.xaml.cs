/*
 * Builds the data template for text items on the reorder page: one zero-spacing stack holding a
 * left-aligned label bound to each item's Description, with colour and style looked up in the
 * page's resources first and the application's second.
 */
using Simplicity.UI.XF;
using PriroTix.AppResources;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class ReorderPage : BasePage
    {
        private DataTemplate CreateTextItemTemplate()
        {
            // The factory runs once per item the list creates, so every item gets its own stack
            // and label.
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Spacing = 0d
                };

                var label = new Simplicity.UI.XF.Label();
                // Each item is a combo entry (ComboDescription); its Description is the text shown.
                label.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Description");
                label.TextColor = (Color)FindTemplateResource("Grey60");
                label.Style = (Style)FindTemplateResource("Support2");
                label.HorizontalOptions = LayoutOptions.StartAndExpand;
                label.HorizontalTextAlignment = TextAlignment.Start;

                container.Children.Add(label);
                return container;
            });
        }

        private object FindTemplateResource(string key)
        {
            // Checking page resources first lets a page-level key override the application-wide
            // entry with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Reached only when the page has no such key.
            return Application.Current.Resources[key];
        }
    }
}
