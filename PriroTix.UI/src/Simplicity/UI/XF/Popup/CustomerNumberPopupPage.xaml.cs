/*
 * Shows a popup that lets the user confirm or edit a mobile number and reports the outcome through
 * the Result property. The constructor stores the display texts and binds a view model seeded with
 * the number. OnAppearing then copies those texts into the XAML controls and hides the image,
 * heading and error code when they are empty. Each closing handler awaits CompleteDialogAsync
 * first, then sets Result, and only then runs any stored callback.
 */
using Simplicity.UI.XF;
using Simplicity.UI.XF.Popup;
using PriroTix.AppResources;
using PriroTix.UI.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerNumberPopupPage : PopupPage
    {
        private string m_Image = "user";
        private string m_Heading;
        private string m_Message;

        private string m_PositiveButtonText;
        private string m_NegativeButtonText;

        private Action m_PositiveResult;
        private Action m_NegativeResult;

        private Func<Task> m_PositiveTaskResult;
        private Func<Task> m_NegativeTaskResult;

        private string m_SimplifiedErrorCode;

        private CustomerNumberUpdatePopupViewModel m_ViewModel;

        public CustomerNumberPopupPage(string heading, string message, string mobileNumber, string positiveButtonText, string negativeButtonText)
        {
            InitializeComponent();

            // On Android the keyboard offset is turned off; on every other platform system padding
            // is turned off instead.
            if (Device.RuntimePlatform == Device.Android)
            {
                HasKeyboardOffset = false;
            }
            else
            {
                HasSystemPadding = false;
            }

            m_Heading = heading;
            m_Message = message;

            m_PositiveButtonText = positiveButtonText;
            m_NegativeButtonText = negativeButtonText;

            // The same view model instance is the binding source and is kept in m_ViewModel, so
            // the handlers can validate and read the number that the bindings edit.
            BindingContext = m_ViewModel = new CustomerNumberUpdatePopupViewModel(mobileNumber);
        }

        public CustomerNumberUpdateResult Result { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // m_Image starts as "user", so the image container is visible unless that field is
            // cleared.
            if (!string.IsNullOrEmpty(m_Image))
            {
                PopupImageContainer.IsVisible = true;
                PopupImage.Source = m_Image;

            }
            else
            {
                PopupImageContainer.IsVisible = false;
            }

            if (!string.IsNullOrEmpty(m_Heading))
            {
                PopupHeading.IsVisible = true;
                PopupHeading.Text = m_Heading;
            }
            else
            {
                PopupHeading.IsVisible = false;
            }

            PopupMessage.Text = m_Message;
            PositiveButton.Text = m_PositiveButtonText;
            NegativeButton.Text = m_NegativeButtonText;

            // The text is also cleared in the else branch, so an earlier error code is not left
            // behind in the hidden label.
            if (!string.IsNullOrEmpty(m_SimplifiedErrorCode))
            {
                PopupErrorCode.Text = m_SimplifiedErrorCode;
                PopupErrorCode.IsVisible = true;
            }
            else
            {
                PopupErrorCode.Text = string.Empty;
                PopupErrorCode.IsVisible = false;
            }
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return Content.FadeTo(1, 250);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1, 250);
        }

        private async void PositveButton_Clicked(object sender, EventArgs e)
        {
            // If validation fails, the popup stays open and Result is not changed.
            if (m_ViewModel.ValidateMobileNumber())
            {
                await CompleteDialogAsync(PopupDialogResult.OK);

                // Result is assigned only after the dialog has completed. For example, country
                // code 44 and entered value 7700900 give "+44 7700900".
                Result = new CustomerNumberUpdateResult()
                {
                    Result = true,
                    MobileNumber = "+"+MobileNumberEntry.CountryCode+" "+m_ViewModel.MobileNumber.Value
                };

                // An Action callback takes precedence, and the task callback runs only when no
                // Action is set. The returned task is not awaited here.
                if (m_PositiveResult != null)
                {
                    m_PositiveResult();
                }
                else if (m_PositiveTaskResult != null)
                {
                    m_PositiveTaskResult();
                }
            }
        }

        private async void NegativeButton_Clicked(object sender, EventArgs e)
        {
            // Cancel skips validation but still records whatever number was entered, with Result
            // false.
            await CompleteDialogAsync(PopupDialogResult.Cancel);

            Result = new CustomerNumberUpdateResult()
            {
                Result = false,
                MobileNumber = "+" + MobileNumberEntry.CountryCode + " " + m_ViewModel.MobileNumber.Value
            };

            if (m_NegativeResult != null)
            {
                m_NegativeResult();
            }
            else if (m_NegativeTaskResult != null)
            {
                m_NegativeTaskResult();
            }
        }

        private void MobileNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void MobileNumberEntry_Completed(object sender, EventArgs e)
        {
            // Runs validation for its side effects on the view model; the boolean it returns is
            // ignored here.
            m_ViewModel.ValidateMobileNumber();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await CompleteDialogAsync(PopupDialogResult.Close);

            // Closing this way stores a new result object with no properties set, so the entered
            // number is not recorded.
            Result = new CustomerNumberUpdateResult();
        }
    }
}
