/*
 * Drives a three-tab order history screen. The constructor gives each tab's collection an item
 * template, binds the page to a new OrderHistoryViewModel and subscribes to its TabChanged event.
 * Each TabChanged raised by the view model switches which tab's focus label and underline are
 * visible. OnAppearing and OnDisappearing keep that subscription to one while the page is shown.
 */
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryPage : BasePage
    {
        /// <summary>
        /// Created once in the constructor and also used as the BindingContext, so the bindings and
        /// the TabChanged subscription share one instance.
        /// </summary>
        readonly OrderHistoryViewModel m_ViewModel;

        public OrderHistoryPage()
        {
            // Must run first, because the named collections and labels used below are only
            // assigned by InitializeComponent.
            InitializeComponent();
            // The order cards of each tab are built in code (OrderHistoryPage.UpcomingOrderCard,
            // .CompletedOrderCard, .CancelledOrderCard).
            UpcomingOrdersCollection.ItemTemplate = new DataTemplate(new UpcomingOrderTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate);
            CompletedOrdersCollection.ItemTemplate = CreateOrderItemTemplate();
            CancelledOrdersCollection.ItemTemplate = new DataTemplate(CreateOrderCell);
            BindingContext = m_ViewModel = new OrderHistoryViewModel();
            NavigationPage.SetHasNavigationBar(this, false);

            m_ViewModel.TabChanged += ViewModel_TabChanged;
        }

        void ViewModel_TabChanged(object sender, OrderHistoryViewModel.TabSelectedEventArgs e)
        {
            // Tab names are compared with the localized resource strings; any other name,
            // including null, falls through to the Upcoming branch.
            if (e.TabName == AppResources.OrderHistoryPage.Completed)
            {
                // The chosen tab shows its focus label and line and hides its Selected label,
                // while the other two tabs do the reverse.
                LabelCompletedFocus.IsVisible = true;
                LineCompletedFocus.IsVisible = true;
                LabelCompletedSelected.IsVisible = false;
                LabelCancelledSelected.IsVisible = true;
                LabelUpcomingSelected.IsVisible = true;

                LabelUpcomingFocus.IsVisible = false;
                LineUpcomingFocus.IsVisible = false;
                LabelCancelledFocus.IsVisible = false;
                LineCancelledFocus.IsVisible = false;
            }
            else if (e.TabName == AppResources.OrderHistoryPage.Cancelled)
            {
                LabelCancelledFocus.IsVisible = true;
                LineCancelledFocus.IsVisible = true;
                LabelCancelledSelected.IsVisible = false;
                LabelCompletedSelected.IsVisible = true;
                LabelUpcomingSelected.IsVisible = true;

                LabelCompletedFocus.IsVisible = false;
                LineCompletedFocus.IsVisible = false;
                LabelUpcomingFocus.IsVisible = false;
                LineUpcomingFocus.IsVisible = false;
            }
            else
            {
                LabelUpcomingFocus.IsVisible = true;
                LineUpcomingFocus.IsVisible = true;
                LabelUpcomingSelected.IsVisible = false;
                LabelCancelledSelected.IsVisible = true;
                LabelCompletedSelected.IsVisible = true;

                LabelCompletedFocus.IsVisible = false;
                LineCompletedFocus.IsVisible = false;
                LabelCancelledFocus.IsVisible = false;
                LineCancelledFocus.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing first keeps exactly one subscription, because the constructor already
            // subscribed and removing an absent handler does nothing; after OnDisappearing, this
            // restores it without duplicates.
            m_ViewModel.TabChanged -= ViewModel_TabChanged;
            m_ViewModel.TabChanged += ViewModel_TabChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            m_ViewModel.TabChanged -= ViewModel_TabChanged;
        }
    }
}
