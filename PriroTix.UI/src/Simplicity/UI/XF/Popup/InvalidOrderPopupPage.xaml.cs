/*
 * Shows a popup with a message and reports how the user left it through CompleteDialogAsync from
 * the PopupPage base. The page is its own binding context, so the XAML binds to Message and both
 * commands. The phone action reports Action1; the close command or the page disappearing reports
 * Close.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF.Animations;
using PriroTix.AppResources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvalidOrderPopupPage : PopupPage
    {
        #region Fields

        string m_Message;

        #endregion


        #region Properties

        /// <summary>
        /// Raises a change notification on each set, so the bound view updates when the message
        /// changes.
        /// </summary>
        public string Message
        {
            get => m_Message;
            set
            {
                m_Message = value;
                OnPropertyChanged();
            }
        }
        #endregion



        #region Commands

        /// <summary>
        /// Each get builds a new Command; PhoneRestaurant ignores the parameter it is given.
        /// </summary>
        public ICommand PhoneRestaurantCommand { get => new Command(PhoneRestaurant); }

        public ICommand ClosePopupCommand { get => new Command(ClosePopup); }
        #endregion
        #region CTor

        public InvalidOrderPopupPage(string message)
        {
            InitializeComponent();

            //Binding Context
            BindingContext = this;
            // Set after BindingContext is assigned, so the view receives the notification for the
            // starting message.
            Message = message;

        }

        #endregion

        #region Override Methods
        /// <summary>
        /// Fades the content to full opacity once the opening animation has finished.
        /// </summary>
        protected override async Task OnAppearingAnimationEndAsync()
        {
            await Content.FadeTo(1);

        }

        protected override async Task OnDisappearingAnimationBeginAsync()
        {
            await Content.FadeTo(1);
        }

        #endregion

        /// <summary>
        /// Reports Close whenever the page goes away, including dismissals made without either
        /// command.
        /// </summary>
        protected override void OnDisappearing()
        {
            CompleteDialogAsync(PopupDialogResult.Close);
            base.OnDisappearing();
        }

        #region Private Methods

        void PhoneRestaurant(object obj)
        {
            CompleteDialogAsync(PopupDialogResult.Action1);
        }

        void ClosePopup()
        {
            CompleteDialogAsync(PopupDialogResult.Close);
        }
        
        #endregion
    }
}
