/*
 * Code-behind for a full-screen landing page that binds a new LandingViewModel, pads its gradient
 * layout below the status bar on each appearance and blocks back presses while any popup is open.
 */
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : BasePage
    {
        public LandingPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = new LandingViewModel();
        }

        /// <summary>
        /// Returning true marks the press as handled, so the page stays put while a popup is
        /// showing.
        /// </summary>
        protected override bool OnBackButtonPressed()
            => Simplicity.UI.XF.Popup.PopupNavigation.Instance.PopupStack.Count > 0
            || base.OnBackButtonPressed();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            StatusBarHelper.SetTextColor(Simplicity.UI.XF.UITheme.Light);
            // The cast relies on BindingContext still being the LandingViewModel set in the
            // constructor.
            GradientStackLayout.Padding = new Thickness(0, ((LandingViewModel)BindingContext).StatusBarHeight, 0, 0);
        }

        #region Events
        /// <summary>
        /// Sizes the image to cover its container at a 3:4 width-to-height ratio, e.g. container
        /// 400 high and 360 wide gives width 300, below 360, so it becomes 360 by 480.
        /// </summary>
        void LandingImage_SizeChanged(object sender, System.EventArgs e)
        {
            LandingImage.HeightRequest = LandingImageStack.Height;
            LandingImage.WidthRequest = LandingImage.HeightRequest / 4 * 3;

            if (LandingImageStack.Width > LandingImage.WidthRequest)
            {
                LandingImage.WidthRequest = LandingImageStack.Width;
                LandingImage.HeightRequest = LandingImage.WidthRequest / 3 * 4;
            }
        }
        #endregion
    }

}
