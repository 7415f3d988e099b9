/*
 * Builds the list-cell template for recent orders: each cell stacks the order date, total, a
 * reorder button, the order's items and a show/hide label. Everything binds to the cell's item, so
 * the visible state comes from that item's properties.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;

namespace PriroTix.UI.Views
{
	public partial class OrderCategoryPage : BasePage
	{
		private DataTemplate CreateRecentOrderTemplate()
		{
			// The lambda runs for each cell the list creates, so every cell gets its own controls
			// bound to its own item.
			return new DataTemplate(() =>
			{
				var orderDateLabel = new Label();
				orderDateLabel.SetBinding(Label.TextProperty, nameof(RecentOrder.OrderDateTime));

				var orderTotalLabel = new Label();
				orderTotalLabel.SetBinding(Label.TextProperty, nameof(RecentOrder.OrderTotal));

				var reorderButton = new Button();
				// Binding to "." passes the whole item as the command parameter.
				reorderButton.SetBinding(Button.CommandParameterProperty, ".");
				reorderButton.SetBinding(VisualElement.IsVisibleProperty, nameof(RecentOrder.ShowReorderButton));

				var orderItemsLayout = new StackLayout();
				// BindableLayout adds one child per entry in VisibleOrderItems.
				orderItemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(RecentOrder.VisibleOrderItems));

				var showHideTap = new TapGestureRecognizer();
				showHideTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(RecentOrder.ToggleShowHideCommand));

				var showHideLabel = new Label();
				showHideLabel.SetBinding(Label.TextProperty, nameof(RecentOrder.ShowHideText));
				showHideLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(RecentOrder.ShowHideIsVisible));
				// Tapping the label runs the item's ToggleShowHideCommand.
				showHideLabel.GestureRecognizers.Add(showHideTap);

				return new ViewCell
				{
					View = new StackLayout
					{
						Children =
						{
							orderDateLabel,
							orderTotalLabel,
							reorderButton,
							orderItemsLayout,
							showHideLabel
						}
					}
				};
			});
		}
	}
}
