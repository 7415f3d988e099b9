using FFImageLoading.Forms;
using Newtonsoft.Json;
using SkiaSharp.Views.Forms;
using PriroTix.AppResources;
using PriroTix.UI.AppDataTemplates;
using Peltebex.Order.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderHistoryPage : BasePage
	{
    }
}
