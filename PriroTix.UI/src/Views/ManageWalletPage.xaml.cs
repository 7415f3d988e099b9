/*
 * Builds a XAML-compiled page whose bindings resolve against a new WalletViewModel, and hides the
 * navigation bar when the page is shown.
 */
using PriroTix.UI.ViewModels;
using PriroTix.UI.CustomRenderers;
using PriroTix.AppResources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF;
using FFImageLoading.Forms;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageWalletPage : BasePage
    {
        public ManageWalletPage()
        {
            InitializeComponent();

            BindingContext = new WalletViewModel();

            // This takes effect only when the page is hosted inside a NavigationPage stack.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
