/*
 * Builds, in code, the list cell for one completed order on the order history page. The cell is a
 * rounded card holding a tag and date header, a location name, a delivery address, a row with
 * order type, order number and total, a divider and a tappable "view details" link.
 * CreateOrderItemTemplate wraps CreateOrderItemCell in a DataTemplate, so every item gets its own
 * cell bound to that item's Tag, DateTime, LocationName, IsDelivery, DeliveryAddress, OrderNumber
 * and OrderTotalPrice. Colors, styles, fonts and the converter are looked up by key through
 * FindResource. The tap command comes from the page element named "OrderHistory".
 */
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OrderHistoryResources = PriroTix.AppResources.OrderHistoryPage;

namespace PriroTix.UI.Views
{    
	public partial class OrderHistoryPage : BasePage
    {
        /// <summary>
        /// Looks in the page's own resources first and falls back to the application-wide
        /// dictionary, so a page-level entry overrides an application entry with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Gives the tag badge platform-specific insets: on Android, 5 left and right, 3 top and 6
        /// bottom; on iOS, 5 horizontal and 3 vertical; on any other platform, a zero thickness.
        /// </summary>
        private static Thickness GetTagPadding()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return new Thickness(5, 3, 5, 6);
                case Device.iOS:
                    return new Thickness(5, 3);
                default:
                    return default(Thickness);
            }
        }

        /// <summary>
        /// Shared factory for the small grey text in the summary row. It is kept to one line with
        /// tail truncation and a fixed line height of 22, so the order type, separator and number
        /// line up on one baseline.
        /// </summary>
        private Simplicity.UI.XF.Label CreateDetailLabel()
        {
            var label = new Simplicity.UI.XF.Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = (Color)FindResource("Grey50"),
                Style = (Style)FindResource("Body1ShortRegular")
            };
            label.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            return label;
        }

        private DataTemplate CreateOrderItemTemplate()
        {
            // The method is passed as a factory, so the list calls it once per realized cell and
            // each cell gets fresh views and resource lookups.
            return new DataTemplate(CreateOrderItemCell);
        }

        private ViewCell CreateOrderItemCell()
        {
            var tagLabel = new Simplicity.UI.XF.Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12d,
                TextColor = (Color)FindResource("Grey70"),
                FontFamily = (string)FindResource("PeltebexFootLong")
            };
            // Bindings here resolve against the order item that the list sets as the cell's
            // BindingContext.
            tagLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Tag");

            var tagFrame = new Simplicity.UI.XF.Frame
            {
                HeightRequest = 12d,
                Padding = GetTagPadding(),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 5f,
                BackgroundColor = (Color)FindResource("Grey40"),
                Content = tagLabel
            };

            var dateLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)FindResource("Grey50"),
                Style = (Style)FindResource("Body1ShortRegular")
            };
            dateLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            dateLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DateTime");

            var headerLayout = new StackLayout
            {
                Margin = new Thickness(16, 16, 16, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };
            headerLayout.Children.Add(tagFrame);
            headerLayout.Children.Add(dateLabel);

            var locationLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 14, 16, 0),
                TextColor = (Color)FindResource("Grey90"),
                Style = (Style)FindResource("Body1SnugBold")
            };
            locationLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "LocationName");

            var deliveryAddressLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 4, 16, 0),
                TextColor = (Color)FindResource("Grey60"),
                Style = (Style)FindResource("Body1ShortRegular")
            };
            // Shows the address line only when the item is a delivery order.
            deliveryAddressLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDelivery");
            deliveryAddressLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DeliveryAddress");

            var deliveryOrderLabel = CreateDetailLabel();
            deliveryOrderLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDelivery");
            // The order-type texts are static resource strings; only their visibility depends on
            // the item.
            deliveryOrderLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, OrderHistoryResources.Delivery_Order);

            var pickupOrderLabel = CreateDetailLabel();
            // The inverse converter makes this label visible exactly when IsDelivery is false, so
            // one of the two order-type labels shows for any boolean IsDelivery.
            pickupOrderLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsDelivery", converter: (IValueConverter)FindResource("InverseBooleanConverter")));
            pickupOrderLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, OrderHistoryResources.Pickup_Order);

            var separatorLabel = CreateDetailLabel();
            separatorLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, " . ");
            separatorLabel.VerticalTextAlignment = TextAlignment.Center;
            // The bottom padding of 7 lifts the " . " text so the dot sits near the vertical
            // middle of the neighbouring text rather than on its baseline.
            separatorLabel.Padding = new Thickness(0, 0, 0, 7);

            var orderNumberLabel = CreateDetailLabel();
            orderNumberLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderNumber");

            // EndAndExpand pushes the total to the right end of the summary row. The 20 left
            // margin and 100 minimum width keep it from being squeezed by the truncating labels
            // before it.
            var totalLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                MinimumWidthRequest = 100d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)FindResource("Grey50"),
                Style = (Style)FindResource("Body1ShortRegular")
            };
            totalLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            totalLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderTotalPrice");

            var summaryLayout = new StackLayout
            {
                Margin = new Thickness(16, 4, 16, 19),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };
            // Order matters: the order-type label, separator and number read left to right, and
            // the total stays last.
            summaryLayout.Children.Add(deliveryOrderLabel);
            summaryLayout.Children.Add(pickupOrderLabel);
            summaryLayout.Children.Add(separatorLabel);
            summaryLayout.Children.Add(orderNumberLabel);
            summaryLayout.Children.Add(totalLabel);

            var divider = new BoxView
            {
                Color = (Color)FindResource("Grey20"),
                HeightRequest = 1d
            };

            var viewDetailsTap = new TapGestureRecognizer();
            // The command must come from the page's view model, not from the cell's order item, so
            // the binding source is the element named "OrderHistory" in the page's name scope.
            // That element is looked up when the cell is created.
            viewDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ViewDetailCompleteOrderCommand", source: this.FindByName<object>("OrderHistory")));
            // "." passes the tapped order item itself as the command parameter.
            viewDetailsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var viewDetailsLabel = new Xamarin.Forms.Label
            {
                Margin = new Thickness(16, 12, 16, 14),
                Text = OrderHistoryResources.ViewDetails,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = (Color)FindResource("PeltebexGreen"),
                TextDecorations = TextDecorations.Underline,
                Style = (Style)FindResource("Support1Label")
            };
            viewDetailsLabel.GestureRecognizers.Add(viewDetailsTap);

            var contentLayout = new StackLayout
            {
                Spacing = 0d
            };
            contentLayout.Children.Add(headerLayout);
            contentLayout.Children.Add(locationLabel);
            contentLayout.Children.Add(deliveryAddressLabel);
            contentLayout.Children.Add(summaryLayout);
            contentLayout.Children.Add(divider);
            contentLayout.Children.Add(viewDetailsLabel);

            // A zero padding on the card lets each child's own margins set the inset, so the
            // divider can run edge to edge while the text stays 16 in.
            var card = new MaterialFrame
            {
                Margin = new Thickness(16, 2),
                Padding = new Thickness(0),
                CornerRadius = 8f,
                BackgroundColor = (Color)FindResource("White"),
                Content = contentLayout
            };

            // The outer layout adds 2 above and below the card, so neighbouring cards sit 4 apart.
            var rootLayout = new StackLayout
            {
                Margin = new Thickness(0, 2),
                Spacing = 0d
            };
            rootLayout.Children.Add(card);

            return new ViewCell
            {
                View = rootLayout
            };
        }
    }
}
