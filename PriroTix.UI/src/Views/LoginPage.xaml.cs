/*
 * Shows a login screen backed by a LoginViewModel that each constructor creates. Both constructors
 * run the XAML setup and shared page setup, then choose a navigation-bar template from resources.
 * The page listens for the view model's ValidationCompleted event only while it is on screen.
 */
using Simplicity.UI.XF;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage: BasePage
    {
        /// <summary>
        /// Set once in either constructor and also used as BindingContext; the appearing and
        /// disappearing handlers rely on it being non-null.
        /// </summary>
        private readonly LoginViewModel m_ViewModel;
        public LoginPage(bool fromCheckout = false)
        {
            InitializeComponent();
            InitializePage();
            ControlTemplate = (ControlTemplate)ResourceHelper.GetResource("NavigationBarCancelTemplate");
             BindingContext = m_ViewModel = new LoginViewModel(fromCheckout);
        }

        public LoginPage(PageType continueToPage, bool fromCheckout = false)
        {
            InitializeComponent();
            InitializePage();
            // Continuing to the Game page keeps the cancel-style bar, as the first constructor
            // uses; every other page type gets the white back template.
            if (continueToPage == PageType.Game)
            {
                ControlTemplate = (ControlTemplate)ResourceHelper.GetResource("NavigationBarCancelTemplate");
            }
            else
            {
                ControlTemplate = (ControlTemplate)ResourceHelper.GetResource("NavigationBarWhiteBackNoLineTemplate");
            }
            BindingContext = m_ViewModel = new LoginViewModel(continueToPage, fromCheckout);
        }

        private void InitializePage()
        {
            // Initialize ui elements
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            // Hides the platform navigation bar and blanks the back-button title shown on pages
            // pushed after this one.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            BackgroundColor = Color.White;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and removing the handler in OnDisappearing stops handlers from
            // stacking when the page appears more than once.
            m_ViewModel.ValidationCompleted += OnValidationCompleted;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
        }

        private void OnValidationCompleted()
        {
        }
    }
}
