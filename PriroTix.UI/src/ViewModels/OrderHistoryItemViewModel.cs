/*
 * Drives the detail page for one past order. The constructor is chosen by the order's class: it
 * copies the order's fields into an OrderHistoryDetail and sets the matching status flag.
 * PopulateData then fills the bound item list and the title on the UI thread and raises
 * DataLoaded. Commands resend the receipt, save an item as a favourite, or open delivery tracking,
 * and the first two run their network calls through BeginWorkAsync from the base view model. A
 * successful resend reaches ResendReceipt only through the m_IsEmailSent field, which leads to a
 * confirmation popup and the EmailSent event.
 */
using Simplicity.UI.XF.Popup;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Flat copy of any IOrderHistory, built by MapOrderToDetail. Unlike the order classes it does
    /// not derive from OrderHistoryDataModel, and Status and Tag are settable, so it holds whatever
    /// the source order reported.
    /// </summary>
    public class OrderHistoryDetail : IOrderHistory
    {
        /// <inheritdocs/>
        public OrderStatusType Status { get; set; }
        /// <inheritdocs/>
        public string Tag { get; set; }
        /// <inheritdocs/>
        public string DateTime { get; set; }
        /// <inheritdocs/>
        public string LocationName { get; set; }
        /// <inheritdocs/>
        public string OrderNumber { get; set; }
        /// <inheritdocs/>
        public string OrderTotalPrice { get; set; }
        /// <inheritdocs/>
        public string OrderSubTotalPrice { get; set; }
        /// <inheritdocs/>
        public string CustomerEmailAddress { get; set; }
        /// <inheritdocs/>
        public string OrderRsn { get; set; }
        /// <inheritdocs/>
        public IList<OrderHistoryItem> OrderHistoryItems { get; set; }
        /// <inheritdocs/>
        public bool IsDelivery { get; set; }
        /// <inheritdocs/>
        public string DeliveryAddress { get; set; }
        /// <inheritdocs/>
        public string DeliveryStatus { get; set; }
        /// <inheritdocs/>
        public string DeliveryTrackingUrl { get; set; }
        /// <inheritdocs/>
        public OrderDeliveryMethod DeliveryMethod { get; set; }
        /// <inheritdocs/>
        public bool ShowDeliveryTracking { get; set; }
    }

    /// <summary>
    /// Result type of the add-to-favourite popup. AddToFavourite reads it from popup.Result,
    /// replaces Options with the history item's options, and passes it on to
    /// AddToFavouriteItemAsync.
    /// </summary>
    public class CustomOrderItem
    {
        public string BuildId { get; set; }
        public string Name { get; set; }
        public IList<OrderOption> Options { get; set; }
    }

    public class OrderHistoryItemViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Occurs after data is loaded.
        /// </summary>
        public event EventHandler DataLoaded;
        /// <summary>
        /// Raised on the UI thread after the receipt-sent popup closes, and only when a resend
        /// succeeded.
        /// </summary>
        public event EventHandler EmailSent;

        /// <summary>
        /// Invoked after <see cref="DataLoaded"/> event.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDataLoaded(EventArgs e) => DataLoaded?.Invoke(this, e);
        private void OnEmailSent(EventArgs e) => EmailSent?.Invoke(this, e);

        /// <summary>
        /// The Resend receipt tap command.
        /// </summary>
        public ICommand ResendReceiptCommand => new Command(ResendReceipt);

        /// <summary>
        /// The Add to Favourites tap command.
        /// </summary>
        public ICommand AddToFavouriteCommand => new Command<OrderHistoryItem>(AddToFavourite);

        /// <summary>
        /// The Track your delivery tap command.
        /// </summary>
        public ICommand TrackYourDeliveryCommand => new Command(TrackYourDelivery);

        /// <summary>
        /// Set to true by ResendReceiptAsync only after an OK response with error code 0, then read
        /// and cleared by the continuation in ResendReceipt. It is the only signal of success,
        /// since ResendReceiptAsync always returns true.
        /// </summary>
        private bool m_IsEmailSent;

        private OrderHistoryDetail m_OrderHistoryDetail;
        /// <summary>
        /// Gets or sets the order detail.
        /// </summary>
        public OrderHistoryDetail OrderHistoryDetail
        {
            get => m_OrderHistoryDetail;
            set
            {
                m_OrderHistoryDetail = value;
                OnPropertyChanged(nameof(OrderHistoryDetail));
            }
        }

        private string m_PageTitle;
        /// <summary>
        /// Gets or sets the page title.
        /// </summary>
        public string PageTitle
        {
            get => m_PageTitle;
            set
            {
                m_PageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        private ObservableCollection<OrderHistoryItem> m_OrderHistoryDetailItems;
        /// <summary>
        /// Gets or sets the order detail items.
        /// </summary>
        public ObservableCollection<OrderHistoryItem> OrderHistoryDetailItems
        {
            get => m_OrderHistoryDetailItems;
            set
            {
                m_OrderHistoryDetailItems = value;
                OnPropertyChanged(nameof(OrderHistoryDetailItems));
            }
        }

        private string m_ReceiptSentNotificationText;
        /// <summary>
        /// Gets or sets the receipt sent notification text.
        /// </summary>
        public string ReceiptSentNotificationText
        {
            get => m_ReceiptSentNotificationText;
            set
            {
                m_ReceiptSentNotificationText = value;
                OnPropertyChanged(nameof(ReceiptSentNotificationText));
            }
        }

        /// <summary>
        /// Nothing in this class sets it. GetHeightRequest passes whatever value it holds to the
        /// receipt popup as its header height, which is 0 if it was never set.
        /// </summary>
        private double m_HeaderHeight;
        public double HeaderHeight
        {
            get => m_HeaderHeight;
            set
            {
                m_HeaderHeight = value;
                OnPropertyChanged(nameof(HeaderHeight));
            }
        }

        private bool m_IsCancelled;
        /// <summary>
        /// The setter writes the opposite value straight into the other two backing fields, so
        /// IsCancelled = true leaves IsUpcoming and IsCompleted false, yet only IsCancelled raises
        /// a change notification. IsUpcoming and IsCompleted follow the same pattern.
        /// </summary>
        public bool IsCancelled
        {
            get => m_IsCancelled;
            set
            {
                m_IsCancelled = value;
                m_IsUpcoming = !value;
                m_IsCompleted = !value;
                OnPropertyChanged(nameof(IsCancelled));
            }
        }

        private bool m_IsUpcoming;
        public bool IsUpcoming
        {
            get => m_IsUpcoming;
            set
            {
                m_IsUpcoming = value;
                m_IsCompleted = !value;
                m_IsCancelled = !value;
                OnPropertyChanged(nameof(IsUpcoming));
            }
        }

        private bool m_IsCompleted;
        public bool IsCompleted
        {
            get => m_IsCompleted;
            set
            {
                m_IsCompleted = value;
                m_IsUpcoming = !value;
                m_IsCancelled = !value;
                OnPropertyChanged(nameof(IsCompleted));
            }
        }

        /// <summary>
        /// The item collection is created before PopulateData, which clears and refills it. The
        /// order is mapped first because PopulateData reads the email, order number and items from
        /// OrderHistoryDetail.
        /// </summary>
        public OrderHistoryItemViewModel(CompletedOrder order)
        {
            OrderHistoryDetailItems = new ObservableCollection<OrderHistoryItem>();
            OrderHistoryDetail = MapOrderToDetail(order);
            IsCompleted = true;
            PopulateData();
        }

        public OrderHistoryItemViewModel(UpcomingOrder order)
        {
            OrderHistoryDetailItems = new ObservableCollection<OrderHistoryItem>();
            OrderHistoryDetail = MapOrderToDetail(order);
            IsUpcoming = true;
            PopulateData();
        }

        public OrderHistoryItemViewModel(CancelledOrder order)
        {
            OrderHistoryDetailItems = new ObservableCollection<OrderHistoryItem>();
            OrderHistoryDetail = MapOrderToDetail(order);
            IsCancelled = true;
            PopulateData();
        }

        // Local methods
        private void PopulateData()
        {
            // OrderHistoryPage.ReceiptSent is a format string whose first placeholder receives the
            // customer's email; a null email formats as empty text.
            ReceiptSentNotificationText = string.Format(OrderHistoryPage.ReceiptSent, this.OrderHistoryDetail.CustomerEmailAddress);

            // The title and list are updated on the main thread because the collection is bound to
            // the view. OrderHistoryItems must not be null, or the loop throws inside this action.
            Device.BeginInvokeOnMainThread(() =>
            {
                PageTitle = this.OrderHistoryDetail.OrderNumber;

                OrderHistoryDetailItems.Clear();
                foreach (var item in this.OrderHistoryDetail.OrderHistoryItems)
                {
                    OrderHistoryDetailItems.Add(item);

                    _ = item.ComboDisplayItems; //used for binding new list.
                }
            });

            // The returned task is not awaited; DataLoaded is raised from the main thread.
            Device.InvokeOnMainThreadAsync(() =>
            {
                OnDataLoaded(EventArgs.Empty);
            });
        }

        /// <summary>
        /// TaskScheduler.FromCurrentSynchronizationContext needs this method to run on a thread
        /// that has a synchronization context, as the UI thread that executes the Command does.
        /// </summary>
        private void ResendReceipt()
        {
            // The request runs as background work. The continuation then runs on the UI thread,
            // checks m_IsEmailSent and clears it, so each successful send shows the popup once.
            this.BeginWorkAsync(ResendReceiptAsync, OrderHistoryDetail.OrderRsn)
                .ContinueWith(async res =>
                {
                    if (m_IsEmailSent)
                    {
                        m_IsEmailSent = false;
                        // The popup's header height comes from HeaderHeight and its message is the
                        // text formatted in PopulateData; tapping outside it closes it.
                        ResendEmailPopupPage popup = new ResendEmailPopupPage(
                            headerHeight: GetHeightRequest(),
                            message: ReceiptSentNotificationText)
                        {
                            CloseWhenBackgroundIsClicked = true
                        };

                        PopupDialogResult dialogResult = await popup.ShowDialogAsync();
                        // EmailSent is raised only after the popup has been dismissed.
                        await Device.InvokeOnMainThreadAsync(() =>
                        {
                            OnEmailSent(EventArgs.Empty);
                        });
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Declared async void because it is a Command handler, so its exceptions are not returned
        /// to any caller. The popup is prefilled from the tapped item and returns a null Result on
        /// cancel, in which case nothing is saved.
        /// </summary>
        private async void AddToFavourite(OrderHistoryItem item)
        {
            AddToFavouriteOrderPopupPage popup = new AddToFavouriteOrderPopupPage(
                        buildName: item.Name,
                        buildDescription: item.BuildDescription,
                        buildId: item.BuildId,
                        header: OrderHistoryPage.AddToFavouriteHeader)
            {
                CloseWhenBackgroundIsClicked = true
            };

            await popup.ShowDialogAsync();
            var result = popup.Result;
            if (result == null)
            {
                return; //canceled
            }

            // Each HistoryOrderOption is copied into a new List<OrderOption>, so the saved
            // favourite does not share the item's list. When Options is null, the result keeps
            // whatever Options the popup set.
            if (item.Options != null)
            {
                List<OrderOption> options = new List<OrderOption>();
                options.AddRange(item.Options);
                result.Options = options;
            }

            await this.BeginWorkAsync(AddToFavouriteAsync, OrderHistoryDetail.OrderRsn, item, result);
        }

        private async Task<bool> AddToFavouriteAsync(string orderRsn, OrderHistoryItem item, CustomOrderItem data)
        {
            // When CancellationSource is null, a null token is passed on.
            bool isItemAddedToFavourite = await AddToFavouriteItemAsync(orderRsn, data, PageType.OrderHistoryItem, CancellationSource?.Token);
            if (isItemAddedToFavourite)
            {
                //do render new star in items
                OrderHistoryItem existingItem = OrderHistoryDetailItems?.FirstOrDefault(x => x.BuildId == item.BuildId);
                // Matching is by BuildId, so only the first displayed item with that id gets the
                // star. Setting IsFavorite raises the change that refreshes it.
                if (existingItem != null)
                    existingItem.IsFavorite = true;
            }

            // Returns true whether or not the favourite was saved.
            return true;
        }

        /// <summary>
        /// Copies each IOrderHistory field by reference. OrderHistoryItems is the same list object
        /// as the source order's, not a copy, so changes to its items show in both.
        /// </summary>
        private static OrderHistoryDetail MapOrderToDetail<T>(T order) where T : class, IOrderHistory, new()
        {
            return new OrderHistoryDetail
            {
                Status = order.Status,
                Tag = order.Tag,
                DateTime = order.DateTime,
                LocationName = order.LocationName,
                OrderNumber = order.OrderNumber,
                OrderTotalPrice = order.OrderTotalPrice,
                OrderSubTotalPrice = order.OrderSubTotalPrice,
                OrderHistoryItems = order.OrderHistoryItems,
                CustomerEmailAddress = order.CustomerEmailAddress,
                OrderRsn = order.OrderRsn,
                IsDelivery = order.IsDelivery,
                DeliveryAddress = order.DeliveryAddress,
                ShowDeliveryTracking = order.ShowDeliveryTracking,
                DeliveryMethod = order.DeliveryMethod,
                DeliveryStatus = order.DeliveryStatus,
                DeliveryTrackingUrl = order.DeliveryTrackingUrl
            };
        }

        private double GetHeightRequest()
        {
            return HeaderHeight;
        }

        /// <summary>
        /// Returns true on every path, so callers learn of success only through m_IsEmailSent. When
        /// VerifyValidAppState returns null, no request is sent and no popup is shown here.
        /// </summary>
        public async Task<bool> ResendReceiptAsync(string rsn)
        {
            Request request = new Request();
            ApplicationState appState = null;

            try
            {
                appState = VerifyValidAppState();
                if (appState != null)
                {
                    Services.DataResponse<ServiceResponse> result = await request.ResendReceipt(
                        appState.Token,
                        rsn,
                        CancellationSource.Token);

                    // Success needs both HTTP 200 and ErrorCode 0. For example, a 200 response
                    // with ErrorCode 3 takes the error branch, is tracked as an API error and
                    // shows the error popup.
                    if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.OrderHistoryItem,
                            ApiEndpoint.ResendReceipt,
                            true, result.ErrorCode, result.StatusCode);

                        m_IsEmailSent = true;
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.OrderHistoryItem,
                            ApiEndpoint.ResendReceipt,
                            result.ErrorCode,
                            result.StatusCode);

                        _ = await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.OrderHistoryItem, result.ErrorDetail, result.ErrorDescription);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation raised while the view model is alive, and without its own source
                // being cancelled, is shown as a timeout. A cancel caused by disposal or by
                // CancellationSource stays silent.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                // The connection-error popup is started but not awaited.
                _ = PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.OrderHistoryItem);
                // int.MinValue is passed for both codes because no server response exists in this
                // branch.
                _ = await PopupMessage.Error(int.MinValue, int.MinValue, PageType.OrderHistoryItem, null, null);
            }


            return true;
        }

        private void TrackYourDelivery()
        {
            // Only the OrderRsn is passed to the tracking page, not the detail object.
            NavigationHelper.GoTo(PageType.DeliveryTracking, OrderHistoryDetail.OrderRsn);
        }
    }
}
