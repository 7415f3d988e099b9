/*
 * A Xamarin.Forms profile-editing page that turns on its submit control once the user really edits
 * a field, and guards back navigation when there are unsaved changes. Text, picker and checkbox
 * handlers all call EnableSubmitButton, which sets the view model's SubmitEnabled flag. Both back
 * paths read that flag as the "unsaved changes" marker. The validation handler is attached in
 * OnAppearing and detached in OnDisappearing, so it is active only while the page is shown.
 */
using System;
using System.ComponentModel;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Button = Simplicity.UI.XF.Button;
using Picker = Simplicity.UI.XF.Picker;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : BasePage
    {
        private EditProfileViewModel m_ViewModel;
        /// <summary>
        /// Set on the first picker focus and never cleared, so picker selection changes count as
        /// edits only after the user has opened a picker.
        /// </summary>
        private bool m_UserAction;

        public EditProfilePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            
            BindingContext = m_ViewModel = new EditProfileViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Paired with the removal in OnDisappearing so that repeated appearances do not add
            // the handler more than once.
            m_ViewModel.ValidationCompleted += OnValidationCompleted;
            
            FormFieldHelper.FindSubmitField(this, m_ViewModel.UpdateCommand);
            
            m_ViewModel.CheckNotificationStatus();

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
        
        void TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null old value, as when the text is first filled in, is not treated as an edit.
            if (e.OldTextValue != null && e.OldTextValue != e.NewTextValue)
            {
                if (sender is Xamarin.Forms.Entry entry)
                {
                    // Only changes typed into the focused entry count, so text set from code while
                    // the entry is unfocused leaves submit disabled.
                    if (entry.IsFocused)
                    {
                        EnableSubmitButton();   
                    }
                }
            }
        }

        void SelectionChanged(object sender, EventArgs e)
        {
            if (m_UserAction)
            {
                EnableSubmitButton();                
            }
        }

        private void EnableSubmitButton()
        {
            SubmitButtonLayout.IsEnabled = true;
            // SubmitEnabled doubles as the dirty flag that both back handlers check.
            m_ViewModel.SubmitEnabled = true;
        }

        void PickerFocused(object sender, FocusEventArgs e)
        {
            m_UserAction = true;
        }

        protected override bool OnBackButtonPressed()
        {
            if (m_ViewModel.SubmitEnabled)
            {
                ShowDiscardPopup();
                // Returning true consumes the hardware back press, so the popup decides whether
                // the page closes.
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private async void ShowDiscardPopup()
        {
            AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.General, Simplicity.UI.XF.PromptTypes.GeneralPromptType.RegistrationBackPopup_Back);
            var popupPage = new Simplicity.UI.XF.Popup.OkCancelPopupPage(PriroTix.AppResources.EditProfilePage.Unsaved_Title, 
                PriroTix.AppResources.EditProfilePage.Unsaved_Message, PriroTix.AppResources.EditProfilePage.Discard, 
                PriroTix.AppResources.EditProfilePage.Cancel);
            var dialogResult = await popupPage.ShowDialogAsync();

            // Only the primary (Discard) button leaves the page; Cancel keeps the user here with
            // the edits intact.
            if (dialogResult == Simplicity.UI.XF.Popup.PopupDialogResult.PrimaryButton)
            {
                NavigationHelper.GoBack(true);    
            }
        }

        public override void BackButtonTapped(HandledEventArgs e)
        {
            // Always marked handled, because this method performs the navigation itself on both
            // branches.
            e.Handled = true;
            
            if (m_ViewModel.SubmitEnabled)
            {
                ShowDiscardPopup();
            }
            else
            {
                NavigationHelper.GoBack(true);
            }
        }

        void CustomCheckBox_Clicked(System.Object sender, System.EventArgs e)
        {
            EnableSubmitButton();
        }

        void Entry_OnCompleted(System.Object sender, System.EventArgs e)
        {
            PhoneNumberEntry.Focus();
        }

        void PhoneNumberEntry_OnCompleted(Object sender, EventArgs e)
        {
            PostcodeEntry.Focus();
        }

        void PostCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            // Applies the same null-old-value and focus checks as TextChanged, for the postcode
            // entry.
            if (e.OldTextValue != null && e.OldTextValue != e.NewTextValue)
            {
                if (sender is Xamarin.Forms.Entry entry)
                {
                    if (entry.IsFocused)
                    {
                        EnableSubmitButton();   
                    }
                }
            }
        }
    }
}
