/*
 * Sets up the page's components, then gives rightLabel a data template that shows a bound
 * Description in one grey, left-aligned label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Simplicity.UI;
using Simplicity.UI.Item;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderHistoryItemPage : BasePage
	{
		/// <summary>
		///  Create an instance of the class.
		/// </summary>
		public OrderHistoryItemPage()
		{
			// Must run first so that rightLabel exists before the template is assigned to it.
			InitializeComponent();

			#region Description
			// The factory runs each time content is created from the template, so each use gets
			// its own stack and label.
			DataTemplate DescriptionTemplate = new DataTemplate(() =>
			{	
				StackLayout stack = new StackLayout()
				{
					Spacing = 0
				};

				Simplicity.UI.XF.Label label = new Simplicity.UI.XF.Label()
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					HorizontalTextAlignment = TextAlignment.Start,
					Style = (Style)Application.Current.Resources["Support1"],
					TextColor = (Color)Application.Current.Resources["Grey60"],
				};
				// "Description" resolves against the binding context of the created content.
				label.SetBinding(Label.TextProperty, new Binding("Description"));

				stack.Children.Add(label);

				return stack;
			});
			rightLabel.SetValue(DataTemplateItem.DataTemplateProperty, DescriptionTemplate);
            #endregion

        }
    }
}
