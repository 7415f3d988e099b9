using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FigmaStyles
    {
    }
}
