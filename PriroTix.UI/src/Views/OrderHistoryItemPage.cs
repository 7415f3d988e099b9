/*
 * Builds the order-detail page in code. InitializeComponent registers the named elements in the
 * page's name scope, then nests a grey scroll view, a rounded white card and rows of labels, the
 * item list and a button. Labels bind to properties under OrderHistoryDetail, the item list to
 * OrderHistoryDetailItems, and the tap and button to TrackYourDeliveryCommand and
 * ResendReceiptCommand. The helper methods build repeated pieces and look up colours and styles
 * through GetResource, so every key used must exist in page or application resources when
 * InitializeComponent runs.
 */
using Simplicity.UI.XF;
using PriroTix.UI.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using PriroTix.AppResources;


namespace PriroTix.UI.Views
{
    public partial class OrderHistoryItemPage : BasePage
    {
        // The elements InitializeComponent builds and registers by name.
        private StackLayout OrderDetailLayout;
        private Simplicity.UI.XF.ScrollView OrderHistoryItemScrollView;
        /// <summary>
        /// Set to the page itself once its name is registered.
        /// </summary>
        private OrderHistoryItemPage OrderHistoryItem;

        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            OrderDetailLayout = new StackLayout();
            OrderHistoryItemScrollView = new Simplicity.UI.XF.ScrollView();

            nameScope.RegisterName("OrderHistoryItem", this);
            if (StyleId == null) StyleId = "OrderHistoryItem";
            nameScope.RegisterName("OrderDetailLayout", OrderDetailLayout);
            if (OrderDetailLayout.StyleId == null) OrderDetailLayout.StyleId = "OrderDetailLayout";
            nameScope.RegisterName("OrderHistoryItemScrollView", OrderHistoryItemScrollView);
            if (OrderHistoryItemScrollView.StyleId == null) OrderHistoryItemScrollView.StyleId = "OrderHistoryItemScrollView";
            OrderHistoryItem = this;

            BackgroundColor = GetResource<Color>("White");
            ControlTemplate = GetResource<ControlTemplate>("NavigationBarWhiteCheckBackTemplate");
            SetValue(StatusBarThemeProperty, UITheme.Dark);

            OrderDetailLayout.Spacing = 0;
            OrderDetailLayout.Margin = new Thickness(0);
            OrderDetailLayout.Padding = new Thickness(0);
            OrderDetailLayout.BackgroundColor = GetResource<Color>("Grey20");

            OrderHistoryItemScrollView.BackgroundColor = GetResource<Color>("Grey20");

            var scrollContent = new StackLayout { Spacing = 0 };

            var topSpacer = new BoxView
            {
                Color = GetResource<Color>("Grey20"),
                HeightRequest = 20
            };
            scrollContent.Children.Add(topSpacer);

            var cardContainer = new StackLayout
            {
                Margin = new Thickness(0, 2),
                Spacing = 0
            };

            var cardFrame = new MaterialFrame
            {
                Margin = new Thickness(16, 2),
                Padding = new Thickness(0),
                BackgroundColor = GetResource<Color>("White")
            };
            cardFrame.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 8f);

            var cardContent = new StackLayout { Spacing = 0 };

            var headerLayout = new StackLayout
            {
                Margin = new Thickness(16, 16, 16, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            headerLayout.Children.Add(CreateStatusTag("IsUpcoming", "PeltebexGreen", "White"));
            headerLayout.Children.Add(CreateStatusTag("IsCompleted", "Grey40", "Grey70"));
            headerLayout.Children.Add(CreateStatusTag("IsCancelled", "TomatoRed", "White"));

            var dateLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            dateLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.DateTime");
            dateLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            ApplyLabelStyle(dateLabel, "Grey50", "Body1ShortRegular");
            headerLayout.Children.Add(dateLabel);
            cardContent.Children.Add(headerLayout);

            var locationLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 14, 16, 0)
            };
            locationLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.LocationName");
            ApplyLabelStyle(locationLabel, "Grey90", "Body1SnugBold");
            cardContent.Children.Add(locationLabel);

            var deliveryAddressLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(16, 4, 16, 0)
            };
            deliveryAddressLabel.SetBinding(IsVisibleProperty, "OrderHistoryDetail.IsDelivery");
            deliveryAddressLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.DeliveryAddress");
            ApplyLabelStyle(deliveryAddressLabel, "Grey60", "Body1ShortRegular");
            cardContent.Children.Add(deliveryAddressLabel);

            var orderInfoLayout = new StackLayout
            {
                Margin = new Thickness(16, 4, 16, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            var deliveryOrderLabel = CreateOrderInfoLabel();
            deliveryOrderLabel.SetBinding(IsVisibleProperty, "OrderHistoryDetail.IsDelivery");
            deliveryOrderLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.OrderHistoryPage.Delivery_Order);
            deliveryOrderLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            orderInfoLayout.Children.Add(deliveryOrderLabel);

            var pickupOrderLabel = CreateOrderInfoLabel();
            pickupOrderLabel.SetBinding(IsVisibleProperty, new Binding("OrderHistoryDetail.IsDelivery", converter: GetResource<IValueConverter>("InverseBooleanConverter")));
            pickupOrderLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.OrderHistoryPage.Pickup_Order);
            pickupOrderLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            orderInfoLayout.Children.Add(pickupOrderLabel);

            var separatorLabel = CreateOrderInfoLabel();
            separatorLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, " . ");
            separatorLabel.SetValue(Xamarin.Forms.Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            separatorLabel.SetValue(Xamarin.Forms.Label.PaddingProperty, new Thickness(0, 0, 0, 7));
            separatorLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            orderInfoLayout.Children.Add(separatorLabel);

            var orderNumberLabel = CreateOrderInfoLabel();
            orderNumberLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.OrderNumber");
            orderNumberLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            orderInfoLayout.Children.Add(orderNumberLabel);

            var orderPriceLabel = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                MinimumWidthRequest = 100,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            orderPriceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.OrderTotalPrice");
            orderPriceLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22d);
            ApplyLabelStyle(orderPriceLabel, "Grey50", "Body1ShortRegular");
            orderInfoLayout.Children.Add(orderPriceLabel);
            cardContent.Children.Add(orderInfoLayout);

            var trackDeliveryLabel = new Xamarin.Forms.Label
            {
                Margin = new Thickness(16, 4, 16, 19),
                Text = PriroTix.AppResources.OrderHistoryPage.TrackYourDelivery,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = GetResource<Color>("PeltebexGreen"),
                TextDecorations = TextDecorations.Underline,
                Style = GetResource<Style>("Body1ShortRegularLabel")
            };
            trackDeliveryLabel.SetBinding(IsVisibleProperty, "OrderHistoryDetail.ShowDeliveryTracking");
            var trackDeliveryTap = new TapGestureRecognizer();
            trackDeliveryTap.SetBinding(TapGestureRecognizer.CommandProperty, "TrackYourDeliveryCommand");
            trackDeliveryLabel.GestureRecognizers.Add(trackDeliveryTap);
            cardContent.Children.Add(trackDeliveryLabel);

            var trackingSpacer = new BoxView
            {
                Color = Color.Transparent,
                HeightRequest = 19
            };
            trackingSpacer.SetBinding(IsVisibleProperty, new Binding("OrderHistoryDetail.ShowDeliveryTracking", converter: GetResource<IValueConverter>("InverseBooleanConverter")));
            cardContent.Children.Add(trackingSpacer);

            var divider = new BoxView
            {
                Color = GetResource<Color>("Grey20"),
                HeightRequest = 1
            };
            cardContent.Children.Add(divider);

            var itemsLayout = new StackLayout { Spacing = 0 };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "OrderHistoryDetailItems");
            // One order line per item: OrderHistoryItemPage.xaml, class OrderHistoryItemRow.
            var itemTemplate = new DataTemplate(typeof(OrderHistoryItemRow));
            BindableLayout.SetItemTemplate(itemsLayout, itemTemplate);
            cardContent.Children.Add(itemsLayout);

            var totalLayout = new StackLayout
            {
                Padding = new Thickness(16),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            var totalLabel = new Simplicity.UI.XF.Label
            {
                HorizontalOptions = LayoutOptions.Start
            };
            totalLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, PriroTix.AppResources.OrderHistoryPage.TotalOrder);
            ApplyLabelStyle(totalLabel, "Grey80", "Body1ShortBoldRegular");
            totalLayout.Children.Add(totalLabel);

            var totalPriceLabel = new Simplicity.UI.XF.Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            totalPriceLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.OrderTotalPrice");
            ApplyLabelStyle(totalPriceLabel, "Grey80", "Body1ShortBoldRegular");
            totalLayout.Children.Add(totalPriceLabel);
            cardContent.Children.Add(totalLayout);

            var resendReceiptButton = new Simplicity.UI.XF.Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 20),
                BackgroundColor = GetResource<Color>("PeltebexYellow"),
                Style = GetResource<Style>("Body1ShortBoldRegularButton")
            };
            resendReceiptButton.SetValue(Xamarin.Forms.Button.TextProperty, PriroTix.AppResources.OrderHistoryPage.ResendReceipt);
            resendReceiptButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "ResendReceiptCommand");
            cardContent.Children.Add(resendReceiptButton);

            cardFrame.Content = cardContent;
            cardContainer.Children.Add(cardFrame);
            scrollContent.Children.Add(cardContainer);

            var bottomSpacer = new BoxView
            {
                Color = GetResource<Color>("Grey20"),
                HeightRequest = 20
            };
            scrollContent.Children.Add(bottomSpacer);

            OrderHistoryItemScrollView.Content = scrollContent;
            OrderDetailLayout.Children.Add(OrderHistoryItemScrollView);
            BasePageContent.Add(OrderDetailLayout);
        }

        /// <summary>
        /// Builds one coloured tag shown only while the flag at isVisiblePath is true; for example,
        /// IsUpcoming with PeltebexGreen and White gives a green tag with white text.
        /// </summary>
        private Simplicity.UI.XF.Frame CreateStatusTag(string isVisiblePath, string backgroundKey, string textColorKey)
        {
            var tagLabel = new Simplicity.UI.XF.Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            tagLabel.SetValue(Xamarin.Forms.Label.FontSizeProperty, 12d);
            tagLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderHistoryDetail.Tag");
            tagLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, GetResource<Color>(textColorKey));
            // The font family is stored as a string resource, hence the string lookup.
            tagLabel.SetValue(Xamarin.Forms.Label.FontFamilyProperty, GetResource<string>("PeltebexFootLong"));

            // On Android the bottom padding is 6 rather than 3, giving the tag text more room
            // below than on other platforms.
            var tagFrame = new Simplicity.UI.XF.Frame
            {
                HeightRequest = 12,
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(5, 3, 5, 6) : new Thickness(5, 3),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = GetResource<Color>(backgroundKey),
                Content = tagLabel
            };
            // The float literal matches the float type of Frame.CornerRadius.
            tagFrame.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 5f);
            // The three tags share the same Tag text and differ only in colours and in which flag
            // shows them, so normally one flag is true at a time.
            tagFrame.SetBinding(IsVisibleProperty, isVisiblePath);
            return tagFrame;
        }

        /// <summary>
        /// Callers add text and visibility afterwards. Delivery and pickup bind to IsDelivery and
        /// its inverse, so only one of them shows.
        /// </summary>
        private Simplicity.UI.XF.Label CreateOrderInfoLabel()
        {
            var label = new Simplicity.UI.XF.Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // Order-info labels sit on one horizontal row, so each is cut to a single truncated
            // line instead of wrapping.
            label.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            label.SetValue(Xamarin.Forms.Label.MaxLinesProperty, 1);
            ApplyLabelStyle(label, "Grey50", "Body1ShortRegular");
            return label;
        }

        /// <summary>
        /// The colour is set as a local value, which takes precedence over any TextColor setter in
        /// the applied style.
        /// </summary>
        private void ApplyLabelStyle(Simplicity.UI.XF.Label label, string textColorKey, string styleKey)
        {
            label.SetValue(Xamarin.Forms.Label.TextColorProperty, GetResource<Color>(textColorKey));
            label.Style = GetResource<Style>(styleKey);
        }

        /// <summary>
        /// Looks in the page's own Resources first, then the application's, so a page-level key
        /// shadows an app-wide one. A key missing from both makes the application dictionary
        /// indexer throw, and a stored value of another type fails the cast.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            // Needs Application.Current to be set.
            return (T)Application.Current.Resources[key];
        }
    }
}
