/*
 * Builds, entirely in code, the list cell for one order history entry. The cell is a white rounded
 * card holding a red tag and a date, the location, an address line shown only for delivery, a row
 * with the order type, order number and total, a divider and an underlined details link. Each
 * label binds by path to the item in the cell's binding context. The link's tap command instead
 * comes from the view model of the page element named "OrderHistory". Colors, fonts, styles and
 * the converter are looked up through GetCellResource, which tries the page's resources first and
 * then the application's.
 */
using System;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.AppResources;
using Simplicity.Internationalization;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Peltebex.Order.Models;
using Xamarin.Essentials;

namespace PriroTix.UI.Views
{
    public partial class OrderHistoryPage : BasePage
    {
        /// <summary>
        /// Each call builds a new view tree with its own labels, bindings and gesture recognizer,
        /// and nothing is shared between cells. Bindings use path strings, so a renamed item
        /// property leaves its label empty instead of failing to compile.
        /// </summary>
        private ViewCell CreateOrderCell()
        {
            var tagLabel = new Simplicity.UI.XF.Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12d
            };
            tagLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Tag");
            // When no matching resource exists, GetCellResource returns the default value: the
            // struct default for Color, and null for the font family string.
            tagLabel.TextColor = GetCellResource<Color>("White");
            tagLabel.FontFamily = GetCellResource<string>("PeltebexFootLong");

            var tagFrame = new Simplicity.UI.XF.Frame
            {
                HeightRequest = 12d
            };
            // Only Android and iOS get explicit padding, and every other platform keeps the
            // frame's own padding. Android uses a bottom of 6 against a top of 3, while iOS uses 3
            // on both.
            if (Device.RuntimePlatform == Device.Android)
                tagFrame.Padding = new Thickness(5d, 3d, 5d, 6d);
            else if (Device.RuntimePlatform == Device.iOS)
                tagFrame.Padding = new Thickness(5d, 3d);
            tagFrame.HasShadow = false;
            tagFrame.HorizontalOptions = LayoutOptions.Start;
            tagFrame.VerticalOptions = LayoutOptions.Center;
            tagFrame.CornerRadius = 5f;
            tagFrame.BackgroundColor = GetCellResource<Color>("TomatoRed");
            tagFrame.Content = tagLabel;

            var dateLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            dateLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            dateLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DateTime");
            dateLabel.TextColor = GetCellResource<Color>("Grey50");
            dateLabel.Style = GetCellResource<Style>("Body1ShortRegular");

            // The date's EndAndExpand option takes the leftover width and pushes the date to the
            // right edge, while the tag stays at the start.
            var headerLayout = new StackLayout
            {
                Margin = new Thickness(16d, 16d, 16d, 0d),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };
            headerLayout.Children.Add(tagFrame);
            headerLayout.Children.Add(dateLabel);

            var locationLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16d, 14d, 16d, 0d)
            };
            locationLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "LocationName");
            locationLabel.TextColor = GetCellResource<Color>("Grey90");
            locationLabel.Style = GetCellResource<Style>("Body1SnugBold");

            var addressLabel = new Simplicity.UI.XF.Label();
            // IsVisible follows the item's IsDelivery flag, so the address line takes no space for
            // pickup orders.
            addressLabel.SetBinding(IsVisibleProperty, "IsDelivery");
            addressLabel.Margin = new Thickness(16d, 4d, 16d, 0d);
            addressLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DeliveryAddress");
            addressLabel.TextColor = GetCellResource<Color>("Grey60");
            addressLabel.Style = GetCellResource<Style>("Body1ShortRegular");

            var detailsLayout = new StackLayout
            {
                Margin = new Thickness(16d, 4d, 16d, 19d),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };

            var deliveryLabel = new Simplicity.UI.XF.Label();
            deliveryLabel.SetBinding(IsVisibleProperty, "IsDelivery");
            deliveryLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderHistoryPage.Delivery_Order);
            ApplyDetailStyle(deliveryLabel);
            detailsLayout.Children.Add(deliveryLabel);

            var pickupLabel = new Simplicity.UI.XF.Label();
            // The inverse converter makes exactly one of the delivery and pickup labels visible
            // for a given flag value. If the "InverseBooleanConverter" key resolves to nothing,
            // the binding has no converter and follows IsDelivery directly.
            pickupLabel.SetBinding(IsVisibleProperty, new Binding("IsDelivery", converter: GetCellResource<IValueConverter>("InverseBooleanConverter")));
            pickupLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderHistoryPage.Pickup_Order);
            ApplyDetailStyle(pickupLabel);
            detailsLayout.Children.Add(pickupLabel);

            var separatorLabel = new Simplicity.UI.XF.Label();
            // The separator text is fixed and not taken from resources. A bottom padding of 7
            // inside a vertically centered label shifts the dot upward within the row.
            separatorLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, " . ");
            separatorLabel.LineBreakMode = LineBreakMode.TailTruncation;
            separatorLabel.MaxLines = 1;
            separatorLabel.VerticalOptions = LayoutOptions.Center;
            separatorLabel.VerticalTextAlignment = TextAlignment.Center;
            separatorLabel.Padding = new Thickness(0d, 0d, 0d, 7d);
            separatorLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            separatorLabel.HorizontalOptions = LayoutOptions.Start;
            separatorLabel.TextColor = GetCellResource<Color>("Grey50");
            separatorLabel.Style = GetCellResource<Style>("Body1ShortRegular");
            detailsLayout.Children.Add(separatorLabel);

            var orderNumberLabel = new Simplicity.UI.XF.Label();
            orderNumberLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderNumber");
            ApplyDetailStyle(orderNumberLabel);
            detailsLayout.Children.Add(orderNumberLabel);

            // The 20 left margin keeps a gap after the order number. EndAndExpand with a 100
            // minimum width places the total at the right end of the row.
            var totalLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(20d, 0d, 0d, 0d)
            };
            totalLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderTotalPrice");
            totalLabel.MinimumWidthRequest = 100d;
            totalLabel.VerticalOptions = LayoutOptions.Center;
            totalLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            totalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            totalLabel.TextColor = GetCellResource<Color>("Grey50");
            totalLabel.Style = GetCellResource<Style>("Body1ShortRegular");
            detailsLayout.Children.Add(totalLabel);

            var divider = new BoxView
            {
                Color = GetCellResource<Color>("Grey20"),
                HeightRequest = 1d
            };

            // This is a plain Xamarin.Forms label, so it is styled through ordinary properties and
            // not the LineHeightDP property used above.
            var viewDetailsLabel = new Xamarin.Forms.Label
            {
                Margin = new Thickness(16d, 12d, 16d, 14d),
                Text = global::PriroTix.AppResources.OrderHistoryPage.ViewDetails,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = GetCellResource<Color>("PeltebexGreen"),
                TextDecorations = TextDecorations.Underline,
                Style = GetCellResource<Style>("Support1Label")
            };
            var viewDetailsTap = new TapGestureRecognizer();
            // FindByName resolves "OrderHistory" once, when the cell is built. The path goes
            // through that element's BindingContext, so the command belongs to the page's view
            // model and not to the order item.
            viewDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewDetailCancelledOrderCommand", source: FindByName("OrderHistory")));
            // The "." path passes the cell's own item as the command parameter.
            viewDetailsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            viewDetailsLabel.GestureRecognizers.Add(viewDetailsTap);

            var contentLayout = new StackLayout
            {
                Spacing = 0d
            };
            contentLayout.Children.Add(headerLayout);
            contentLayout.Children.Add(locationLabel);
            contentLayout.Children.Add(addressLabel);
            contentLayout.Children.Add(detailsLayout);
            contentLayout.Children.Add(divider);
            contentLayout.Children.Add(viewDetailsLabel);

            // Zero padding lets the children's 16 margins set the inner spacing. The card's
            // vertical margin of 2 plus the root's 2 gives 4 above and 4 below each card, or 8
            // between neighbouring cards.
            var card = new Simplicity.UI.XF.MaterialFrame
            {
                Margin = new Thickness(16d, 2d),
                Padding = new Thickness(0d),
                CornerRadius = 8f,
                BackgroundColor = GetCellResource<Color>("White"),
                Content = contentLayout
            };

            var rootLayout = new StackLayout
            {
                Margin = new Thickness(0d, 2d),
                Spacing = 0d
            };
            rootLayout.Children.Add(card);

            return new ViewCell
            {
                View = rootLayout
            };
        }

        /// <summary>
        /// Shared one-line look for the labels in the details row. It sets TextColor and Style, so
        /// anything set earlier for those two properties is replaced.
        /// </summary>
        private void ApplyDetailStyle(Simplicity.UI.XF.Label label)
        {
            label.LineBreakMode = LineBreakMode.TailTruncation;
            label.MaxLines = 1;
            label.VerticalOptions = LayoutOptions.Center;
            label.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            label.HorizontalOptions = LayoutOptions.Start;
            label.TextColor = GetCellResource<Color>("Grey50");
            label.Style = GetCellResource<Style>("Body1ShortRegular");
        }

        /// <summary>
        /// Takes the page's Resources first and then Application.Current.Resources. A key only
        /// counts when its value is a T, so a wrong-typed entry is skipped and the next dictionary
        /// is tried. For example, "Grey50" absent from the page but present as a Color in the
        /// application returns the application's color. When both lookups fail it returns
        /// default(T), which is null for Style, string and IValueConverter.
        /// </summary>
        private T GetCellResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value) && value is T)
                return (T)value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value) && value is T)
                return (T)value;
            return default(T);
        }
    }
}
