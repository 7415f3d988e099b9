/*
 * Shows a popup asking the user to confirm an order at a given restaurant, placed below a header
 * of a given height. The page is its own binding context, so its XAML can reach
 * SelectedRestaurant, LocationEnabled and the commands. Both properties raise change notification
 * when set. Every user action sets Result and then completes the dialog with a matching
 * PopupDialogResult, so callers can read either value.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF.Animations;
using Simplicity.UI.XF.Popup;
using PriroTix.UI.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderRestaurantConfirmPopupPage : PopupPage
    {
        public bool Result { get; set; }
        private Restaurant m_SelectedRestaurant;
        private bool m_LocationEnabled;
        
        /// <summary>
        /// Each read of these properties returns a new Command wrapping the private handler.
        /// </summary>
        public ICommand ConfirmOrderCommand => new Command(ConfirmOrder);
        public ICommand ChangeRestaurantCommand => new Command(ChangeRestaurant);
        public ICommand ClosePopupCommand => new Command(ClosePopup);

        public Restaurant SelectedRestaurant
        {
            get => m_SelectedRestaurant;
            set
            {
                m_SelectedRestaurant = value;
                OnPropertyChanged(nameof(SelectedRestaurant));
            }
        }
        public bool LocationEnabled
        {
            get => m_LocationEnabled;
            set
            {
                m_LocationEnabled = value;
                OnPropertyChanged(nameof(LocationEnabled));
            }
        }

        public OrderRestaurantConfirmPopupPage(Restaurant selectedRestaurant, double headerHeight, bool locationEnabled)
        {
            InitializeComponent();
            BindingContext = this;
            SelectedRestaurant = selectedRestaurant;
            LocationEnabled = locationEnabled;
            // The top margin equals the header height; for example, 56 moves the layout 56 units
            // down.
            PopupLayout.Margin = new Thickness(0, headerHeight, 0, 0);
        }
        
        protected override Task OnAppearingAnimationEndAsync()
        {
            // Fades the content to full opacity over 250 ms once the appearing animation has
            // ended.
            return Content.FadeTo(1, 250);
        }
        
        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1, 250);
        }
        
        private void ChangeRestaurant()
        {
            Result = false;
            CompleteDialogAsync(PopupDialogResult.Cancel);
        }
        
        private void ConfirmOrder()
        {
            // Result is set before completing, so it already holds true when the Ok result is
            // delivered.
            Result = true;
            CompleteDialogAsync(PopupDialogResult.Ok);
        }
        
        /// <summary>
        /// Tap-event form of ChangeRestaurant, with the same cancel outcome.
        /// </summary>
        private void ChangeRestaurant_OnTapped(object sender, EventArgs e)
        {
            Result = false;
            CompleteDialogAsync(PopupDialogResult.Cancel);
        }

        private void ClosePopup()
        {
            Result = true;
            CompleteDialogAsync(PopupDialogResult.Ok);
        }
    }
}
