/*
 * Shows the first registration step, binding the page to a new RegistrationViewModel built from
 * the constructor arguments. The page listens for the view model's ValidationCompleted only while
 * visible, and each appearance sets CurrentStep back to 1.0.
 */
using PriroTix.UI.Core;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage1 : BasePage
    {
        #region Fields
        readonly RegistrationViewModel m_ViewModel;
        #endregion

        public RegistrationPage1(bool fromCheckout = false)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The field and BindingContext hold the same instance, so lifecycle handlers act on
            // the bound view model.
            BindingContext = m_ViewModel = new RegistrationViewModel(fromCheckout);
        }

        public RegistrationPage1(bool fromCheckout, PageType continueTo) 
        {
            InitializeComponent();

            // The navigation bar is hidden only when continuing to Game.
            if (continueTo == PageType.Game) {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            BindingContext = m_ViewModel = new RegistrationViewModel(fromCheckout, continueTo);
        }

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            m_ViewModel.ValidationCompleted += OnValidationCompleted;
            m_ViewModel.CurrentStep = 1.0;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the subscription in OnAppearing, so repeated appearances don't attach the
            // handler twice.
            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
        }
        #endregion

        #region Private Methods
        void OnValidationCompleted()
        {
        }
        #endregion
    }
}
