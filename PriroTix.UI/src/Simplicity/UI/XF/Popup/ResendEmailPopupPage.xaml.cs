using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResendEmailPopupPage : PopupPage
    {
        private string m_Message;
        public string Message
        {
            get => m_Message;
            // Raising the change lets the bound label update if the message is set later.
            set { m_Message = value; OnPropertyChanged(nameof(Message)); }
        }

        private double m_StatusBarHeight;
        public double StatusBarHeight
        {
            get => m_StatusBarHeight;
            set { m_StatusBarHeight = value; OnPropertyChanged(nameof(StatusBarHeight)); }
        }

        /// <summary>
        /// Get the command to close the popup
        /// </summary>
        public ICommand ClosePopupCommand => new Command(ClosePopup);

        /// <summary>
        /// Constructor
        /// </summary>
        public ResendEmailPopupPage(double headerHeight, string message)
        {
            InitializeComponent();
            // The XAML binds Message, StatusBarHeight and ClosePopupCommand, so the page must be
            // its own binding context.
            BindingContext = this;

            // The spacer above the card binds to this height, so the card sits this far from the
            // top. A header of 44 gives 66.
            StatusBarHeight = headerHeight + 22;
            Message         = message;
        }

        /// <summary>
        /// The result of the resend email popup
        /// </summary>
        public bool Result { get; set; }

        private bool m_Cancelled;
        
        /// <summary>
        /// Animate the popup
        /// </summary>
        protected override Task OnAppearingAnimationEndAsync()
        {
            return Content.FadeTo(1, 250);
        }

        /// <summary>
        /// Animate the popup
        /// </summary>
        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1, 250);
        }

        /// <summary>
        /// When page is closed
        /// </summary>
        protected override void OnDisappearing()
        {
            // close page
            if (!m_Cancelled)
            {
                Result = true;
                CompleteDialogAsync(PopupDialogResult.OK);
            }

            // call base
            base.OnDisappearing();
        }

        /// <summary>
        /// Close the popup
        /// </summary>
        private void ClosePopup()
        {
            Result = false;
            m_Cancelled = true;
            // Taps on the card and on the transparent layout around it both run this command.
            CompleteDialogAsync(PopupDialogResult.Cancel);
        }
    }
}
