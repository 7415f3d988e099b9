/*
 * Code-behind for the order payment page: it builds the wallet card list and binds a new view
 * model, then asks it to validate gift and reward entries when they lose focus.
 */
using Simplicity.UI.XF;
using PriroTix.UI.Core;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPaymentPage : BasePage
    {
        private OrderPaymentViewModel m_ViewModel;
        public OrderPaymentPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because WalletCards exists only once the XAML is
            // loaded.
            BindableLayout.SetItemTemplate(WalletCards, LoadDataTemplate());

            // The field keeps the binding context instance so the focus handlers validate the same
            // view model.
            BindingContext = m_ViewModel = new OrderPaymentViewModel();

            // Hides the bar when the page is shown inside a NavigationPage.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Validation runs on focus loss rather than on each keystroke.
        /// </summary>
        private void GiftEntry_Unfocused(object sender, FocusEventArgs e)
        {
            m_ViewModel.ValidateGift();
        }

        private void RewardEntry_Unfocused(object sender, FocusEventArgs e)
        {
            m_ViewModel.ValidateReward();
        }
    }
}
