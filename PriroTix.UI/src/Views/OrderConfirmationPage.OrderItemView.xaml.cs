/*
 * Builds, in code, the view for one order line on the order confirmation page: a white row with a
 * thin top divider, holding a quantity column, a details column and a price column. Colors, styles
 * and the converter come from GetResource, which checks the page's resources before the
 * application's. Most bindings have no source and so read the item's own binding context, the
 * order line. A few use source: this to reach the page's BindingContext for order-wide flags and
 * the favourites command. Combo entries come from a bindable layout whose template
 * CreateDescriptionItemTemplate supplies.
 */
using Simplicity.UI.XF;
using Simplicity.UI.XF.Helpers;
using PriroTix.AppResources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderConfirmationPage : BasePage
    {
        /// <summary>
        /// Page-level resources win over application-level ones with the same key. A null Resources
        /// dictionary goes straight to the fallback. The ResourceDictionary indexer throws
        /// KeyNotFoundException when the key is missing there too. The casts at each call site
        /// throw InvalidCastException if the stored value has another type.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Every binding without an explicit source stays empty until an order line is assigned as
        /// this view's binding context, which then flows down to each child.
        /// </summary>
        private object CreateOrderItemView()
        {
            var itemLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(16, 0)
            };

            var contentLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // Full-width divider one unit high, drawn in black at a very low alpha of about 6
            // percent.
            contentLayout.Children.Add(new BoxView
            {
                Color = new Color(0, 0, 0, 0.05882352963089943),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            });

            var rowLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16, 12, 16, 16)
            };

            // Quantity column
            var quantityLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Start,
                MinimumWidthRequest = 100
            };

            // The fixed width of 28 keeps the details column starting at the same offset whatever
            // the quantity text is. The right margin of 8 separates it from the name.
            var quantityLabel = new Simplicity.UI.XF.Label
            {
                WidthRequest = 28,
                TextColor = (Color)GetResource("Grey50"),
                Style = (Style)GetResource("Body2Short"),
                Margin = new Thickness(0, 0, 8, 0)
            };
            quantityLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedQuantity");
            quantityLayout.Children.Add(quantityLabel);
            rowLayout.Children.Add(quantityLayout);

            // Details column
            var detailsLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var nameLabel = new Simplicity.UI.XF.Label
            {
                TextColor = (Color)GetResource("Grey80"),
                Style = (Style)GetResource("XSSubhead")
            };
            nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "NameAndSize");
            detailsLayout.Children.Add(nameLabel);

            var ingredientsLabel = new Simplicity.UI.XF.Label
            {
                TextColor = (Color)GetResource("Grey60"),
                Style = (Style)GetResource("Support2")
            };
            // With source: this, the path is evaluated against the page, so BindingContext here is
            // the page's view model, not the order line. The text binding on the next line uses
            // the line itself.
            ingredientsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsProductOrder", source: this));
            ingredientsLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Ingredients");
            detailsLayout.Children.Add(ingredientsLabel);

            var comboLayout = new StackLayout
            {
                Spacing = 8,
                Margin = new Thickness(0, 8, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            // The combo list is hidden when HasComboDisplayItems is false, so its top margin of 8
            // adds no gap for lines without combo entries.
            comboLayout.SetBinding(VisualElement.IsVisibleProperty, "HasComboDisplayItems");
            comboLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ComboDisplayItems");
            // Each combo entry is built by CreateDescriptionItemTemplate
            // (OrderConfirmationPage.DescriptionItemTemplate), with that entry as its binding context.
            BindableLayout.SetItemTemplate(comboLayout, CreateDescriptionItemTemplate());
            detailsLayout.Children.Add(comboLayout);

            var favouriteLayout = new StackLayout
            {
                Spacing = 0
            };
            // The whole favourites area depends on CanFavourite. Inside it, the add row binds
            // IsFavourite through the InverseBooleanConverter resource and the saved row binds
            // IsFavourite directly, so the two rows swap when IsFavourite changes.
            favouriteLayout.SetBinding(VisualElement.IsVisibleProperty, "CanFavourite");

            var addToFavouritesLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0)
            };
            addToFavouritesLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsFavourite", converter: (IValueConverter)GetResource("InverseBooleanConverter")));

            var addToFavouritesTap = new TapGestureRecognizer();
            // The command comes from the page's view model. The parameter path "." passes the
            // order line itself, so one page-level command learns which line was tapped.
            addToFavouritesTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AddToFavouritesCommand", source: this));
            addToFavouritesTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            addToFavouritesLayout.GestureRecognizers.Add(addToFavouritesTap);

            // The icon and the label are InputTransparent, so a tap on either reaches the
            // recognizer on their parent row.
            addToFavouritesLayout.Children.Add(new Xamarin.Forms.Image
            {
                Source = "FavouriteGreen",
                HeightRequest = 18,
                WidthRequest = 18,
                Margin = new Thickness(0, 0, 8, 0),
                InputTransparent = true
            });

            var addToFavouritesLabel = new Simplicity.UI.XF.Label
            {
                TextColor = (Color)GetResource("PeltebexGreen400"),
                Style = (Style)GetResource("Body1Short"),
                InputTransparent = true,
                TextDecorations = TextDecorations.Underline
            };
            // SetValue assigns a fixed localized string rather than a binding, so this text never
            // changes with the order line.
            addToFavouritesLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderConfirmationPage.AddToFavourites);
            addToFavouritesLayout.Children.Add(addToFavouritesLabel);
            favouriteLayout.Children.Add(addToFavouritesLayout);

            var favouriteSavedLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0)
            };
            favouriteSavedLayout.SetBinding(VisualElement.IsVisibleProperty, "IsFavourite");

            favouriteSavedLayout.Children.Add(new Xamarin.Forms.Image
            {
                Source = "Favorite",
                HeightRequest = 18,
                WidthRequest = 18,
                Margin = new Thickness(0, 0, 8, 0),
                InputTransparent = true
            });

            var favouriteSavedLabel = new Simplicity.UI.XF.Label
            {
                TextColor = (Color)GetResource("Grey80"),
                Style = (Style)GetResource("Body1Short"),
                InputTransparent = true
            };
            // Like the add label, this text is set once from the localized resources and is not
            // bound.
            favouriteSavedLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderConfirmationPage.FavouriteSaved);
            favouriteSavedLayout.Children.Add(favouriteSavedLabel);
            favouriteLayout.Children.Add(favouriteSavedLayout);

            detailsLayout.Children.Add(favouriteLayout);
            rowLayout.Children.Add(detailsLayout);

            // Price column
            var priceLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.End,
                MinimumWidthRequest = 100
            };
            // The price column shows only when the page's IsProductOrMerchandiseOrder flag is
            // true. It is evaluated against the page, so every line on the page follows the same
            // flag.
            priceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsProductOrMerchandiseOrder", source: this));

            var priceLabel = new Simplicity.UI.XF.Label
            {
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = (Color)GetResource("Grey80"),
                Style = (Style)GetResource("Body1ShortRegular")
            };
            priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedPrice");
            priceLayout.Children.Add(priceLabel);

            var energyLabel = new Simplicity.UI.XF.Label
            {
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = (Color)GetResource("Grey60"),
                Style = (Style)GetResource("Support2")
            };
            // The energy line uses the page's IsProductOrder flag, like the ingredients label, so
            // it can be hidden while the price above it still shows.
            energyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsProductOrder", source: this));
            energyLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedEnergy");
            priceLayout.Children.Add(energyLabel);

            rowLayout.Children.Add(priceLayout);
            contentLayout.Children.Add(rowLayout);
            itemLayout.Children.Add(contentLayout);

            // The outer layout adds 16 of horizontal padding around the white content block,
            // leaving a margin on each side of every line.
            return itemLayout;
        }
    }
}
