/*
 * Drives the second registration step on a view model shared with the other steps. While the page
 * is visible it listens to that model's events: one moves focus to the email field and one scrolls
 * the form to its end. The subscriptions are added on appearing and removed on disappearing.
 */
using System;

using PriroTix.UI.CustomRenderers;
using PriroTix.UI.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage2 : BasePage
    {
        private RegistrationViewModel m_ViewModel;

        public RegistrationPage2(RegistrationViewModel viewModel)
        {
            InitializeComponent();
            // One instance serves as both binding context and event source, so this page's fields
            // edit the same registration state.
            BindingContext = m_ViewModel = viewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning from another step sets the step back to 2.
            m_ViewModel.CurrentStep = 2;

            // Each subscription added here is removed in OnDisappearing, so handlers never stack
            // over repeated visits.
            m_ViewModel.ValidationCompleted += OnValidationCompleted;
            m_ViewModel.ContinueToEmailAddressField += ViewModelContinueToEmailAddressField;
            m_ViewModel.ContinueToScrollDown += ContinueToScrollDown;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
            m_ViewModel.ContinueToEmailAddressField -= ViewModelContinueToEmailAddressField;
            m_ViewModel.ContinueToScrollDown -= ContinueToScrollDown;
        }

        private void OnValidationCompleted()
        {

        }

        private void ViewModelContinueToEmailAddressField(object sender, EventArgs e)
        {
            // Focus moves only when the telephone field's return key is set to Next.
            if (TelephoneEntry.ReturnType == ReturnType.Next)
            {
                EmailEntry.Focus();
            }
        }
        private void ContinueToScrollDown(object sender, EventArgs e)
        {
            // The animated scroll is started but not awaited, so the handler returns at once.
            RegistrationPageScrollView.ScrollToAsync(ValidationForm, ScrollToPosition.End, true);
        }
    }
}
