/*
 * Builds, in code, the card shown for each restaurant in a list. Labels and row visibility bind to
 * properties of the list item, while the tap command and the order-button column bind to the
 * page's own binding context. CreateRestaurantTemplate returns a DataTemplate whose factory stacks
 * the header, address, description, pickup, delivery and order-button rows inside a material
 * frame. CreateDetailLabel and CreateButtonLabel return styled labels bound to a given path.
 * GetResource resolves every style, color, converter and font key, looking in the page's resources
 * before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using Newtonsoft.Json;
using SimplicityUI = Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
	public partial class FindPeltebexPage1 : BasePage
	{
		private DataTemplate CreateRestaurantTemplate()
		{
			// The factory runs each time the template is instantiated, so every card gets its own
			// views. Bindings without an explicit source resolve against that card's item.
			return new DataTemplate(() =>
			{
				var tapGesture = new TapGestureRecognizer();
				// With source: this, the path resolves against the page, so the command comes from
				// the page's view model rather than from the item.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectRestaurantCommand", source: this));
				// The "." path passes the whole item as the command parameter, so the command
				// receives the tapped restaurant.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

				var nameLabel = new SimplicityUI.Label
				{
					Style = GetResource<Style>("XSHeading4"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = GetResource<Color>("Grey80"),
					VerticalTextAlignment = TextAlignment.Center
				};
				nameLabel.SetBinding(SimplicityUI.Label.TextProperty, "Name");

				var distanceLabel = new SimplicityUI.Label
				{
					FontSize = 14d,
					Style = GetResource<Style>("Body1Snug"),
					MinimumWidthRequest = 200d,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					TextColor = GetResource<Color>("Grey80"),
					VerticalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(8d, 0d, 0d, 0d)
				};
				distanceLabel.SetBinding(SimplicityUI.Label.TextProperty, "Distance");

				var headerLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Spacing = 0d
				};
				headerLayout.Children.Add(nameLabel);
				// The name fills the row and the distance is pushed to the end, with an 8-unit gap
				// on its left.
				headerLayout.Children.Add(distanceLabel);

				var addressLine2Label = CreateDetailLabel("AddressLine2");
				addressLine2Label.SetBinding(VisualElement.IsVisibleProperty, "AddressHasLine2");

				var addressLine3Label = CreateDetailLabel("AddressLine3");
				addressLine3Label.SetBinding(VisualElement.IsVisibleProperty, "AddressHasLine3");

				var descriptionLabel = CreateDetailLabel("Description");

				// The converter is looked up once per card and shared by the open pickup label and
				// the order-here frame. Both show on the converted IsLocationClosed value, while
				// their counterparts bind it raw.
				var inverseBooleanConverter = GetResource<IValueConverter>("InverseBooleanConverter");

				// Two labels show the same PickupUntilTime text. Which one is visible follows
				// IsLocationClosed: this label uses the converted value, the next uses the raw
				// one.
				var openPickupLabel = CreateDetailLabel("PickupUntilTime");
				openPickupLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLocationClosed", converter: inverseBooleanConverter));

				var closedPickupLabel = CreateDetailLabel("PickupUntilTime");
				closedPickupLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLocationClosed");

				var pickupLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Spacing = 0d
				};
				pickupLayout.Children.Add(new Image
				{
					Source = "SelectedPickUp",
					Margin = new Thickness(0d, 12d, 8d, 8d),
					HorizontalOptions = LayoutOptions.Start
				});
				pickupLayout.Children.Add(openPickupLabel);
				pickupLayout.Children.Add(closedPickupLabel);

				var deliveryLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Spacing = 0d
				};
				// The whole delivery row, icon included, is hidden when the item's CanDeliver is
				// false.
				deliveryLayout.SetBinding(VisualElement.IsVisibleProperty, "CanDeliver");
				deliveryLayout.Children.Add(new Image
				{
					Source = "SelectedDelivery",
					Margin = new Thickness(0d, 12d, 8d, 8d),
					HorizontalOptions = LayoutOptions.Start
				});
				deliveryLayout.Children.Add(CreateDetailLabel("DeliveryFeeAndMinOrderText"));

				var orderHereLabel = CreateButtonLabel("OrderHereText");
				var orderHereFrame = new SimplicityUI.Frame
				{
					Padding = new Thickness(18d, 12d),
					HasShadow = false,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					CornerRadius = 21f,
					BackgroundColor = GetResource<Color>("PeltebexYellow"),
					Content = orderHereLabel
				};
				// The order-here frame pairs with the schedule-order frame below. This one binds
				// the converted IsLocationClosed value, that one the raw value.
				orderHereFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLocationClosed", converter: inverseBooleanConverter));

				var scheduleOrderLabel = CreateButtonLabel("ScheduleOrderText");
				var scheduleOrderFrame = new SimplicityUI.Frame
				{
					Padding = new Thickness(18d, 12d),
					HasShadow = false,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					CornerRadius = 21f,
					BackgroundColor = GetResource<Color>("SecondaryButtonsLight"),
					Content = scheduleOrderLabel
				};
				scheduleOrderFrame.SetBinding(VisualElement.IsVisibleProperty, "IsLocationClosed");

				var orderButtonLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 0d,
					MinimumWidthRequest = 200d
				};
				// This column's visibility comes from the page's DisplayOrderButton and applies to
				// every card alike, on top of each frame's own visibility.
				orderButtonLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.DisplayOrderButton", source: this));
				orderButtonLayout.Children.Add(orderHereFrame);
				orderButtonLayout.Children.Add(scheduleOrderFrame);

				var contentLayout = new StackLayout
				{
					Margin = new Thickness(0d),
					Spacing = 0d
				};
				// The tap recognizer sits on the content stack, so a tap anywhere in the card runs
				// the select command, including on the order frames.
				contentLayout.GestureRecognizers.Add(tapGesture);
				contentLayout.Children.Add(headerLayout);
				contentLayout.Children.Add(addressLine2Label);
				contentLayout.Children.Add(addressLine3Label);
				contentLayout.Children.Add(descriptionLabel);
				contentLayout.Children.Add(pickupLayout);
				contentLayout.Children.Add(deliveryLayout);
				contentLayout.Children.Add(orderButtonLayout);

				var card = new SimplicityUI.MaterialFrame
				{
					CornerRadius = 8f,
					BackgroundColor = GetResource<Color>("Grey20"),
					Padding = new Thickness(16d),
					Content = contentLayout
				};
				// Elevation is set through its bindable property after construction rather than in
				// the initializer.
				card.SetValue(SimplicityUI.MaterialFrame.ElevationProperty, SimplicityUI.MaterialElevation.Elevation4);

				return card;
			});
		}

		/// <summary>
		/// textPath is a binding path on the item. FontSize is a local value, so it takes
		/// precedence over any font size set by the Body1Snug style.
		/// </summary>
		private SimplicityUI.Label CreateDetailLabel(string textPath)
		{
			var label = new SimplicityUI.Label
			{
				FontSize = 16d,
				Style = GetResource<Style>("Body1Snug"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				TextColor = GetResource<Color>("Grey60"),
				VerticalTextAlignment = TextAlignment.Center
			};
			label.SetBinding(SimplicityUI.Label.TextProperty, textPath);
			return label;
		}

		private SimplicityUI.Label CreateButtonLabel(string textPath)
		{
			var label = new SimplicityUI.Label
			{
				VerticalOptions = LayoutOptions.Center,
				FontSize = 14d,
				TextColor = GetResource<Color>("Grey80"),
				FontFamily = GetResource<string>("PeltebexFootLong")
			};
			label.SetBinding(SimplicityUI.Label.TextProperty, textPath);
			return label;
		}

		/// <summary>
		/// The page's own dictionary is checked first. The application dictionary's indexer throws
		/// if the key is absent there too, and the cast throws if the stored value is not a T.
		/// </summary>
		private T GetResource<T>(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (T)value;
			return (T)Application.Current.Resources[key];
		}
	}
}
