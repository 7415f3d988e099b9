/*
 * Parameterless constructor for the XAML-compiled ComboPage, a page derived from BasePage.
 */
using Simplicity.UI.XF.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComboPage : BasePage
    {
        public ComboPage()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
