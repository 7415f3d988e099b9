using System.Net.Http;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF.Controls;
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.AppResources.Utilities.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class OrderCategoryPage : BasePage
    {
    }
}
