/*
 * Builds the per-item cell template for the cart in code: a white stack with a thin top separator,
 * a name and price row, an ingredients and energy row, a nested list of combo entries, and an
 * action row holding a quantity picker and remove and customise links. Each cell's text and
 * visibility bind to the cart item it is given. The action margins and the remove and customise
 * commands bind through OrderCartPage's BindingContext instead, so that context must expose those
 * members. Colors and styles are looked up by key, first in the page's resources and then in the
 * application's.
 */
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSPicker = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker;
using iOSUpdateMode = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode;

namespace PriroTix.UI.Views
{
    public partial class CartPage : BasePage
    {
        private DataTemplate CreateCartItemTemplate()
        {
            // The factory runs once for each cell the host creates, so every item gets its own
            // fresh views. The host sets each cell's BindingContext to the item, which is what the
            // plain-path bindings below resolve against.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White
                };

                // The color is black at roughly 6% opacity, giving a faint one-pixel line.
                var separator = new BoxView
                {
                    Color = new Color(0, 0, 0, 0.05882352963089943),
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The separator is added before the content, so it sits at the top of every cell
                // and divides it from the cell above.
                itemLayout.Children.Add(separator);

                var contentLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(16, 12, 16, 16)
                };

                // Name and price
                var titleLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                var nameLabel = new Simplicity.UI.XF.Label();
                nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "NameAndSize");
                // The name fills and expands while the price is pinned to the end, so a long name
                // takes the spare width and pushes nothing past the price.
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                ApplyLabelStyle(nameLabel, "Grey80", "XSSubhead");
                titleLayout.Children.Add(nameLabel);

                var priceLabel = new Simplicity.UI.XF.Label();
                priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedPrice");
                priceLabel.HorizontalOptions = LayoutOptions.End;
                ApplyLabelStyle(priceLabel, "Grey80", "Body1Short");
                // The 100-unit minimum keeps the price readable when the name competes for space
                // in the same horizontal row.
                priceLabel.MinimumWidthRequest = 100;
                titleLayout.Children.Add(priceLabel);
                contentLayout.Children.Add(titleLayout);

                // Ingredients and energy
                var detailsLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                var ingredientsLabel = new Simplicity.UI.XF.Label();
                ingredientsLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Ingredients");
                ingredientsLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                ApplyLabelStyle(ingredientsLabel, "Grey60", "Support2");
                detailsLayout.Children.Add(ingredientsLabel);

                var energyLabel = new Simplicity.UI.XF.Label();
                energyLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedEnergy");
                energyLabel.HorizontalOptions = LayoutOptions.End;
                ApplyLabelStyle(energyLabel, "Grey60", "Support2");
                // This mirrors the price label, so the energy value lines up in the same
                // right-hand column.
                energyLabel.MinimumWidthRequest = 100;
                detailsLayout.Children.Add(energyLabel);
                contentLayout.Children.Add(detailsLayout);

                // Combo items
                var comboLayout = new StackLayout();
                // When HasComboDisplayItems is false the whole block is hidden, so items without
                // combo entries show no gap for it.
                comboLayout.SetBinding(VisualElement.IsVisibleProperty, "HasComboDisplayItems");
                comboLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ComboDisplayItems");
                comboLayout.Spacing = 8;
                comboLayout.Margin = new Thickness(0, 8, 0, 0);
                comboLayout.HorizontalOptions = LayoutOptions.Start;
                // Each combo entry is built by CreateDescriptionTemplate (CartPage.DescriptionTemplate),
                // with the combo item as its context.
                BindableLayout.SetItemTemplate(comboLayout, CreateDescriptionTemplate());
                contentLayout.Children.Add(comboLayout);

                // Actions
                var actionsLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 12, 0, 0)
                };

                var quantityLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                // The cell's own BindingContext is the cart item, so page-level values such as
                // this margin need an explicit source and a path starting at BindingContext.
                quantityLayout.SetBinding(View.MarginProperty, new Binding("BindingContext.CartItemActionMargin", source: OrderCartPage));
                var quantityTap = new TapGestureRecognizer();
                // The tap is handled on the whole quantity row, including the label and chevron.
                // The picker is made InputTransparent below, so taps on it fall through to this
                // recognizer rather than reaching the picker directly.
                quantityTap.Tapped += PickerStack_Tapped;
                quantityLayout.GestureRecognizers.Add(quantityTap);

                var quantityLabel = new Simplicity.UI.XF.Label();
                quantityLabel.VerticalTextAlignment = TextAlignment.Center;
                quantityLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.CartPage.ItemQuantity);
                quantityLabel.VerticalOptions = LayoutOptions.Center;
                ApplyLabelStyle(quantityLabel, "Grey80", "Body1ShortBoldNoLineHeight");
                quantityLayout.Children.Add(quantityLabel);

                var quantityPicker = new OrdersPicker();
                quantityPicker.SetBinding(Picker.ItemsSourceProperty, "QuantitySpinnerItems");
                quantityPicker.Margin = new Thickness(8, 0, 0, 0);
                // On iOS, WhenFinished commits the selection only when the picker is dismissed,
                // not on every scroll step, so Quantity and the change handler are not hit
                // repeatedly while the user scrolls.
                quantityPicker.SetValue(iOSPicker.UpdateModeProperty, iOSUpdateMode.WhenFinished);
                // The bound Quantity has to match an entry in QuantitySpinnerItems for the picker
                // to show it as selected.
                quantityPicker.SetBinding(Picker.SelectedItemProperty, "Quantity");
                quantityPicker.TextColor = (Color)FindStaticResource("Grey80");
                quantityPicker.Style = (Style)FindStaticResource("Body1ShortBoldPicker");
                quantityPicker.VerticalOptions = LayoutOptions.Center;
                quantityPicker.VerticalTextAlignment = TextAlignment.Center;
                // With input disabled, the picker only displays the value, and opening it is left
                // to the row's tap handler.
                quantityPicker.InputTransparent = true;
                quantityPicker.SelectedIndexChanged += OrdersPicker_SelectedIndexChanged;
                quantityLayout.Children.Add(quantityPicker);

                var chevronImage = new Image
                {
                    Source = "ChevronDown",
                    WidthRequest = 18,
                    HeightRequest = 18
                };
                quantityLayout.Children.Add(chevronImage);
                actionsLayout.Children.Add(quantityLayout);

                var removeLabel = new Simplicity.UI.XF.Label();
                removeLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.CartPage.Order_Remove);
                // This uses the same page-level margin as the quantity row, so both action links
                // are spaced alike.
                removeLabel.SetBinding(View.MarginProperty, new Binding("BindingContext.CartItemActionMargin", source: OrderCartPage));
                removeLabel.VerticalOptions = LayoutOptions.Center;
                removeLabel.TextDecorations = TextDecorations.Underline;
                ApplyLabelStyle(removeLabel, "PeltebexGreen400", "Body1ShortNoLineHeight");
                var removeTap = new TapGestureRecognizer();
                // RemoveCommand lives on the page's context rather than the item, so it is reached
                // through OrderCartPage.
                removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RemoveCommand", source: OrderCartPage));
                // The "." path passes the cell's own context, the cart item, as the parameter, so
                // the shared page command knows which item was tapped.
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                removeLabel.GestureRecognizers.Add(removeTap);
                actionsLayout.Children.Add(removeLabel);

                var customiseLayout = new StackLayout();
                // The icon and link are hidden together when the item cannot be customised.
                customiseLayout.SetBinding(VisualElement.IsVisibleProperty, "CanCustomise");
                customiseLayout.Spacing = 0;
                customiseLayout.Orientation = StackOrientation.Horizontal;

                var customiseImage = new Image
                {
                    Source = "Create",
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 8, 0)
                };
                customiseLayout.Children.Add(customiseImage);

                var customiseLabel = new Simplicity.UI.XF.Label();
                customiseLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.CartPage.Order_Customise);
                customiseLabel.VerticalOptions = LayoutOptions.Center;
                customiseLabel.TextDecorations = TextDecorations.Underline;
                ApplyLabelStyle(customiseLabel, "PeltebexGreen400", "Body1ShortNoLineHeight");
                var customiseTap = new TapGestureRecognizer();
                customiseTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CustomizeCommand", source: OrderCartPage));
                // As with remove, the item itself is passed to the page-level CustomizeCommand.
                customiseTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                customiseLabel.GestureRecognizers.Add(customiseTap);
                customiseLayout.Children.Add(customiseLabel);
                actionsLayout.Children.Add(customiseLayout);

                contentLayout.Children.Add(actionsLayout);
                itemLayout.Children.Add(contentLayout);

                return itemLayout;
            });
        }

        /// <summary>
        /// The color and the style come from separate keys. A TextColor set directly like this
        /// outranks any TextColor setter in the style, so the color key wins. Either cast throws if
        /// its key resolves to a value of another type.
        /// </summary>
        private void ApplyLabelStyle(Label label, string colorKey, string styleKey)
        {
            label.TextColor = (Color)FindStaticResource(colorKey);
            label.Style = (Style)FindStaticResource(styleKey);
        }

        /// <summary>
        /// Page resources are searched first, so a page-level key shadows an application-level one
        /// with the same name.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // On a miss in both dictionaries, the application dictionary's indexer throws rather
            // than returning null, so every key used above must exist somewhere.
            return Application.Current.Resources[key];
        }
    }
}
