/*
 * Content page without a navigation bar that swallows the hardware back press whenever the popup
 * stack holds any popup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlankPage : ContentPage
    {
        public BlankPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Short-circuiting skips base navigation while popups are open; returning true marks
            // the press as handled.
            return Simplicity.UI.XF.Popup.PopupNavigation.Instance.PopupStack.Count > 0 || base.OnBackButtonPressed();
        }
    }
}
