/*
 * Builds this page's layout in code. A scrolling column shows the bound address with a change
 * link, apartment details that appear only while the switch is on, and the bound restaurant list.
 * A green busy spinner overlays it while IsBusy is true. Styles and colors are looked up in
 * application resources.
 */
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using PriroTix.UI.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SimplicityUI = Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    public partial class FindPeltebexPage2 : BasePage, IViewModelObserver
    {
        private FindPeltebexPage2 FindPeltebexPage2Context;
        private Switch ApartmentSwitch;
        private StackLayout Restaurants;

        /// <summary>
        /// Builds the whole page in code. CreateLocationTemplate (FindPeltebexPage2.LocationTemplate)
        /// builds the restaurant list template.
        /// </summary>
        private void InitializeComponent()
        {
            FindPeltebexPage2Context = this;

            ControlTemplate = FindResource<ControlTemplate>("NavigationBarWhiteBackLeftCloseRightTemplate");
            Title = FindAPeltebex.Title;
            BackgroundColor = Color.White;
            SetValue(StatusBarThemeProperty, SimplicityUI.UITheme.Dark);

            var content = new StackLayout { Spacing = 0 };

            content.Children.Add(new BoxView
            {
                Color = FindResource<Color>("Grey10"),
                HeightRequest = 8,
                HorizontalOptions = LayoutOptions.Fill
            });

            var heading = CreateLabel("XSHeading2", "Grey80");
            heading.SetValue(SimplicityUI.Label.TextProperty, FindAPeltebex.Heading_WhatWeFound);
            heading.Margin = new Thickness(16, 24, 16, 0);
            content.Children.Add(heading);

            var nearestTo = CreateLabel("Body2Short", "Grey60");
            nearestTo.SetValue(SimplicityUI.Label.TextProperty, FindAPeltebex.YourNearestPeltebexTo);
            nearestTo.Margin = new Thickness(16, 12, 16, 0);
            content.Children.Add(nearestTo);

            // Selected address with the option to change it
            var addressSection = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 14, 0, 0)
            };
            var addressRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 16)
            };
            var addressLines = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 0, 0, 0)
            };

            var addressLine1 = CreateLabel("Body2Snug", "Grey80");
            addressLine1.SetBinding(SimplicityUI.Label.TextProperty, "SelectedLocation.Placemark.AddressLine1");
            addressLine1.HorizontalOptions = LayoutOptions.FillAndExpand;
            addressLine1.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            addressLines.Children.Add(addressLine1);

            var addressLine2 = CreateLabel("Body1Snug", "Grey60");
            addressLine2.SetBinding(SimplicityUI.Label.TextProperty, "SelectedLocation.Placemark.AddressLine2");
            addressLine2.SetValue(Label.FontSizeProperty, 14d);
            addressLine2.HorizontalOptions = LayoutOptions.FillAndExpand;
            addressLine2.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            addressLines.Children.Add(addressLine2);

            addressRow.Children.Add(addressLines);

            var changeLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var changeTap = new TapGestureRecognizer { CommandParameter = "Step 2" };
            changeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeAddressCommand");
            changeLayout.GestureRecognizers.Add(changeTap);

            var changeLabel = CreateLabel("Body2Snug", "PeltebexGreen400");
            changeLabel.SetValue(SimplicityUI.Label.TextProperty, FindAPeltebex.Change);
            changeLabel.SetValue(Label.FontSizeProperty, 14d);
            changeLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            changeLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            changeLabel.Margin = new Thickness(5, 16, 16, 16);
            changeLabel.SetValue(Label.TextDecorationsProperty, TextDecorations.Underline);
            changeLabel.MinimumWidthRequest = 80;
            changeLabel.VerticalOptions = LayoutOptions.Center;
            changeLayout.Children.Add(changeLabel);

            addressRow.Children.Add(changeLayout);
            addressSection.Children.Add(addressRow);
            content.Children.Add(addressSection);

            // Apartment or complex details
            var apartmentSection = new StackLayout
            {
                BackgroundColor = FindResource<Color>("Grey20"),
                Padding = new Thickness(0, 16)
            };
            var apartmentRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var apartmentLabel = CreateLabel("XSHeading5", "Grey80");
            apartmentLabel.SetValue(SimplicityUI.Label.TextProperty, FindAPeltebex.ApartmentOrComplex);
            apartmentLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            apartmentLabel.VerticalOptions = LayoutOptions.Center;
            apartmentLabel.Margin = new Thickness(16, 0, 0, 0);
            apartmentRow.Children.Add(apartmentLabel);

            ApartmentSwitch = new Switch
            {
                Margin = new Thickness(0, 0, 8, 0),
                HorizontalOptions = LayoutOptions.End
            };
            apartmentRow.Children.Add(ApartmentSwitch);
            apartmentSection.Children.Add(apartmentRow);

            var apartmentDetails = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 16, 0, 0)
            };
            apartmentDetails.SetBinding(IsVisibleProperty, new Binding("IsToggled", source: ApartmentSwitch));

            var suiteLabel = CreateLabel("XSHeading5", "Grey80");
            suiteLabel.SetValue(SimplicityUI.Label.TextProperty, FindAPeltebex.ApartmentSuiteOrFloor);
            suiteLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            suiteLabel.VerticalOptions = LayoutOptions.Center;
            suiteLabel.Margin = new Thickness(16, 0, 0, 0);
            apartmentDetails.Children.Add(suiteLabel);

            var suiteEntry = new SimplicityUI.Entry { Margin = new Thickness(16, 8, 16, 0) };
            suiteEntry.SetValue(StyleProperty, FindResource<Style>("myProfileEntry"));
            suiteEntry.SetValue(Entry.PlaceholderProperty, FindAPeltebex.PlaceHolder_Number);
            suiteEntry.SetBinding(Entry.TextProperty, "ApartmentSuiteOrFloor");
            apartmentDetails.Children.Add(suiteEntry);

            apartmentSection.Children.Add(apartmentDetails);
            content.Children.Add(apartmentSection);

            content.Children.Add(new BoxView
            {
                Color = FindResource<Color>("Grey10"),
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 12, 0, 0)
            });

            // Restaurants found
            Restaurants = new StackLayout { Padding = new Thickness(16, 24, 16, 24) };
            var restaurantList = new StackLayout { Spacing = 12 };
            restaurantList.SetBinding(BindableLayout.ItemsSourceProperty, "SearchResults");
            BindableLayout.SetItemTemplate(restaurantList, CreateLocationTemplate());
            Restaurants.Children.Add(restaurantList);
            content.Children.Add(Restaurants);

            var scrollView = new SimplicityUI.ScrollView
            {
                Padding = new Thickness(0),
                Content = content
            };

            var relativeLayout = new RelativeLayout();
            relativeLayout.Children.Add(
                scrollView,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            var root = new AbsoluteLayout();
            root.Children.Add(relativeLayout);

            var busyBackground = new Xamarin.Forms.Shapes.Ellipse
            {
                StrokeThickness = 0,
                Fill = new SolidColorBrush(Color.FromHex("#008938"))
            };
            busyBackground.SetBinding(IsVisibleProperty, "IsBusy");
            AbsoluteLayout.SetLayoutBounds(busyBackground, new Rectangle(0.5, 0.6, 85, 85));
            AbsoluteLayout.SetLayoutFlags(busyBackground, AbsoluteLayoutFlags.PositionProportional);
            root.Children.Add(busyBackground);

            var busyIndicator = new SimplicityUI.BusyIndicator();
            busyIndicator.SetValue(Image.SourceProperty, ImageSource.FromFile("BusyIcon"));
            busyIndicator.SetBinding(SimplicityUI.BusyIndicator.IsBusyProperty, "IsBusy");
            busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0.6, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);
            root.Children.Add(busyIndicator);

            BasePageContent.Add(root);
        }

        private static SimplicityUI.Label CreateLabel(string styleKey, string colorKey)
        {
            var label = new SimplicityUI.Label();
            label.SetValue(StyleProperty, FindResource<Style>(styleKey));
            label.SetValue(Label.TextColorProperty, FindResource<Color>(colorKey));
            return label;
        }

        private static T FindResource<T>(string key)
        {
            // Throws if the key is absent or its value is not a T.
            return (T)Application.Current.Resources[key];
        }
	}
}
