/*
 * Page whose constructor loads its compiled XAML, binds a fresh LostOrStolenViewModel and hides
 * the navigation bar.
 */
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.AppResources;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LostOrStolenPage : BasePage
    {
        public LostOrStolenPage()
        {
            InitializeComponent();
            BindingContext = new LostOrStolenViewModel();
            // This only has an effect when the page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
