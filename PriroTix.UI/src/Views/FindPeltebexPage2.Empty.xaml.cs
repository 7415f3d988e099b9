using FFImageLoading.Forms;
using Newtonsoft.Json;
using Simplicity.UI.ComponentModel;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Effects;
using Peltebex.Order.Models.Requests;
using Peltebex.NornenorSettings.Models.Requisites;
using PriroTix.UI.Models;
using PriroTix.UI.Models.Rest;
using PriroTix.UI.Models.Utils;
using PriroTix.UI.Models.ViewModels;
using PriroTix.UI.Services;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Widgets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPeltebexPage2 : BasePage, IViewModelObserver
    {
    }
}
