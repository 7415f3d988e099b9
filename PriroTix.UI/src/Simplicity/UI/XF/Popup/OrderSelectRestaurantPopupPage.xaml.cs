/*
 * Shows a popup, pushed down below a header, where the user either confirms selecting a restaurant
 * or closes it. The page is its own binding context, so its XAML binds to LocationEnabled and the
 * two commands. Each command sets Result and completes the dialog as Confirmed or Cancelled. When
 * the page disappears, it completes the dialog again from Result, so a dismissal that bypasses
 * both commands reports Cancelled.
 */
using Simplicity.UI.XF.Popup;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSelectRestaurantPopupPage : PopupPage
    {
        private bool m_LocationEnabled;

        public bool LocationEnabled
        {
            get
            {
                return this.m_LocationEnabled;
            }
            set
            {
                this.m_LocationEnabled = value;
                // Notifies bindings so the view follows later changes, not just the value set in
                // the constructor.
                this.OnPropertyChanged("LocationEnabled");
            }
        }

        public bool Result { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public ICommand SelectRestaurantCommand => new Command(this.SelectRestaurant);

        public ICommand ClosePopupCommand => new Command(this.ClosePopup);

        public OrderSelectRestaurantPopupPage(double headerHeight, bool locationEnabled)
        {
            InitializeComponent();
            BindingContext = this;

            LocationEnabled = locationEnabled;

            // A headerHeight of 64 leaves a 64-unit gap above the popup layout.
            PopupLayout.Margin = new Xamarin.Forms.Thickness(0, headerHeight, 0, 0);
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return this.Content.FadeTo(1d, 250u);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return this.Content.FadeTo(1d, 250u);
        }

        protected override void OnDisappearing()
        {
            this.CompleteDialogAsync(Result ? PopupDialogResult.Confirmed : PopupDialogResult.Cancelled);

            base.OnDisappearing();
        }

        private void SelectRestaurant()
        {
            Result = true;
            this.CompleteDialogAsync(PopupDialogResult.Confirmed);
        }

        private void ClosePopup()
        {
            Result = false;
            this.CompleteDialogAsync(PopupDialogResult.Cancelled);
        }
    }
}
