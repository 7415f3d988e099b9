/*
 * Parameterless page constructor that only builds the page's compiled XAML layout.
 */
using Simplicity.Core.Extensions;
using PriroTix.AppResources;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCategoryPage : BasePage
    {
        public OrderCategoryPage()
        {
            // Creates the controls declared in the page's XAML and assigns its named elements.
            InitializeComponent();
        }
    }
}
