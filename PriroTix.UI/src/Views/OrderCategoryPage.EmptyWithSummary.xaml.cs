using FFImageLoading.Forms.Platform;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.Internationalization.PCL.Localization;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.Services.Implementations;
using PriroTix.UI.Controls;
using PriroTix.UI.Controls.LottieAnimation;
using PriroTix.UI.Controls.NornenorDisplayPopup.Controller;
using PriroTix.UI.ViewModels;
using PriroTix.UI.ViewModels.NornenorDisplay;
using Peltebex.NornenorSettings.Models;
using static PriroTix.UI.Constants.CommonConstants;
using static PriroTix.UI.Services.Implementations.AccessibilityService;
using PriroTix.UI.Services.Implementations;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// Page representing a menu category
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCategoryPage : BasePage
    {
    }
}
