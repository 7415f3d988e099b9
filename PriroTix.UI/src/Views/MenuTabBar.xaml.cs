/*
 * Binds the tab bar to one view model kept on the shared ApplicationModel instance, creating and
 * storing it on first construction so later tab bars find it there and share its state.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PriroTix.AppResources;

using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuTabBar : ContentView
    {
        public MenuTabBar()
        {
            InitializeComponent();

            // We provide a new instance if it doesn't exist on our User Session
            if (ApplicationModel.Instance.TabBarViewModel == null)
            {
                // The chained assignment stores the new view model on ApplicationModel and binds
                // this view to that same object.
                this.BindingContext = ApplicationModel.Instance.TabBarViewModel = new MenuTabBarViewModel();
            }
            else
            {
                this.BindingContext = ApplicationModel.Instance.TabBarViewModel;
            }
        }
    }
}
