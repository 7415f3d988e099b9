/*
 * Builds a data template whose factory creates a zero-spacing stack holding one label bound to
 * each item's Description property.
 */
using Xamarin.Forms;

namespace PriroTix.UI.Views
{
	public partial class CartPage
	{
		private DataTemplate CreateDescriptionTemplate()
		{
			// The factory runs for each item the template renders, so every item gets its own
			// label and binding.
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Spacing = 0d
				};

				var label = new Simplicity.UI.XF.Label();
				label.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Description");
				label.TextColor = (Color)FindStaticResource("Grey60");
				label.Style = (Style)FindStaticResource("Support2");
				label.HorizontalOptions = LayoutOptions.StartAndExpand;
				label.HorizontalTextAlignment = TextAlignment.Start;

				layout.Children.Add(label);
				return layout;
			});
		}
	}
}
