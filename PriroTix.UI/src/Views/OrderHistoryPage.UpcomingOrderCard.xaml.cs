/*
 * Builds the list cell for one upcoming order in code: a white rounded card with a tag, a date, a
 * location, an optional delivery address, a row with delivery-or-pickup text, order number and
 * total, a divider and a "view details" link. Text comes from bindings on the cell's binding
 * context. Colors, fonts, styles and the converter are looked up by key through FindResource,
 * which searches parentValues before the application resources. parentValues must be set before
 * LoadDataTemplate runs, because both the resource lookups and the tap command's page lookup read
 * it, and each call returns a new ViewCell.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PriroTix.UI.Views
{
	public partial class OrderHistoryPage : BasePage
	{
		private sealed partial class UpcomingOrderTemplateLoader
		{
			// The elements above the card, nearest first; the page is among them.
			internal object[] parentValues;

			/// <summary>
			/// Children are added in top-to-bottom visual order. Any resource key that is not found
			/// makes FindResource throw KeyNotFoundException, which aborts building the whole cell.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var viewCell = new ViewCell();

				// The outer stack's 2-unit vertical margin adds to the card's own 2-unit vertical
				// margin, so two adjacent cards end up 2+2+2+2 = 8 units apart.
				var outerStack = new StackLayout
				{
					Margin = new Thickness(0, 2),
					Spacing = 0
				};

				var card = new Simplicity.UI.XF.MaterialFrame
				{
					Margin = new Thickness(16, 2),
					Padding = new Thickness(0),
					CornerRadius = 8f
				};
				card.BackgroundColor = (Color)FindResource("White");

				var cardStack = new StackLayout { Spacing = 0 };

				var headerStack = new StackLayout
				{
					Margin = new Thickness(16, 16, 16, 0),
					Orientation = StackOrientation.Horizontal,
					Spacing = 0
				};

				var tagFrame = new Simplicity.UI.XF.Frame { HeightRequest = 12 };
				// Only Android and iOS get explicit padding, and Android has 3 more units at the
				// bottom; any other platform keeps the frame's default padding.
				if (Device.RuntimePlatform == Device.Android)
					tagFrame.Padding = new Thickness(5, 3, 5, 6);
				else if (Device.RuntimePlatform == Device.iOS)
					tagFrame.Padding = new Thickness(5, 3);
				tagFrame.HasShadow = false;
				tagFrame.HorizontalOptions = LayoutOptions.Start;
				tagFrame.VerticalOptions = LayoutOptions.Center;
				tagFrame.CornerRadius = 5f;
				tagFrame.BackgroundColor = (Color)FindResource("PeltebexGreen");

				var tagLabel = new Simplicity.UI.XF.Label
				{
					VerticalOptions = LayoutOptions.Center,
					FontSize = 12
				};
				// Bindings with a plain path such as "Tag" resolve against the cell's binding
				// context, which is the list item this cell shows.
				tagLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Tag");
				tagLabel.TextColor = (Color)FindResource("White");
				tagLabel.FontFamily = (string)FindResource("PeltebexFootLong");
				tagFrame.Content = tagLabel;
				headerStack.Children.Add(tagFrame);

				var dateLabel = new Simplicity.UI.XF.Label
				{
					Margin = new Thickness(0),
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				dateLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DateTime");
				dateLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22.0);
				dateLabel.TextColor = (Color)FindResource("Grey50");
				dateLabel.Style = (Style)FindResource("Body1ShortRegular");
				headerStack.Children.Add(dateLabel);
				cardStack.Children.Add(headerStack);

				var locationLabel = new Simplicity.UI.XF.Label { Margin = new Thickness(16, 14, 16, 0) };
				locationLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "LocationName");
				locationLabel.TextColor = (Color)FindResource("Grey90");
				locationLabel.Style = (Style)FindResource("Body1SnugBold");
				cardStack.Children.Add(locationLabel);

				var addressLabel = new Simplicity.UI.XF.Label();
				// The address is shown only when the item's IsDelivery is true, and the delivery
				// label below uses the same flag.
				addressLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDelivery");
				addressLabel.Margin = new Thickness(16, 4, 16, 0);
				addressLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "DeliveryAddress");
				addressLabel.TextColor = (Color)FindResource("Grey60");
				addressLabel.Style = (Style)FindResource("Body1ShortRegular");
				cardStack.Children.Add(addressLabel);

				var detailsStack = new StackLayout
				{
					Margin = new Thickness(16, 4, 16, 19),
					Orientation = StackOrientation.Horizontal,
					Spacing = 0
				};

				var deliveryLabel = new Simplicity.UI.XF.Label();
				deliveryLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDelivery");
				// The text is a fixed localized string set once, not bound to the item.
				deliveryLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderHistoryPage.Delivery_Order);
				ApplyDetailStyle(deliveryLabel);
				detailsStack.Children.Add(deliveryLabel);

				var pickupLabel = new Simplicity.UI.XF.Label();
				// The pickup label reads the same IsDelivery flag, but through the converter
				// stored under InverseBooleanConverter.
				pickupLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelivery", converter: (IValueConverter)FindResource("InverseBooleanConverter")));
				pickupLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, global::PriroTix.AppResources.OrderHistoryPage.Pickup_Order);
				ApplyDetailStyle(pickupLabel);
				detailsStack.Children.Add(pickupLabel);

				var separatorLabel = new Simplicity.UI.XF.Label();
				// The separator is not bound, so it always appears between the delivery or pickup
				// text and the order number.
				separatorLabel.SetValue(Simplicity.UI.XF.Label.TextProperty, " . ");
				separatorLabel.LineBreakMode = LineBreakMode.TailTruncation;
				separatorLabel.MaxLines = 1;
				separatorLabel.VerticalOptions = LayoutOptions.Center;
				separatorLabel.VerticalTextAlignment = TextAlignment.Center;
				separatorLabel.Padding = new Thickness(0, 0, 0, 7);
				separatorLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22.0);
				separatorLabel.HorizontalOptions = LayoutOptions.Start;
				separatorLabel.TextColor = (Color)FindResource("Grey50");
				separatorLabel.Style = (Style)FindResource("Body1ShortRegular");
				detailsStack.Children.Add(separatorLabel);

				var orderNumberLabel = new Simplicity.UI.XF.Label();
				orderNumberLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderNumber");
				ApplyDetailStyle(orderNumberLabel);
				detailsStack.Children.Add(orderNumberLabel);

				// EndAndExpand pushes the total to the far end of the row, and MinimumWidthRequest
				// gives the layout a 100-unit floor when it has to shrink children.
				var totalLabel = new Simplicity.UI.XF.Label { Margin = new Thickness(20, 0, 0, 0) };
				totalLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderTotalPrice");
				totalLabel.MinimumWidthRequest = 100;
				totalLabel.VerticalOptions = LayoutOptions.Center;
				totalLabel.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22.0);
				totalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
				totalLabel.TextColor = (Color)FindResource("Grey50");
				totalLabel.Style = (Style)FindResource("Body1ShortRegular");
				detailsStack.Children.Add(totalLabel);
				cardStack.Children.Add(detailsStack);

				var divider = new BoxView();
				divider.Color = (Color)FindResource("Grey20");
				divider.HeightRequest = 1;
				cardStack.Children.Add(divider);

				var viewDetailsLabel = new Label
				{
					Margin = new Thickness(16, 12, 16, 14),
					Text = global::PriroTix.AppResources.OrderHistoryPage.ViewDetails,
					HorizontalOptions = LayoutOptions.Start
				};
				viewDetailsLabel.TextColor = (Color)FindResource("PeltebexGreen");
				viewDetailsLabel.TextDecorations = TextDecorations.Underline;
				viewDetailsLabel.Style = (Style)FindResource("Support1Label");

				var tapGesture = new TapGestureRecognizer();
				// The command lives on the page's binding context rather than on the order item,
				// so the binding uses the first OrderHistoryPage found among the parent elements
				// as its source.
				var page = parentValues.OfType<OrderHistoryPage>().FirstOrDefault();
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewDetailUpcomingOrderCommand", source: page));
				// The path "." passes the whole order item to the command as its parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				viewDetailsLabel.GestureRecognizers.Add(tapGesture);
				cardStack.Children.Add(viewDetailsLabel);

				card.Content = cardStack;
				outerStack.Children.Add(card);
				viewCell.View = outerStack;
				return viewCell;
			}

			/// <summary>
			/// Applies the single-line, tail-truncated gray body style shared by the delivery,
			/// pickup and order-number labels; the separator and total repeat most of these
			/// settings inline.
			/// </summary>
			private void ApplyDetailStyle(Simplicity.UI.XF.Label label)
			{
				label.LineBreakMode = LineBreakMode.TailTruncation;
				label.MaxLines = 1;
				label.VerticalOptions = LayoutOptions.Center;
				label.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 22.0);
				label.HorizontalOptions = LayoutOptions.Start;
				label.TextColor = (Color)FindResource("Grey50");
				label.Style = (Style)FindResource("Body1ShortRegular");
			}

			/// <summary>
			/// Returns the first match while walking from the nearest element outward, so a key
			/// defined close to the card overrides the same key on the page or the application; the
			/// caller's cast throws if the stored value has a different type.
			/// </summary>
			private object FindResource(string key)
			{
				foreach (var parent in parentValues)
				{
					// Entries that are not VisualElements, and elements with no resource
					// dictionary, are skipped.
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
						return value;
				}

				if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
					return appValue;

				// Reached only when neither any parent nor the application defines the key.
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
