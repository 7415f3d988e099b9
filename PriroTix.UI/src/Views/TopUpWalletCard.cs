using Xamarin.Forms;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// One wallet card tile of <see cref="TopUpPage"/>, the template of its wallet list. Its XAML
    /// is TopUpPage.xaml.
    /// </summary>
    public partial class TopUpWalletCard : ContentView
    {
        public TopUpWalletCard()
        {
            InitializeComponent();
        }
    }
}
