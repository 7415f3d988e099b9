/*
 * Code-behind for a top-up page that binds a new view model of its own and hides the navigation
 * bar.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Simplicity.Internationalization;

using PriroTix.AppResources;

using PriroTix.UI.ViewModels;

using Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopUpPage : BasePage
    {
        TopUpViewModel m_ViewModel;

        public TopUpPage()
        {
            InitializeComponent();

            // The field and the binding context hold one shared view model instance.
            BindingContext = m_ViewModel = new TopUpViewModel();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void AnotherCardEntry_OnCompleted(object sender, EventArgs e)
        {
            // When entry of the other card is finished, the cursor moves on to the amount field.
            AmountEntry.Focus();
        }
    }
}
