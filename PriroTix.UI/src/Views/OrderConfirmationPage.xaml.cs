/*
 * Shows the confirmation for one order, identified by orderRSN. The page binds to an
 * OrderConfirmationViewModel, hides the navigation bar and closes through the view model on back.
 */
using PriroTix.UI.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderConfirmationPage : BasePage
    {
        private OrderConfirmationViewModel m_ViewModel;
        public OrderConfirmationPage(string orderRSN)
        {
            InitializeComponent();
            // Each item in OrderSummaryItems gets its view from CreateOrderItemView.
            BindableLayout.SetItemTemplate(OrderSummaryItems, new DataTemplate(CreateOrderItemView));
            // The view model is also kept in m_ViewModel so BackButtonTapped can reach it; this
            // overload passes false as keepCartCache.
            BindingContext = m_ViewModel = new OrderConfirmationViewModel(orderRSN, false);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public OrderConfirmationPage(string orderRSN, bool keepCartCache)
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(OrderSummaryItems, new DataTemplate(CreateOrderItemView));
            BindingContext = m_ViewModel = new OrderConfirmationViewModel(orderRSN, keepCartCache);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public override void BackButtonTapped(HandledEventArgs e)
        {
            // While any popup is on the stack, e is left unhandled and the page stays open.
            if (Simplicity.UI.XF.Popup.PopupNavigation.Instance.PopupStack.Count < 1)
            {
                m_ViewModel.ClosePage();
                e.Handled = true;
            }
        }
    }
}
