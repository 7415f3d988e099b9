/*
 * Sets up a page with no navigation bar, bound to a new MenuMoreViewModel, and makes the shared
 * tab bar show the More entry as active whenever the page appears.
 */
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuMorePage : BasePage
	{
		public MenuMorePage()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);
			NavigationPage.SetBackButtonTitle(this, "");

			BindingContext = new MenuMoreViewModel();
		}

		protected override void OnAppearing()
		{
			// Only switches the tab bar when its fourth menu item isn't already active, so
			// returning to an already-selected More tab leaves the state as it is.
			if (!ApplicationModel.Instance.TabBarViewModel.TabBarMenuItem4.IsActive)
			{
				ApplicationModel.Instance.TabBarViewModel.SetMoreActiveOnMenu();
			}
			base.OnAppearing();
		}
	}
}
