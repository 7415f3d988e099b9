/*
 * Gives the page a new view model as its binding context, loads the XAML, then initializes the
 * view model.
 */
using PriroTix.Core.ViewModels;

using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryItemPage: BasePage
	{
		public OrderHistoryItemPage()
		{
            BindingContext = vm = new OrderHistoryItemPageViewModel();
			InitializeComponent ();
            vm.Init();
		}
    }
}
