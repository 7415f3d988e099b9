/*
 * Builds the page's view tree in code: a keyboard-aware scrolling column holding a header, a
 * pickup/deliver toggle, a search row, an empty-state block, and address or restaurant lists
 * chosen by ShouldDeliver and ShouldPickup. A dimming overlay and a busy spinner sit on top.
 */
using System.Collections.Generic;
using PriroTix.AppResources;
using PriroTix.UI.Behaviors;
using PriroTix.UI.Controls;
using Xamarin.Forms;

namespace PriroTix.UI.Views
{
    public partial class FindPeltebexPage1 : BasePage
    {
        // The elements InitializeComponent builds and the code-behind uses by name.
        private FindPeltebexPage1 FindPeltebexPage;
        private Simplicity.UI.XF.KeyboardView ContentWindow;
        private Simplicity.UI.XF.ScrollView Scroll;
        private StackLayout ScrollChild;
        private StackLayout Header;
        private ToggleButton DeliveryToggle;
        private Simplicity.UI.XF.SearchEntry SearchEntry;
        private Simplicity.UI.XF.Label Cancel;
        private StackLayout CurrentLocationStack;
        private StackLayout GoogleAddressResult;
        private StackLayout Restaurants;
        private StackLayout ContentSupportStack;

        /// <summary>
        /// The "True" and "False" resources must be added before the toggle reads them as command
        /// parameters.
        /// </summary>
        private void InitializeComponent()
        {
            FindPeltebexPage = this;

            ControlTemplate = FindResource<ControlTemplate>("NavigationBarWhiteCloseRightTemplate");
            Title = FindAPeltebex.Title;
            BackgroundColor = Color.White;
            SetValue(BasePage.StatusBarThemeProperty, Simplicity.UI.XF.UITheme.Dark);
            Resources.Add("True", true);
            Resources.Add("False", false);

            var rootLayout = new AbsoluteLayout();
            var relativeLayout = new RelativeLayout();

            ContentWindow = new Simplicity.UI.XF.KeyboardView
            {
                Padding = new Thickness(0)
            };
            ContentWindow.ShowingKeyboard += KeyboardShowing;
            ContentWindow.HidingKeyboard += KeyboardHiding;
            ContentWindow.PropertyChanged += KeyboardView_PropertyChanged;

            Scroll = new Simplicity.UI.XF.ScrollView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0)
            };

            ScrollChild = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            };

            var topDivider = new BoxView
            {
                Color = FindResource<Color>("Grey10"),
                HeightRequest = 8,
                HorizontalOptions = LayoutOptions.Fill
            };
            ScrollChild.Children.Add(topDivider);

            Header = new StackLayout { Spacing = 0 };

            var headingLabel = new Simplicity.UI.XF.Label();
            headingLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, FindAPeltebex.Heading_FindNearest);
            headingLabel.Style = FindResource<Style>("XSHeading2");
            headingLabel.Margin = new Thickness(16, 24, 16, 0);
            headingLabel.TextColor = FindResource<Color>("Grey80");
            Header.Children.Add(headingLabel);

            var reasonLabel = new Simplicity.UI.XF.Label();
            reasonLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "ReasonDescription");
            reasonLabel.Style = FindResource<Style>("Body2Short");
            reasonLabel.Margin = new Thickness(16, 12, 16, 0);
            reasonLabel.TextColor = FindResource<Color>("Grey60");
            Header.Children.Add(reasonLabel);

            var toggleStack = new StackLayout
            {
                Margin = new Thickness(16, 24, 16, 0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            toggleStack.SetBinding(VisualElement.IsVisibleProperty, "Modules.Delivery");

            DeliveryToggle = new ToggleButton();
            DeliveryToggle.SetValue(ToggleButton.LeftTextProperty, FindAPeltebex.ButtonText_Pickup);
            DeliveryToggle.SetValue(ToggleButton.RightTextProperty, FindAPeltebex.ButtonText_Deliver);
            DeliveryToggle.SetBinding(ToggleButton.RightCommandProperty, "ToggleDeliveryCommand");
            DeliveryToggle.SetValue(ToggleButton.RightCommandParameterProperty, FindResource<object>("True"));
            DeliveryToggle.SetBinding(ToggleButton.LeftCommandProperty, "ToggleDeliveryCommand");
            DeliveryToggle.SetValue(ToggleButton.LeftCommandParameterProperty, FindResource<object>("False"));
            DeliveryToggle.Margin = new Thickness(0, 0, 0, 0);
            DeliveryToggle.Padding = new Thickness(0);
            DeliveryToggle.SetBinding(ToggleButton.IsCurrentPositionLeftProperty, "ShouldPickup");
            DeliveryToggle.SetBinding(ToggleButton.IsLeftOptionDefaultProperty, "ToggleDefault");
            DeliveryToggle.HorizontalOptions = LayoutOptions.FillAndExpand;
            DeliveryToggle.VerticalOptions = LayoutOptions.FillAndExpand;
            DeliveryToggle.RightClicked += DeliveryToggle_RightClicked;
            DeliveryToggle.Behaviors.Add(new AnimatedButtonBehavior());
            toggleStack.Children.Add(DeliveryToggle);
            Header.Children.Add(toggleStack);
            ScrollChild.Children.Add(Header);

            var searchStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            SearchEntry = new Simplicity.UI.XF.SearchEntry();
            SearchEntry.SetBinding(Simplicity.UI.XF.SearchEntry.TextProperty, new Binding("SearchText", BindingMode.TwoWay));
            SearchEntry.SetValue(Simplicity.UI.XF.SearchEntry.KeyboardProperty, Keyboard.Text);
            SearchEntry.SetValue(Simplicity.UI.XF.SearchEntry.HeightRequestProperty, 40d);
            SearchEntry.VerticalOptions = LayoutOptions.Start;
            SearchEntry.SetValue(Simplicity.UI.XF.SearchEntry.ReturnTypeProperty, ReturnType.Search);
            SearchEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            SearchEntry.Style = FindResource<Style>("mySearchEntry");
            SearchEntry.SetValue(Simplicity.UI.XF.SearchEntry.CancelTextProperty, SelectRestaurantPage.ButtonText_Cancel);
            SearchEntry.SetBinding(Simplicity.UI.XF.SearchEntry.PlaceholderTextProperty, "SearchPlaceHolder");
            SearchEntry.SetValue(Simplicity.UI.XF.SearchEntry.DisableCancelButtonProperty, true);
            SearchEntry.SetValue(Simplicity.UI.XF.SearchEntry.DisableClearButtonProperty, true);
            SearchEntry.SetBinding(Simplicity.UI.XF.SearchEntry.TextChangedCommandProperty, "SearchTextChangedCommand");
            SearchEntry.SetBinding(Simplicity.UI.XF.SearchEntry.IsFocusedProperty, new Binding("SearchEntryHasFocus", BindingMode.TwoWay));
            SearchEntry.Focused += SearchEntry_Focused;
            SearchEntry.Unfocused += SearchEntry_Unfocused;
            SearchEntry.Cancelled += SearchEntry_Cancelled;
            SearchEntry.Margin = new Thickness(0, 16, 0, 0);
            searchStack.Children.Add(SearchEntry);

            Cancel = new Simplicity.UI.XF.Label();
            Cancel.SetValue(Simplicity.UI.XF.Label.TextProperty, SelectRestaurantPage.Cancel);
            Cancel.TextColor = FindResource<Color>("PeltebexGreen400");
            Cancel.FontFamily = FindResource<string>("PeltebexSixInch");
            Cancel.VerticalTextAlignment = TextAlignment.Center;
            Cancel.LineBreakMode = LineBreakMode.TailTruncation;
            Cancel.Margin = new Thickness(0, 8, 16, 0);
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += Cancel_Tapped;
            Cancel.GestureRecognizers.Add(cancelTap);
            searchStack.Children.Add(Cancel);
            ScrollChild.Children.Add(searchStack);

            var currentLocationContainer = new StackLayout();
            currentLocationContainer.SetBinding(VisualElement.IsVisibleProperty, "ShouldDeliver");

            CurrentLocationStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 14, 0, 0)
            };

            var currentLocationRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0)
            };
            var currentLocationTap = new TapGestureRecognizer();
            currentLocationTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectAddressCommand");
            currentLocationTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "CurrentLocation");
            currentLocationRow.GestureRecognizers.Add(currentLocationTap);

            var locationIcon = new Image
            {
                Source = "LocationBlack",
                Margin = new Thickness(16)
            };
            currentLocationRow.Children.Add(locationIcon);

            var currentLocationTexts = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var currentLocationLabel = new Simplicity.UI.XF.Label();
            currentLocationLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, FindAPeltebex.CurrentLocation);
            currentLocationLabel.Style = FindResource<Style>("Body2Snug");
            currentLocationLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            currentLocationLabel.TextColor = FindResource<Color>("Grey80");
            currentLocationLabel.VerticalTextAlignment = TextAlignment.Center;
            currentLocationTexts.Children.Add(currentLocationLabel);

            var currentAddressLabel = new Simplicity.UI.XF.Label();
            currentAddressLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "CurrentAddress");
            currentAddressLabel.FontSize = 16;
            currentAddressLabel.Style = FindResource<Style>("Body1Snug");
            currentAddressLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            currentAddressLabel.TextColor = FindResource<Color>("Grey60");
            currentAddressLabel.VerticalTextAlignment = TextAlignment.Center;
            currentLocationTexts.Children.Add(currentAddressLabel);
            currentLocationRow.Children.Add(currentLocationTexts);

            var chevronIcon = new Image
            {
                Source = "ChevronRight",
                Margin = new Thickness(5, 16, 16, 16)
            };
            currentLocationRow.Children.Add(chevronIcon);
            CurrentLocationStack.Children.Add(currentLocationRow);
            currentLocationContainer.Children.Add(CurrentLocationStack);
            ScrollChild.Children.Add(currentLocationContainer);

            var searchDivider = new BoxView
            {
                Color = FindResource<Color>("Grey10"),
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 12, 0, 0)
            };
            ScrollChild.Children.Add(searchDivider);

            var noResultStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Margin = new Thickness(0, 16, 0, 16),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 200
            };
            noResultStack.SetBinding(VisualElement.IsVisibleProperty, "NoResultOrStartSearching");

            var noResultImageStack = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                HeightRequest = 125,
                WidthRequest = 125,
                HorizontalOptions = LayoutOptions.Fill
            };
            var noResultImage = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand };
            noResultImage.SetBinding(Image.SourceProperty, "NoResultImageOrStartSearchingImage");
            noResultImage.VerticalOptions = LayoutOptions.CenterAndExpand;
            noResultImageStack.Children.Add(noResultImage);
            noResultStack.Children.Add(noResultImageStack);

            var noResultLabel = new Simplicity.UI.XF.Label();
            noResultLabel.HorizontalTextAlignment = TextAlignment.Center;
            noResultLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            noResultLabel.Margin = new Thickness(30, 24, 30, 0);
            noResultLabel.FontSize = 22;
            noResultLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 30d);
            noResultLabel.TextColor = FindResource<Color>("Grey80");
            noResultLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "NoResultTextOrStartSearchingText");
            noResultLabel.FontFamily = FindResource<string>("PeltebexFootLong");
            noResultStack.Children.Add(noResultLabel);
            ScrollChild.Children.Add(noResultStack);

            var deliveryResultsContainer = new StackLayout();
            deliveryResultsContainer.SetBinding(VisualElement.IsVisibleProperty, "ShouldDeliver");

            GoogleAddressResult = new StackLayout { Padding = new Thickness(16, 24) };
            var predictedAddressList = new StackLayout();
            predictedAddressList.SetBinding(BindableLayout.ItemsSourceProperty, "PredictedAddresses");
            BindableLayout.SetItemTemplate(predictedAddressList, CreateAddressTemplate());
            GoogleAddressResult.Children.Add(predictedAddressList);
            deliveryResultsContainer.Children.Add(GoogleAddressResult);
            ScrollChild.Children.Add(deliveryResultsContainer);

            var pickupResultsContainer = new StackLayout();
            pickupResultsContainer.SetBinding(VisualElement.IsVisibleProperty, "ShouldPickup");

            Restaurants = new StackLayout
            {
                Padding = new Thickness(16, 24, 16, 24),
                Spacing = 12
            };
            var searchResultList = new StackLayout();
            searchResultList.SetBinding(BindableLayout.ItemsSourceProperty, "SearchResults");
            searchResultList.Spacing = 12;
            BindableLayout.SetItemTemplate(searchResultList, CreateRestaurantTemplate());
            Restaurants.Children.Add(searchResultList);

            var loadMoreLabel = new Simplicity.UI.XF.Label();
            loadMoreLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, FindAPeltebex.LoadMore);
            loadMoreLabel.TextDecorations = TextDecorations.Underline;
            loadMoreLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadMore");
            loadMoreLabel.HorizontalTextAlignment = TextAlignment.Center;
            loadMoreLabel.Margin = new Thickness(0, 16);
            var loadMoreTap = new TapGestureRecognizer();
            loadMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, "LoadMoreRestaurantsCommand");
            loadMoreLabel.GestureRecognizers.Add(loadMoreTap);
            Restaurants.Children.Add(loadMoreLabel);
            pickupResultsContainer.Children.Add(Restaurants);
            ScrollChild.Children.Add(pickupResultsContainer);

            ContentSupportStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.End
            };
            ScrollChild.Children.Add(ContentSupportStack);

            Scroll.Content = ScrollChild;
            ContentWindow.Children.Add(Scroll);

            relativeLayout.Children.Add(
                ContentWindow,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));
            rootLayout.Children.Add(relativeLayout);

            var loadingOverlay = new StackLayout();
            loadingOverlay.SetBinding(VisualElement.IsVisibleProperty, "BlockWhileLoading");
            AbsoluteLayout.SetLayoutBounds(loadingOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loadingOverlay, AbsoluteLayoutFlags.All);
            loadingOverlay.BackgroundColor = new Color(0, 0, 0, 0.2);
            rootLayout.Children.Add(loadingOverlay);

            var busyBackground = new Xamarin.Forms.Shapes.Ellipse();
            busyBackground.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyBackground.StrokeThickness = 0;
            busyBackground.Fill = new SolidColorBrush(Color.FromHex("#008938"));
            AbsoluteLayout.SetLayoutBounds(busyBackground, new Rectangle(0.5, 0.4, 85, 85));
            AbsoluteLayout.SetLayoutFlags(busyBackground, AbsoluteLayoutFlags.PositionProportional);
            rootLayout.Children.Add(busyBackground);

            var busyIndicator = new Simplicity.UI.XF.BusyIndicator();
            busyIndicator.SetValue(Image.SourceProperty, ImageSource.FromFile("BusyIcon"));
            busyIndicator.SetBinding(Simplicity.UI.XF.BusyIndicator.IsBusyProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0.4, -1, -1));
            AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);
            rootLayout.Children.Add(busyIndicator);

            BasePageContent.Add(rootLayout);
        }

        /// <summary>
        /// Checks page resources before application resources; a missing key throws, and a value of
        /// the wrong type fails the cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
