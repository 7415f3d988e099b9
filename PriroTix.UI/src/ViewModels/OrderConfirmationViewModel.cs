/*
 * Shows a placed order on the confirmation screen. It loads the order by its identifier, fills
 * bindable properties for the order type (product, merchandise or top-up), stores product orders
 * in the future-orders cache, and handles the screen's commands. The constructor clears the cart,
 * configures the phone format, then starts LoadOrderDataAsync through BeginWorkAsync without
 * waiting for it. The restaurant field set during that load is read later by FormatCollectionTime,
 * PhoneRestaurant and ShowRestaurantLocation, so those depend on a product order having been
 * loaded. The phone number object and its format options are shared by every call to
 * GetCustomerPhoneNumber.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.Core;
using Simplicity.Internationalization.Telephony;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Views;
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using Xamarin.Forms;
using HomePage = PriroTix.AppResources.HomePage;
using OrderConfirmationPage = PriroTix.AppResources.OrderConfirmationPage;
using OrderHistoryPage = PriroTix.AppResources.OrderHistoryPage;
using Address = Peltebex.Order.Models.Address;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Relies on inherited members such as BeginWorkAsync, CancellationSource, GetRestaurantAsync
    /// and the time zone converters. Every property setter raises OnPropertyChanged so the page
    /// refreshes as the asynchronous load assigns values.
    /// </summary>
    public class OrderConfirmationViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Starts as an empty collection so the page binds to a non-null list before loading. The
        /// load replaces it with a new collection on the main thread.
        /// </summary>
        private ObservableCollection<OrderSummaryItem> m_OrderSumaryItems = new ObservableCollection<OrderSummaryItem>();
        private Restaurant m_Restaurant;
        /// <summary>
        /// One instance is reused: each GetCustomerPhoneNumber call re-initialises it with the new
        /// number before formatting.
        /// </summary>
        private readonly PhoneNumber m_Phone = new PhoneNumber();
        private string m_CollectionTime;
        private string m_OrderNumber;
        private string m_SpecialInstructions;
        private string m_Total;
        private string m_RewardEarned;
        private string m_PaymentType;
        private string m_OrderRsn;
        private bool m_HasEarnedReward;
        private bool m_IsProductOrder;
        private bool m_IsTopUpOrder;
        private string m_SubTitle;
        private List<string> m_PaymentTypes;
        private bool m_IsMerchandiseOrder;
        private bool m_IsProductOrMerchandiseOrder;
        private bool m_ShouldDeliver;
        private LocationData m_SelectedLocation;
        private string m_MobilePhone;
        private string m_EstimatedDeliveryTime;
        /// <summary>
        /// Readonly options object, created and configured once in the constructor by
        /// SetPhoneNumberTextFormat.
        /// </summary>
        private readonly PhoneNumberFormatOptions m_TextFormat;
        private bool m_DisplayIconHeader;
        private bool m_ShowDeliveryTracking;
        private string m_DeliveryStatus;
        private string m_DeliveryAddress;

        /// <summary>
        /// Each read of a command property returns a new Command that wraps the private handler.
        /// </summary>
        public ICommand CloseCommand => new Command(Close);

        public ICommand PhoneRestaurantCommand => new Command(PhoneRestaurant);

        public ICommand AddToFavouritesCommand => new Command(AddToFavourite);

        public ICommand ViewReceiptCommand => new Command(ViewReceipt);
        
        public ICommand ShowRestaurantLocationCommand => new Command(ShowRestaurantLocation);

        public ICommand TrackOrderCommand => new Command(TrackOrder);

        /// <summary>
        /// The steps run in order: store the identifier, clear the cart, prepare the phone format,
        /// start the load. The load is not awaited, so the constructor returns at once and the
        /// properties fill in as the load progresses.
        /// </summary>
        public OrderConfirmationViewModel(string orderRsn, bool keepCartCache = false)
        {
            OrderRsn = orderRsn;
            // Ensure all items are cleared from cart
            ApplicationModel.Instance.ClearCart();

            // Must exist and be configured before the load starts, because the delivery branch of
            // LoadOrderDataAsync formats the customer's phone with it.
            m_TextFormat = new PhoneNumberFormatOptions();
            SetPhoneNumberTextFormat();
            // BeginWorkAsync receives the method and orderRsn and runs the load. The returned task
            // is not awaited.
            BeginWorkAsync(LoadOrderDataAsync, orderRsn).ConfigureAwait(false);
        }

        public string DeliveryStatus
        {
            get
            {
                return m_DeliveryStatus;
            }
            set
            {
                m_DeliveryStatus = value;
                OnPropertyChanged(nameof(DeliveryStatus));
            }
        }
        
        public bool ShowDeliveryTracking
        {
            get
            {
                return m_ShowDeliveryTracking;
            }
            set
            {
                m_ShowDeliveryTracking = value;
                OnPropertyChanged(nameof(ShowDeliveryTracking));
            }
        }
        
        /// <summary>
        /// Bound to the order summary list and replaced as a whole during loading, so the setter
        /// raises a change for the new collection.
        /// </summary>
        public ObservableCollection<OrderSummaryItem> OrderSumaryItems
        {
            get { return m_OrderSumaryItems; }
            set
            {
                m_OrderSumaryItems = value;
                OnPropertyChanged(nameof(OrderSumaryItems));
            }
        }

        public string SpecialInstructions
        {
            get { return m_SpecialInstructions; }
            set
            {
                m_SpecialInstructions = value;
                OnPropertyChanged(nameof(SpecialInstructions));
            }
        }

        public string OrderNumber
        {
            get { return m_OrderNumber; }
            set
            {
                m_OrderNumber = value;
                OnPropertyChanged(nameof(OrderNumber));
            }
        }

        public string CollectionTime
        {
            get { return m_CollectionTime; }
            set
            {
                m_CollectionTime = value;
                OnPropertyChanged(nameof(CollectionTime));
            }
        }

        /// <summary>
        /// Also raises HasPhoneNumber, because that value is derived from the restaurant's
        /// telephone number.
        /// </summary>
        public Restaurant Restaurant
        {
            get { return m_Restaurant; }
            set
            {
                m_Restaurant = value;
                OnPropertyChanged(nameof(Restaurant));
                OnPropertyChanged(nameof(HasPhoneNumber));
            }
        }

        /// <summary>
        /// False while Restaurant is null, which is the case before a product order loads and for
        /// merchandise and top-up orders.
        /// </summary>
        public bool HasPhoneNumber
        {
            get { return !string.IsNullOrEmpty(Restaurant?.TelephoneNumber); }
        }

        public string PaymentType
        {
            get { return m_PaymentType; }
            set
            {
                m_PaymentType = value;
                OnPropertyChanged(nameof(PaymentType));
            }
        }

        public string RewardEarned
        {
            get { return m_RewardEarned; }
            set
            {
                m_RewardEarned = value;
                OnPropertyChanged(nameof(RewardEarned));
            }
        }

        public string Total
        {
            get { return m_Total; }
            set
            {
                m_Total = value;
                OnPropertyChanged(nameof(Total));
            }
        }

        /// <summary>
        /// Builds the resource key from RewardBalanceType. If that value is X, the key is
        /// "RewardEarned_X". ResourceManager.GetString returns null when no such key exists.
        /// </summary>
        public string RewardEarnedLabel
        {
            get => OrderConfirmationPage.ResourceManager.GetString($"RewardEarned_{RewardBalanceType}");
        }
        
        public string OrderRsn
        {
            get { return m_OrderRsn; }
            set
            {
                m_OrderRsn = value;
                OnPropertyChanged(nameof(OrderRsn));
            }
        }

        public bool HasEarnedReward
        {
            get { return m_HasEarnedReward; }
            set
            {
                m_HasEarnedReward = value;
                OnPropertyChanged(nameof(HasEarnedReward));
            }
        }

        public bool IsTopUpOrder
        {
            get { return m_IsTopUpOrder; }
            set
            {
                m_IsTopUpOrder = value;
                OnPropertyChanged(nameof(IsTopUpOrder));
            }
        }
        
        public bool IsProductOrder
        {
            get { return m_IsProductOrder; }
            set
            {
                m_IsProductOrder = value;
                OnPropertyChanged(nameof(IsProductOrder));
            }
        }

        public bool IsMerchandiseOrder
        {
            get { return m_IsMerchandiseOrder; }
            set
            {
                m_IsMerchandiseOrder = value;
                OnPropertyChanged(nameof(IsMerchandiseOrder));
            }
        }

        /// <summary>
        /// A separate stored flag, not computed from the two flags above. The load sets it
        /// alongside IsProductOrder or IsMerchandiseOrder.
        /// </summary>
        public bool IsProductOrMerchandiseOrder
        {
            get { return m_IsProductOrMerchandiseOrder; }
            set
            {
                m_IsProductOrMerchandiseOrder = value;
                OnPropertyChanged(nameof(IsProductOrMerchandiseOrder));
            }
        }

        public string DeliveryAddress
        {
            get
            {
                return m_DeliveryAddress;
            }
            set
            {
                m_DeliveryAddress = value;
                OnPropertyChanged(nameof(DeliveryAddress));
            }
        }

        public string SubTitle
        {
            get { return m_SubTitle; }
            set
            {
                m_SubTitle = value;
                OnPropertyChanged(nameof(SubTitle));
            }
        }

        public List<string> PaymentTypes
        {
            get { return m_PaymentTypes; }
            set
            {
                m_PaymentTypes = value;
                OnPropertyChanged(nameof(PaymentTypes));
            }
        }
        
        /// <summary>
        /// Also raises ShouldPickup, which is simply the negation of this value.
        /// </summary>
        public bool ShouldDeliver
        {
            get { return m_ShouldDeliver; }
            set
            {
                m_ShouldDeliver = value;
                OnPropertyChanged(nameof(ShouldDeliver));
                OnPropertyChanged(nameof(ShouldPickup));
            }
        }

        /// <summary>
        /// True by default, including for merchandise and top-up orders where ShouldDeliver is
        /// never set.
        /// </summary>
        public bool ShouldPickup
        {
            get { return !ShouldDeliver; }
        }

        public LocationData SelectedLocation
        {
            get { return m_SelectedLocation; }
            set
            {
                m_SelectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
            }
        }
        
        public string EstimatedDeliveryTime
        {
            get { return m_EstimatedDeliveryTime; }
            set
            {
                m_EstimatedDeliveryTime = value;
                OnPropertyChanged(nameof(EstimatedDeliveryTime));
            }
        }

        public string MobilePhone
        {
            get { return m_MobilePhone; }
            set
            {
                m_MobilePhone = value;
                OnPropertyChanged(nameof(MobilePhone));
            }
        }

        public bool DisplayIconHeader
        {
            get { return m_DisplayIconHeader; }
            set
            {
                m_DisplayIconHeader = value;
                OnPropertyChanged(nameof(DisplayIconHeader));
            }
        }

        /// <summary>
        /// Returns an empty string for a null time. Otherwise m_Restaurant must already be set,
        /// because its time zone is read to compute "now" at the restaurant. The date part is
        /// chosen first, then combined with either a delivery range or a pickup time.
        /// </summary>
        private string FormatCollectionTime(DateTime? collectionTime, bool isDelivery = false)
        {
            var retval = string.Empty;
            var dateString = string.Empty;
            var timeString = string.Empty;
            if (collectionTime != null)
            {
                var now = LocalTimeToRestaurantTime(m_Restaurant.TimeZone, DateTime.Now);
                // The comparisons use calendar dates at the restaurant: same date gives Today,
                // next date gives Tomorrow.
                if (collectionTime.Value.Date == now.Date)
                {
                    dateString = DaysOfWeek.Today;
                }
                else if (collectionTime.Value.Date == now.AddDays(1).Date)
                {
                    dateString = DaysOfWeek.Tomorrow;
                }
                else if (collectionTime.Value.Date.Subtract(now).TotalDays < 7)
                {
                    // This subtraction keeps now's time of day. If now is Monday 15:00 and the
                    // order is next Monday, the result is Monday 00:00 minus Monday 15:00 = 6.375
                    // days, which is under 7, so the weekday name is used. Past dates give
                    // negative totals and also land here. The weekday enum name, for example
                    // "Friday", is the resource key.
                    dateString = DaysOfWeek.ResourceManager.GetString($"{collectionTime.Value.DayOfWeek}");
                }
                else
                {
                    // Seven or more days ahead, the full long date format is used instead of a day
                    // name.
                    dateString = collectionTime.Value.ToString(Format.DateLong_FormatString);
                }

                if (isDelivery)
                {
                    // Delivery shows a time range. DeliveryHelper derives the from and to times
                    // from the collection time and the remote-order settings. Those settings may
                    // be null through the ?. chain.
                    retval = string.Format(OrderConfirmationPage.DeliveryTime_FormatString,
                                           dateString,
                                           DeliveryHelper.GetDeliveryTimeRange(
                                               DeliveryHelper.GetDeliveryTimeFrom(collectionTime.Value,
                                                                                  ApplicationModel.Instance
                                                                                      .ApplicationSettings?.AppSettings
                                                                                      ?.RemoteOrder,
                                                                                  PageType.OrderConfirmation),
                                               DeliveryHelper.GetDeliveryTimeTo(collectionTime.Value,
                                                                                ApplicationModel.Instance
                                                                                    .ApplicationSettings?.AppSettings
                                                                                    ?.RemoteOrder,
                                                                                PageType.OrderConfirmation),
                                               PageType.OrderConfirmation));
                }
                else
                {
                    // Pickup shows one time, lowercased with periods removed. A formatted value of
                    // "10:30 P.M." becomes "10:30 pm".
                    retval = string.Format(OrderConfirmationPage.CollectionTime_FormatString, dateString,
                                           collectionTime.Value.ToString(Format.PickupTime_FormatString)?.ToLower()
                                                         .Replace(".", ""));
                }
            }

            return retval;
        }

        /// <summary>
        /// Line1 is always included. Line2, City, State and PostCode are added only when non-empty,
        /// then joined with ", ". With Line1 "A", City "B" and PostCode "C", the result is "A, B,
        /// C".
        /// </summary>
        private string GetFullAddressLine(Address address)
        {
            var lines = new List<string>();
            lines.Add(address.Line1);
            if (!string.IsNullOrEmpty(address.Line2))
            {
                lines.Add(address.Line2);
            }

            if (!string.IsNullOrEmpty(address.City))
            {
                lines.Add(address.City);
            }

            if (!string.IsNullOrEmpty(address.State))
            {
                lines.Add(address.State);
            }

            if (!string.IsNullOrEmpty(address.PostCode))
            {
                lines.Add(address.PostCode);
            }

            return string.Join(", ", lines);
        }

        /// <summary>
        /// Fetches the order, checks the service response, then fills properties for the order
        /// type. Handled errors show a popup and stop the busy state through NotBusy. Once the
        /// try/catch finishes, including after a handled error, it sets DisplayIconHeader and
        /// returns true.
        /// </summary>
        public async Task<bool> LoadOrderDataAsync(string orderRsn)
        {
            var retval = false;
            try
            {
                // The app state can be null, in which case a null token is passed to SelectOrder.
                var appState = VerifyValidAppState();
                var request = new Request();

                var response = await request.SelectOrder(orderRsn, appState?.Token, CancellationSource.Token);

                // A response that fails VerifyServiceResponse goes to the outer else branch. A
                // passing response with a non-zero error code goes to the inner else branch.
                if (await VerifyServiceResponse(response))
                {
                    var statusCode = response.StatusCode;
                    var errorCode = response.ErrorCode;
                    if (errorCode == 0)
                    {
                        // Records a successful call and whether it returned data. With no data,
                        // nothing is filled and the method goes on to its final steps.
                        AnalyticsServiceHelper.TrackApiCall(PageType.OrderConfirmation, ApiEndpoint.GetOrderByRsn,
                                                            response.Data != null, errorCode, statusCode);
                        if (response.Data != null)
                        {
                            var data = response.Data;
                            // Prefixes a hash sign, so order number 1234 shows as "#1234".
                            OrderNumber = $"#{data.OrderNumber}";

                            if (data.OrderType == OrderType.ProductOrder)
                            {
                                // If no restaurant is found for the location, the product fields
                                // stay unset and no message is shown.
                                var restaurant = await GetRestaurantAsync(data.ProductOrder?.Order?.LocationId, false);
                                if (restaurant != null)
                                {
                                    Restaurant = restaurant;
                                    // Without a cached menu the order is not displayed. The else
                                    // branch shows an error and navigates back.
                                    var menu = await GetMenuCacheAsync(PageType.OrderConfirmation, restaurant.Id, 0);

                                    if (menu != null)
                                    {
                                        // A missing fulfilment method becomes 0, which is not
                                        // Delivery, so the order is shown as a pickup.
                                        var fulfilmentMethod = data.ProductOrder?.Order?.FulfilmentMethod ?? 0;
                                        if (fulfilmentMethod == OrderFulfilmentMethod.Delivery)
                                        {
                                            ShouldDeliver = true;
                                            var deliveryAddress =
                                                data.ProductOrder?.Order?.Customer?.Delivery?.DeliveryAddress;
                                            if (deliveryAddress != null)
                                            {
                                                // Maps address Line1 to AddressWithoutStreet and
                                                // Line2 to StreetNameAndNumber. The full text comes
                                                // from the inherited GetFullLineAddress, not this
                                                // class's GetFullAddressLine.
                                                SelectedLocation = new LocationData()
                                                                   {
                                                                       AddressWithoutStreet = deliveryAddress.Line1,
                                                                       StreetNameAndNumber = deliveryAddress.Line2,
                                                                       Address = GetFullLineAddress(deliveryAddress, true)
                                                                   };
                                            }

                                            SubTitle = OrderConfirmationPage.SubTitle_Delivery;
                                            MobilePhone =
                                                GetCustomerPhoneNumber(data.ProductOrder?.Order?.Customer?.PhoneNumber);
                                            // The cached restaurant list is passed to
                                            // ShowOrderConfirmationTracking. A null result from
                                            // that helper hides tracking.
                                            var restaurantCacheData = await RestaurantCacheHelper.GetDataAsync();
                                            var restaurantList = restaurantCacheData?.RestaurantLocationList;
                                            ShowDeliveryTracking = ShowOrderConfirmationTracking(data.ProductOrder?.Order,
                                                                       restaurantList) ?? false;
                                        }
                                        else
                                        {
                                            SubTitle = OrderConfirmationPage.SubTitle_Product;
                                        }

                                        // The chained assignment sets both IsProductOrder and
                                        // IsProductOrMerchandiseOrder to true.
                                        IsProductOrMerchandiseOrder = IsProductOrder = true;

                                        var now = LocalTimeToRestaurantTime(restaurant.TimeZone, DateTime.Now);
                                        // If ExpectedReadyTime is missing, the current
                                        // restaurant-local time is used. This must run after
                                        // ShouldDeliver is set, because that flag chooses between
                                        // delivery and pickup formatting.
                                        var collectionTime = data.ProductOrder?.Order?.ExpectedReadyTime ?? now;
                                        CollectionTime = FormatCollectionTime(collectionTime, ShouldDeliver);
                                        // An empty or missing order note shows the "None" resource
                                        // text.
                                        SpecialInstructions =
                                            string.IsNullOrEmpty(data.ProductOrder?.Order?.OrderNote)
                                                ? OrderConfirmationPage.None
                                                : data.ProductOrder?.Order?.OrderNote;

                                        if (data.ProductOrder?.Order?.Items != null)
                                        {
                                            // The collection is bound to the UI, so it is rebuilt
                                            // on the main thread. The lambda runs later, so the
                                            // code after it may still see the previous collection.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                OrderSumaryItems = new ObservableCollection<OrderSummaryItem>();

                                                foreach (var item in data.ProductOrder.Order.Items)
                                                {
                                                    // Add calories
                                                    var priceAndNutrition = item.CalculatePriceAndNutrition();
                                                    var price = priceAndNutrition.TotalPrice;
                                                    var energy = Math.Ceiling(priceAndNutrition.TotalNutrition.Energy);
                                                    // The build is matched by id across every product's
                                                    // builds in the restaurant menu. If no build
                                                    // matches, build is null and the build fields below
                                                    // take their default values.
                                                    var build = menu
                                                               ?.Products?.FirstOrDefault(p =>
                                                                                              p?.Builds?.FirstOrDefault(b => b.Id == item.Id) != null)
                                                               ?.Builds?.FirstOrDefault(b => b.Id == item.Id);
                                                    var summary = new OrderSummaryItem
                                                                  {
                                                                      Name = item.ProductName,
                                                                      Quantity = item.Quantity,
                                                                      Options = item.Options,
                                                                      Ingredients =
                                                                          GetIngredientsFromOptions(item.Options),
                                                                      Energy = energy,
                                                                      Price = price,
                                                                      BuildId = build?.Id ?? default,
                                                                      BuildType =
                                                                          build?.BuildType ?? default,
                                                                      Combo = item.Combo
                                                                  };
                                                    OrderSumaryItems.Add(summary);
                                                }
                                            });
                                        }

                                        // The shown total is the order total plus the sum of all
                                        // Stamp-type payments. A total of 10.50 with stamp
                                        // payments of 2.00 and 1.00 shows 13.50. With no payments
                                        // list the stamp sum is 0. With no Totals, the lifted
                                        // addition is null and falls back to 0.
                                        Total = FormatHelper.FormatGiftValueWithSymbol((data.Totals?.Total +
                                                                                        (data
                                                                                            .PaymentDetails.Payments
                                                                                            ?.Where(x =>
                                                                                                        x.Type == ConfirmOrderPaymentType
                                                                                                                  .Stamp)
                                                                                            .Sum(x => x.Value) ?? 0)) ??
                                                                                       0);

                                        // Reward values appear only when the Reward module is on.
                                        // HasEarnedReward becomes true only for a positive value,
                                        // and a missing value counts as 0.
                                        if (Modules.Reward)
                                        {
                                            var rewardType = ApplicationModel.Instance.RewardType;
                                            var rewardValue = data.Totals?.RewardValue ?? 0;
                                            RewardEarned = FormatHelper.FormatRewardValueWithSymbol(rewardValue);
                                            HasEarnedReward = rewardValue > 0;
                                        }

                                        // Need to cache restaurant and local pick up time (the time in restaurant's timezone)
                                        if (ShouldDeliver)
                                        {
                                            // Converts the restaurant-local ready time to
                                            // device-local time, then to UTC, before caching. Both
                                            // branches store the same data, except that delivery
                                            // adds the delivery address and sets IsDelivery.
                                            var pickupOrDeliveryTime = RestaurantTimeToLocalTime(restaurant.TimeZone, collectionTime);
                                            await FutureOrdersCacheHelper.AddFutureOrderAsync(new FutureOrderData
                                            {
                                                OrderRsn = orderRsn,
                                                OrderedFrom = restaurant,
                                                DeliveryAddress = data.ProductOrder?.Order?.Customer?.Delivery?.DeliveryAddress,
                                                PickupOrDeliveryTime = pickupOrDeliveryTime.ToUniversalTime(), // Turn it to UTC
                                                IsDelivery = true
                                            });
                                        }
                                        else
                                        {
                                            var pickupOrDeliveryTime = RestaurantTimeToLocalTime(restaurant.TimeZone, collectionTime);
                                            await FutureOrdersCacheHelper.AddFutureOrderAsync(new FutureOrderData
                                            {
                                                OrderRsn = orderRsn,
                                                OrderedFrom = restaurant,
                                                PickupOrDeliveryTime = pickupOrDeliveryTime.ToUniversalTime(), // Turn it to UTC
                                                IsDelivery = false
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // Shows the error popup with the same arguments as the
                                        // general exception handler, then navigates back.
                                        await PopupMessage.Error(int.MinValue, int.MinValue, PageType.OrderConfirmation);
                                        NavigationHelper.GoBack(true);
                                    }
                                }
                            }
                            else if (data.OrderType == OrderType.MerchandiseOrder)
                            {
                                // The chained assignment sets both merchandise flags. The delivery
                                // address text comes from the customer's postal address.
                                IsProductOrMerchandiseOrder = IsMerchandiseOrder = true;
                                var postalAddress = data.MerchandiseOrder?.Order?.Customer.PostalAddress;
                                DeliveryAddress = GetFullAddressLine(postalAddress);

                                if (data.MerchandiseOrder?.Order?.Items != null)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        OrderSumaryItems = new ObservableCollection<OrderSummaryItem>();

                                        foreach (var item in data.MerchandiseOrder.Order.Items)
                                        {
                                            // Merchandise lines use the item subtotal as their
                                            // price and set AllowFavourite to false. Ingredients,
                                            // energy and build fields are left at their defaults.
                                            var orderItem = new OrderSummaryItem
                                                            {
                                                                Name = item.ProductName,
                                                                Quantity = item.Quantity,
                                                                Price = item.Subtotal,
                                                                AllowFavourite = false,
                                                            };
                                            OrderSumaryItems.Add(orderItem);
                                        }
                                    });
                                }

                                // Same total rule as product orders: the order total plus stamp
                                // payments, or 0 when the total is missing.
                                Total = FormatHelper.FormatGiftValueWithSymbol((data.Totals?.Total +
                                                                                (data.PaymentDetails.Payments
                                                                                    ?.Where(x =>
                                                                                                x.Type == ConfirmOrderPaymentType
                                                                                                          .Stamp)
                                                                                    .Sum(x => x.Value) ?? 0)) ?? 0);

                                if (Modules.Reward)
                                {
                                    var rewardType = ApplicationModel.Instance.RewardType;
                                    var rewardValue = data.Totals?.RewardValue ?? 0;
                                    RewardEarned = FormatHelper.FormatRewardValueWithSymbol(rewardValue);
                                    HasEarnedReward = rewardValue > 0;
                                }
                            }
                            else if (data.OrderType == OrderType.TopUpOrder)
                            {
                                // Top-up orders set only a subtitle containing the order reference
                                // and the top-up flag. They have no items, total or reward.
                                SubTitle = string.Format(OrderConfirmationPage.SubTitle_Topup, data.OrderReference);
                                IsTopUpOrder = true;
                            }

                            // Runs whenever order data was returned, whatever the order type.
                            await RateAppHelper.CompletedOrderAsync();
                        }
                    }
                    else
                    {
                        // The service returned a non-zero error code. The method records the API
                        // error and shows the "unable to load order" message.
                        AnalyticsServiceHelper.TrackApiError(PageType.OrderConfirmation, ApiEndpoint.GetOrderByRsn,
                                                             errorCode, statusCode);
                        NotBusy();
                        AnalyticsHelper.TrackPopup(PromptType.GeneralMessage, GeneralPromptType.GeneralError);
                        await PopupMessage.ShowMessage(HomePage.General_ErrorMessage_Title,
                                                       OrderConfirmationPage
                                                           .ErrorMessage_UnableToLoadOrder);
                    }
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.OrderConfirmation, ApiEndpoint.GetOrderByRsn,
                                                         response.ErrorCode, response.StatusCode);
                    AnalyticsHelper.TrackPopup(PromptType.GeneralMessage, GeneralPromptType.GeneralError);
                    NotBusy();
                    await PopupMessage.ShowMessage(HomePage.General_ErrorMessage_Title,
                                                   OrderConfirmationPage.ErrorMessage_UnableToLoadOrder);
                }
            }
            catch (OperationCanceledException)
            {
                // Shows the message only when this view model is not disposed and its own
                // cancellation source was not triggered, so a cancellation from another source is
                // reported.
                if (IsDisposed == false &&
                    !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    AnalyticsHelper.TrackPopup(PromptType.GeneralMessage, GeneralPromptType.GeneralError);
                    await PopupMessage.ShowMessage(HomePage.General_ErrorMessage_Title,
                                                   OrderConfirmationPage
                                                       .ErrorMessage_UnableToLoadOrder);
                }
            }
            catch (ConnectivityException)
            {
                // Connectivity failures get the dedicated connection popup and no exception
                // tracking.
                NotBusy();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Exceptions that NetworkHelper classifies as network errors are not sent to
                // AppCenter, but the error popup still appears.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.OrderConfirmation);
                }

                NotBusy();
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.OrderConfirmation);
            }

            // Reached after success and after every handled error, so the header icon always
            // appears once loading ends.
            DisplayIconHeader = true;
            retval = true;
            return retval;
        }

        /// <summary>
        /// Returns an empty string for a null or empty number. Otherwise it re-initialises the
        /// shared m_Phone and formats it with m_TextFormat.
        /// </summary>
        private string GetCustomerPhoneNumber(string phoneNumber)
        {
            var retval = string.Empty;

            if (!string.IsNullOrEmpty(phoneNumber))
            {
                m_Phone.Init(phoneNumber);
                retval = m_Phone.ToString(m_TextFormat);
            }

            return retval;
        }

        /// <summary>
        /// Configures national format, with the area code kept apart from the local number, no
        /// parentheses around the area code, grouping within the local number, and the area code
        /// prefix included.
        /// </summary>
        private void SetPhoneNumberTextFormat()
        {
            m_TextFormat.Format = PhoneNumberFormat.National;
            m_TextFormat.SeparateAreaCodeAndLocalNumber = true;
            m_TextFormat.UseParentehesesForNationalNumberAreaCode = false;
            m_TextFormat.UseLocalNumberGrouping = true;
            m_TextFormat.UseAreaCodePrefixForNationalPhoneNumber = true;
        }

        private void ViewReceipt(object obj)
        {
        }

        /// <summary>
        /// Ignores any command parameter that is not an OrderSummaryItem, then calls the overload
        /// that opens the favourite popup.
        /// </summary>
        private void AddToFavourite(object obj)
        {
            if (obj is OrderSummaryItem item)
            {
                AddToFavourite(item);
            }
        }

        /// <summary>
        /// Dials Restaurant.TelephoneNumber, so Restaurant must be set. HasPhoneNumber reports
        /// whether there is a number to dial.
        /// </summary>
        private void PhoneRestaurant(object obj)
        {
            DialNumber(Restaurant.TelephoneNumber);
        }

        public void Close(object obj)
        {
            ClosePage();
        }

        /// <summary>
        /// Views.HomePage is fully qualified because the HomePage alias at the top of the file
        /// refers to the resource class.
        /// </summary>
        public void ClosePage()
        {
            NavigationHelper.GoToRootPage(new Views.HomePage());
        }

        /// <summary>
        /// Runs as async void from the command. The popup shows the item's name, ingredients and
        /// build id. Only a CustomOrderItem result is saved, with the summary item's options copied
        /// onto it before the save runs through BeginWorkAsync.
        /// </summary>
        private async void AddToFavourite(OrderSummaryItem item)
        {
            var popup = new AddToFavouriteOrderPopupPage(item.Name, item.Ingredients, item.BuildId,
                                                         OrderHistoryPage.AddToFavouriteHeader)
                        {
                            CloseWhenBackgroundIsClicked = true
                        };
            await popup.ShowDialogAsync();
            if (popup.Result is CustomOrderItem result)
            {
                result.Options = item.Options;
                await BeginWorkAsync(AddToFavouriteAsync, item, result);
            }
        }

        /// <summary>
        /// Marks the summary item as a favourite only when the save succeeds. The method returns
        /// true either way.
        /// </summary>
        private async Task<bool> AddToFavouriteAsync(OrderSummaryItem item, CustomOrderItem data)
        {
            var isItemAddedToFavourite
                = await AddToFavouriteItemAsync(OrderRsn, data, PageType.OrderConfirmation, CancellationSource?.Token);
            if (isItemAddedToFavourite)
            {
                item.IsFavourite = true;
            }

            return true;
        }
        
        private void ShowRestaurantLocation(object obj)
        {
            // Opens the map only when both coordinates are present. The nullable values are then
            // cast to double.
            if (m_Restaurant.Latitude != null &&
                m_Restaurant.Longitude != null)
            {
                NavigateToCoords((double) m_Restaurant.Latitude, (double) m_Restaurant.Longitude,
                                 m_Restaurant.Name);
            }
        }
        
        private void TrackOrder(object obj)
        {
            // Opens the delivery tracking page for this order's identifier.
            NavigationHelper.GoTo(PageType.DeliveryTracking, OrderRsn);
        }
    }
}
