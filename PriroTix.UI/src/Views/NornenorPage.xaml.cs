/*
 * Builds the page, binds it to a new view model, and gives the view model a top header margin
 * sized to the Android status bar or the iOS top safe area before hiding the navigation bar.
 */
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NornenorPage : BasePage
    {
        NornenorPageViewModel m_ViewModel;
        public NornenorPage()
        {
            InitializeComponent();
            // The field keeps the same instance that serves as the binding context, so the margin
            // set below reaches the bound view.
            BindingContext = m_ViewModel = new NornenorPageViewModel();
            // Platforms other than Android and iOS leave SafeHeaderMargin at whatever the view
            // model starts with.
            if (Device.RuntimePlatform == Device.Android)
            {
                m_ViewModel.SafeHeaderMargin = new Thickness(0, Xamarin.Forms.DependencyService.Get<Simplicity.UI.XF.IDependencies.IStatusBarHelper>().GetHeightInDP(), 0, 0);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                m_ViewModel.SafeHeaderMargin = new Thickness(0, SafeAreaHelper.TopSafeAreaSize(), 0, 0);
            }
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
