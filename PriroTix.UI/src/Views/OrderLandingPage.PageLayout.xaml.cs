/*
 * Builds the order landing page's whole visual tree in code and hands it to BasePageContent. The
 * tree is a vertical stack holding a status-bar spacer, a pickup-location header, a separator
 * band, a scrolling area, and a sticky cart bar. The scrolling area holds a meal-time header, the
 * tile grid, and the disclaimer texts. Nearly all changing content comes from string bindings
 * against the page's binding context, such as LocationInfoLine1, IsSmallDevice, ShowStickyCart and
 * ViewCartCommand, so the view model must expose those names. Colors, styles, converters and fonts
 * come from GetResource, which checks the page's own resources before the application's. Two
 * elements are registered in the page's name scope and kept in private fields for use after
 * InitializeComponent returns.
 */
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderLandingPage : BasePage
    {
        #region Methods

        #region InitializeComponent

        /// <summary>
        /// Builds the tree bottom-up: each container is configured, filled with children, and only
        /// then added to its parent. The root layout is attached to the page as the very last step.
        /// </summary>
        private void InitializeComponent () {
            // Reuses a name scope already attached to the page, or else creates one. SetNameScope
            // then attaches it, so names registered below resolve through the page.
            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope (this) ?? new global::Xamarin.Forms.Internals.NameScope ();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope (this, nameScope);

            var rootLayout = new global::Xamarin.Forms.StackLayout ();
            var pickupLocationLayout = new global::Xamarin.Forms.StackLayout ();
            var tileLayout = new global::Simplicity.UI.XF.Layouts.TileLayout ();

            // StyleId is given the registered name only when it is still null, so a StyleId
            // assigned earlier is kept.
            nameScope.RegisterName ("PickupLocationLayout", pickupLocationLayout);
            if (pickupLocationLayout.StyleId == null)
                pickupLocationLayout.StyleId = "PickupLocationLayout";
            nameScope.RegisterName ("TileLayout", tileLayout);
            if (tileLayout.StyleId == null)
                tileLayout.StyleId = "TileLayout";
            // The fields point at the same instances that are configured and added to the tree
            // below. They are therefore non-null from here on, though they only join the page once
            // rootLayout is added at the end.
            PickupLocationLayout = pickupLocationLayout;
            TileLayout = tileLayout;

            this.BackgroundColor = new global::Xamarin.Forms.Color (0.9803921580314636, 0.9803921580314636, 0.9803921580314636, 1);
            // GetResource casts its result to the requested type. A key with a value of a
            // different type therefore fails here with an InvalidCastException, not later.
            this.ControlTemplate = GetResource<global::Xamarin.Forms.ControlTemplate> ("TabMenuTemplate");
            // Sets the status bar theme through BasePage's bindable property rather than a CLR
            // setter.
            SetValue (BasePage.StatusBarThemeProperty, global::Simplicity.UI.XF.UITheme.Dark);

            rootLayout.Orientation = global::Xamarin.Forms.StackOrientation.Vertical;
            // With zero spacing, the root's children sit flush against each other, and all
            // vertical gaps come from their own margins.
            rootLayout.Spacing = 0;
            rootLayout.BackgroundColor = GetResource<global::Xamarin.Forms.Color> ("White");

            // Spacer that follows the height of the status bar
            var statusBarSpacer = new global::Xamarin.Forms.StackLayout {
                Margin = new global::Xamarin.Forms.Thickness (0, 5, 0, 0),
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                Spacing = 0
            };
            // The spacer's height tracks StatusBarHeight from the binding context, and its 5-unit
            // top margin is added on top. For example, a status bar height of 24 reserves 29 units
            // above the location row.
            statusBarSpacer.SetBinding (global::Xamarin.Forms.VisualElement.HeightRequestProperty, new global::Xamarin.Forms.Binding ("StatusBarHeight"));
            rootLayout.Children.Add (statusBarSpacer);

            // Pickup location
            pickupLocationLayout.Padding = new global::Xamarin.Forms.Thickness (16, 0);
            // A horizontal row with 16 units of side padding and an 8-unit top and 10-unit bottom
            // margin. It holds the icon on the left and the location text block filling the rest.
            pickupLocationLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
            pickupLocationLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
            pickupLocationLayout.Spacing = 0;
            pickupLocationLayout.Margin = new global::Xamarin.Forms.Thickness (0, 8, 0, 10);

            var locationLayout = new global::Xamarin.Forms.StackLayout {
                Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand
            };

            var locationIcon = new global::Xamarin.Forms.Image ();
            // The icon is both shown and sourced from LocationIcon. Its visibility goes through
            // the EmptyValueToBooleanConverter resource, and its image is the same value
            // unconverted.
            locationIcon.SetBinding (global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding ("LocationIcon", converter: GetResource<global::Xamarin.Forms.IValueConverter> ("EmptyValueToBooleanConverter")));
            locationIcon.SetBinding (global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding ("LocationIcon"));
            locationIcon.Margin = new global::Xamarin.Forms.Thickness (0, 0, 14, 0);
            locationLayout.Children.Add (locationIcon);

            var locationInfoLayout = new global::Xamarin.Forms.StackLayout {
                Spacing = 0,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand
            };

            var locationGrid = new global::Xamarin.Forms.Grid {
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions = {
                    new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star },
                    new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto }
                },
                RowDefinitions = {
                    new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto }
                }
            };

            var locationLine1Label = new global::Simplicity.UI.XF.Label {
                Margin = new global::Xamarin.Forms.Thickness (0, 0, 8, 0),
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand,
                LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation,
                TextColor = GetResource<global::Xamarin.Forms.Color> ("Grey70"),
                Style = GetResource<global::Xamarin.Forms.Style> ("Body1SnugBold"),
                VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
            };
            locationLine1Label.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("LocationInfoLine1"));
            // No column is set on this label, so it stays in column 0, the star column.
            locationGrid.Children.Add (locationLine1Label);

            var changeLocationLabel = new global::Simplicity.UI.XF.Label {
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
                TextDecorations = global::Xamarin.Forms.TextDecorations.Underline,
                Style = GetResource<global::Xamarin.Forms.Style> ("Body3Snug"),
                VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
            };
            // The Change link's visibility is derived from LocationInfoLine1 through the same
            // converter, rather than from a property of its own.
            changeLocationLabel.SetBinding (global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding ("LocationInfoLine1", converter: GetResource<global::Xamarin.Forms.IValueConverter> ("EmptyValueToBooleanConverter")));
            // Column 1 is the auto-sized column, so the link keeps its natural width and the first
            // line yields space to it.
            global::Xamarin.Forms.Grid.SetColumn (changeLocationLabel, 1);
            changeLocationLabel.SetValue (global::Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderLandingPage.Change);
            var changeRestaurantTap = new global::Xamarin.Forms.TapGestureRecognizer ();
            // A tap on the Change link runs ChangeRestaurantCommand from the binding context.
            changeRestaurantTap.SetBinding (global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding ("ChangeRestaurantCommand"));
            changeLocationLabel.GestureRecognizers.Add (changeRestaurantTap);
            locationGrid.Children.Add (changeLocationLabel);

            locationInfoLayout.Children.Add (locationGrid);

            // Android gets a 4-unit gap above the second location line, and other platforms get
            // none. The one Thickness is shared by both second-line labels.
            var infoLineMargin = global::Xamarin.Forms.Device.RuntimePlatform == global::Xamarin.Forms.Device.Android
                ? new global::Xamarin.Forms.Thickness (0, 4, 0, 0)
                : new global::Xamarin.Forms.Thickness (0);

            var locationLine2Label = new global::Simplicity.UI.XF.Label {
                TextColor = GetResource<global::Xamarin.Forms.Color> ("Grey60"),
                Margin = infoLineMargin,
                Style = GetResource<global::Xamarin.Forms.Style> ("Support2"),
                LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation
            };
            // Two labels show the same LocationInfoLine2 text, and both read IsSmallDevice. This
            // one goes through the InverseBooleanConverter resource; the next one uses the flag
            // directly.
            locationLine2Label.SetBinding (global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding ("IsSmallDevice", converter: GetResource<global::Xamarin.Forms.IValueConverter> ("InverseBooleanConverter")));
            locationLine2Label.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("LocationInfoLine2"));
            locationInfoLayout.Children.Add (locationLine2Label);

            var smallDeviceLocationLine2Label = new global::Simplicity.UI.XF.Label {
                TextColor = GetResource<global::Xamarin.Forms.Color> ("Grey60"),
                Margin = infoLineMargin,
                MaxLines = 2,
                Style = GetResource<global::Xamarin.Forms.Style> ("Support2"),
                LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation
            };
            // This variant differs only in allowing up to two lines before tail truncation.
            smallDeviceLocationLine2Label.SetBinding (global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding ("IsSmallDevice"));
            smallDeviceLocationLine2Label.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("LocationInfoLine2"));
            locationInfoLayout.Children.Add (smallDeviceLocationLine2Label);

            locationLayout.Children.Add (locationInfoLayout);
            pickupLocationLayout.Children.Add (locationLayout);
            rootLayout.Children.Add (pickupLocationLayout);

            // A 4-unit-high band in the Grey10 color, stretched across the full width, between the
            // location header and the scrolling content.
            var separator = new global::Xamarin.Forms.BoxView {
                Color = GetResource<global::Xamarin.Forms.Color> ("Grey10"),
                HeightRequest = 4,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill
            };
            rootLayout.Children.Add (separator);

            // Scrollable content: meal-time header, tiles and disclaimers
            var scrollView = new global::Simplicity.UI.XF.ScrollView ();
            // The content starts 20 units below the separator and stacks its sections with no
            // spacing between them.
            var scrollContent = new global::Xamarin.Forms.StackLayout {
                Orientation = global::Xamarin.Forms.StackOrientation.Vertical,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand,
                Margin = new global::Xamarin.Forms.Thickness (0, 20, 0, 0),
                Spacing = 0
            };

            var headerLayout = new global::Xamarin.Forms.StackLayout {
                Padding = new global::Xamarin.Forms.Thickness (16, 0),
                Spacing = 0
            };
            var mealtimeHeaderLabel = new global::Simplicity.UI.XF.Label {
                TextColor = GetResource<global::Xamarin.Forms.Color> ("Grey80"),
                Style = GetResource<global::Xamarin.Forms.Style> ("XSHeading2Alt")
            };
            // The meal-time header text is bound from MealtimeHeader; the 16-unit padding on its
            // container lines it up with the location row.
            mealtimeHeaderLabel.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("MealtimeHeader"));
            headerLayout.Children.Add (mealtimeHeaderLabel);
            scrollContent.Children.Add (headerLayout);

            // The tile layout is laid out in two columns 12 units apart and gets no children here.
            // It is reachable afterwards through the TileLayout field and the registered name.
            tileLayout.ColumnCount = 2;
            tileLayout.ColumnSpacing = 12;
            tileLayout.Margin = new global::Xamarin.Forms.Thickness (16, 16, 20, 12);
            scrollContent.Children.Add (tileLayout);

            var disclaimerLayout = new global::Xamarin.Forms.StackLayout {
                Spacing = 16,
                Margin = new global::Xamarin.Forms.Thickness (16, 16, 20, 32)
            };

            // Each call creates a new label with the shared Grey60 color and Support2 style,
            // fetching both resources again. This keeps every disclaimer line styled alike.
            global::Simplicity.UI.XF.Label CreateDisclaimerLabel () => new global::Simplicity.UI.XF.Label {
                TextColor = GetResource<global::Xamarin.Forms.Color> ("Grey60"),
                Style = GetResource<global::Xamarin.Forms.Style> ("Support2")
            };

            var disclaimer1Label = CreateDisclaimerLabel ();
            // The text is read once from the resource class while the tree is built. It is a plain
            // value, not a binding, so it does not change afterwards on its own.
            disclaimer1Label.SetValue (global::Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.Disclaimers.Disclaimer_1);
            disclaimerLayout.Children.Add (disclaimer1Label);

            var disclaimer2Label = CreateDisclaimerLabel ();
            disclaimer2Label.SetValue (global::Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.Disclaimers.Disclaimer_2);
            disclaimerLayout.Children.Add (disclaimer2Label);

            var disclaimer3Label = CreateDisclaimerLabel ();
            disclaimer3Label.SetValue (global::Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.Disclaimers.Disclaimer_3);
            // Only the third disclaimer handles links: taps run LinkTappedCommand, and links are
            // drawn underlined in the PeltebexGreen400 color.
            disclaimer3Label.SetBinding (global::Simplicity.UI.XF.Label.LinkTapCommandProperty, new global::Xamarin.Forms.Binding ("LinkTappedCommand"));
            disclaimer3Label.SetValue (global::Simplicity.UI.XF.Label.LinkTextDecorationProperty, global::Xamarin.Forms.TextDecorations.Underline);
            disclaimer3Label.LinkColor = GetResource<global::Xamarin.Forms.Color> ("PeltebexGreen400");
            disclaimerLayout.Children.Add (disclaimer3Label);

            var disclaimer4Label = CreateDisclaimerLabel ();
            // The fourth disclaimer gets its text from the Static markup extension, called by
            // hand. The extension receives the prefixed key and the services that ProvideValue may
            // need.
            var disclaimer4Text = new global::PriroTix.UI.Extensions.Static { Text = "resx:Disclaimers.Disclaimer_4" };
            var serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider ();
            // The target list runs from the label outward through each container to the page. It
            // comes with the Text property being set and the name scope.
            var valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider (
                new object[] { disclaimer4Label, disclaimerLayout, scrollContent, scrollView, rootLayout, this },
                global::Simplicity.UI.XF.Label.TextProperty,
                nameScope);
            serviceProvider.Add (typeof (global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
            serviceProvider.Add (typeof (global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
            // The prefix table must include "resx", so that the prefix in the extension's key can
            // be mapped to the PriroTix.AppResources namespace. The other entries mirror the
            // page's usual prefixes, with the default and "x" prefixes mapped to the standard
            // Forms and XAML schemas.
            var namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver ();
            namespaceResolver.Add ("", "http://xamarin.com/schemas/2014/forms");
            namespaceResolver.Add ("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            namespaceResolver.Add ("UI", "clr-namespace:Simplicity.UI.XF;assembly=Simplicity.UI.XF");
            namespaceResolver.Add ("layouts", "clr-namespace:Simplicity.UI.XF.Layouts;assembly=Simplicity.UI.XF");
            namespaceResolver.Add ("resx", "clr-namespace:PriroTix.AppResources;assembly=PriroTix.AppResources");
            namespaceResolver.Add ("pages", "clr-namespace:PriroTix.UI.Views;assembly=PriroTix.UI");
            namespaceResolver.Add ("ex", "clr-namespace:PriroTix.UI.Extensions");
            // Types are resolved against the assembly that contains OrderLandingPage. The
            // extension's result is then cast to string, so a non-string value throws an
            // InvalidCastException here.
            serviceProvider.Add (typeof (global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver (namespaceResolver, typeof (OrderLandingPage).GetTypeInfo ().Assembly));
            ((global::Xamarin.Forms.Label)disclaimer4Label).Text = (string)((global::Xamarin.Forms.Xaml.IMarkupExtension)disclaimer4Text).ProvideValue (serviceProvider);
            disclaimerLayout.Children.Add (disclaimer4Label);

            var disclaimer5Label = CreateDisclaimerLabel ();
            disclaimer5Label.SetValue (global::Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.Disclaimers.Disclaimer_5);
            disclaimerLayout.Children.Add (disclaimer5Label);

            var copyrightLabel = CreateDisclaimerLabel ();
            copyrightLabel.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("Copyright"));
            disclaimerLayout.Children.Add (copyrightLabel);

            scrollContent.Children.Add (disclaimerLayout);
            scrollView.Content = scrollContent;
            // Only the scroll view scrolls. The location header above it and the cart bar added
            // after it stay fixed in the root stack.
            rootLayout.Children.Add (scrollView);

            // Sticky cart bar
            var stickyCartLayout = new global::Xamarin.Forms.StackLayout {
                Spacing = 0,
                BackgroundColor = GetResource<global::Xamarin.Forms.Color> ("PeltebexYellow400")
            };
            // The whole yellow bar is shown or hidden through ShowStickyCart. A tap anywhere on it
            // runs ViewCartCommand.
            stickyCartLayout.SetBinding (global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding ("ShowStickyCart"));
            var viewCartTap = new global::Xamarin.Forms.TapGestureRecognizer ();
            viewCartTap.SetBinding (global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding ("ViewCartCommand"));
            stickyCartLayout.GestureRecognizers.Add (viewCartTap);

            // Inside the bar, a horizontal row with 16-unit side and 12-unit vertical padding
            // places the quantity badge, the View cart label and the total, left to right.
            var cartBarLayout = new global::Xamarin.Forms.StackLayout {
                Spacing = 0,
                Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
                Padding = new global::Xamarin.Forms.Thickness (16, 12)
            };

            // The quantity badge is a translucent white frame with a 2-unit corner radius and a
            // minimum size of 40 by 40, vertically centered in the bar.
            var cartQuantityFrame = new global::Xamarin.Forms.Frame {
                Padding = new global::Xamarin.Forms.Thickness (0, 8),
                HasShadow = false,
                MinimumHeightRequest = 40,
                MinimumWidthRequest = 40,
                BackgroundColor = new global::Xamarin.Forms.Color (1, 1, 1, 0.16078431904315948),
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                CornerRadius = 2,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand
            };
            global::Xamarin.Forms.Grid.SetColumn (cartQuantityFrame, 0);

            var cartQuantityLabel = new global::Simplicity.UI.XF.Label {
                // The 40-unit width request matches the frame's minimum width, so short quantities
                // sit centered in a square badge.
                WidthRequest = 40,
                Style = GetResource<global::Xamarin.Forms.Style> ("Body2Short"),
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                FontFamily = GetResource<string> ("PeltebexFootLong"),
                TextColor = global::Xamarin.Forms.Color.Black
            };
            // The quantity is shown exactly as CartQuantity arrives from the binding context, with
            // no converter or format string.
            cartQuantityLabel.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("CartQuantity"));
            cartQuantityFrame.Content = cartQuantityLabel;
            cartBarLayout.Children.Add (cartQuantityFrame);

            var viewCartLayout = new global::Xamarin.Forms.StackLayout {
                // CenterAndExpand lets this block take the leftover width of the row, so the View
                // cart text sits centered between the badge and the total.
                Spacing = 0,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand
            };
            global::Xamarin.Forms.Grid.SetColumn (viewCartLayout, 1);

            var viewCartLabel = new global::Simplicity.UI.XF.Label {
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                Style = GetResource<global::Xamarin.Forms.Style> ("Body2Short"),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                Margin = new global::Xamarin.Forms.Thickness (0, 12),
                FontFamily = GetResource<string> ("PeltebexFootLong"),
                TextColor = global::Xamarin.Forms.Color.Black
            };
            // The View cart caption is fixed text from the resource class. The three bar labels
            // share the Body2Short style, the PeltebexFootLong font and black text.
            viewCartLabel.SetValue (global::Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderLandingPage.ViewCart);
            viewCartLayout.Children.Add (viewCartLabel);
            cartBarLayout.Children.Add (viewCartLayout);

            var cartTotalLayout = new global::Xamarin.Forms.StackLayout {
                Spacing = 0,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End
            };

            var cartTotalLabel = new global::Simplicity.UI.XF.Label {
                Style = GetResource<global::Xamarin.Forms.Style> ("Body2Short"),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End,
                Margin = new global::Xamarin.Forms.Thickness (0, 12),
                FontFamily = GetResource<string> ("PeltebexFootLong"),
                TextColor = global::Xamarin.Forms.Color.Black
            };
            // The total is bound as already-formatted text from FormattedCartTotal; the label
            // applies no formatting of its own.
            cartTotalLabel.SetBinding (global::Simplicity.UI.XF.Label.TextProperty, new global::Xamarin.Forms.Binding ("FormattedCartTotal"));
            global::Xamarin.Forms.Grid.SetColumn (cartTotalLabel, 2);
            cartTotalLayout.Children.Add (cartTotalLabel);
            cartBarLayout.Children.Add (cartTotalLayout);

            stickyCartLayout.Children.Add (cartBarLayout);

            // This child sits below the bar row inside the yellow area. With a height request of 0
            // and zero spacing, it adds no height as built.
            var bottomSpacer = new global::Xamarin.Forms.StackLayout {
                Spacing = 0,
                HeightRequest = 0
            };
            stickyCartLayout.Children.Add (bottomSpacer);

            rootLayout.Children.Add (stickyCartLayout);

            // The assembled root is handed to BasePageContent only after every child is in place.
            this.BasePageContent.Add (rootLayout);
        }

        #endregion

        /// <summary>
        /// Resolves a resource by key and casts it to T, first from the page's own dictionary, then
        /// from the current application's.
        /// </summary>
        private T GetResource<T> (string key)
        {
            // TryGetValue on the page's resources is searched first, so a page-level entry
            // overrides an application entry with the same key.
            if (this.Resources.TryGetValue (key, out var value))
                return (T)value;
            // The application lookup uses the indexer, so a key found in neither dictionary throws
            // a KeyNotFoundException rather than returning a default.
            return (T)global::Xamarin.Forms.Application.Current.Resources[key];
        }

        #endregion

        #region Fields

        #pragma warning disable 1591, 0169, 0414
        /// <summary>
        /// Both fields are assigned in InitializeComponent and stay null until it runs. They hold
        /// the same instances as the name-scope entries with matching names.
        /// </summary>
        private global::Xamarin.Forms.StackLayout PickupLocationLayout;
        private global::Simplicity.UI.XF.Layouts.TileLayout TileLayout;
        #pragma warning restore 1591, 0169, 0414

        #endregion
    }
}
