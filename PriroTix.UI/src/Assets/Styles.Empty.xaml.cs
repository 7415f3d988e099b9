using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Assets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
    }
}
