/*
 * Builds the page from compiled XAML, hides its navigation bar and binds it to a new notification
 * view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : BasePage
    {
        public NotificationPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Each page instance creates its own view model, so separate instances share no
            // binding state.
            BindingContext = new NotificationViewModel();
        }
    }
}
