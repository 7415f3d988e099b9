/*
 * Code-behind for a XAML resource dictionary whose entries come from its paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FigmaColors : ResourceDictionary
    {
        public FigmaColors()
        {
            // Loads the XAML-defined entries into this dictionary; without it, the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}
