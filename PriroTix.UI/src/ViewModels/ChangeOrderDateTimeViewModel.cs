/*
 * Drives the screen where the customer picks the pickup or delivery day and time for the current
 * cart. The constructor copies cart flags and starts LoadDataAsync in the background. That method
 * loads the selected restaurant and the remote order settings. It then asks the server for the
 * starting day's available times through CheckRestaurantAvailableTimesBeforeValidateAsync, and
 * fills the time list, the day list and both header labels. A day chosen through
 * ChangePickupDayCommand runs VerifyAvailableTimesForTheDay, which refetches that day's times and
 * moves the selection through ChangePickupDateAndTime or ChangePickupDateOnly; a chosen time is
 * only recorded. These steps share m_AvailableTimes, m_SelectedPickupDay, m_SelectedPickupTime and
 * NearestSelectedTime, which UpdateCart later copies into the cart before leaving the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF.Popup;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Extensions;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Views;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;
using ChangeOrderDateTimePage = PriroTix.AppResources.ChangeOrderDateTimePage;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Inherits from BaseOrderViewModel the helpers it calls without defining them, such as
    /// GetRemoteOrder, LocalTimeToRestaurantTime, IsMaximumSameDayOrderLimitExceeded and
    /// ProcessReponseErrorMessage. The current time is always converted to the restaurant's zone
    /// through LocalTimeToRestaurantTime before it is compared with any date.
    /// </summary>
    public class ChangeOrderDateTimeViewModel : BaseOrderViewModel
    {
        #region Events

        /// <summary>
        /// Raised on the main thread after the user dismisses the no-times popup with OK, from
        /// VerifyAvailableTimesForTheDay or from IsPickupTimesAvailable.
        /// </summary>
        public event EventHandler PickupTimesUnavailable;
        /// <summary>
        /// Raised on the main thread each time PopulateAvailablePickupTimes replaces the time list.
        /// </summary>
        public event EventHandler PickupTimesLoaded;
        /// <summary>
        /// Raised on the main thread after LoadLocationPickupDays builds the day list, and after a
        /// tapped closed day has shown its popup.
        /// </summary>
        public event EventHandler PickupDaysLoaded;

        /// <summary>
        /// Each raiser copies the delegate to a local before invoking it, so the invocation list is
        /// fixed at the moment of the copy.
        /// </summary>
        private void OnPickupTimesUnavailable(EventArgs e)
        {
            var handler = PickupTimesUnavailable;

            handler?.Invoke(this, e);
        }

        private void OnPickupTimesLoaded(EventArgs e)
        {
            var handler = PickupTimesLoaded;

            handler?.Invoke(this, e);
        }

        private void OnPickupDaysLoaded(EventArgs e)
        {
            var handler = PickupDaysLoaded;

            handler?.Invoke(this, e);
        }
        #endregion
        #region Commands 

        /// <summary>
        /// Each read of these properties builds a new Command instance; ChangePickupTimeCommand
        /// expects a DateTime parameter and the other two expect a string.
        /// </summary>
        public ICommand CloseCommand { get => new Command(Close); }
        public ICommand ChangePickupTimeCommand => new Command<DateTime>(ChangePickupTime);
        /// <summary>
        /// The string is a day label, as found in AvailablePickupDays or SelectedDay;
        /// VerifyAvailableTimesForTheDay matches it against the list labels by substring.
        /// </summary>
        public ICommand ChangePickupDayCommand => new Command<string>(ChangePickupDays);
        public ICommand UpdateCartCommand => new Command<string>(UpdateCart);

        #endregion
        #region Bindings

        public Color UpdateButtonColor
        {
            get => m_UpdateButtonColor;
            set
            {
                m_UpdateButtonColor = value;
                OnPropertyChanged(nameof(UpdateButtonColor));
            }
        }

        public Color UpdateButtonTextColor
        {
            get => m_UpdateButtonTextColor;
            set
            {
                m_UpdateButtonTextColor = value;
                OnPropertyChanged(nameof(UpdateButtonTextColor));
            }
        }

        /// <summary>
        /// The setter recolours the button only when the value actually changes, but it raises
        /// PropertyChanged on every assignment. Enabled gives the yellow background with black
        /// text, and disabled gives the two greys.
        /// </summary>
        public bool UpdateButtonIsEnabled
        {
            get => m_UpdateButtonIsEnabled;
            set
            {
                if (m_UpdateButtonIsEnabled != value)
                {
                    m_UpdateButtonIsEnabled = value;
                    if (m_UpdateButtonIsEnabled)
                    {
                        UpdateButtonColor = PeltebexColor.PeltebexYellow400;
                        UpdateButtonTextColor = Color.Black;
                    }
                    else
                    {
                        UpdateButtonColor = PeltebexColor.Grey40;
                        UpdateButtonTextColor = PeltebexColor.Grey50;
                    }
                }
                OnPropertyChanged(nameof(UpdateButtonIsEnabled));
            }
        }

        /// <summary>
        /// Several methods write the m_SelectedTime field directly, which raises no change
        /// notification; HeaderLabelTime is the property updated alongside it.
        /// </summary>
        public string SelectedTime
        {
            get => m_SelectedTime;
            set
            {
                m_SelectedTime = value;
                OnPropertyChanged(nameof(SelectedTime));
            }
        }

        /// <summary>
        /// Also written directly through m_SelectedDay in places. VerifyAvailableTimesForTheDay
        /// compares a tapped label with this value to skip a refetch of the same day.
        /// </summary>
        public string SelectedDay
        {
            get => m_SelectedDay;
            set
            {
                m_SelectedDay = value;
                OnPropertyChanged(nameof(SelectedDay));
            }
        }

        /// <summary>
        /// Replaced as a whole by PopulateAvailablePickupTimes and not edited in place, so bindings
        /// receive a new collection each time.
        /// </summary>
        public ObservableCollection<PickupTime> AvailablePickupTimes
        {
            get => m_AvailablePickupTimes;
            set
            {
                m_AvailablePickupTimes = value;
                OnPropertyChanged(nameof(AvailablePickupTimes));
            }
        }

        /// <summary>
        /// Replaced only by LoadLocationPickupDays; VerifyAvailableTimesForTheDay looks tapped
        /// labels up in this collection.
        /// </summary>
        public ObservableCollection<PickupDay> AvailablePickupDays
        {
            get => m_AvailablePickupDays;
            set
            {
                m_AvailablePickupDays = value;
                OnPropertyChanged(nameof(AvailablePickupDays));
            }
        }

        /// <summary>
        /// Holds the available time chosen by GetNearestSelectedTime for the current selection;
        /// ChangePickupDateAndTime takes its time of day. It raises no change notification and
        /// stays null until first computed.
        /// </summary>
        public PickupTime NearestSelectedTime { get; set; }

        /// <summary>
        /// Text shown for the chosen time, or the localized SelectTime prompt when no time is
        /// chosen.
        /// </summary>
        public string HeaderLabelTime
        {
            get => m_HeaderLabelTime;
            set
            {
                m_HeaderLabelTime = value;
                OnPropertyChanged(nameof(HeaderLabelTime));
            }
        }

        /// <summary>
        /// Text shown for the chosen day, either Today or a day label, sometimes followed by the
        /// localized Closed suffix.
        /// </summary>
        public string HeaderLabelDay
        {
            get => m_HeaderLabelDay;
            set
            {
                m_HeaderLabelDay = value;
                OnPropertyChanged(nameof(HeaderLabelDay));
            }
        }

        #endregion

        #region Fields

        private ObservableCollection<PickupTime> m_AvailablePickupTimes;
        private ObservableCollection<PickupDay> m_AvailablePickupDays;
        private string m_SelectedTime;
        private string m_SelectedDay;
        private RemoteOrderSettings m_RemoteOrderSettings;
        /// <summary>
        /// Times from the last accepted availability reply, for the selected pickup day. Set to
        /// null just before a request for another day is sent.
        /// </summary>
        private List<DateTime> m_AvailableTimes;
        /// <summary>
        /// Pickup time passed to the constructor; null marks a new order, which makes UpdateCart
        /// open the cart page.
        /// </summary>
        private readonly DateTime? m_ExpectedReadyTime;
        /// <summary>
        /// Chosen date and time. It is null after ChangePickupDateOnly, in which case UpdateCart
        /// stores no pickup time.
        /// </summary>
        private DateTime? m_SelectedPickupTime;
        /// <summary>
        /// Chosen date at midnight; UpdateCart does nothing while this has no value.
        /// </summary>
        private DateTime? m_SelectedPickupDay;
        /// <summary>
        /// Copied from the cart and refreshed from the order type in each availability reply; it
        /// selects the catering or the individual order-ahead schedule.
        /// </summary>
        private bool? m_IsCatering;
        private readonly Cart m_Cart;
        private string m_HeaderLabelTime;
        private string m_HeaderLabelDay;
        private Restaurant m_SelectedRestaurant;
        /// <summary>
        /// Cart counts are taken once, at construction, for the same-day order limit check.
        /// </summary>
        private readonly int m_NumberOfPlatters;
        private readonly int m_NumberOfItems;
        private readonly bool? m_IsOnline;
        /// <summary>
        /// True when no expected ready time was given; UpdateCart then navigates to the cart page
        /// instead of going back.
        /// </summary>
        private bool ShouldGoToCart; 
        private bool m_UpdateButtonIsEnabled;
        private Color m_UpdateButtonColor;
        private Color m_UpdateButtonTextColor;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the cart's current pickup time, or null when a new order is being created.
        /// </summary>
        public ChangeOrderDateTimeViewModel(DateTime? expectedReadyTime = null)
        {
            ShouldGoToCart = false;
            // The colour fields are preset because m_UpdateButtonIsEnabled already starts false.
            // Assigning false on the next line therefore changes nothing, and the setter would
            // leave the colours unset.
            m_UpdateButtonColor = PeltebexColor.Grey40;
            m_UpdateButtonTextColor = PeltebexColor.Grey50;
            UpdateButtonIsEnabled = false;
            m_ExpectedReadyTime = expectedReadyTime;

            if (m_ExpectedReadyTime == null)
            {
                // create new order
                ShouldGoToCart = true;
            }

            // Counts and flags are copied once here; only IsCatering and IsOnline are refreshed
            // later, from each availability reply.
            m_Cart = ApplicationModel.Instance.Cart;
            
            m_IsCatering = m_Cart.IsCatering;
            m_IsOnline = m_Cart.IsOnline;
            m_NumberOfPlatters = m_Cart.NumberOfPlatters;
            m_NumberOfItems = m_Cart.NumberOfItems;

            // Not awaited, so the constructor returns before any data arrives, and the bound
            // properties fill in as LoadDataAsync completes.
            BeginWorkAsync(LoadDataAsync).ConfigureAwait(false);
        }

        #endregion

        /// <summary>
        /// Leaves the page; UpdateCart uses this path when an existing order is being edited.
        /// </summary>
        public void Back()
        {
            NavigationHelper.GoBack(true);
        }

        /// <summary>
        /// Backs CloseCommand and leaves the page the same way as Back.
        /// </summary>
        public void Close()
        {
            NavigationHelper.GoBack(true);
        }

        #region private methods

        /// <summary>
        /// Returns true on both paths. A missing restaurant or missing remote order settings closes
        /// the page instead of loading times.
        /// </summary>
        private async Task<bool> LoadDataAsync()
        {
            var restaurantCache = await RestaurantCacheHelper.GetDataAsync();
            m_SelectedRestaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();
            m_RemoteOrderSettings = await GetRemoteOrder();

            if (m_SelectedRestaurant == null || m_RemoteOrderSettings == null)
            {
                NavigationHelper.GoBack(true);
                return true;
            }

           
            // The current time in the zone of the cache's current restaurant; it decides which
            // date counts as today for the load below.
            var restaurantTimeNow = LocalTimeToRestaurantTime(restaurantCache.CurrentSelectedRestaurant.TimeZone, DateTime.Now);

            await LoadAndSetCollectionTimeAsync(m_ExpectedReadyTime, restaurantTimeNow);
            return true;
        }

        

        /// <summary>
        /// Handles a tapped time. It updates the time header and m_SelectedPickupTime, but leaves
        /// SelectedTime and SelectedDay unchanged.
        /// </summary>
        private void ChangePickupTime(DateTime selectedTime)
        {
            if (m_RemoteOrderSettings == null) return;
            HeaderLabelTime = GetHeaderTimeLabel(selectedTime, m_RemoteOrderSettings, IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery);

            m_SelectedPickupTime = selectedTime;

            if (m_AvailableTimes != null && m_AvailableTimes.Any())
            {
                // NearestSelectedTime moves only when the tapped time exactly matches a returned
                // time, so any other time keeps the earlier nearest value.
                if (m_AvailableTimes.Contains(selectedTime))
                {
                    NearestSelectedTime = GetNearestSelectedTime(m_AvailableTimes, selectedTime);
                }

                // The button follows whether the day has any times at all, not whether this
                // particular time was one of them.
                UpdateButtonIsEnabled = true;
            }
            else
            {
                UpdateButtonIsEnabled = false;
            }
        }

        /// <summary>
        /// Writes the selection into the cart and leaves the page; when no day is chosen, nothing
        /// happens.
        /// </summary>
        private void UpdateCart(string obj)
        {
            if (m_Cart != null && m_SelectedPickupDay.HasValue)
            {
                m_Cart.PickupDate = m_SelectedPickupDay.Value.Date;
                // After ChangePickupDateOnly the time is null, so the cart receives a date with no
                // time.
                m_Cart.PickupTime = m_SelectedPickupTime?.TimeOfDay;
                
                // Sent after both cart fields are written, so a receiver reading the cart sees the
                // new date and time.
                MessagingCenter.Send(new MessageCenterData(), "ORDER_PICKUP_TIME_CHANGED");

                if (ShouldGoToCart)
                {
                    NavigationHelper.ReturnTo(new Views.CartPage(string.Empty));
                }
                else
                {
                    Back();
                }
            }
        }

        /// <summary>
        /// Builds the cart contents sent with an availability request. Items without a BuildId are
        /// skipped, and a Quantity that is null or not above zero is sent as 1; for example, 3
        /// stays 3 and 0 becomes 1.
        /// </summary>
        private async Task<OrderRequestData> GetOrderData()
        {
            var orderItems = new List<OrderItem>();
            
            var cart = ApplicationModel.Instance.Cart;
            foreach (var orderItem in cart.CartItems
                                          .Where(cartItem => !string.IsNullOrEmpty(cartItem.BuildId))
                                          .Select(cartItem => new OrderItem
                                          {
                                              Id = cartItem.BuildId,
                                              Quantity = cartItem.Quantity > 0 ? cartItem.Quantity.Value : 1,
                                          }))
            {
                orderItems.Add(orderItem);
            }

            var orderRequest = new OrderRequest<OrderItem, OrderOption>
            {
                Items = orderItems
            };
            
            // Any exception from the menu lookup propagates into the catch of
            // CheckRestaurantAvailableTimesBeforeValidateAsync.
            var menu = await GetSelectedRestaurantMenu();
            var orderRequestData = new OrderRequestData
            {
                MenuId = menu.Menu.Id,
                Order = orderRequest
            };
            
            return orderRequestData;
        }

        /// <summary>
        /// Asks the server for the restaurant's available times on a date and returns them wrapped
        /// in an ApiResponse instead of throwing. IsValid is set only when the reply passes
        /// VerifyServiceResponse and has ErrorCode 0. Data is filled only when the reply carries a
        /// time list. As a side effect it updates the cart's IsCatering and IsOnline from the
        /// reply. A null restaurant returns the response without any request being made.
        /// </summary>
        private async Task<ApiResponse<LocationAvailableTimesResponse, List<DateTime>>> CheckRestaurantAvailableTimesBeforeValidateAsync(Restaurant selectedRestaurant, DateTime? dateTime, PageType callerPageType, CancellationToken? cancellationToken = null,bool? isCatering = null, bool? isOnline = null, string fulfilmentMethod=null)
        {
            var retVal = new ApiResponse<LocationAvailableTimesResponse,List<DateTime>>();
            var request = new Request();
            

            try
            {
                
                if (selectedRestaurant != null) {

                    var orderData = await GetOrderData();
                    Services.DataResponse<LocationAvailableTimesResponse> result;
                    // With a known order type, the request carries that type and no cart contents;
                    // otherwise it sends no order type and carries the cart contents through
                    // orderData.
                    if (isCatering != null)
                    {
                        var orderType = GetCartOrderType(isCatering.Value);
                        result = await request.GetRestaurantLocationAvailableTimes(selectedRestaurant.Id, dateTime, orderType, isOnline, fulfilmentMethod, null);
                    }
                    else
                    {
                         result = await request.GetRestaurantLocationAvailableTimes(selectedRestaurant.Id, dateTime,orderType:null,isOnline, fulfilmentMethod, orderData);
                    }
                    if (await VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            if (result.Data?.AvailableTimes != null)
                            {
                                // Success is tracked only when a time list came back, while a
                                // valid reply without a list is still marked IsValid below.
                                AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.Data?.AvailableTimes != null, result.ErrorCode, result.StatusCode);

                                retVal.Data = result.Data.AvailableTimes;
                                if(result.Data.OrderType != null)
                                {
                                    // Keeps the cached flag in step with the cart, so later
                                    // requests send the order type this reply reported.
                                    m_Cart.IsCatering = m_IsCatering = IsCatering(result.Data.OrderType.Value);
                                }
                                // Written on every accepted reply that has times, and becomes null
                                // when the reply carries no value.
                                ApplicationModel.Instance.Cart.IsOnline = m_Cart.IsOnline = result?.Data?.IsOnline;
                            }
                            retVal.IsValid = true;
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.ErrorCode, result.StatusCode);
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetLocationAvailableTimes, result.ErrorCode, result.StatusCode);
                    }

                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation and connectivity failures are returned on the response without
                // being reported; other exceptions are reported unless NetworkHelper classifies
                // them as network errors.
                retVal.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                retVal.Exception = ex;
            }
            catch (Exception ex)
            {
                retVal.Exception = ex;

                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Loads the starting day's times and sets the first selection, the time list, the day list
        /// and the headers. The starting day is the expected ready time's date, or the restaurant's
        /// current date for a new order. Any exception is reported, and the page keeps whatever
        /// state it had reached.
        /// </summary>
        private async Task LoadAndSetCollectionTimeAsync(DateTime? expectedReadyTime, DateTime restaurantTimeNow)
        {
            try
            {
                List<DateTime> availableTimes = null;

                var selectedDateTime = expectedReadyTime.HasValue ? expectedReadyTime.Value.Date : restaurantTimeNow.Date;
                // True only for an existing order due on the restaurant's current date. A new
                // order starting today gets false, which changes the nearest-time and header
                // choices below.
                var isToday = expectedReadyTime.HasValue && expectedReadyTime.Value.Date == restaurantTimeNow.Date;
                var result = await CheckRestaurantAvailableTimesBeforeValidateAsync(m_SelectedRestaurant, selectedDateTime, PageType.ChangeOrderDateTime, isCatering: m_IsCatering, isOnline: m_IsOnline, fulfilmentMethod: GetFulfilmentMethod(ApplicationModel.Instance.OrderFulfilmentMethod));


                // The times are kept only when ProcessReponseErrorMessage accepts the response and
                // it holds a list; otherwise m_AvailableTimes keeps its earlier value.
                if (ProcessReponseErrorMessage(PageType.ChangeOrderDateTime, result) && result.Data != null)
                {
                    availableTimes = m_AvailableTimes = result.Data;
                }

                if (availableTimes != null && availableTimes.Any())
                {
                    if (expectedReadyTime.HasValue)
                    {
                        // An expected time that is one of the returned times is kept exactly as it
                        // is.
                        if (availableTimes.Contains(expectedReadyTime.Value))
                        {
                            m_SelectedPickupTime = expectedReadyTime.Value;
                            m_SelectedTime = GetRestaurantSelectedTime(m_SelectedPickupTime.Value);
                            NearestSelectedTime = GetNearestSelectedTime(availableTimes, m_SelectedPickupTime);
                        }
                        else
                        {
                            // An expected time missing from the list is still kept as the
                            // selection. On today's date the nearest time is not computed, so
                            // NearestSelectedTime keeps its earlier value.
                            m_SelectedPickupTime = expectedReadyTime.Value;
                            m_SelectedTime = GetRestaurantSelectedTime(m_SelectedPickupTime.Value);
                            if (!isToday)
                                NearestSelectedTime = GetNearestSelectedTime(availableTimes, m_SelectedPickupTime);
                        }
                    }
                    else
                    {
                        // A new order starts at the first returned time.
                        m_SelectedPickupTime = availableTimes.First();
                        m_SelectedTime = GetRestaurantSelectedTime(m_SelectedPickupTime.Value);
                        NearestSelectedTime = GetNearestSelectedTime(availableTimes, m_SelectedPickupTime);
                    }

                    UpdateButtonIsEnabled = true;

                    PopulateAvailablePickupTimes(availableTimes);
                }
                else
                {
                    // With no times, an existing order still shows its expected time, and nothing
                    // in this branch enables the update button.
                    if (expectedReadyTime.HasValue)
                    {
                        m_SelectedPickupTime = expectedReadyTime.Value;
                        m_SelectedTime = GetRestaurantSelectedTime(m_SelectedPickupTime.Value);
                    }
                    else
                    {
                        // A new order with no times shows the SelectTime prompt; the pickup time
                        // falls back to now, which supplies the day below.
                        m_SelectedTime = null;
                        m_SelectedPickupTime = restaurantTimeNow;
                    }
                }


                // Every branch above assigns m_SelectedPickupTime, so reading Value here cannot
                // fail.
                m_SelectedPickupDay = m_SelectedPickupTime.Value.Date;
                // The candidate days come from the order-ahead schedule. LoadLocationPickupDays
                // may switch to another day and start a refetch for it, so SelectedDay can change
                // again later.
                m_SelectedDay = LoadLocationPickupDays(PopulateOrderAheadMaximumOrderLeadTimes(m_IsCatering ?? false, restaurantTimeNow, m_RemoteOrderSettings), m_SelectedPickupDay.Value.Date, restaurantTimeNow);
                // For an existing order due today at a closed restaurant, the Closed suffix is
                // added only when there is no current or next operating window with an opening
                // time.
                if (isToday)
                {
                    if (m_SelectedRestaurant.IsOpen)
                    {
                        HeaderLabelDay = m_SelectedDay?.Trim();
                    }
                    else
                    {
                        var nextOperatingWindow = m_SelectedRestaurant.TodaysCurrentOrNextOperatingWindow;
                        if (nextOperatingWindow == null || !nextOperatingWindow.Open.HasValue)
                        {
                            HeaderLabelDay = $"{m_SelectedDay?.Trim()} {ChangeOrderDateTimePage.Closed}";
                        }
                        else
                        {
                            HeaderLabelDay = $"{m_SelectedDay?.Trim()}";
                        }

                    }
                }
                else
                {
                    HeaderLabelDay = $"{m_SelectedDay?.Trim()}";
                }

                // m_SelectedTime is set to null only in the new-order, no-times case above, and
                // then the header prompts for a time.
                if (m_SelectedTime == null)
                {
                    HeaderLabelTime = $"{ChangeOrderDateTimePage.SelectTime}";
                }
                else
                {
                    HeaderLabelTime = $"{m_SelectedTime}";
                }
             

            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.ChangeOrderDateTime);
            }
        }

        /// <summary>
        /// Builds AvailablePickupDays from the candidate days and returns the header label of the
        /// day to select. With no candidates or no restaurant, it returns the label for
        /// selectedDate and leaves the day list unchanged. When selectedDate is not among the
        /// candidates, the last candidate is chosen instead; for example, a date outside a
        /// three-day window falls back to the third day.
        /// </summary>
        private string LoadLocationPickupDays(IEnumerable<DateTime> data, DateTime selectedDate, DateTime restaurantTimeNow)
        {
            var selectedPickupDay = GetRestaurantSelectedDay(selectedDate);

            if (data == null) return selectedPickupDay;

            var days = data.ToList();

            if (!days.Any()) return selectedPickupDay;

            if (m_SelectedRestaurant == null) return selectedPickupDay;

            if (!days.Contains(selectedDate.Date))
            {
                // The label returned here is the same kind the tap handler matches against.
                selectedPickupDay = GetRestaurantSelectedDay(days.Last());
            }

            var availablePickupDays = new List<PickupDay>();
            // Each day is labelled with its open state. Today uses the restaurant's state at this
            // moment, and every other day uses its opening on that date.
            availablePickupDays.AddRange(days.Select(day => new PickupDay
            {
                DayLabel = GetDayLabel(day, IsRestaurantOpen(day.Date == restaurantTimeNow.Date, day, m_SelectedRestaurant)),
                Day = day,
                
            }));

            AvailablePickupDays = availablePickupDays.ToObservableCollection();

            if (!days.Contains(selectedDate.Date))
            {
                // Started once the day list is assigned, so the lookup finds the day. It runs in
                // the background, so it may finish after this method returns.
                ChangePickupDays(selectedPickupDay);
            }

            // Raised after every build of the list, whether or not the selected day changed.
            Device.BeginInvokeOnMainThread(() =>
            {
                OnPickupDaysLoaded(EventArgs.Empty);
            });

            return selectedPickupDay;
        }

        /// <summary>
        /// Today uses IsOpen, the state at this moment. Any other day asks IsOpenOn with that day's
        /// midnight in the restaurant's zone.
        /// </summary>
        private bool IsRestaurantOpen(bool isToday, DateTime day, Restaurant selectedRestaurant)
        {
            bool retVal;

            if (isToday)
            {
                retVal = selectedRestaurant.IsOpen;
            }
            else
            {
                retVal = selectedRestaurant.IsOpenOn(GetRestaurantDateTimeOffset(day.Date.Year, day.Date.Month, day.Date.Day, selectedRestaurant.TimeZone));
            }

            return retVal;
        }

        /// <summary>
        /// Midnight of the given date, paired with the zone's UTC offset at that time; for example,
        /// a zone two hours ahead of UTC gives midnight at +02:00. The IANA zone id is converted to
        /// a TimeZoneInfo first, and the Unspecified DateTime lets DateTimeOffset accept that
        /// offset.
        /// </summary>
        private DateTimeOffset GetRestaurantDateTimeOffset(int year, int month, int day, string timeZone)
        {
            var localTime = new DateTime(year, month, day);
            var timeZoneInfo = Simplicity.Internationalization.TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone(timeZone);

            return new DateTimeOffset(localTime, timeZoneInfo.GetUtcOffset(localTime));
        }

        /// <summary>
        /// Starts the day check without awaiting it, with isTimeSelected false. An empty day then
        /// clears the time instead of showing the no-times popup.
        /// </summary>
        private void ChangePickupDays(string day)
        {
            _ = this.BeginWorkAsync<string, bool>(VerifyAvailableTimesForTheDay, day, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Refetches the available times for a tapped day label and moves the selection to that
        /// day. Returns false only when an exception is caught, which is reported and shown as a
        /// generic error; all the early exits return true.
        /// </summary>
        private async Task<bool> VerifyAvailableTimesForTheDay(string day, bool isTimeSelected = false)
        {
            var retVal = true;

            try
            {
                if (day == null || m_RemoteOrderSettings == null)
                {
                    return retVal;
                }

                if (m_AvailableTimes != null && m_AvailableTimes.Any() && day == SelectedDay)
                {
                    // Already available
                    return retVal;
                }

                var restaurantTimeNow = LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);

               
                var selectedDate = m_SelectedPickupDay ?? m_Cart?.PickupDate?.Date ?? m_ExpectedReadyTime ?? restaurantTimeNow;

                // The first entry whose label contains the tapped text is used, so the header text
                // Today finds the entry labelled Today - day. With no match, the check ends
                // without any change.
                var pickupDay = AvailablePickupDays?.FirstOrDefault(x => x.DayLabel.Contains(day))?.Day;
                if (pickupDay == null)
                {
                    return retVal;
                }
                var dateTimeBeforeValidation = m_SelectedPickupDay.GetValueOrDefault() == pickupDay.Value.Date ? selectedDate : pickupDay.Value.Date.Add(m_SelectedPickupTime?.TimeOfDay ?? m_Cart?.PickupTime?.Time ?? m_ExpectedReadyTime?.TimeOfDay ?? restaurantTimeNow.TimeOfDay);
                // A label carrying the Closed suffix shows a popup and changes nothing else.
                if (day.Contains(ChangeOrderDateTimePage.Closed))
                {
                    await RestaurantIsClosedAsync();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        OnPickupDaysLoaded(EventArgs.Empty);
                    });

                    return retVal;
                }
                else if (day.Contains(ChangeOrderDateTimePage.Today))
                {
                    // Today is built from the restaurant's current date rather than the list
                    // entry. The pickup day is moved to today as well, so the request below asks
                    // for today's times.
                    dateTimeBeforeValidation = restaurantTimeNow.Date.Add(m_SelectedPickupTime?.TimeOfDay ?? m_Cart?.PickupTime?.Time ?? m_ExpectedReadyTime?.TimeOfDay ?? restaurantTimeNow.TimeOfDay);
                    m_SelectedPickupDay = restaurantTimeNow.Date;
                }
                else
                {
                    // Another day keeps the chosen time of day where one exists; for example, a
                    // selection at 14:30 becomes 14:30 on the tapped day.
                    dateTimeBeforeValidation = pickupDay.Value.Date.Add(m_SelectedPickupTime?.TimeOfDay ?? m_Cart?.PickupTime?.Time ?? m_ExpectedReadyTime?.TimeOfDay ?? restaurantTimeNow.TimeOfDay);
                    m_SelectedPickupDay = pickupDay.Value.Date;
                }

                // Cleared before the request, so a failed or empty reply leaves none of the
                // previous day's times; m_SelectedPickupDay has already moved to the new day.
                m_AvailableTimes = null;

                var result = await CheckRestaurantAvailableTimesBeforeValidateAsync(m_SelectedRestaurant, m_SelectedPickupDay, PageType.ChangeOrderDateTime, isCatering: m_IsCatering, isOnline: m_IsOnline, fulfilmentMethod: GetFulfilmentMethod(ApplicationModel.Instance.OrderFulfilmentMethod));

                var isResponseValid = ProcessReponseErrorMessage(PageType.ChangeOrderDateTime, result);
                if (isResponseValid && result.Data != null)
                {
                    
                    
                    m_AvailableTimes = result.Data;
                }
                // On an invalid reply the method stops with the day moved, no times held and the
                // button state unchanged.
                if (!isResponseValid) {
                    return retVal;                    

                }
                // An empty day disables the button. With isTimeSelected, the user sees the
                // no-times popup and, on OK, the unavailable event is raised; otherwise the date
                // is kept and the time is cleared.
                if (m_AvailableTimes == null || !m_AvailableTimes.Any())
                {
                    UpdateButtonIsEnabled = false;

                    if (isTimeSelected)
                    {
                        var goBack = await NoAvailablePickupTimesAsync();

                        if (goBack == PopupDialogResult.Ok)
                        {
                            await Device.InvokeOnMainThreadAsync(() =>
                            {
                                OnPickupTimesUnavailable(EventArgs.Empty);
                            });
                        }
                    }
                    else
                    {
                        ChangePickupDateOnly(dateTimeBeforeValidation);
                    }
                }
                else
                {
                    // The first time at or after the carried-over time of day becomes the new
                    // selection; for example, 14:30 against the times 14:00 and 15:00 gives 15:00.
                    NearestSelectedTime = GetNearestSelectedTime(m_AvailableTimes, dateTimeBeforeValidation);

                    PopulateAvailablePickupTimes(m_AvailableTimes);

                    ChangePickupDateAndTime(NearestSelectedTime?.Time ?? dateTimeBeforeValidation, m_AvailableTimes);
                    // Moving an existing cart time to another day marks the order as needing
                    // validation again.
                    if (!isTimeSelected && m_Cart?.PickupTime?.Time != null)
                    {
                        m_Cart.IsOrderValidated = false;
                    }

                    UpdateButtonIsEnabled = true;
                }


            }
            catch (Exception ex)
            {
                retVal = false;

                AppCenterHelper.TrackException(ex, PageType.ChangeOrderDateTime);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.ChangeOrderDateTime, null);
            }

            return retVal;
        }

        /// <summary>
        /// Shows a one-button popup with the localized Restaurant_SelectedDay_Closed message and
        /// returns how it was dismissed.
        /// </summary>
        private async Task<PopupDialogResult> RestaurantIsClosedAsync()
        {
            var okButtonText = ChangeOrderDateTimePage.Button_OK;

            var popupPage = new Simplicity.UI.XF.Popup.DefaultPopupPage(ErrorMessages.General_ErrorMessage_Title,
                ErrorMessages.Restaurant_SelectedDay_Closed, string.Empty, okButtonText);

            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Applies a new date and time after a day change, and returns at once when there are no
        /// times or no settings. On the restaurant's current date, exceeding the same-day order
        /// limit marks the cart for revalidation. The time of day is then replaced by
        /// NearestSelectedTime's while the date is kept; for example, a day at 14:30 with a nearest
        /// time of 15:00 becomes that day at 15:00.
        /// </summary>
        private void ChangePickupDateAndTime(DateTime selectedDateTime, List<DateTime> availableTimes)
        {
            if (availableTimes == null || !availableTimes.Any()) return;

            if (m_RemoteOrderSettings == null) return;

            try
            {
                // the available times are in the restaurant timezone, so only compare the restaurant dates
                var restaurantCurrentTime = LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);
                var isToday = selectedDateTime.Date == restaurantCurrentTime.Date;
                if (isToday)
                {
                    if (IsMaximumSameDayOrderLimitExceeded(m_IsCatering ?? false, m_SelectedRestaurant, m_RemoteOrderSettings, m_NumberOfPlatters, m_NumberOfItems, restaurantCurrentTime.Date))
                    {
                        m_Cart.IsOrderValidated = false;
                    }
                }

                if (NearestSelectedTime != null)
                {
                    selectedDateTime = selectedDateTime.Date.Add(NearestSelectedTime.Time.TimeOfDay);
                }

                // HeaderLabelDay gets Today or the plain day label, without the Closed suffix that
                // the day list entries can carry.
                HeaderLabelDay = GetDayHeaderLabel(selectedDateTime)?.Trim();
                m_SelectedDay = GetRestaurantSelectedDay(selectedDateTime.Date);

                var timeLabel = GetHeaderTimeLabel(selectedDateTime, m_RemoteOrderSettings , IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery);

                HeaderLabelTime = timeLabel;
                m_SelectedTime = GetRestaurantSelectedTime(selectedDateTime);
                m_SelectedPickupDay = selectedDateTime.Date;
                m_SelectedPickupTime = selectedDateTime;

            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.ChangeOrderDateTime);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.ChangeOrderDateTime, null);
            }
        }

        /// <summary>
        /// Handles a day with no times, in the same way as ChangePickupDateAndTime but without
        /// needing a time list. It keeps the date, clears the time so the header prompts for one,
        /// and always marks the cart for revalidation.
        /// </summary>
        private void ChangePickupDateOnly(DateTime selectedDateTime)
        {
            if (m_RemoteOrderSettings == null) return;

            try
            {
                // the available times are in the restaurant timezone, so only compare the restaurant dates
                var restaurantCurrentTime = LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);
                var isToday = selectedDateTime.Date == restaurantCurrentTime.Date;
                if (isToday)
                {
                    if (IsMaximumSameDayOrderLimitExceeded(m_IsCatering ?? false, m_SelectedRestaurant, m_RemoteOrderSettings, m_NumberOfPlatters, m_NumberOfItems, restaurantCurrentTime.Date))
                    {
                        m_Cart.IsOrderValidated = false;
                    }
                }

                if (NearestSelectedTime != null)
                {
                    selectedDateTime = selectedDateTime.Date.Add(NearestSelectedTime.Time.TimeOfDay);
                }

                HeaderLabelDay = GetDayHeaderLabel(selectedDateTime)?.Trim();
                m_SelectedDay = GetRestaurantSelectedDay(selectedDateTime.Date);

                HeaderLabelTime = $"{ChangeOrderDateTimePage.SelectTime}";
                m_SelectedTime = null;
                m_SelectedPickupDay = selectedDateTime.Date;
                m_SelectedPickupTime = null;

                m_Cart.IsOrderValidated = false;
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.ChangeOrderDateTime);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.ChangeOrderDateTime, null);
            }
        }

        /// <summary>
        /// Rebuilds AvailablePickupTimes from the given times and raises PickupTimesLoaded. A null
        /// or empty input leaves the previous list in place and raises nothing.
        /// </summary>
        private void PopulateAvailablePickupTimes(IEnumerable<DateTime> data)
        {
            if (data == null) return;

            var times = data.ToList();

            if (!times.Any()) return;

            var availablePickupTimes = new List<PickupTime>();
            // Delivery labels show a from-to range built from the remote settings, while pickup
            // labels show a single time.
            if (IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery)
            {
                availablePickupTimes.AddRange(times.Select(time => new PickupTime
                {
                    Time = time,
                    TimeLabel = DeliveryHelper.GetDeliveryTimeRange(DeliveryHelper.GetDeliveryTimeFrom(time, m_RemoteOrderSettings, PageType.ChangeOrderDateTime), DeliveryHelper.GetDeliveryTimeTo(time, m_RemoteOrderSettings, PageType.ChangeOrderDateTime), false, PageType.ChangeOrderDateTime)

                }));
            }
            else
            {
                availablePickupTimes.AddRange(times.Select(time => new PickupTime
                {
                    Time = time,
                    TimeLabel = DateHelper.GetTimeLabel(time.TimeOfDay, true)
                }));
            }

            AvailablePickupTimes = availablePickupTimes.ToObservableCollection();

            Device.BeginInvokeOnMainThread(() =>
            {
                OnPickupTimesLoaded(EventArgs.Empty);
            });
        }

        /// <summary>
        /// Picks the delivery or pickup label format from the current app state.
        /// </summary>
        private string GetRestaurantSelectedTime(DateTime time)
        {
            return GetHeaderTimeLabel(time, m_RemoteOrderSettings, IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery);
        }

        /// <summary>
        /// Gives Today for the restaurant's current date and the plain day label for any other
        /// date.
        /// </summary>
        private string GetRestaurantSelectedDay(DateTime date)
        {
            return GetDayHeaderLabel(date);
        }

        private static string GetHeaderTimeLabel(DateTime time, RemoteOrderSettings settings, bool isDelivery = false)
        {
            return DateHelper.GetTimeLabel(time, settings, isDelivery, PageType.ChangeOrderDateTime);
        }

        /// <summary>
        /// Builds the label of a day list entry: Today - day for the restaurant's current date, and
        /// the plain day label otherwise. A closed day gets the Closed suffix only when today's
        /// current or next operating window is missing or has no opening time, whichever day is
        /// being labelled.
        /// </summary>
        private string GetDayLabel(DateTime restaurantDate, bool isOpen)
        {
            var restaurantCurrentTime = LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);

            if (isOpen)
            {
                return restaurantDate == restaurantCurrentTime.Date ? $"{ChangeOrderDateTimePage.Today} - {DateHelper.GetDayLabel(restaurantDate)}" : $"{DateHelper.GetDayLabel(restaurantDate)}";
            }

            string retVal = string.Empty;
            var nextOperatingWindow = m_SelectedRestaurant.TodaysCurrentOrNextOperatingWindow;
            if (nextOperatingWindow == null || !nextOperatingWindow.Open.HasValue)
            {
                retVal = restaurantDate == restaurantCurrentTime.Date ? $"{ChangeOrderDateTimePage.Today} - {DateHelper.GetDayLabel(restaurantDate)} {ChangeOrderDateTimePage.Closed}" : $"{DateHelper.GetDayLabel(restaurantDate)} {ChangeOrderDateTimePage.Closed}";
            }
            else
            {
                retVal = restaurantDate == restaurantCurrentTime.Date ? $"{ChangeOrderDateTimePage.Today} - {DateHelper.GetDayLabel(restaurantDate)}" : $"{DateHelper.GetDayLabel(restaurantDate)}";
            }

            return retVal;
        }

        /// <summary>
        /// Header form of a day: only the word Today for the restaurant's current date, otherwise
        /// the day label.
        /// </summary>
        private string GetDayHeaderLabel(DateTime restaurantDate)
        {
            var restaurantCurrentTime = LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);
            return restaurantDate.Date == restaurantCurrentTime.Date ? $"{ChangeOrderDateTimePage.Today}" : $"{DateHelper.GetDayLabel(restaurantDate)}";
        }

        /// <summary>
        /// Shows a one-button popup with the localized Restaurant_SelectedDay_NoAvailableTimes
        /// message and returns how it was dismissed.
        /// </summary>
        private async Task<PopupDialogResult> NoAvailablePickupTimesAsync()
        {
            var okButtonText = ChangeOrderDateTimePage.Button_OK;

            var popupPage = new Simplicity.UI.XF.Popup.DefaultPopupPage(ErrorMessages.General_ErrorMessage_Title,
                ErrorMessages.Restaurant_SelectedDay_NoAvailableTimes, string.Empty, okButtonText);

            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Public check on whether the current day has times. When it has none, it shows the popup,
        /// raises PickupTimesUnavailable on OK, and returns false whatever the answer.
        /// </summary>
        public async Task<bool> IsPickupTimesAvailable()
        {
            if (m_AvailableTimes == null || !m_AvailableTimes.Any())
            {
                var goBack = await NoAvailablePickupTimesAsync();
                if (goBack == PopupDialogResult.Ok)
                {
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        OnPickupTimesUnavailable(EventArgs.Empty);
                    });
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the first available time at or after the reference, which defaults to the
        /// restaurant's now, and wraps it with a display label. When that time falls on another
        /// date, or none exists and FirstOrDefault yields DateTime's default, the last time is used
        /// if the reference's time of day is at or past the last time's; otherwise the first is
        /// used. For example, with times from 11:00 to 20:00 in list order, a reference of 21:00
        /// gives 20:00 and a reference of 08:00 gives 11:00.
        /// </summary>
        private PickupTime GetNearestSelectedTime(List<DateTime> availableTimes, DateTime? selectedRestaurantTime = null)
        {
            if (availableTimes == null || !availableTimes.Any()) return null;

            var restaurantTimeNow = LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);
            DateTime time;
            
            DateTime last = availableTimes.Last();
            if (selectedRestaurantTime != null)
            {
                time = availableTimes.FirstOrDefault(x => x >= selectedRestaurantTime);
                if (time.Date != selectedRestaurantTime.Value.Date)
                {

                    if (selectedRestaurantTime.Value.TimeOfDay >= last.TimeOfDay)
                    {
                        time = last;
                    }
                    else
                    {
                        time = availableTimes.First();
                    }
                }
            }
            else
            {
                time = availableTimes.FirstOrDefault(x => x >= restaurantTimeNow);
                if (time.Date != restaurantTimeNow.Date)
                {

                    if (restaurantTimeNow.TimeOfDay >= last.TimeOfDay)
                    {
                        time = last;
                    }
                    else
                    {
                        time = availableTimes.First();
                    }
                }
            }

            // The label follows the same delivery or pickup rule as PopulateAvailablePickupTimes.
            if (IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery)
            {
                
                return new PickupTime {
                    Time = time, 
                    TimeLabel = DeliveryHelper.GetDeliveryTimeRange(DeliveryHelper.GetDeliveryTimeFrom(time, m_RemoteOrderSettings, PageType.ChangeOrderDateTime), DeliveryHelper.GetDeliveryTimeTo(time, m_RemoteOrderSettings, PageType.ChangeOrderDateTime), false, PageType.ChangeOrderDateTime)
                };
            }
            return new PickupTime
            {
                Time = time,
                TimeLabel = DateHelper.GetTimeLabel(time.TimeOfDay, true)
            };
        }

        /// <summary>
        /// Lists the candidate days from the catering or the individual order-ahead schedule;
        /// settings and its OrderAhead must be non-null. A missing schedule or an unmatched
        /// interval returns null, which LoadLocationPickupDays treats as having no candidates.
        /// </summary>
        private static IEnumerable<DateTime> PopulateOrderAheadMaximumOrderLeadTimes(bool isCatering, DateTime dateTime, RemoteOrderSettings settings)
        {
            RemoteOrderSchedule schedule = isCatering ? settings.OrderAhead.Catering : settings.OrderAhead.Individual;
            switch (schedule?.MaximumOrderAheadTime.Interval)
            {
                case RemoteOrderInterval.Minutes:
                    // Produces times on the current date, stepping from midnight and covering now
                    // until 20 minutes before midnight, then drops the midnight entry. For
                    // example, at 23:00 with a 15-minute step, 40 minutes gives 3 entries, 00:00,
                    // 00:15 and 00:30, and 00:15 and 00:30 remain.
                    return Enumerable.Range(0, GetNumberOfIntervalTimes(dateTime, dateTime.Date.AddDays(1).AddMinutes(-20), schedule.MaximumOrderAheadTime.Value)).Select(i => dateTime.Date.AddMinutes(i * schedule.MaximumOrderAheadTime.Value)).Skip(1);
                case RemoteOrderInterval.Hours:
                    // Same stepping in hours, keeping midnight; for example, at 21:00 with a
                    // 1-hour step, 2 hours 40 minutes gives 00:00, 01:00 and 02:00.
                    return Enumerable.Range(0, GetNumberOfIntervalHours(dateTime, dateTime.Date.AddDays(1).AddMinutes(-20), schedule.MaximumOrderAheadTime.Value)).Select(i => dateTime.Date.AddHours(i * schedule.MaximumOrderAheadTime.Value));
                case RemoteOrderInterval.Days:
                    // Today plus each following day up to the limit; for example, a value of 2
                    // gives three dates at midnight.
                    return Enumerable.Range(0, schedule.MaximumOrderAheadTime.Value + 1).Select(i => dateTime.Date.AddDays(i));
            }

            return null;
        }

        /// <summary>
        /// Number of steps needed to cover the span, rounded up; for example, 40 minutes in
        /// 15-minute steps gives 3.
        /// </summary>
        private static int GetNumberOfIntervalTimes(DateTime startTime, DateTime endTime, int divider)
        {
            return (int) Math.Ceiling(endTime.Subtract(startTime).TotalMinutes / divider);
        }

        /// <summary>
        /// Same rounding in hours; for example, 2 hours 40 minutes in 1-hour steps gives 3.
        /// </summary>
        private static int GetNumberOfIntervalHours(DateTime startTime, DateTime endTime, int divider)
        {
            return (int)Math.Ceiling(endTime.Subtract(startTime).TotalHours / divider);
        }
        #endregion
    }
}
