/*
 * Shows the second find page over a FindPeltebexViewModel supplied by the caller. The constructor
 * binds the model and marks this page as current on it. The right button closes through the model,
 * and the left button defers to the base handler before clearing the search results.
 */
namespace PriroTix.UI.Views
{
    using System.ComponentModel;
    using PriroTix.UI.Extensions;
    using PriroTix.UI.Models;
    using PriroTix.UI.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPeltebexPage2 : BasePage, IViewModelObserver
    {
        private FindPeltebexViewModel m_ViewModel;

        public FindPeltebexPage2(FindPeltebexViewModel viewModel)
        {
            this.InitializeComponent();

            // One instance serves as both the binding source and the field the button handlers
            // use, so they act on what the page displays.
            this.BindingContext = this.m_ViewModel = viewModel;
            this.m_ViewModel.CurrentPage = PriroTix.UI.Core.PageType.FindPeltebexPage2;

            NavigationPage.SetHasNavigationBar(this, false);
        }

        public override void RightButtonTapped(HandledEventArgs e)
        {
            // Closes the Find Modal
            this.m_ViewModel.Close();
        }

        public override void LeftButtonTapped(HandledEventArgs e)
        {
            // Prevents a Pop Operation on the Navigation Stack
            e.Handled = true;

            // Calls the Pop Operation
            base.LeftButtonTapped(e);
            
            this.m_ViewModel.SearchResults.SafeClear();
        }
    }
}
