/*
 * Shows an account-deletion confirmation page for the given email, keeping the delete button
 * disabled until the view model reports that the terms were approved. The page subscribes to the
 * view model's completion events each time it appears and unsubscribes when it disappears.
 */
using Simplicity.Core;
using PriroTix.UI.Services;
using PriroTix.UI.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccountPage : BasePage
    {
        DeleteAccountViewModel m_ViewModel;

        public DeleteAccountPage(string email)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The same view model feeds the XAML bindings and is kept for event wiring.
            BindingContext = m_ViewModel = new DeleteAccountViewModel(email);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reset on every appearance, so the button starts disabled even when returning to the
            // page.
            DeleteAccountButton.IsEnabled = false;
            m_ViewModel.HeaderHeight = GetHeaderHeight();
            m_ViewModel.ValidationCompleted += OnValidationCompleted;
            m_ViewModel.DeleteAccountCompleted += OnDeleteAccountCompleted;
            BackgroundColor = Color.White;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            m_ViewModel.ValidationCompleted -= OnValidationCompleted;
            m_ViewModel.DeleteAccountCompleted -= OnDeleteAccountCompleted;
        }

        private void OnValidationCompleted()
        {
        }

        private void CustomCheckBox_Clicked(object sender, EventArgs e)
        {
            ToggleDeleteAccountApproval();
        }

        private void ToggleDeleteAccountApproval()
        {
            // The button mirrors the approval flag, so unchecking disables it again.
            DeleteAccountButton.IsEnabled = m_ViewModel.ApprovedTermsAndConditions;
        }

        private void OnDeleteAccountCompleted()
        {
            // Stays disabled until the checkbox is clicked again.
            DeleteAccountButton.IsEnabled = false;
        }

        private double GetHeaderHeight()
        {
            // The navigation bar is hidden, so the header height is just the status bar height.
            return m_ViewModel.StatusBarHeight;
        }
    }
}
