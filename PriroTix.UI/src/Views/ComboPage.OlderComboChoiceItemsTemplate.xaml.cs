/*
 * Builds in code a data template for one combo choice: a header, a wrapping row of option items
 * and two red validation messages whose visibility follows the item's flags. The styles, colours,
 * fonts and option item template it uses are looked up by key, first in the page's resources and
 * then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Ui = Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ComboPage : BasePage
	{

		public ComboPage()
		{
			InitializeComponent();
		}

		private DataTemplate CreateComboChoiceItemsTemplate()
		{
			// The factory runs each time the template makes a view, so every item gets its own
			// view tree, and the string bindings resolve against that item's binding context.
			return new DataTemplate(() =>
			{
				var stackLayout = new StackLayout();
				stackLayout.Spacing = 0;
				stackLayout.Margin = new Thickness(0, 24, 0, 0);

				var headerLabel = new Ui.Label();
				headerLabel.SetBinding(Ui.Label.TextProperty, "ComboOptionsHeader");
				headerLabel.Style = FindResource<Style>("XSHeading4");
				headerLabel.TextColor = FindResource<Color>("Black");
				headerLabel.Margin = new Thickness(6, 0, 0, 0);
				stackLayout.Children.Add(headerLabel);

				var optionsLayout = new Ui.FlexLayout();
				// Each option is drawn with the "DefaultTemplate" resource; with wrapping and
				// SpaceBetween, each full row spreads its items across the width.
				optionsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ComboOptions");
				optionsLayout.Wrap = FlexWrap.Wrap;
				optionsLayout.AlignContent = FlexAlignContent.Start;
				optionsLayout.AlignItems = FlexAlignItems.Start;
				optionsLayout.JustifyContent = FlexJustify.SpaceBetween;
				BindableLayout.SetItemTemplate(optionsLayout, FindResource<DataTemplate>("DefaultTemplate"));
				stackLayout.Children.Add(optionsLayout);

				var atLeastOneLabel = new Ui.Label();
				// Both messages always stay in the layout and only toggle visibility, so their
				// text is set once as a fixed resource string instead of being bound.
				atLeastOneLabel.SetBinding(Ui.Label.IsVisibleProperty, "ComboOptionsMustBeSelectedAtLeastOne");
				atLeastOneLabel.Margin = new Thickness(0, 10, 0, 8);
				atLeastOneLabel.FontSize = 14;
				atLeastOneLabel.SetValue(Ui.Label.LineHeightDPProperty, 24d);
				atLeastOneLabel.FontFamily = FindResource<string>("PeltebexSixInch");
				atLeastOneLabel.SetValue(Ui.Label.TextProperty, PriroTix.AppResources.OrderCustomisationPage.Build_Extra_Option_Required_Message);
				atLeastOneLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				atLeastOneLabel.TextColor = FindResource<Color>("TomatoRed");
				stackLayout.Children.Add(atLeastOneLabel);

				var onlyOneLabel = new Ui.Label();
				onlyOneLabel.SetBinding(Ui.Label.IsVisibleProperty, "ComboOptionsMustBeSelectedOnlyOne");
				onlyOneLabel.Margin = new Thickness(0, 10, 0, 8);
				onlyOneLabel.FontSize = 14;
				onlyOneLabel.SetValue(Ui.Label.LineHeightDPProperty, 24d);
				onlyOneLabel.FontFamily = FindResource<string>("PeltebexSixInch");
				onlyOneLabel.SetValue(Ui.Label.TextProperty, PriroTix.AppResources.OrderCustomisationPage.Build_Extra_Option_Required_Message_OnlyOne);
				onlyOneLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				onlyOneLabel.TextColor = FindResource<Color>("TomatoRed");
				stackLayout.Children.Add(onlyOneLabel);

				return stackLayout;
			});
		}

		/// <summary>
		/// A page resource hides an application resource with the same key; a key missing from
		/// both, or a value of another type, makes this throw.
		/// </summary>
		private T FindResource<T>(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (T)value;
			return (T)global::Xamarin.Forms.Application.Current.Resources[key];
		}
	}
}
