/*
 * Creates the cart page and loads its XAML-defined layout through InitializeComponent.
 */
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class CartPage : BasePage
    {
        public CartPage()
        {
            InitializeComponent();
        }
    }
}
