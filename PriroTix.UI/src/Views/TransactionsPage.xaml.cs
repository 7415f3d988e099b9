using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// Page that displays the list of transactions
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsPage : BasePage
    {
        /// <summary>
        /// View model backing the page
        /// </summary>
        TransactionViewModel m_ViewModel;

        /// <summary>
        /// Initializes a new instance of <see cref="TransactionsPage"/> class.
        /// </summary>
        public TransactionsPage()
        {
            InitializeComponent();

            // The view model drives both states. NoTransactionsFound hides the list and shows the
            // empty message. The no-connection label sits inside that message block, so it only
            // appears when NoTransactionsFound is also true.
            BindingContext = m_ViewModel = new TransactionViewModel();

            // Remove the NavigationBar of the page as it is rendered with a custom one in the layout
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Handles when an item in the list was selected
        /// Deselects them all since no details for a trasaction are supported
        /// </summary>
        /// <param name="sender">The object that fired this event</param>
        /// <param name="e">Event arguments</param>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
