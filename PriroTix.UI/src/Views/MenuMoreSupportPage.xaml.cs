/*
 * Builds a support menu page with no navigation bar and a blank back-button title, binds a fresh
 * view model, and sets the light-background status bar style whenever the page appears.
 */
using Simplicity.UI.XF;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMoreSupportPage : BasePage
    {
        public MenuMoreSupportPage()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new MenuMoreSupportViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance rather than once in the constructor, so the status bar style
            // is reapplied whenever this page is shown again.
            BarHelper.StatusBarLightBackground();
        }
    }
}
