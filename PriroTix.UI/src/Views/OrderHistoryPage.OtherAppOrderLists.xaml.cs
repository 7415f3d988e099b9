/*
 * Drives an order history page with three list views for upcoming, completed and cancelled orders,
 * each bound by path to a list on the current account's Orders object. The constructor builds the
 * XAML, runs IntializeTabs and binds the upcoming list. The completed and cancelled loaders repeat
 * the same steps: clear the source, set the context, then rebind. The three selection handlers
 * share one flow: show an error toast when offline, ignore a null selection, show a warning popup
 * for gift card members, and otherwise open a payment page for draft orders or a manage page for
 * the rest. OnAppearing resets the page's binding context to theme and string resources.
 */
using Simplicity.Internationalization;
using Simplicity.UI.Utils;
using Simplicity.UI.XF;
using Peltebex.Order.Models;
using Peltebex.Order.Models.Enums;
using PriroTix.AppResources;
using PriroTix.UI.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryPage : BasePage
    {
        public OrderHistoryPage()
        {
            // Must run first, because the named list views used by the calls below are created
            // here and would be null before it.
            InitializeComponent();
            IntializeTabs();
            LoadUpcomingOrders();
        }
        /// <summary>
        /// Any exception, such as one from a null current account, is reported through the
        /// AppCenter dependency service and swallowed, leaving the list without a source.
        /// </summary>
        private void LoadUpcomingOrders()
        {
            try
            {
                // Clearing the old ItemsSource lets a repeat call rebind cleanly against whatever
                // Orders object the current account holds now.
                this.UpcomingOrdersCollection.ClearValue(ExtendedListView.ItemsSourceProperty);
                // Rows are sized to their content, so order cells of different heights are not
                // clipped.
                this.UpcomingOrdersCollection.HasUnevenRows = true;
                this.UpcomingOrdersCollection.BindingContext = App.CurrentNornenorAccount.Orders;
                // The source path binds to the upcoming orders property of the Orders object.
                this.UpcomingOrdersCollection.SetBinding(ExtendedListView.ItemsSourceProperty, "UpcomingOrders", BindingMode.Default, null, null);
            }
            catch (Exception e)
            {
                DependencyService.Get<IAppCenterDependencyService>().TrackException(e, null);
            }
        }
        /// <summary>
        /// Same steps as LoadUpcomingOrders, bound to the CompletedOrders path of the same Orders
        /// object.
        /// </summary>
        private void LoadCompletedOrders()
        {
            try
            {
                this.CompletedOrdersCollection.ClearValue(ExtendedListView.ItemsSourceProperty);
                this.CompletedOrdersCollection.HasUnevenRows = true;
                this.CompletedOrdersCollection.BindingContext = App.CurrentNornenorAccount.Orders;
                this.CompletedOrdersCollection.SetBinding(ExtendedListView.ItemsSourceProperty, "CompletedOrders", BindingMode.Default, null, null);
            }
            catch (Exception e)
            {
                DependencyService.Get<IAppCenterDependencyService>().TrackException(e, null);
            }
        }
        /// <summary>
        /// Same steps as LoadUpcomingOrders, bound to the CancelledOrders path.
        /// </summary>
        private void LoadCancelledOrders()
        {
            try
            {
                this.CancelledOrdersCollection.ClearValue(ExtendedListView.ItemsSourceProperty);
                this.CancelledOrdersCollection.HasUnevenRows = true;
                this.CancelledOrdersCollection.BindingContext = App.CurrentNornenorAccount.Orders;
                this.CancelledOrdersCollection.SetBinding(ExtendedListView.ItemsSourceProperty, "CancelledOrders", BindingMode.Default, null, null);
            }
            catch (Exception e)
            {
                DependencyService.Get<IAppCenterDependencyService>().TrackException(e, null);
            }
        }
        /// <summary>
        /// In the offline and gift card branches the selected item is left set; only the navigation
        /// branch clears it.
        /// </summary>
        private void UpcomingOrder_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (UtilityForms.NetworkStatusStatic() == AppLiterals.NetworkStatusEnum.Offline)
            {
                ToastMessage.SendMessage(AppStrings.MessageErrorMakeOrderNoMobileData, AppLiterals.NornenorToastMessageLengthShort, AppLiterals.NornenorMessageType.Error);
            }
            else
            {
                OrderDetail orderDetail = (OrderDetail)e.SelectedItem;
                // If clearing the selection below raises this event again with a null item, this
                // return ends that call without navigating.
                if (orderDetail == null)
                {
                    return;
                }
                if (App.CurrentNornenorAccount.UserMembershipState == UserMembershipState.GiftCard)
                {
                    PopupView.Show(new GiftModeWarningPopup());
                }
                else
                {
                    // Draft orders open PaymentPage by order id only; every other flag opens
                    // ManageOrderPage with the whole detail object.
                    if (orderDetail != null && orderDetail.OrderFlag == OrderFlag.DraftOrder)
                    {
                        // PushAsync is not awaited, so the selection is cleared while the new page
                        // is still being pushed.
                        base.Navigation.PushAsync(new PaymentPage(orderDetail.OrderId));
                    }
                    else
                    {
                        base.Navigation.PushAsync(new ManageOrderPage(orderDetail, false, false, true, false));
                    }
                    // Clearing the selection lets the same row be tapped again later and still
                    // raise a selection event.
                    this.UpcomingOrdersCollection.SelectedItem = null;
                }
            }
        }
        /// <summary>
        /// Same flow as UpcomingOrder_ItemSelected, clearing the completed list's selection after
        /// navigating.
        /// </summary>
        private void CompletedOrder_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (UtilityForms.NetworkStatusStatic() == AppLiterals.NetworkStatusEnum.Offline)
            {
                ToastMessage.SendMessage(AppStrings.MessageErrorMakeOrderNoMobileData, AppLiterals.NornenorToastMessageLengthShort, AppLiterals.NornenorMessageType.Error);
            }
            else
            {
                OrderDetail orderDetail = (OrderDetail)e.SelectedItem;
                if (orderDetail == null)
                {
                    return;
                }
                if (App.CurrentNornenorAccount.UserMembershipState == UserMembershipState.GiftCard)
                {
                    PopupView.Show(new GiftModeWarningPopup());
                }
                else
                {
                    if (orderDetail != null && orderDetail.OrderFlag == OrderFlag.DraftOrder)
                    {
                        base.Navigation.PushAsync(new PaymentPage(orderDetail.OrderId));
                    }
                    else
                    {
                        base.Navigation.PushAsync(new ManageOrderPage(orderDetail, false, false, true, false));
                    }
                    this.CompletedOrdersCollection.SelectedItem = null;
                }
            }
        }
        /// <summary>
        /// Same flow as UpcomingOrder_ItemSelected, clearing the cancelled list's selection after
        /// navigating.
        /// </summary>
        private void CancelledOrder_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (UtilityForms.NetworkStatusStatic() == AppLiterals.NetworkStatusEnum.Offline)
            {
                ToastMessage.SendMessage(AppStrings.MessageErrorMakeOrderNoMobileData, AppLiterals.NornenorToastMessageLengthShort, AppLiterals.NornenorMessageType.Error);
            }
            else
            {
                OrderDetail orderDetail = (OrderDetail)e.SelectedItem;
                if (orderDetail == null)
                {
                    return;
                }
                if (App.CurrentNornenorAccount.UserMembershipState == UserMembershipState.GiftCard)
                {
                    PopupView.Show(new GiftModeWarningPopup());
                }
                else
                {
                    if (orderDetail != null && orderDetail.OrderFlag == OrderFlag.DraftOrder)
                    {
                        base.Navigation.PushAsync(new PaymentPage(orderDetail.OrderId));
                    }
                    else
                    {
                        base.Navigation.PushAsync(new ManageOrderPage(orderDetail, false, false, true, false));
                    }
                    this.CancelledOrdersCollection.SelectedItem = null;
                }
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new anonymous object is built on each appearance so XAML paths such as Strings or
            // Colors pick up the current theme; the list views keep their own explicitly set
            // Orders context.
            base.BindingContext = new
            {
                Icons = App.ThemeSettings.Icons,
                Images = App.ThemeSettings.Images,
                Strings = AppStrings.Instance,
                Colors = App.ThemeSettings.Colors,
                label = AppThemeSettings.Attributes.AccountLogin.Label
            };
        }
        /// <summary>
        /// Returning null gives this page no tour guide elements.
        /// </summary>
        public override List<ElementTour> TourGuideElements()
        {
            return null;
        }
        /// <summary>
        /// Returning null gives this page no scroll views for the tour guide.
        /// </summary>
        public override List<string> TourGuideScrollViewNames()
        {
            return null;
        }
    }
}
