/*
 * Builds a page with no navigation bar, binds it to a new view model, sets the status bar style
 * whenever it appears, and passes tap-effect events to that view model.
 */
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMoreAboutPage : BasePage
    {
        public MenuMoreAboutPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The empty title leaves pages pushed from here with no text beside their back arrow.
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new MenuMoreAboutViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the style returns after another page changes it.
            BarHelper.StatusBarLightBackground();
        }

        void TapEffect_Tapped(object sender, TapActionEventArgs args)
        {
            // Taps are ignored if the binding context is null or of another type.
            if (BindingContext is MenuMoreAboutViewModel viewModel)
                viewModel.Tapped(sender, args);
        }
    }
}
