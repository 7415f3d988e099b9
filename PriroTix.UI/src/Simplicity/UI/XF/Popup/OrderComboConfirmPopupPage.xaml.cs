/*
 * Shows a confirmation popup with a heading, a message, an optional additional message and two
 * buttons labelled by the constructor arguments. The constructors only store the texts and
 * optional callbacks, and OnAppearing copies them into the XAML controls each time the page
 * appears. A button click first completes the dialog with Ok or Cancel, then sets Result to true
 * or false, and then runs that side's callback if one was given. Callbacks are either plain
 * Actions or Task-returning functions, depending on which constructor was used.
 */
using System;
using System.Threading.Tasks;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Animations;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderComboConfirmPopupPage : PopupPage
	{
        private string m_Heading = "";
        private string m_Message = "";
        private string m_AdditionalMessage = "";
        private string m_PositiveButtonText = "";
        private string m_NegativeButtonText = "";
        /// <summary>
        /// The Action pair and the Func&lt;Task&gt; pair are alternatives: each constructor fills
        /// at most one pair, and the click handlers check the Action before the function.
        /// </summary>
        private Action m_PositiveResult = null;
        private Action m_NegativeResult = null;
        private Func<Task> m_PositiveTaskResult = null;
        private Func<Task> m_NegativeTaskResult = null;

        public OrderComboConfirmPopupPage(string heading, string message, string additionalMessage, string positiveButtonText, string negativeButtonText)
        {
            InitializeComponent();

            m_Heading = heading;
            m_Message = message;
            m_AdditionalMessage = additionalMessage;
            m_PositiveButtonText = positiveButtonText;
            m_NegativeButtonText = negativeButtonText;
        }

        /// <summary>
        /// A call with only the five strings binds to the first constructor, because C# prefers an
        /// overload that needs no omitted optional arguments, and that constructor leaves all four
        /// callbacks null.
        /// </summary>
        public OrderComboConfirmPopupPage(string heading, string message, string additionalMessage, string positiveButtonText, string negativeButtonText, Action positiveResult = null, Action negativeResult = null)
        {
            InitializeComponent();

            m_Heading = heading;
            m_Message = message;
            m_AdditionalMessage = additionalMessage;
            m_PositiveButtonText = positiveButtonText;
            m_NegativeButtonText = negativeButtonText;
            m_PositiveResult = positiveResult;
            m_NegativeResult = negativeResult;
        }

        public OrderComboConfirmPopupPage(string heading, string message, string additionalMessage, string positiveButtonText, string negativeButtonText, Func<Task> positiveResult = null, Func<Task> negativeResult = null)
        {
            InitializeComponent();

            m_Heading = heading;
            m_Message = message;
            m_AdditionalMessage = additionalMessage;
            m_PositiveButtonText = positiveButtonText;
            m_NegativeButtonText = negativeButtonText;
            m_PositiveTaskResult = positiveResult;
            m_NegativeTaskResult = negativeResult;
        }

        /// <summary>
        /// Stays null until a button is clicked, then becomes true for the positive button and
        /// false for the negative one.
        /// </summary>
        public bool? Result { get; set; }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null or empty heading hides the label rather than showing a blank line; the
            // additional message below follows the same rule, while the main message is always
            // assigned.
            if (!String.IsNullOrEmpty(m_Heading))
            {
                PopupHeading.IsVisible = true;
                PopupHeading.Text = m_Heading;
            }
            else
            {
                PopupHeading.IsVisible = false;
            }
            PopupMessage.Text = m_Message;
            if(String.IsNullOrEmpty(m_AdditionalMessage))
            {
                PopupAdditionalMessage.IsVisible = false;
            }
            else
            {
                PopupAdditionalMessage.IsVisible = true;
                PopupAdditionalMessage.Text = m_AdditionalMessage;
            }
            PositiveButton.Text = m_PositiveButtonText;
            NegativeButton.Text = m_NegativeButtonText;
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return this.Content.FadeTo(1, 250);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return this.Content.FadeTo(1, 250);
        }

        async void PositveButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Result is set and the callback runs only after CompleteDialogAsync has finished.
            await CompleteDialogAsync(PopupDialogResult.Ok);
            this.Result = true;
            if(m_PositiveResult != null)
            {
                m_PositiveResult();
            }
            else if(m_PositiveTaskResult != null)
            {
                // The returned Task is not awaited, so the handler finishes once the function
                // hands back its Task.
                m_PositiveTaskResult();
            }
        }

        async void NegativeButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Mirrors the positive handler, using Cancel, false and the negative callbacks.
            await CompleteDialogAsync(PopupDialogResult.Cancel);
            this.Result = false;
            if (m_NegativeResult != null)
            {
                m_NegativeResult();
            }
            else if(m_NegativeTaskResult != null)
            {
                m_NegativeTaskResult();
            }
        }
    }
}
