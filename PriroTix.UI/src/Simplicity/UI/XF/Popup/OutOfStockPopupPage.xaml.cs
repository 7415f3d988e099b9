/*
 * A popup page that shows an out-of-stock message, optional extra text and an item list, and an
 * error code, using itself as the binding source. The constructor fills the bound properties and
 * shows or hides the optional views based on its arguments. The phone command, the close command
 * and the page disappearing each finish the dialog through CompleteDialogAsync with a result.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.AppResources;
using Simplicity.UI.XF.Animations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF.Popup;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutOfStockPopupPage : PopupPage
    {
        private string m_Message;
        private string m_AdditionalMessage;
        private string m_Items;
        private string m_ErrorCode;

        public string Message
        {
            get => m_Message;
            set
            {
                m_Message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public string AdditionalMessage
        {
            get => m_AdditionalMessage;
            set
            {
                m_AdditionalMessage = value;
                OnPropertyChanged(nameof(AdditionalMessage));
            }
        }

        public string Items
        {
            get => m_Items;
            set
            {
                m_Items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public string ErrorCode
        {
            get => m_ErrorCode;
            set
            {
                m_ErrorCode = value;
                OnPropertyChanged(nameof(ErrorCode));
            }
        }

        /// <summary>
        /// Each read builds a new Command; the phone command finishes the dialog with the accept
        /// result and the close command with Dismiss.
        /// </summary>
        public ICommand PhoneRestaurantCommand { get => new Command(PhoneRestaurant); }
        public ICommand ClosePopupCommand { get => new Command(ClosePopup); }

        public OutOfStockPopupPage(string message, string errorCode, string additionalMessage = null, string items = null)
        {
            this.InitializeComponent();
            // The binding context is set before the properties are assigned, so each setter's
            // change notification updates the bound views.
            BindingContext = this;
            Message = message;
            AdditionalMessage = additionalMessage;
            Items = items;
            ErrorCode = errorCode;

            if (string.IsNullOrEmpty(additionalMessage))
            {
                PopupAdditionalMessage.IsVisible = false;
            }
            else
            {
                PopupAdditionalMessage.IsVisible = true;
            }

            // Unlike the additional message, only null hides the list, so an empty items string
            // still shows it.
            if (items == null)
            {
                PopupItemList.IsVisible = false;
            }
            else
            {
                PopupItemList.IsVisible = true;
            }

        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            // Fades the content to full opacity.
            return Content.FadeTo(1);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1);
        }

        protected override async void OnDisappearing()
        {
            // Because this is async void, the caller resumes at the await, and base.OnDisappearing
            // runs only after the dialog has been completed with Dismiss.
            await CompleteDialogAsync(PopupDialogResult.Dismiss);
            base.OnDisappearing();
        }

        private async void PhoneRestaurant(object obj)
        {
            await CompleteDialogAsync(PopupDialogResult.AccepResult);
        }

        private async void ClosePopup()
        {
            await CompleteDialogAsync(PopupDialogResult.Dismiss);
        }
    }
}
