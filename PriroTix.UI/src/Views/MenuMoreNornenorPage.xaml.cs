/*
 * Builds a page bound to its own new view model, with the navigation bar hidden and a dark status
 * bar on each appearance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.Views 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMoreNornenorPage : BasePage
    {
        public MenuMoreNornenorPage()
        {
            InitializeComponent();
            BindingContext = new MenuMoreNornenorViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Called on every appearance rather than in the constructor, so the status bar is set
            // again whenever the page comes back into view.
            BarHelper.StatusBarDarkBackground();
        }
    }
}
