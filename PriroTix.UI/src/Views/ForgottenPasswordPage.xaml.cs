/*
 * Code-behind for a Xamarin.Forms page with its navigation bar hidden; it binds to a new
 * forgotten-password view model and, on each appearance, passes that model's command to
 * FormFieldHelper.FindSubmitField and sets a white background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PriroTix.AppResources;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Validations;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgottenPasswordPage : BasePage
    {
        private ForgottenPasswordViewModel m_ViewModel;

        public ForgottenPasswordPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);

            // The same instance is kept in m_ViewModel so OnAppearing can reach its command
            // without casting BindingContext.
            this.BindingContext = m_ViewModel = new ForgottenPasswordViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            FormFieldHelper.FindSubmitField(this, m_ViewModel.ForgottenPasswordCommand);

            BackgroundColor = Color.White;
        }
    }
}
