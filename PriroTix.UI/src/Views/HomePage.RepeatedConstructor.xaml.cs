/*
 * Supplies the parameterless constructor for the XAML-compiled HomePage, a BasePage subclass.
 */
using PriroTix.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage
    {
        #region Constructor
        public HomePage()
        {
            // Builds the page from its compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }
        #endregion
    }
}
