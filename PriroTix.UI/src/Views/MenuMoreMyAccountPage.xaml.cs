/*
 * Builds an account menu page that hides its navigation bar, binds a new view model per page
 * instance, and applies light-background status bar styling whenever the page appears.
 */
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMoreMyAccountPage : BasePage
    {
        public MenuMoreMyAccountPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // An empty title leaves the back button on pages pushed from here without text.
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new MenuMoreMyAccountViewModel();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not once in the constructor, so the styling is reapplied
            // when returning to this page.
            BarHelper.StatusBarLightBackground();
        }
    }
}
