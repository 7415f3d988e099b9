using Xamarin.Forms;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// One order line of <see cref="OrderHistoryItemPage"/>, the template of its item list. Its
    /// XAML is OrderHistoryItemPage.xaml.
    /// </summary>
    public partial class OrderHistoryItemRow : ContentView
    {
        public OrderHistoryItemRow()
        {
            InitializeComponent();
        }
    }
}
