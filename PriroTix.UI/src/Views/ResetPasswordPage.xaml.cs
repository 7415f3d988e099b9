/*
 * Shows a password reset form backed by a view model built from the request identifier, and
 * updates four requirement indicators live as the password is typed. The combined result of those
 * checks is pushed into the view model as a single flag. While the page is visible it listens for
 * the view model's validation-completed event and moves focus accordingly. The handler is attached
 * in OnAppearing and detached in OnDisappearing. The back button is intercepted and routed through
 * the navigation helper with a false result.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : BasePage
    {
        ResetPasswordViewModel m_ViewModel;

        public ResetPasswordPage(string requestRSN)
        {
            try
            {
                InitializeComponent();

                NavigationPage.SetBackButtonTitle(this, "");
                NavigationPage.SetHasNavigationBar(this, false);
                BindingContext = m_ViewModel = new ResetPasswordViewModel(requestRSN);
                BackgroundColor = Color.White;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pairing this with the removal in OnDisappearing keeps repeated appearances from
            // stacking duplicate handlers on the same view model.
            m_ViewModel.ValidationCompleted += OnValidationCompleted;

            FormFieldHelper.FindSubmitField(this, m_ViewModel.UpdateCommand);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
        }

        void OnValidationCompleted()
        {
            ValidationFocus();
        }

        void MaterialEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text skips the checks and resets every indicator to unmet, with the
            // flag false.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Starts true and any failed rule clears it, so all four must hold. For example,
                // "abc1!" has lowercase, a digit and punctuation but no uppercase, so the flag
                // ends false.
                bool isValid = true;

                if (e.NewTextValue.Any(x => char.IsLower(x)))
                {
                    LowerCaseImage.Source = "CheckCircleOutline";
                    LowerCaseText.TextColor = Color.White;
                }
                else
                {
                    LowerCaseImage.Source = "HighlightOff";
                    // The unmet colour is white with an alpha of 0x80, so unmet rules look dimmed
                    // rather than hidden.
                    LowerCaseText.TextColor = Color.FromHex("#80FFFFFF");
                    isValid = false;
                }
                if (e.NewTextValue.Any(x => char.IsUpper(x)))
                {
                    UpperCaseImage.Source = "CheckCircleOutline";
                    UpperCaseText.TextColor = Color.White;
                }
                else
                {
                    UpperCaseImage.Source = "HighlightOff";
                    UpperCaseText.TextColor = Color.FromHex("#80FFFFFF");
                    isValid = false;
                }
                if (e.NewTextValue.Any(x => char.IsDigit(x)))
                {
                    NumbersImage.Source = "CheckCircleOutline";
                    NumbersText.TextColor = Color.White;
                }
                else
                {
                    NumbersImage.Source = "HighlightOff";
                    NumbersText.TextColor = Color.FromHex("#80FFFFFF");
                    isValid = false;
                }
                // Either a symbol such as '+' or punctuation such as '!' satisfies the rule. A
                // space is neither, so it does not count.
                if (e.NewTextValue.Any(x => char.IsSymbol(x)) || e.NewTextValue.Any(x => char.IsPunctuation(x)))
                {
                    SpecialCharacterImage.Source = "CheckCircleOutline";
                    SpecialCharacterText.TextColor = Color.White;
                }
                else
                {
                    SpecialCharacterImage.Source = "HighlightOff";
                    SpecialCharacterText.TextColor = Color.FromHex("#80FFFFFF");
                    isValid = false;
                }

                // The view model gets only the combined result, not which rule failed.
                m_ViewModel.PasswordRequirementsValid = isValid;
            }
            else
            {
                LowerCaseImage.Source = "HighlightOff";
                LowerCaseText.TextColor = Color.FromHex("#80FFFFFF");
                UpperCaseImage.Source = "HighlightOff";
                UpperCaseText.TextColor = Color.FromHex("#80FFFFFF");
                NumbersImage.Source = "HighlightOff";
                NumbersText.TextColor = Color.FromHex("#80FFFFFF");
                SpecialCharacterImage.Source = "HighlightOff";
                SpecialCharacterText.TextColor = Color.FromHex("#80FFFFFF");

                m_ViewModel.PasswordRequirementsValid = false;
            }
        }

        public override void BackButtonTapped(HandledEventArgs e)
        {
            // Marking the event handled suppresses the default back navigation, so the helper call
            // below is the only navigation that happens.
            e.Handled = true;

            NavigationHelper.ReturnFromResetPassword(false);
        }
    }
}
