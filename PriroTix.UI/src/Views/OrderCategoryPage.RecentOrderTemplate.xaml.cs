/*
 * Builds, in code, the view tree for one recent-order card used as a data template on the order
 * category page. LoadDataTemplate creates an elevated white frame with two parts: a header holding
 * the date and total labels beside a reorder button, and an inner frame listing the order's
 * visible items with a show/hide link beneath them. Most bindings resolve against each order's own
 * binding context, but the reorder command is taken from the page's view model through the element
 * named OrderCategory. GetResource supplies styles and colors, so root must be set before
 * LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
	public partial class OrderCategoryPage : BasePage
	{
		private sealed partial class RecentOrderTemplateLoader
		{
			// The page whose resources and named elements the card uses.
			internal object root;

			/// <summary>
			/// Every call creates new views, so each order gets its own card, and the returned
			/// frame is the template's root view.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var card = new Simplicity.UI.XF.MaterialFrame();
				// With zero padding on the card, spacing comes from the header's 16-unit padding
				// and the item list's 12-unit bottom padding.
				card.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(0));
				card.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 8f);
				card.SetValue(Xamarin.Forms.View.MarginProperty, new Xamarin.Forms.Thickness(16, 8));
				card.SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, Xamarin.Forms.Color.White);
				card.SetValue(Simplicity.UI.XF.MaterialFrame.ElevationProperty, Simplicity.UI.XF.MaterialElevation.Elevation4);

				var cardContent = new Xamarin.Forms.StackLayout();
				cardContent.SetValue(Xamarin.Forms.StackLayout.SpacingProperty, 0d);

				var header = new Xamarin.Forms.StackLayout();
				header.SetValue(Xamarin.Forms.StackLayout.SpacingProperty, 0d);
				header.SetValue(Xamarin.Forms.StackLayout.OrientationProperty, Xamarin.Forms.StackOrientation.Horizontal);
				header.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(16));

				var summary = new Xamarin.Forms.StackLayout();
				summary.SetValue(Xamarin.Forms.StackLayout.SpacingProperty, 0d);
				summary.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.StartAndExpand);
				summary.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.CenterAndExpand);

				var dateLabel = new Simplicity.UI.XF.Label();
				dateLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderDateTime");
				dateLabel.TextColor = (Xamarin.Forms.Color)GetResource("Grey60");
				dateLabel.Style = (Xamarin.Forms.Style)GetResource("Body1ShortRegular");
				summary.Children.Add(dateLabel);

				var totalLabel = new Simplicity.UI.XF.Label();
				totalLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "OrderTotal");
				totalLabel.TextColor = (Xamarin.Forms.Color)GetResource("Grey80");
				totalLabel.Style = (Xamarin.Forms.Style)GetResource("XSSubhead");
				summary.Children.Add(totalLabel);
				header.Children.Add(summary);

				var reorderButton = new Simplicity.UI.XF.Button();
				reorderButton.SetValue(Xamarin.Forms.Button.TextProperty, PriroTix.AppResources.CategoriesPage.ReOrder);
				reorderButton.SetValue(Xamarin.Forms.VisualElement.HeightRequestProperty, 40d);
				reorderButton.SetValue(Xamarin.Forms.Button.BorderRadiusProperty, 20);
				reorderButton.SetValue(Xamarin.Forms.Button.PaddingProperty, new Xamarin.Forms.Thickness(16, 0));
				reorderButton.Style = (Xamarin.Forms.Style)GetResource("Body2ShortButton");
				// The command lives on the page's view model, not on the order, so the binding
				// path starts at the page's BindingContext. The order itself reaches the command
				// as its parameter through the "." binding below.
				var page = (root as Xamarin.Forms.Element)?.FindByName<object>("OrderCategory");
				reorderButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Xamarin.Forms.Binding("BindingContext.ReorderItemsCommand", source: page));
				reorderButton.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, ".");
				// The button stays visible when ShowReorderButton is false and is only disabled,
				// and DisabledStyle gives it the look for that state.
				reorderButton.SetBinding(Xamarin.Forms.VisualElement.IsEnabledProperty, "ShowReorderButton");
				reorderButton.DisabledStyle = (Xamarin.Forms.Style)GetResource("Body2ShortButtonDisabled");
				header.Children.Add(reorderButton);
				cardContent.Children.Add(header);

				var itemsFrame = new Xamarin.Forms.Frame();
				itemsFrame.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
				itemsFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(0));
				itemsFrame.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
				itemsFrame.SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, Xamarin.Forms.Color.White);

				var itemsContent = new Xamarin.Forms.StackLayout();
				itemsContent.SetValue(Xamarin.Forms.StackLayout.SpacingProperty, 0d);

				var itemsList = new Xamarin.Forms.StackLayout();
				itemsList.SetValue(Xamarin.Forms.StackLayout.SpacingProperty, 0d);
				// BindableLayout adds one child per entry in VisibleOrderItems and rebuilds the
				// children when that source is replaced or, if it is observable, when it changes.
				itemsList.SetBinding(Xamarin.Forms.BindableLayout.ItemsSourceProperty, "VisibleOrderItems");
				itemsList.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(0, 0, 0, 12));
				// Each item view comes from the page's LoadRecentOrderItemTemplate, so root must
				// be the OrderCategoryPage itself; any other object makes this cast throw.
				var itemTemplate = new Xamarin.Forms.DataTemplate(((OrderCategoryPage)root).LoadRecentOrderItemTemplate);
				itemsList.SetValue(Xamarin.Forms.BindableLayout.ItemTemplateProperty, itemTemplate);
				itemsContent.Children.Add(itemsList);

				var showHideLabel = new Simplicity.UI.XF.Label();
				showHideLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, "ShowHideText");
				showHideLabel.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, "ShowHideIsVisible");
				showHideLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
				showHideLabel.SetValue(Xamarin.Forms.Label.PaddingProperty, new Xamarin.Forms.Thickness(16d));
				showHideLabel.SetValue(Xamarin.Forms.Label.TextDecorationsProperty, Xamarin.Forms.TextDecorations.Underline);
				var showHideTap = new Xamarin.Forms.TapGestureRecognizer();
				// Unlike the reorder button, the tap binds against the order's own context, so
				// each card toggles its own item list.
				showHideTap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, "ToggleShowHideCommand");
				showHideLabel.GestureRecognizers.Add(showHideTap);
				itemsContent.Children.Add(showHideLabel);

				itemsFrame.SetValue(Xamarin.Forms.ContentView.ContentProperty, itemsContent);
				cardContent.Children.Add(itemsFrame);
				card.SetValue(Xamarin.Forms.ContentView.ContentProperty, cardContent);
				return card;
			}

			/// <summary>
			/// Checks root's own resources first, then falls back to the application's resources.
			/// For example, a "Grey60" defined on the page wins over one defined in the app. A key
			/// found in neither place makes the application indexer throw KeyNotFoundException.
			/// </summary>
			private object GetResource(string key)
			{
				if (root is Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
					return value;
				return Xamarin.Forms.Application.Current.Resources[key];
			}
		}
	}
}
