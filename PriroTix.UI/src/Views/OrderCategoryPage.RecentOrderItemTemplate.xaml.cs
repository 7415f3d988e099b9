/*
 * Builds the row for one recent-order item in code rather than XAML, assembling a Grid whose first
 * child is the product content and whose later children are a translucent overlay and a message
 * shown when the item is unavailable. Every visible value comes from string-path bindings, so the
 * row shows data only once a binding context carrying those properties is set on it or inherited
 * from a parent. Colours, styles, fonts and converters are looked up by key through
 * FindStaticResource, which checks the page's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using Frame = Simplicity.UI.XF.Frame;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        /// <summary>
        /// Returns the root Grid typed as object. All children share row 0 and column 0, so later
        /// children are drawn on top of earlier ones. This ordering is what lets the unavailable
        /// overlay cover the content.
        /// </summary>
        private object LoadRecentOrderItemTemplate()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(0)
            };

            // Holds the separator line above the row content, so each item is drawn with a
            // hairline at its top edge.
            var outerStack = new StackLayout { Spacing = 0 };

            // Separator line
            var separator = new BoxView
            {
                Color = new Color(0, 0, 0, 0.05882352963089943),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };
            outerStack.Children.Add(separator);

            // Lays out the image and the text column side by side, with 16 horizontal and 12
            // vertical padding around them.
            var rowStack = new StackLayout
            {
                Spacing = 12,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(16, 12),
                Orientation = StackOrientation.Horizontal
            };

            // Product image
            var imageFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = (Color)FindStaticResource("PeltebexGreen"),
                HeightRequest = 64,
                MinimumHeightRequest = 64,
                WidthRequest = 64,
                MinimumWidthRequest = 64,
                CornerRadius = 32,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };

            // The frame's width and height are both 64 and its CornerRadius is 32, so the frame is
            // a circle. Because Padding is 0 and IsClippedToBounds is true, this canvas fills the
            // frame and is clipped to the circle.
            var imageCanvas = new PeltebexImageCanvas
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            imageCanvas.SetValue(PeltebexImageCanvas.ImageLayoutProperty, ImageLayoutType.ListTile);
            // The image canvas takes its background, shadow, category, build type, placeholder and
            // image URL from the item's properties, while its tile layout is fixed for every row.
            imageCanvas.SetBinding(VisualElement.BackgroundColorProperty, "ProductBackgroundColor");
            imageCanvas.SetBinding(PeltebexImageCanvas.DropShadowColorProperty, "ProductShadowColor");
            imageCanvas.SetBinding(PeltebexImageCanvas.CategoryTypeProperty, "ProductCategoryType");
            imageCanvas.SetBinding(PeltebexImageCanvas.ProductBuildTypeProperty, "ProductBuildType");
            imageCanvas.SetBinding(PeltebexImageCanvas.PlaceholderImageResourceNameProperty, "ProductPlaceholderImageResource");
            imageCanvas.SetBinding(PeltebexImageCanvas.ImageUrlProperty, "ProductImageUrl");

            imageFrame.Content = imageCanvas;
            rowStack.Children.Add(imageFrame);

            // FillAndExpand lets the text column take whatever width the 64-wide image leaves in
            // the row.
            var detailsStack = new StackLayout
            {
                Spacing = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Name and quantity
            var nameStack = new StackLayout
            {
                Spacing = 12,
                Orientation = StackOrientation.Horizontal
            };

            var nameLabel = new Simplicity.UI.XF.Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = (Color)FindStaticResource("Grey80"),
                Style = (Style)FindStaticResource("XSSubhead")
            };
            nameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "NameAndSize");
            nameStack.Children.Add(nameLabel);

            // The name label uses StartAndExpand and this label uses EndAndExpand, so the quantity
            // is pushed to the right edge. It also asks for at least 50 width so a long name
            // cannot squeeze it away.
            var quantityLabel = new Simplicity.UI.XF.Label
            {
                MinimumWidthRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)FindStaticResource("Grey50"),
                Style = (Style)FindStaticResource("Body1ShortRegular"),
                VerticalOptions = LayoutOptions.Start
            };
            quantityLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedQuantity");
            nameStack.Children.Add(quantityLabel);

            detailsStack.Children.Add(nameStack);

            // Price and energy
            var priceStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            var priceLabel = new Simplicity.UI.XF.Label
            {
                TextColor = (Color)FindStaticResource("Grey60"),
                Style = (Style)FindStaticResource("Body1ShortRegular"),
                VerticalOptions = LayoutOptions.Center
            };
            // The inverse converter turns IsItemPriceNotAvailable true into hidden. If the
            // converter key is missing, the cast yields null and the raw flag is used as the
            // visibility unchanged.
            priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemPriceNotAvailable", converter: (IValueConverter)FindStaticResource("InverseBooleanConverter")));
            priceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedPrice");
            priceStack.Children.Add(priceLabel);

            var priceDivider = new BoxView
            {
                Color = (Color)FindStaticResource("Black"),
                Opacity = 0.2,
                WidthRequest = 1,
                HeightRequest = 16,
                Margin = new Thickness(8, 0),
                VerticalOptions = LayoutOptions.Center
            };
            // The divider shares the price label's visibility condition, so it disappears whenever
            // the price does.
            priceDivider.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemPriceNotAvailable", converter: (IValueConverter)FindStaticResource("InverseBooleanConverter")));
            priceStack.Children.Add(priceDivider);

            var energyLabel = new Simplicity.UI.XF.Label
            {
                TextColor = (Color)FindStaticResource("Grey60"),
                Style = (Style)FindStaticResource("Body1ShortRegular"),
                VerticalOptions = LayoutOptions.Center
            };
            // Energy visibility is driven by its own flag, independent of the price flag.
            energyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemEnergyNotAvailable", converter: (IValueConverter)FindStaticResource("InverseBooleanConverter")));
            energyLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "FormattedEnergy");
            priceStack.Children.Add(energyLabel);

            detailsStack.Children.Add(priceStack);

            // Product detail
            var productDetailLabel = new Simplicity.UI.XF.Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                TextColor = (Color)FindStaticResource("Grey60"),
                Style = (Style)FindStaticResource("Support2")
            };
            // The detail text is limited to two lines by MaxLines and is cut off with a trailing
            // ellipsis beyond that.
            productDetailLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "ProductDetail");
            detailsStack.Children.Add(productDetailLabel);

            // Combo items
            var comboStack = new StackLayout
            {
                Spacing = 8,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            // Visibility is bound separately from the items, so the combo area, including its top
            // margin of 5, is hidden when HasComboDisplayItems is false.
            comboStack.SetBinding(VisualElement.IsVisibleProperty, "HasComboDisplayItems");
            comboStack.SetBinding(BindableLayout.ItemsSourceProperty, "ComboDisplayItems");
            // BindableLayout creates one child from this template for each entry in
            // ComboDisplayItems.
            BindableLayout.SetItemTemplate(comboStack, CreateComboDescriptionTemplate());
            detailsStack.Children.Add(comboStack);

            rowStack.Children.Add(detailsStack);
            outerStack.Children.Add(rowStack);
            // Added before the overlay and the message so that those two draw above it.
            grid.Children.Add(outerStack);

            // Not available overlay
            var notAvailableOverlay = new BoxView
            {
                BackgroundColor = Color.White,
                Opacity = 0.8,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Opacity 0.8 on white washes out the content beneath, leaving it faintly visible
            // while IsItemNotAvailable is true.
            notAvailableOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsItemNotAvailable");
            Grid.SetRow(notAvailableOverlay, 0);
            grid.Children.Add(notAvailableOverlay);

            // FontFamily is set as a local value, and local values take precedence over the
            // XSHeading3 style's setters.
            var notAvailableLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 24, 16, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindStaticResource("Grey80"),
                Style = (Style)FindStaticResource("XSHeading3"),
                FontFamily = (string)FindStaticResource("PeltebexSixInch")
            };
            notAvailableLabel.SetBinding(VisualElement.IsVisibleProperty, "IsItemNotAvailable");
            // Set with SetValue rather than a binding, so every row shows the same message and
            // only its visibility depends on the item.
            notAvailableLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, CategoriesPage.ItemNotAvailableMessage);
            Grid.SetRow(notAvailableLabel, 0);
            grid.Children.Add(notAvailableLabel);

            return grid;
        }

        /// <summary>
        /// Resolves a resource key against the page's own Resources first, then against the
        /// application's, and returns null when neither has it.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            // Resources may be null when the page defines no dictionary, so it is checked before
            // lookup.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Application.Current can be null, for example outside a running app, and the
            // null-conditional operator guards that case.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Callers that cast the result to Color unbox it, so a missing colour key throws here,
            // while casts to Style or string simply yield null.
            return null;
        }
    }
}
