/*
 * Code-behind for a page bound to a new MergeCardsViewModel, with the navigation bar hidden, that
 * re-positions an info popup box whenever the page appears or is resized, shows or hides that
 * popup from event handlers, and moves focus to the access code entry when the first entry
 * completes.
 */
using Simplicity.UI.XF.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MergeCardsPage : BasePage
    {
        private ViewModels.MergeCardsViewModel m_ViewModel;

        public MergeCardsPage()
        {
            InitializeComponent();

            // The same instance is kept in the field and set as the binding context.
            BindingContext = m_ViewModel = new ViewModels.MergeCardsViewModel();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            UpdatePopupLayout();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            UpdatePopupLayout();
        }

        private void UpdatePopupLayout()
        {
            var infoLocation = ElementHelpers.GetElementLocation(Info);

            // Offsets TestBox by Info's Y minus its own requested height; for example, Info at Y
            // 500 with HeightRequest 120 gives a TranslationY of 380.
            TestBox.TranslationY = infoLocation.Y - TestBox.HeightRequest;
            // The frame height is a fixed 225 plus the label's current rendered height, so it is
            // recomputed on each size change.
            MainFrame.HeightRequest = 225 + TextLabel.Height;
        }

        private void OpenInfoPopup(object sender, System.EventArgs e)
        {
            InfoPopup.IsVisible = true;
        }

        private void CloseInfoPopup(object sender, System.EventArgs e)
        {
            InfoPopup.IsVisible = false;
        }

        private void NornenorNumberEntry_OnCompleted(object sender, System.EventArgs e)
        {
            // Pressing Completed on the first entry moves focus to the access code entry.
            AccessCodeEntry.Focus();
        }
    }
}
