/*
 * Builds, in code, the data template for one location card in the page's list: a raised frame
 * around a vertical stack of labels, icons and order buttons. CreateLocationTemplate returns a
 * DataTemplate whose factory builds a new set of views for every card. Most bindings give only a
 * path and so follow the card's own item. The tap command and the order buttons' visibility
 * instead read the page's binding context through pageContext. Styles, colours, fonts and
 * converters are looked up in Application.Current.Resources by key, so a missing key or a value of
 * the wrong type makes card creation throw.
 */
using Simplicity.UI.XF;
using PriroTix.UI.Controls;
using PriroTix.UI.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Frame = Simplicity.UI.XF.Frame;
using Label = Simplicity.UI.XF.Label;

namespace PriroTix.UI.Views
{
	public partial class FindPeltebexPage2 : BasePage, IViewModelObserver
	{
		/// <summary>
		/// Only describes the card; nothing is built until the list's items are realized, when the
		/// factory below runs once for each card.
		/// </summary>
		private DataTemplate CreateLocationTemplate()
		{
			// Each call returns a new view tree, so no view is shared between cards and each
			// card's bindings follow only its own item.
			return new DataTemplate(() =>
			{
				// The page context is looked up once per card, when the template creates it, not
				// once for the whole list; if "FindPeltebexPage2Context" is not in the page's name
				// scope, the command and order-button bindings that use it have no source and
				// never resolve.
				object pageContext = FindPeltebexPage2Context;

				MaterialFrame cardFrame = new MaterialFrame();
				// Gives each card a name scope of its own, separate from the page's scope where
				// FindPeltebexPage2Context is found.
				NameScope.SetNameScope(cardFrame, new NameScope());
				cardFrame.SetValue(MaterialFrame.ElevationProperty, MaterialElevation._D4);
				cardFrame.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 8F);
				cardFrame.BackgroundColor = (Color)Application.Current.Resources["Grey20"];
				cardFrame.Padding = 16;

				TapGestureRecognizer tapGesture = new TapGestureRecognizer();
				// The path starts at BindingContext because the source is the page context
				// element, not the view model, so SelectRestaurantCommand is read from that
				// element's binding context.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectRestaurantCommand", source: pageContext));
				// "." passes the card's whole item as the command parameter, not one of its
				// properties.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

				Label nameLabel = new Label
				{
					Style = (Style)Application.Current.Resources["XSHeading4"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey80"],
					VerticalTextAlignment = TextAlignment.Center
				};
				nameLabel.SetBinding(Label.TextProperty, "Name");

				Label distanceLabel = new Label
				{
					FontSize = 14,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					MinimumWidthRequest = 200,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey80"],
					VerticalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(8, 0, 0, 0)
				};
				distanceLabel.SetBinding(Label.TextProperty, "Distance");

				Label addressLine2Label = new Label
				{
					FontSize = 16,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey60"],
					VerticalTextAlignment = TextAlignment.Center
				};
				addressLine2Label.SetBinding(Label.TextProperty, "AddressLine2");
				addressLine2Label.SetBinding(VisualElement.IsVisibleProperty, "AddressHasLine2");

				Label addressLine3Label = new Label
				{
					FontSize = 16,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey60"],
					VerticalTextAlignment = TextAlignment.Center
				};
				addressLine3Label.SetBinding(Label.TextProperty, "AddressLine3");
				addressLine3Label.SetBinding(VisualElement.IsVisibleProperty, "AddressHasLine3");

				Label descriptionLabel = new Label
				{
					FontSize = 16,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey60"],
					VerticalTextAlignment = TextAlignment.Center
				};
				descriptionLabel.SetBinding(Label.TextProperty, "Description");

				Label pickupLabel = new Label
				{
					FontSize = 16,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey60"],
					VerticalTextAlignment = TextAlignment.Center
				};
				// The pickup text is bound to two labels with opposite visibility: with
				// IsLocationClosed true, the inverse converter hides this label and
				// closedPickupLabel shows; with it false, the reverse happens. Both labels bind
				// the same text and style here, so only which one is shown differs.
				pickupLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLocationClosed", converter: (IValueConverter)Application.Current.Resources["InverseBooleanConverter"]));
				pickupLabel.SetBinding(Label.TextProperty, "PickupUntilTime");

				Label closedPickupLabel = new Label
				{
					FontSize = 16,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey60"],
					VerticalTextAlignment = TextAlignment.Center
				};
				closedPickupLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLocationClosed");
				closedPickupLabel.SetBinding(Label.TextProperty, "PickupUntilTime");

				Label deliveryLabel = new Label
				{
					FontSize = 16,
					Style = (Style)Application.Current.Resources["Body1Snug"],
					HorizontalOptions = LayoutOptions.FillAndExpand,
					TextColor = (Color)Application.Current.Resources["Grey60"],
					VerticalTextAlignment = TextAlignment.Center
				};
				deliveryLabel.SetBinding(Label.TextProperty, "DeliveryFeeAndMinOrderText");

				Label orderHereLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					FontSize = 14,
					TextColor = (Color)Application.Current.Resources["Grey80"],
					FontFamily = (string)Application.Current.Resources["PeltebexFootLong"]
				};
				orderHereLabel.SetBinding(Label.TextProperty, "OrderHereText");

				Frame orderHereFrame = new Frame
				{
					Padding = new Thickness(18, 12),
					HasShadow = false,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					CornerRadius = 21,
					BackgroundColor = (Color)Application.Current.Resources["PeltebexYellow"],
					Content = orderHereLabel
				};
				// Visibility follows OrderHereText through the EmptyValueToBooleanConverter
				// resource, so whether the button appears depends on the item's text, not on a
				// separate flag.
				orderHereFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderHereText", converter: (IValueConverter)Application.Current.Resources["EmptyValueToBooleanConverter"]));

				Label scheduleOrderLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					FontSize = 14,
					TextColor = (Color)Application.Current.Resources["Grey80"],
					FontFamily = (string)Application.Current.Resources["PeltebexFootLong"]
				};
				scheduleOrderLabel.SetBinding(Label.TextProperty, "ScheduleOrderText");

				Frame scheduleOrderFrame = new Frame
				{
					Padding = new Thickness(18, 12),
					HasShadow = false,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					CornerRadius = 21,
					BackgroundColor = (Color)Application.Current.Resources["SecondaryButtonsLight"],
					Content = scheduleOrderLabel
				};
				// Uses the same converter as the order-here button, applied to ScheduleOrderText,
				// so each button is shown or hidden independently of the other.
				scheduleOrderFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ScheduleOrderText", converter: (IValueConverter)Application.Current.Resources["EmptyValueToBooleanConverter"]));

				StackLayout orderButtonsLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 0,
					MinimumWidthRequest = 200,
					Children =
					{
						orderHereFrame,
						scheduleOrderFrame
					}
				};
				// This page-level switch hides both buttons at once, whatever each item's texts
				// are. When it is true, each button still follows its own binding.
				orderButtonsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.DisplayOrderButton", source: pageContext));

				// The tap gesture is attached here rather than on cardFrame, so a tap on the
				// frame's 16-unit padding around this stack does not fire SelectRestaurantCommand.
				StackLayout contentLayout = new StackLayout
				{
					Margin = 0,
					Spacing = 0,
					GestureRecognizers =
					{
						tapGesture
					},
					Children =
					{
						new StackLayout
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Orientation = StackOrientation.Horizontal,
							Spacing = 0,
							Children =
							{
								nameLabel,
								distanceLabel
							}
						},
						addressLine2Label,
						addressLine3Label,
						descriptionLabel,
						new StackLayout
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Orientation = StackOrientation.Horizontal,
							Spacing = 0,
							Children =
							{
								new Image{
									// A plain string source is converted to an image source and
									// resolved by name at run time; the delivery icon below works
									// the same way.
									Source = "SelectedPickUp",
									Margin = new Thickness(0, 12, 8, 8),
									HorizontalOptions = LayoutOptions.Start
								},
								pickupLabel,
								closedPickupLabel
							}
						},
						new StackLayout
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Orientation = StackOrientation.Horizontal,
							Spacing = 0,
							Children =
							{
								new Image
								{
									Source = "SelectedDelivery",
									Margin = new Thickness(0, 12, 8, 8),
									HorizontalOptions = LayoutOptions.Start
								},
								deliveryLabel
							}
						},
						orderButtonsLayout
					}
				};

				// The frame's padding and elevation were set earlier, so this stack is its only
				// content.
				cardFrame.Content = contentLayout;

				// The frame is the card's root view, so the list receives the whole card with its
				// bindings already in place.
				return cardFrame;
			});
		}
	}
}
