using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PriroTix.UI.Controls;
using PriroTix.AppResources;
using PriroTix.UI.Behaviors;
using PriroTix.UI.ViewModels;

using Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
	/// <summary>
	/// The page1 of the Find Peltebex page.
	/// </summary>
	public partial class FindPeltebexPage1 : BasePage
	{
		/// <summary>
		/// Creates the template of an address row: the main text, the second address line and a chevron.
		/// Tapping the row runs the page's select address command with the row's item.
		/// </summary>
		private DataTemplate CreateAddressTemplate()
		{
			return new DataTemplate(() =>
			{
				var row = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(0),
					Spacing = 0,
					Padding = new Thickness(0)
				};

				var tap = new TapGestureRecognizer();
				// The binding's source is the page, not the row's item, so the command comes from
				// the page's view model while the row's BindingContext stays the address item.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectAddressCommand", source: this));
				// Passes the whole row item as the command parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				row.GestureRecognizers.Add(tap);

				// Input transparent so taps on the labels fall through to the row's recognizer.
				var texts = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					InputTransparent = true
				};

				var mainTextLabel = new Simplicity.UI.XF.Label();
				mainTextLabel.SetBinding(Simplicity.UI.XF.Label.FormattedTextProperty, new Binding("FormattedStringMainText"));
				mainTextLabel.Style = (Style)LookupResource("Body2Snug");
				mainTextLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				mainTextLabel.TextColor = (Color)LookupResource("Grey60");
				mainTextLabel.VerticalTextAlignment = TextAlignment.Center;
				// Highlighted runs of the formatted main text show in black against the grey base
				// colour.
				mainTextLabel.SetValue(Simplicity.UI.XF.Label.HighlightColorProperty, Color.Black);
				texts.Children.Add(mainTextLabel);

				var addressLineLabel = new Simplicity.UI.XF.Label();
				addressLineLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, new Binding("AddressInfo.AddressLine2"));
				addressLineLabel.FontSize = 16;
				// The style is applied after FontSize, so a font size set in the style would
				// replace the 16.
				addressLineLabel.Style = (Style)LookupResource("Body1Snug");
				addressLineLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				addressLineLabel.TextColor = (Color)LookupResource("Grey60");
				addressLineLabel.VerticalTextAlignment = TextAlignment.Center;
				texts.Children.Add(addressLineLabel);

				row.Children.Add(texts);

				var chevron = new Image
				{
					Source = "ChevronRight",
					Margin = new Thickness(5, 16, 0, 16)
				};
				row.Children.Add(chevron);

				return row;
			});
		}

		/// <summary>
		/// Finds a resource in the page's resources, then in the application's.
		/// </summary>
		private object LookupResource(string key)
		{
			// Page resources win over application resources with the same key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// Indexing throws KeyNotFoundException when the key is in neither dictionary.
			return Application.Current.Resources[key];
		}
	}
}
