/*
 * Builds a developer file-selection page around the view model it is given and hides its
 * navigation bar. On a hardware back press it leaves the app where it is while a popup is open,
 * and otherwise navigates back through the shared navigation helper.
 */
using Simplicity.UI.XF.Popup;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeveloperFileSelectPage : BasePage
    {
        readonly DeveloperPageViewModel m_ViewModel;

        public DeveloperFileSelectPage(DeveloperPageViewModel viewModel)
        {
            InitializeComponent();
            m_ViewModel = viewModel;
            BindingContext = m_ViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // A non-empty popup stack means a popup is showing, and the page takes no back action
            // of its own.
            bool isPopPageNavigation = PopupNavigation.Instance.PopupStack.Count > 0;

            if (!isPopPageNavigation)
            {
                // Both branches return true, which cancels the default Xamarin.Forms back
                // handling, so going back happens only through NavigationHelper.
                isPopPageNavigation = true;
                NavigationHelper.GoBack(true);
            }

            return isPopPageNavigation;
        }
    }
}
