/*
 * Builds the row template for description items on the order confirmation page. Each row is a
 * zero-spacing stack holding one label bound to the item's Description, with its colour and style
 * taken from resources that are looked up first on the page and then on the application.
 */
using System.Diagnostics.CodeAnalysis;
using PriroTix.AppResources;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderConfirmationPage : BasePage
    {
        private DataTemplate CreateDescriptionItemTemplate()
        {
            // The factory runs for each rendered item, so every row gets its own layout and label.
            return new DataTemplate(() =>
            {
                var descriptionLayout = new StackLayout
                {
                    Spacing = 0d
                };

                var descriptionLabel = new Simplicity.UI.XF.Label();
                descriptionLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("Description"));
                // The casts throw if a resource under these keys holds a different type.
                descriptionLabel.TextColor = (Color)LookupStaticResource("Grey60");
                descriptionLabel.Style = (Style)LookupStaticResource("Support2");
                descriptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                descriptionLabel.HorizontalTextAlignment = TextAlignment.Start;

                descriptionLayout.Children.Add(descriptionLabel);
                return descriptionLayout;
            });
        }

        private object LookupStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            {
                return pageValue;
            }

            // Reached when the page has no dictionary or lacks the key, so page entries override
            // application entries with the same key.
            return Application.Current.Resources[key];
        }
    }
}
