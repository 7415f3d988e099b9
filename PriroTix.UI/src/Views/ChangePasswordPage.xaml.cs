/*
 * Hosts the password change form: the page builds its own view model, binds to it, and while
 * visible listens for the model's validation-completed event to call ValidationFocus. Appearing
 * also focuses the first entry, passes the page and the update command to
 * FormFieldHelper.FindSubmitField, and sets the top bar and background colors.
 */
using PriroTix.AppResources;
using PriroTix.UI.Behaviors;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : BasePage
    {
        ChangePasswordViewModel m_ViewModel;

        public ChangePasswordPage()
        {
            InitializeComponent();
            m_ViewModel = new ChangePasswordViewModel();
            BindingContext = m_ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed here and removed in OnDisappearing, so each time the page reappears it
            // holds one handler rather than stacking duplicates.
            m_ViewModel.ValidationCompleted += OnValidationCompleted;

            FirstEntry.Focus();
            FormFieldHelper.FindSubmitField(this, m_ViewModel.UpdateCommand);

            BarHelper.SetTopBarColors(PeltebexColor.PeltebexGreen, Color.White, false);

            BackgroundColor = Color.White;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
        }

        private void OnValidationCompleted()
        {
            ValidationFocus();
        }
    }
}
