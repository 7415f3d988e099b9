/*
 * Shows a dialog with an optional heading, a message and one positive button. The constructor
 * stores the texts and callback, and OnAppearing copies them into the XAML controls. Clicking the
 * button completes the dialog as positive, sets Result to true, then runs the callback if one was
 * given.
 */
using System;
using System.Threading.Tasks;

using Simplicity.UI.XF.Animations;
using Simplicity.UI.XF.Popup;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    ///<summary>
    ///A popup dialog page for confirmation with a single positive button
    ///</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionUpgradeMandatoryPopupPage : PopupPage
    {
        private string m_Heading;

        private string m_Message;

        private string m_PositiveButtonText;

        private Action m_PositiveResult;

        public VersionUpgradeMandatoryPopupPage(string heading, string message, string positiveButtonText, Action positiveResult = null)
        {
            InitializeComponent();

            AutoCloseDialog = false;

            BindingContext = new VersionCheckViewModel();

            // The texts are kept in fields and only pushed to the controls in OnAppearing, after
            // InitializeComponent has built them.
            m_Heading = heading;
            m_Message = message;
            m_PositiveButtonText = positiveButtonText;

            m_PositiveResult = positiveResult;
        }

        /// <summary>
        /// Stays null until the positive button is clicked, then becomes true; nothing here sets it
        /// to false.
        /// </summary>
        public bool? Result { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null or empty heading hides the heading label, so only the message shows.
            if (!string.IsNullOrEmpty(m_Heading))
            {
                PopupHeading.IsVisible = true;
                PopupHeading.Text = m_Heading;
            }
            else
                PopupHeading.IsVisible = false;

            PopupMessage.Text = m_Message;

            PositiveButton.Text = m_PositiveButtonText;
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
            await CompleteDialogAsync(PopupDialogResult.Positive);

            // Set only after the dialog completion is awaited; the optional callback then runs
            // last.
            Result = true;

            if (m_PositiveResult != null)
                m_PositiveResult();
        }
    }
}
