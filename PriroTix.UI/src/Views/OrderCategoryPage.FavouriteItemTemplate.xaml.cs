/*
 * Builds, in code, the card that shows one favourite item on the category page, and binds each
 * element either to the item that becomes the card's binding context or to fixed resource values.
 * LoadFavouritesItemTemplate puts a grid inside a rounded frame. That grid holds, in order, the
 * content column, a translucent overlay with a message for unavailable items, and a round delete
 * button. Because the grid has a single cell, later children are drawn over earlier ones. Command
 * bindings go through the element named "OrderCategory", so the commands come from that element's
 * binding context rather than from the item. GetTemplateResource resolves colours, styles, fonts
 * and the converter, looking in page resources before application resources.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Simplicity.Internationalization;
using Simplicity.UI.XF;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// This page is used to show the category, which the user wants to order today.
    /// </summary>
    public partial class OrderCategoryPage : BasePage
    {
        #region Methods

        /// <summary>
        /// Builds the card that shows a single favourite item.
        /// </summary>
        private object LoadFavouritesItemTemplate()
        {
            // Used below as the explicit Binding source for the command bindings, so a path like
            // "BindingContext.ReorderItemsCommand" reads the command from this element while every
            // other binding in the card reads the item.
            var orderCategory = this.FindByName<object>("OrderCategory");
            // One converter instance serves every visibility binding that should show an element
            // only while a "...NotAvailable" flag is false.
            var inverseBooleanConverter = (IValueConverter)GetTemplateResource("InverseBooleanConverter");

            // Clipping to bounds keeps the image and the overlay inside the card; the margin
            // leaves 16 at each side and 6 above and below each card.
            var card = new MaterialFrame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(16, 6),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            // 12f matches the float type of Frame's corner radius property.
            card.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 12f);
            card.SetValue(MaterialFrame.ElevationProperty, MaterialElevation.Elevation4);

            // No row or column definitions, so every child lands in the one cell and overlaps the
            // others; the order of Children.Add decides what is drawn on top.
            var cardGrid = new Xamarin.Forms.Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // With zero spacing, every gap between parts of the card comes from each child's own
            // margin.
            var content = new Xamarin.Forms.StackLayout
            {
                Spacing = 0
            };

            // Product image
            var imageGrid = new Xamarin.Forms.Grid
            {
                HeightRequest = 186
            };

            var imageCanvas = new PeltebexImageCanvas
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            imageCanvas.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
            imageCanvas.SetBinding(PeltebexImageCanvas.DropShadowColorProperty, new Binding("ShadowColor"));
            // The layout type is a fixed value rather than a binding, so every card from this
            // template uses the favourite-card layout whatever the item holds.
            imageCanvas.SetValue(PeltebexImageCanvas.ImageLayoutProperty, ImageLayoutType.FavoriteCard);
            imageCanvas.SetBinding(PeltebexImageCanvas.ImageUrlProperty, new Binding("ImageUrl"));
            imageCanvas.SetBinding(PeltebexImageCanvas.PlaceholderImageResourceNameProperty, new Binding("PlaceholderImageResource"));
            imageCanvas.SetBinding(PeltebexImageCanvas.CategoryTypeProperty, new Binding("ProductCategoryType"));
            imageCanvas.SetBinding(PeltebexImageCanvas.ProductBuildTypeProperty, new Binding("ProductBuildType"));
            imageGrid.Children.Add(imageCanvas);
            content.Children.Add(imageGrid);

            // Name and description
            var nameLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 16, 16, 0)
            };
            nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("Name"));
            nameLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            // In Xamarin.Forms a value set directly on an element wins over a style setter, so the
            // Grey80 colour above holds even if XSHeading3 sets its own text colour.
            nameLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("XSHeading3"));
            content.Children.Add(nameLabel);

            var descriptionLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 8, 16, 0)
            };
            descriptionLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("Description"));
            descriptionLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey60"));
            descriptionLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("Body1Short"));
            content.Children.Add(descriptionLabel);

            // Subtitle, price and energy
            var detailsLayout = new Xamarin.Forms.StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 16, 16, 0)
            };

            var subTitleLabel = new Simplicity.UI.XF.Label();
            subTitleLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("SubTitle"));
            subTitleLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            subTitleLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("Support1"));
            // Set as a local value, this font family overrides any family that the Support1 style
            // carries; the later labels rely on the same rule.
            subTitleLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetTemplateResource("PeltebexFootLong"));
            detailsLayout.Children.Add(subTitleLabel);

            var priceEnergyLayout = new Xamarin.Forms.StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            var currencyLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0, 4, 0, 0)
            };
            // The converter flips the flag: IsItemPriceNotAvailable = true gives IsVisible =
            // false. The price label and the separator use the same flag, so all three appear and
            // disappear together.
            currencyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemPriceNotAvailable", converter: inverseBooleanConverter));
            // The currency symbol comes from a fixed resource string rather than from the item, so
            // it is the same on every card.
            currencyLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.Format.Currency_Symbol);
            currencyLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            currencyLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("Support1"));
            currencyLabel.SetValue(Xamarin.Forms.Label.FontSizeProperty, 11d);
            currencyLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetTemplateResource("PeltebexFootLong"));
            priceEnergyLayout.Children.Add(currencyLabel);

            var priceLabel = new Simplicity.UI.XF.Label();
            priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemPriceNotAvailable", converter: inverseBooleanConverter));
            priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("FormattedLowestPrice"));
            priceLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            priceLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("XSHeading3"));
            priceLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetTemplateResource("PeltebexFootLong"));
            priceEnergyLayout.Children.Add(priceLabel);

            var separator = new Xamarin.Forms.BoxView
            {
                Color = Color.Black,
                WidthRequest = 1,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(8, 0)
            };
            // The separator follows the price flag, not the energy flag. With a price but no
            // energy, the separator still shows after the price. With energy but no price, it is
            // hidden and the energy text follows straight on.
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemPriceNotAvailable", converter: inverseBooleanConverter));
            priceEnergyLayout.Children.Add(separator);

            var energyLabel = new Simplicity.UI.XF.Label();
            // Energy visibility is driven by its own flag, independent of the price flag above.
            energyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemEnergyNotAvailable", converter: inverseBooleanConverter));
            energyLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("FormattedLowestEnergy"));
            energyLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            energyLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("XSHeading3"));
            energyLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetTemplateResource("PeltebexFootLong"));
            priceEnergyLayout.Children.Add(energyLabel);

            var energySymbolLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0, 0, 0, 3)
            };
            // The symbol shares the energy flag with the energy label, so it never shows without
            // the value it belongs to.
            energySymbolLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemEnergyNotAvailable", converter: inverseBooleanConverter));
            energySymbolLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("EnergySymbol"));
            energySymbolLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            energySymbolLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("Support1"));
            energySymbolLabel.SetValue(Xamarin.Forms.Label.FontSizeProperty, 11d);
            // End alignment plus the 3-unit bottom margin sets the 11-point symbol against the
            // bottom of the larger energy text beside it.
            energySymbolLabel.SetValue(Xamarin.Forms.Label.VerticalTextAlignmentProperty, TextAlignment.End);
            energySymbolLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetTemplateResource("PeltebexFootLong"));
            priceEnergyLayout.Children.Add(energySymbolLabel);

            detailsLayout.Children.Add(priceEnergyLayout);
            content.Children.Add(detailsLayout);

            // Reorder buttons
            var orderAgainButton = new Simplicity.UI.XF.Button
            {
                Margin = new Thickness(16),
                HorizontalOptions = LayoutOptions.Fill
            };
            // This button and the disabled one below bind to the same flag, one inverted and one
            // not, so exactly one of the two is visible for any value of IsItemNotAvailable.
            orderAgainButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemNotAvailable", converter: inverseBooleanConverter));
            orderAgainButton.SetValue(Xamarin.Forms.Button.TextProperty, PriroTix.AppResources.CategoriesPage.OrderAgain);
            orderAgainButton.SetValue(VisualElement.StyleProperty, GetTemplateResource("EnabledButtonStyle"));
            // The command is read from the named element's binding context, not from the item, so
            // one view-model command serves every card.
            orderAgainButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("BindingContext.ReorderItemsCommand", source: orderCategory));
            // The "." path passes the whole item as the command parameter; the delete command
            // below passes only its Id.
            orderAgainButton.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, new Binding("."));
            content.Children.Add(orderAgainButton);

            var orderAgainDisabledButton = new Simplicity.UI.XF.Button
            {
                Margin = new Thickness(16),
                HorizontalOptions = LayoutOptions.Fill
            };
            // No converter here: this button shows only when the item is not available, the
            // reverse of the button above.
            orderAgainDisabledButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemNotAvailable"));
            orderAgainDisabledButton.SetValue(Xamarin.Forms.Button.TextProperty, PriroTix.AppResources.CategoriesPage.OrderAgain);
            orderAgainDisabledButton.SetValue(VisualElement.StyleProperty, GetTemplateResource("DisabledButtonStyle"));
            // Command and parameter are the same as on the enabled button; the difference between
            // the two is the style and the visibility flag.
            orderAgainDisabledButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("BindingContext.ReorderItemsCommand", source: orderCategory));
            orderAgainDisabledButton.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, new Binding("."));
            content.Children.Add(orderAgainDisabledButton);

            // Added before the overlay, label and delete button, so those three are drawn over the
            // content.
            cardGrid.Children.Add(content);

            // Overlay for items that are not available
            var notAvailableOverlay = new Xamarin.Forms.BoxView
            {
                BackgroundColor = Color.White,
                Opacity = 0.8,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // When the item is not available, this white layer at 0.8 opacity covers the whole
            // content column and dims it.
            notAvailableOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemNotAvailable"));
            Xamarin.Forms.Grid.SetRow(notAvailableOverlay, 0);
            cardGrid.Children.Add(notAvailableOverlay);

            // The 76-unit top margin is measured from the top of the card, so the message starts
            // inside the 186-high image area.
            var notAvailableLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0, 76, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            notAvailableLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemNotAvailable"));
            Xamarin.Forms.Grid.SetRow(notAvailableLabel, 0);
            notAvailableLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.CategoriesPage.ItemNotAvailableMessage);
            notAvailableLabel.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            notAvailableLabel.SetValue(Xamarin.Forms.Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            notAvailableLabel.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            notAvailableLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetTemplateResource("Grey80"));
            notAvailableLabel.SetValue(VisualElement.StyleProperty, GetTemplateResource("XSHeading1"));
            // This label uses a different font resource from the rest of the card.
            notAvailableLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetTemplateResource("PeltebexSixInch"));
            cardGrid.Children.Add(notAvailableLabel);

            // Delete button
            var deleteFrame = new Xamarin.Forms.Frame
            {
                HeightRequest = 48,
                WidthRequest = 48,
                CornerRadius = 24,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#1A000000"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(16)
            };

            var deleteTap = new TapGestureRecognizer();
            // Like the reorder buttons, the delete command comes from the named element's binding
            // context, while the parameter is the item's Id.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteFavouriteCommand", source: orderCategory));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Id"));
            deleteFrame.GestureRecognizers.Add(deleteTap);

            // The string is converted implicitly to an ImageSource by resource or file name; the
            // 24-unit icon is centred in the 48-unit circle.
            deleteFrame.Content = new Xamarin.Forms.Image
            {
                Source = "DeleteOutline",
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            cardGrid.Children.Add(deleteFrame);

            card.Content = cardGrid;
            // Each call creates new elements, so every card returned is a separate view tree with
            // its own bindings.
            return card;
        }

        /// <summary>
        /// Looks up a resource on the page first and then in the application resources.
        /// </summary>
        private object GetTemplateResource(string key)
        {
            // Checking page resources first lets a page-level entry override an application entry
            // with the same key.
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Unlike TryGetValue above, the dictionary indexer throws when the key is not present
            // in the application resources either.
            return Xamarin.Forms.Application.Current.Resources[key];
        }

        #endregion
    }
}
