/*
 * Code-behind for the fourth registration step, sharing one RegistrationViewModel handed in
 * through the constructor. On each password text change it checks four character rules: lower
 * case, upper case, digit, and symbol or punctuation. It sets each rule's icon and label colour,
 * then writes the combined result to the view model's PasswordRequirementsValid. When the view
 * model raises ContinueToScrollDown, the page scrolls its form into view.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage4 : BasePage
    {
        RegistrationViewModel m_ViewModel;

        public RegistrationPage4( RegistrationViewModel viewModel)
        {
            InitializeComponent();

            // One assignment makes the field and the bindings refer to the same instance, so
            // handler writes reach what the XAML shows.
            this.BindingContext = m_ViewModel = viewModel;

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // Subscribed once per page instance in the constructor, not on each appearance.
            m_ViewModel.ContinueToScrollDown += ContinueToScrollDown;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so coming back to this page sets the step to 4 again.
            m_ViewModel.CurrentStep = 4;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void MaterialEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Starts true and any failing rule clears it; for "abC1" three rules pass but the
                // fourth finds no symbol or punctuation, so the result is false.
                bool isRequirementMet = true;

                if (e.NewTextValue.Any(char.IsLower))
                {
                    LowerCaseImage.Source = "CheckCircleOutline";
                    LowerCaseText.TextColor = Color.White;
                }
                else
                {
                    LowerCaseImage.Source = "HighlightOff";
                    // An unmet rule shows a dimmed, partly transparent white label instead of full
                    // white.
                    LowerCaseText.TextColor = Color.FromHex("#80FFFFFF");

                    isRequirementMet = false;
                }

                if (e.NewTextValue.Any(char.IsUpper))
                {
                    UpperCaseImage.Source = "CheckCircleOutline";
                    UpperCaseText.TextColor = Color.White;
                }
                else
                {
                    UpperCaseImage.Source = "HighlightOff";
                    UpperCaseText.TextColor = Color.FromHex("#80FFFFFF");

                    isRequirementMet = false;
                }

                if (e.NewTextValue.Any(char.IsDigit))
                {
                    NumbersImage.Source = "CheckCircleOutline";
                    NumbersText.TextColor = Color.White;
                }
                else
                {
                    NumbersImage.Source = "HighlightOff";
                    NumbersText.TextColor = Color.FromHex("#80FFFFFF");

                    isRequirementMet = false;
                }

                // Either category counts, so "$" (a symbol) and "!" (punctuation) both satisfy
                // this rule.
                if (e.NewTextValue.Any(char.IsSymbol) || e.NewTextValue.Any(char.IsPunctuation))
                {
                    SpecialCharacterImage.Source = "CheckCircleOutline";
                    SpecialCharacterText.TextColor = Color.White;
                }
                else
                {
                    SpecialCharacterImage.Source = "HighlightOff";
                    SpecialCharacterText.TextColor = Color.FromHex("#80FFFFFF");

                    isRequirementMet = false;
                }

                m_ViewModel.PasswordRequirementsValid = isRequirementMet;
            }
            else
            {
                // Null or empty text resets all four rules to unmet and reports the password as
                // invalid.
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

        void ContinueToScrollDown(object sender, EventArgs e)
        {
            // Animated scroll that brings the end of ValidationForm into view.
            RegistrationPageScrollView.ScrollToAsync(ValidationForm, ScrollToPosition.End, true);
        }


    }
}
