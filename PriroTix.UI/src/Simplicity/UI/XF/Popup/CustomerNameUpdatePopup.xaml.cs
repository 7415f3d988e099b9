/*
 * Shows a popup that asks for a customer's first and last name and reports what the user chose.
 * The constructor stores the texts and creates the view model, which is also the binding context
 * for the XAML fields. OnAppearing copies the stored texts into the labels and buttons. The
 * positive button, the negative button and the tap gesture each close the dialog through
 * CompleteDialogAsync. Each then sets Result, and the two buttons may also run a stored callback.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.Animations;
using AppResources = PriroTix.AppResources.CheckoutPage;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerNamePopupPage : PopupPage
    {
        /// <summary>
        /// Set to a fixed image in the constructor, so OnAppearing shows the image container.
        /// </summary>
        private string m_Image;
        private string m_Heading;
        private string m_Message;
        private string m_PositiveButtonText;
        private string m_NegativeButtonText;
        /// <summary>
        /// Optional callbacks run after a button closes the popup. For each button the Action is
        /// checked first, and the Task-returning delegate runs only when the Action is null.
        /// </summary>
        private Action m_PositiveResult;
        private Action m_NegativeResult;
        private Func<Task> m_PositiveTaskResult;
        private Func<Task> m_NegativeTaskResult;
        private string m_SimplifiedErrorCode;
        private CustomerNameModel m_CustomerName;

        /// <summary>
        /// Outcome for the caller. It is assigned only after CompleteDialogAsync has finished.
        /// </summary>
        public CustomerNameUpdateResult Result { get; set; }
        /// <summary>
        /// Same instance as BindingContext, so the click handlers read the name values that the
        /// XAML bindings edited.
        /// </summary>
        private CustomerNameUpdatePopupViewModel m_ViewModel;

        public CustomerNamePopupPage(string heading, string message, CustomerNameModel customerName, string positiveButtonText, string negativeButtonText) : base()
        {
            m_Image = "user";

            InitializeComponent();
            // Android turns off the popup's keyboard offset. Every other platform turns off system
            // padding instead.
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

            BindingContext = m_ViewModel = new CustomerNameUpdatePopupViewModel(customerName);
        }

        /// <summary>
        /// Reapplies the stored texts each time the page appears. An empty heading or error code
        /// hides its label, while the message and button texts are assigned as they are.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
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
            // Fades the content to full opacity over 250 milliseconds.
            return Content.FadeTo(1, 250);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1, 250);
        }

        private async void PositveButton_Clicked(object sender, EventArgs e)
        {
            // When validation fails nothing else happens, so the popup stays open for correction.
            if (m_ViewModel.Validate())
            {
                await CompleteDialogAsync(PopupDialogResult.Positive);
                // Copies the entered names into a new model with Result true.
                Result = new CustomerNameUpdateResult
                {
                    Result = true,
                    CustomerName = new CustomerNameModel
                    {
                        FirstName = m_ViewModel.Firstname.Value,
                        LastName = m_ViewModel.Lastname.Value
                    }
                };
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
            await CompleteDialogAsync(PopupDialogResult.Negative);
            // Still copies whatever names were entered, but Result false lets the caller tell this
            // apart from a confirmed update.
            Result = new CustomerNameUpdateResult
            {
                Result = false,
                CustomerName = new CustomerNameModel
                {
                    FirstName = m_ViewModel.Firstname.Value,
                    LastName = m_ViewModel.Lastname.Value
                }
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

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap closes the dialog as Cancel and leaves a default-constructed result with no
            // names copied.
            await CompleteDialogAsync(PopupDialogResult.Cancel);
            Result = new CustomerNameUpdateResult();
        }
    }
}
