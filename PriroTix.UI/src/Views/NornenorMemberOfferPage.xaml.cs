/*
 * Sets up a page bound to a NornenorMemberOfferViewModel, built either with no arguments or from a
 * Voucher, and used as the binding context. Both constructors load the XAML first, then run the
 * same visual setup.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Models;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NornenorMemberOfferPage : BasePage
    {
        private NornenorMemberOfferViewModel m_ViewModel;

        public NornenorMemberOfferPage()
        {
            // Must run before PrepareView, which reads XAML-named elements that only exist after
            // this call.
            InitializeComponent();
            BindingContext = m_ViewModel = new NornenorMemberOfferViewModel();
            PrepareView();
        }

        public NornenorMemberOfferPage(Voucher voucher)
        {
            InitializeComponent();
            BindingContext = m_ViewModel = new NornenorMemberOfferViewModel(voucher);
            PrepareView();
        }
        private void PrepareView()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            // Black at 0.2 alpha gives a faint translucent divider.
            BoxViewLine.Color = Color.FromRgba(0.0, 0.0, 0.0, 0.2);
            // The lighter purple holds to offset 0.1, then blends into the darker one at the edge.
            var gradientStopCollection = new GradientStopCollection
            {
                new GradientStop(Color.FromHex("#63008A"), 0.1f),
                new GradientStop(Color.FromHex("#4C006A"), 1.0f),
            };

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // The centre sits horizontally in the middle and 20% down. The radius of 1.5
                // extends past the bounds, so the corners stay within the blend.
                ContentFrame.Background = new RadialGradientBrush(gradientStopCollection, new Point(0.5, 0.2), 1.5);
            }
            else
            {
                ContentLayout.Background = new RadialGradientBrush(gradientStopCollection, new Point(0.5, 0.2), 1.5);
            }
        }
    }
}
