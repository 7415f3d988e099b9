/*
 * Gives the order history page, a compiled-XAML page built on BasePage, a parameterless
 * constructor that loads its layout.
 */
using Peltebex.Order.Models;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Extensions;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using PriroTix.AppResources;
using PriroTix.UI.ViewModels.Carousel;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryPage : BasePage
    {
        public OrderHistoryPage()
        {
            // Builds the page's element tree from its XAML; named elements stay unassigned until
            // this call completes.
            InitializeComponent();
        }
    }
}
