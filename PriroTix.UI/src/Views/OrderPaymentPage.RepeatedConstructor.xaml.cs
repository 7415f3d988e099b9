/*
 * Supplies the page's parameterless constructor, which builds the order payment page's visual tree
 * from its XAML markup and does no other setup. Because the class is partial, its fields, handlers
 * and any other constructors are declared in its other parts, and this part only guarantees that a
 * new instance has its XAML-defined elements created.
 */
using Simplicity.Analytics;
using Simplicity.Internationalization;
using Simplicity.UI.XF;
using Peltebex.Order.Models.POSIntegration;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.AppServices.LocationServiceUtil;
using PriroTix.AppServices.Models.PriroTixServices;
using PriroTix.AppServices.ModelServices.OrderServices;
using PriroTix.AppServices.ModelServices.POSIntegrationServices;
using PriroTix.AppServices.ModelServices.PaymentServices.OmnomcomServices;
using PriroTix.AppServices.ModelServices.SupplierServices;
using PriroTix.AppServices.ModelServices.PaymentServices;
using PriroTix.AppServices.ModelServices.POSIntegrationServices.EFYServices;
using PriroTix.AppServices.ModelServices.POSIntegrationServices.MEPayServices;
using PriroTix.AppServices.ModelServices.PaymentWalletServices;
using PriroTix.AppServices.ModelServices.StoreServices;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Views.Administration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.AppServices.SettingServices;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// The order payment page.
    /// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPaymentPage : BasePage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentPage"/> class.
        /// </summary>
		public OrderPaymentPage()
        {
            // Creates the elements declared in the page's XAML and assigns its named fields. With
            // the compile option on the attribute above, that XAML is checked at build time. It
            // must run before any code touches those fields, or they are still null.
            InitializeComponent();
        }
    }
}
