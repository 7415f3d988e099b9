/*
 * Shows a customer's orders split by status across three tabs, fetching each status's orders from
 * the order service and mapping them into bindable rows. Selecting a tab maps its text to a
 * status, raises TabChanged and, if that status is not yet in m_LoadedTabs, starts LoadOrdersAsync
 * in the background. LoadOrdersAsync also fetches the profile email, the restaurants and the
 * cached menu. On the main thread it then replaces the matching collection through MapOrder and
 * MapItem and marks the status loaded. NoOrders depends on both the loaded set and the collection
 * count, so it is raised after every tab change, collection replacement and load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using Xamarin.Forms;
using static PriroTix.UI.Core.Config;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// The order history screen: upcoming, completed and cancelled orders on three tabs, each tab
    /// loaded by status the first time it is shown.
    /// </summary>
    public class OrderHistoryViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Carries the resource text of the tab that was chosen.
        /// </summary>
        public class TabSelectedEventArgs : EventArgs
        {
            public string TabName { get; set; }
        }

        public event EventHandler<TabSelectedEventArgs> TabChanged;

        /// <summary>
        /// A status is added only after a successful load has assigned its collection. A failed or
        /// cancelled load never adds it, and NoOrders stays false for that tab.
        /// </summary>
        private readonly HashSet<OrderStatusType> m_LoadedTabs = new HashSet<OrderStatusType>();
        private string m_SelectedTab;
        /// <summary>
        /// Overwritten by every load before mapping, and copied into each row that MapOrder builds.
        /// </summary>
        private string m_CustomerEmailAddress;
        private ObservableCollection<UpcomingOrder> m_UpcomingOrders = new ObservableCollection<UpcomingOrder>();
        private ObservableCollection<CompletedOrder> m_CompletedOrders = new ObservableCollection<CompletedOrder>();
        private ObservableCollection<CancelledOrder> m_CancelledOrders = new ObservableCollection<CancelledOrder>();

        public OrderHistoryViewModel()
        {
            // Selecting the default tab here starts the first load at once. TabChanged cannot have
            // subscribers yet, so only the load matters.
            SelectTab(OrderHistoryPage.InProgress_Tag);
        }

        /// <summary>
        /// The parameter is the tab's resource text (OrderHistoryPage.InProgress_Tag, .Completed or
        /// .Cancelled).
        /// </summary>
        public ICommand TabSelectedCommand => new Command<string>(SelectTab);
        /// <summary>
        /// All three detail commands share ViewDetail. Each getter builds a new Command every time
        /// it is read.
        /// </summary>
        public ICommand ViewDetailUpcomingOrderCommand => new Command<UpcomingOrder>(ViewDetail);
        public ICommand ViewDetailCompleteOrderCommand => new Command<CompletedOrder>(ViewDetail);
        public ICommand ViewDetailCancelledOrderCommand => new Command<CancelledOrder>(ViewDetail);
        public ICommand CloseCommand => new Command(async () => await BackPreviousPageAsync());

        public string SelectedTab
        {
            get => m_SelectedTab;
            private set
            {
                m_SelectedTab = value;
                // IsUpcomingSelected, IsCompletedSelected, IsCancelledSelected and NoOrders all
                // derive from m_SelectedTab through SelectedStatus, so each must be re-raised
                // here.
                OnPropertyChanged(nameof(SelectedTab));
                OnPropertyChanged(nameof(IsUpcomingSelected));
                OnPropertyChanged(nameof(IsCompletedSelected));
                OnPropertyChanged(nameof(IsCancelledSelected));
                OnPropertyChanged(nameof(NoOrders));
            }
        }

        public bool IsUpcomingSelected => SelectedStatus == OrderStatusType.Upcoming;
        public bool IsCompletedSelected => SelectedStatus == OrderStatusType.Completed;
        public bool IsCancelledSelected => SelectedStatus == OrderStatusType.Cancelled;

        public ObservableCollection<UpcomingOrder> UpcomingOrders
        {
            get => m_UpcomingOrders;
            // The collections are only ever replaced, never edited in place, so raising NoOrders
            // in the setter keeps it current.
            set { m_UpcomingOrders = value; OnPropertyChanged(nameof(UpcomingOrders)); OnPropertyChanged(nameof(NoOrders)); }
        }

        public ObservableCollection<CompletedOrder> CompletedOrders
        {
            get => m_CompletedOrders;
            set { m_CompletedOrders = value; OnPropertyChanged(nameof(CompletedOrders)); OnPropertyChanged(nameof(NoOrders)); }
        }

        public ObservableCollection<CancelledOrder> CancelledOrders
        {
            get => m_CancelledOrders;
            set { m_CancelledOrders = value; OnPropertyChanged(nameof(CancelledOrders)); OnPropertyChanged(nameof(NoOrders)); }
        }

        /// <summary>
        /// True once the chosen tab has loaded and has no orders.
        /// </summary>
        public bool NoOrders => m_LoadedTabs.Contains(SelectedStatus) &&
                                (SelectedStatus == OrderStatusType.Upcoming ? UpcomingOrders.Count == 0 :
                                 SelectedStatus == OrderStatusType.Completed ? CompletedOrders.Count == 0 : CancelledOrders.Count == 0);

        /// <summary>
        /// Compares the tab text with the resource strings. For example, the Completed resource
        /// text gives Completed, while null or any unknown text gives Upcoming.
        /// </summary>
        private OrderStatusType SelectedStatus =>
            m_SelectedTab == OrderHistoryPage.Completed ? OrderStatusType.Completed :
            m_SelectedTab == OrderHistoryPage.Cancelled ? OrderStatusType.Cancelled : OrderStatusType.Upcoming;

        /// <summary>
        /// Any text other than Completed or Cancelled selects Upcoming, as the page does.
        /// </summary>
        private void SelectTab(string tabName)
        {
            // The property is set before the event is raised, so handlers already see the new
            // selection flags.
            SelectedTab = tabName;
            TabChanged?.Invoke(this, new TabSelectedEventArgs { TabName = tabName });

            if (!m_LoadedTabs.Contains(SelectedStatus))
            {
                // The task is not awaited, so SelectTab returns immediately and results arrive
                // later. The status is evaluated now, so the load targets the tab chosen at this
                // moment.
                BeginWorkAsync(LoadOrdersAsync, SelectedStatus).ConfigureAwait(false);
            }
        }

        private void ViewDetail(object order)
        {
            if (order != null)
            {
                // The row object itself is handed to the detail page.
                NavigationHelper.GoTo(PageType.OrderHistoryItem, order);
            }
        }

        /// <summary>
        /// Loads one tab's orders by status. A failed load leaves the tab unloaded so choosing it
        /// again retries.
        /// </summary>
        private async Task<bool> LoadOrdersAsync(OrderStatusType status)
        {
            // Every path of this method returns true. Problems are reported through popups, not
            // through the result, and the tab is left unloaded.
            var appState = VerifyValidAppState();
            if (appState == null)
                return true;

            try
            {
                var request = new Request();
                // The status is sent as its enum name. For example, OrderStatusType.Cancelled
                // becomes "Cancelled".
                var response = await request.GetOrderHistoryByStatus(appState.Token, null,
                    AppSettings.LocaleConfig.DefaultLocale.Code, status.ToString(), CancellationSource?.Token);

                if (!await VerifyServiceResponse(response))
                    return true;

                // A non-zero error code is tracked and shown as an error popup, and the method
                // returns before the tab is marked loaded.
                if (response.ErrorCode != 0)
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.OrderHistory, ApiEndpoint.GetOrderByLocation, response.ErrorCode, response.StatusCode);
                    await PopupMessage.Error(response.ErrorCode, (int)response.StatusCode, PageType.OrderHistory, response.ErrorDetail, response.ErrorDescription);
                    return true;
                }

                // The lifted comparison treats missing data or items as false, so analytics
                // records whether any orders came back.
                AnalyticsServiceHelper.TrackApiCall(PageType.OrderHistory, ApiEndpoint.GetOrderByLocation,
                    response.Data?.Items?.Count > 0, response.ErrorCode, response.StatusCode);

                // Missing items become an empty list, so the tab is still marked loaded and
                // NoOrders turns true.
                var items = response.Data?.Items ?? new List<HistoryPricedOrderRequestData>();
                // The email must be stored before mapping, because MapOrder reads the field. It is
                // null if the profile call returns no data.
                m_CustomerEmailAddress = (await request.GetBaseProfileAsync(appState.Token, CancellationSource?.Token))?.Data?.Email;
                // The restaurant list may be null. MapOrder then leaves LocationName and tracking
                // unset rather than failing.
                var restaurants = (await GetRestaurantsWithResponseAsync(PageType.OrderHistory, false, CancellationSource?.Token))?.Data;
                var menu = LocationMenuCacheHelper.GetSelectedRestaurantData();

                // The collections are bound to the view, so they are built and assigned on the
                // main thread. The mapping also runs here.
                Device.BeginInvokeOnMainThread(() =>
                {
                    switch (status)
                    {
                        case OrderStatusType.Completed:
                            CompletedOrders = new ObservableCollection<CompletedOrder>(items.Select(x => MapOrder<CompletedOrder>(x, restaurants, menu)));
                            break;
                        case OrderStatusType.Cancelled:
                            CancelledOrders = new ObservableCollection<CancelledOrder>(items.Select(x => MapOrder<CancelledOrder>(x, restaurants, menu)));
                            break;
                        default:
                            UpcomingOrders = new ObservableCollection<UpcomingOrder>(items.Select(x => MapOrder<UpcomingOrder>(x, restaurants, menu)));
                            break;
                    }

                    // The setter above raised NoOrders while the status was not yet in the set,
                    // when it still evaluated to false. It is raised again after the add so the
                    // empty state can appear.
                    m_LoadedTabs.Add(status);
                    OnPropertyChanged(nameof(NoOrders));
                });
            }
            catch (OperationCanceledException)
            {
                // Leaving the page cancels the load.
            }
            catch (ConnectivityException)
            {
                // The connection popup is started but not awaited, so the method returns without
                // waiting for it.
                _ = PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Any other failure is logged and shown as a generic error popup, and the tab
                // stays unloaded.
                AppCenterHelper.TrackException(ex, PageType.OrderHistory);
                _ = await PopupMessage.Error(int.MinValue, int.MinValue, PageType.OrderHistory, null, null);
            }

            return true;
        }

        /// <summary>
        /// Builds one list row, with its items for the detail page. The total adds gift card
        /// payments back onto the order total, as the recent orders do.
        /// </summary>
        private T MapOrder<T>(HistoryPricedOrderRequestData data, List<Restaurant> restaurants, LocationMenuCache menu) where T : IOrderHistory, new()
        {
            var order = data.Order;
            // Rows are matched to restaurants by LocationId. No match, or a null order, leaves the
            // location name null.
            var restaurant = restaurants?.FirstOrDefault(x => x.Id == order?.LocationId);
            // Only gift card payments are added back. For example, a total of 12.50 with a gift
            // card payment of 5.00 shows 17.50, and missing totals or payments count as zero.
            var total = (data.Totals?.Total ?? decimal.Zero) +
                        (data.PaymentDetails?.Payments?.Where(x => x.Type == ConfirmOrderPaymentType.Giftcard).Sum(x => x.Value) ?? decimal.Zero);
            var deliveryAddress = order?.Customer?.Delivery?.DeliveryAddress;

            return new T
            {
                DateTime = order?.ExpectedReadyTime?.ToString(Format.DateLong_FormatString) ?? CategoriesPage.OrderDateUnavailable,
                LocationName = restaurant?.Name,
                OrderNumber = data.OrderNumber,
                OrderTotalPrice = FormatHelper.FormatGiftValueWithSymbol(total),
                OrderSubTotalPrice = FormatHelper.FormatGiftValueWithSymbol(data.Totals?.SubTotal ?? decimal.Zero),
                OrderRsn = data.Rsn,
                CustomerEmailAddress = m_CustomerEmailAddress,
                IsDelivery = order?.FulfilmentMethod == OrderFulfilmentMethod.Delivery,
                DeliveryAddress = deliveryAddress != null ? GetFullLineAddress(deliveryAddress, true) : null,
                DeliveryMethod = order?.DeliveryMethod ?? default(OrderDeliveryMethod),
                DeliveryStatus = order?.DeliveryStatus,
                DeliveryTrackingUrl = order?.DeliveryTrackingUrl,
                ShowDeliveryTracking = ShowOrderHistoryTracking(order, restaurants) ?? false,
                OrderHistoryItems = order?.Items?.Select(x => MapItem(x, menu)).ToList() ?? new List<OrderHistoryItem>(),
            };
        }

        private OrderHistoryItem MapItem(HistoryOrderItem item, LocationMenuCache menu)
        {
            // The price and the nutrition come from one calculation on the item, so the row's
            // price and energy stay consistent.
            var priceAndNutrition = item.CalculatePriceAndNutrition();
            // Energy is rounded up, so 512.2 becomes 513. That one value feeds both Energy and the
            // formatted BuildEnergy.
            var energy = Math.Ceiling(priceAndNutrition.TotalNutrition.Energy);

            return new OrderHistoryItem
            {
                MasterProductId = item.MasterProductId,
                Name = item.ProductName,
                BuildId = item.Id,
                BuildType = item.BuildType,
                Options = item.Options,
                Ingredients = GetIngredientsFromOptions(item.Options),
                Quantity = item.Quantity.ToString(),
                Price = priceAndNutrition.TotalPrice,
                Energy = energy,
                BuildPrice = FormatHelper.FormatGiftValueWithSymbol(priceAndNutrition.TotalPrice),
                BuildEnergy = FormatHelper.FormatEnergyWithSymbol(energy),
                Combo = (OrderItemCombo)item.Combo,
            };
        }
    }
}
