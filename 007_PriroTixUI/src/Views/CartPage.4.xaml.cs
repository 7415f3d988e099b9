using Xamarin.Forms;

namespace PriroTix.UI.Views
{
	public partial class CartPage
	{
		private DataTemplate CreateDescriptionTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Spacing = 0d
				};

				var label = new Simplicity.UI.XF.Label();
				label.SetBinding(Simplicity.UI.XF.Label.TextProperty, "Description");
				// A missing key gives null here, and unboxing null to Color throws.
				label.TextColor = (Color)FindStaticResource("Grey60");
				label.Style = (Style)FindStaticResource("Support2");
				label.HorizontalOptions = LayoutOptions.StartAndExpand;
				label.HorizontalTextAlignment = TextAlignment.Start;

				layout.Children.Add(label);
				return layout;
			});
		}

		/// <summary>
		/// Looks in the page's own resources first, then the application's, so a page-level key
		/// overrides an app-wide one. Returns null when neither has the key.
		/// </summary>
		private object FindStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return value;
			}

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}

			return null;
		}
	}
}
