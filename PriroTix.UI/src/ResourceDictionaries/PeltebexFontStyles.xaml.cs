/*
 * Code-behind that loads this resource dictionary's compiled XAML when constructed.
 */
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeltebexFontStyles
    {
        public PeltebexFontStyles()
        {
            // Without this call, the dictionary holds none of its XAML-declared resources.
            InitializeComponent();
        }
    }
}
