/*
 * Code-behind for a build-time compiled XAML resource dictionary.
 */
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FigmaStyles : Xamarin.Forms.ResourceDictionary
    {
        
        public FigmaStyles()
        {
            // Loads the paired XAML's resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
        
    }
}
