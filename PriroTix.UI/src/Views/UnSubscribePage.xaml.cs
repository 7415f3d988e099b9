/*
 * Code-behind for an unsubscribe screen: it binds a view model built from the two constructor
 * strings, sets bar colours on appearing, passes the back button to the view model, and enables
 * submitting once the confirmation checkbox is clicked.
 */
using Simplicity.Internationalization;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnSubscribePage : BasePage
    {
        UnSubscribeViewModel m_ViewModel;

        public UnSubscribePage(string requestRSN, string labelCode)
        {
            InitializeComponent();
            // The same instance is kept in m_ViewModel so later handlers can call it directly.
            BindingContext = m_ViewModel = new UnSubscribeViewModel(requestRSN, labelCode);
        }

        protected override bool OnBackButtonPressed()
        {
            m_ViewModel.BackPreviousPageAsync();
            return false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BarHelper.SetTopBarColors(PeltebexColor.PeltebexGreen, Color.White, false);
            BackgroundColor = Color.White;
        }

        void ConfirmCheckBox_Clicked(object sender, System.EventArgs e)
        {
            EnableSubmitButton();
        }

        /// <summary>
        /// Every click sets the enabled state; nothing on this page turns it off again.
        /// </summary>
        void EnableSubmitButton()
        {
            SubmitButtonLayout.IsEnabled = true;
            // The indexer throws if the application resources lack this key.
            SubmitButton.Style = (Style)Application.Current.Resources["greenButtonStyle"];
            // Keeps the view model's flag in step with the enabled button.
            m_ViewModel.SubmitEnabled = true;
        }
    }
}
