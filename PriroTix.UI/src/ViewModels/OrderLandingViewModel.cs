/*
 * Drives the order landing screen: it loads the selected restaurant, its menus and the meal-time
 * header, then tells the page what happened through three events. The constructor starts
 * LoadDataAsync in the background, and the timer command, a date change, a meal-time change or an
 * empty menu start it again. LoadDataAsync fills the bound location, address and header properties
 * and ends by raising SelectedRestaurantMenuDownloaded, MenuUnavailable or neither. The popup
 * commands share one CancellationTokenSource, which Disappearing cancels and replaces. Meal-time
 * state lives in ApplicationModel.Instance, so changes there made elsewhere also affect
 * CheckMealTimeAndAppDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Binds the landing page to cart, restaurant and menu state. It uses members inherited from
    /// BaseOrderViewModel, such as m_LocationMenu, CancellationSource, IsBusy and IsDisposed.
    /// </summary>
    public class OrderLandingViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Set by LoadDataAsync and returned as is by GetApplicationSettings. It stays null until
        /// the first load reaches the settings fetch.
        /// </summary>
        private ApplicationSettings m_ApplicationSettings;
        private Coordinate m_UserCoordinate;
        /// <summary>
        /// Both GetCurrentMealTime and GetMealTimeHeader overwrite this field, so it holds
        /// whichever layout matched last.
        /// </summary>
        private LayoutSettings m_CurrentMealTime;
        private string m_MealtimeHeader;
        private bool m_IsAuthenticated;
        private bool m_ShowAuthItems;
        private bool m_ShowUnAuthItems;
        private string m_SelectedRestaurant;
        private double m_HeaderHeight;
        /// <summary>
        /// Supplies tokens to the two popup commands. Disappearing replaces it, and so does any
        /// popup that returns cancelled.
        /// </summary>
        private CancellationTokenSource m_Cts;

        #region Constructor

        public OrderLandingViewModel()
        {
            m_Cts = new CancellationTokenSource();

            // Only the right margin differs: 8.5 on small devices and 12.5 otherwise.
            if (DeviceHelper.IsSmallDevice)
            {
                SelectedRestaurantMargin = new Thickness(8.65, 0, 8.5, 0);
            }
            else
            {
                SelectedRestaurantMargin = new Thickness(8.65, 0, 12.5, 0);
            }

            m_Cart = ApplicationModel.Instance.Cart;

            // Catering is worked out only when the cart has an order type. Otherwise the field
            // keeps its default of false.
            if (m_Cart?.OrderType != null)
            {
                m_IsCatering = IsCatering(m_Cart.OrderType.Value);
            }
            
            // The cart subscription is set up before the load starts, so cart updates that arrive
            // during the load are not missed.
            SubscribeToCartData(PageType.OrderLanding);

            // Fire-and-forget. The constructor returns before any data is present, and the page
            // learns the outcome only through the events below.
            BeginWorkAsync(LoadDataAsync).ConfigureAwait(false);
        }

        #endregion

        #region Event

        /// <summary>
        /// Raised on the main thread when a load ends with a restaurant shown, and also when no
        /// restaurant is selected.
        /// </summary>
        public event EventHandler SelectedRestaurantMenuDownloaded;
        public event EventHandler PopupDismissed;
        /// <summary>
        /// Raised on the main thread by DisplayMenuUnavailable, whether or not a restaurant is
        /// selected.
        /// </summary>
        public event EventHandler MenuUnavailable;

        #endregion

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new Command instance.
        /// </summary>
        public ICommand SelectRestaurantCommand
        {
            get { return new Xamarin.Forms.Command(SelectRestaurant); }
        }

        public ICommand ConfirmOrderCommand
        {
            get { return new Xamarin.Forms.Command(ConfirmOrder); }
        }

        public ICommand VerifyOrderCommand
        {
            // The lambda reads m_Cts when the command runs, not when the command is created. It
            // therefore picks up the source that Disappearing or a cancelled popup put in place.
            get { return new Xamarin.Forms.Command(() => VerifyOrder(m_Cts.Token)); }
        }

        public ICommand ForceSelectRestaurantCommand
        {
            get { return new Xamarin.Forms.Command(() => ForceSelectRestaurant(m_Cts.Token)); }
        }

        public ICommand ShowNoMenuAvailableCommand
        {
            get { return new Command(ShowNoMenuAvailable); }
        }

        public ICommand VerifyRestaurantStatusAndContinueToNextPageCommand
        {
            // The command parameter is the page name that is passed on to the Category page.
            get { return new Command<string>(VerifyRestaurantStatusAndContinueToNextPage); }
        }

        public ICommand CheckMealTimeAndAppDateCommand
        {
            get { return new Command(CheckMealTimeAndAppDate); }
        }

        public ICommand StartUserActivityTimerCommand
        {
            get { return new Command(StartUserActivityTimer); }
        }

        public ICommand ChangeRestaurantCommand
        {
            get { return new Command(ChangeRestaurant); }
        }

        #endregion

        #region Properties

        public string Copyright
        {
            get { return string.Format(Disclaimers.Copyright, ApplicationModel.Instance.CopyrightYear); }
        }

        public Coordinate UserCoordinate
        {
            get { return m_UserCoordinate; }
            set
            {
                m_UserCoordinate = value;
                OnPropertyChanged();
            }
        }

        public bool ShowAuthItems
        {
            get { return m_ShowAuthItems; }
            set
            {
                m_ShowAuthItems = value;
                OnPropertyChanged();
                // Setting this also sets ShowUnAuthItems to its opposite, so the two flags always
                // differ once this setter has run.
                ShowUnAuthItems = !ShowAuthItems;
            }
        }

        public bool ShowUnAuthItems
        {
            get { return m_ShowUnAuthItems; }
            set
            {
                m_ShowUnAuthItems = value;
                OnPropertyChanged();
            }
        }

        public string MealtimeHeader
        {
            get { return m_MealtimeHeader; }
            set
            {
                m_MealtimeHeader = value;
                OnPropertyChanged();
            }
        }

        public string SelectedRestaurant
        {
            get { return m_SelectedRestaurant; }
            set
            {
                m_SelectedRestaurant = value;
                OnPropertyChanged();
            }
        }

        public double HeaderHeight
        {
            get { return m_HeaderHeight; }
            set
            {
                m_HeaderHeight = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by SetMenuAvailability. VerifyRestaurantStatus reads it to choose between
        /// navigating and the no-menu popup.
        /// </summary>
        public bool IsMenuAvailable { get; set; }

        private RemoteOrderSettings m_RemoteOrderSettings;

        /// <summary>
        /// Filled from the restaurant cache in LoadDataAsync. It is null when no restaurant has
        /// been chosen.
        /// </summary>
        public Restaurant CurrentRestaurant { get; set; }

        private bool m_IsCatering;

        private Cart m_Cart;

        private Thickness m_SelectedRestaurantMargin;

        public Thickness SelectedRestaurantMargin
        {
            get { return m_SelectedRestaurantMargin; }
            set
            {
                m_SelectedRestaurantMargin = value;
                OnPropertyChanged();
            }
        }

        private bool m_IsDelivery;

        public bool IsPickup
        {
            get { return !IsDelivery; }
        }

        /// <summary>
        /// Raises a change for IsPickup as well, because IsPickup is computed from this flag.
        /// </summary>
        public bool IsDelivery
        {
            get { return m_IsDelivery; }
            set
            {
                m_IsDelivery = value;

                OnPropertyChanged();
                OnPropertyChanged("IsPickup");
            }
        }

        private string m_LocationIcon;
        private string m_LocationInfoLine1;

        public string LocationIcon
        {
            get { return m_LocationIcon; }
            set
            {
                m_LocationIcon = value;
                OnPropertyChanged();
            }
        }

        public string LocationInfoLine1
        {
            get { return m_LocationInfoLine1; }
            set
            {
                m_LocationInfoLine1 = value;
                OnPropertyChanged();
            }
        }

        private string m_LocationInfoLine2;

        public string LocationInfoLine2
        {
            get { return m_LocationInfoLine2; }
            set
            {
                m_LocationInfoLine2 = value;
                OnPropertyChanged();
            }
        }

        private LocationData m_DeliveryAddress;

        public LocationData DeliveryAddress
        {
            get { return m_DeliveryAddress; }
            set
            {
                m_DeliveryAddress = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Always returns true. Failures are shown as popups and never thrown to the caller, which
        /// lets BeginWorkAsync treat every run as finished.
        /// </summary>
        public async Task<bool> LoadDataAsync()
        {
            // The permission check runs on the main thread and is awaited, so any permission
            // prompt comes before the network calls.
            if (IsLocationEnabled())
            {
                await CheckLocationAsync().ConfigureAwait(false);
            }

            var appState = VerifyValidAppState();
            // Sets both the field and the bound flag in one step. This must happen before
            // GetMealTimeHeader, which picks the authenticated or unauthenticated salutation from
            // m_IsAuthenticated.
            ShowAuthItems = m_IsAuthenticated = appState != null;
            
            try
            {
                // The restaurant list is loaded first. The restaurant and menu steps below all run
                // after it.
                await GetRestaurantsWithResponseAsync(PageType.OrderLanding);

                m_ApplicationSettings = await ApplicationSettingsCacheHelper.GetAppSettingsAsync();

                GetMealTimeHeader(m_ApplicationSettings);
                
                // Remote Order still enabled
                m_RemoteOrderSettings = await GetRemoteOrder();
                // A null result ends the load with only the placeholder store name shown. No event
                // is raised in that case.
                if (m_RemoteOrderSettings != null)
                {
                    CurrentRestaurant = await GetCurrentRestaurantAsync();

                    // do this so binding to property forces a refresh of value
                    SelectedRestaurant = string.Empty;

                    // Read before the menu calls. Its only use is as a gate for delivery mode
                    // below, while the address shown comes from
                    // ApplicationModel.Instance.DeliveryLocation.
                    var deliveryLocation = await DeliveryLocationCacheHelper.GetDeliveryLocationAsync();

                    Task<ApiResponse<Peltebex.Order.Models.LocationMenu>> locationMenuTask = null;
                    Task<ApiResponse<Peltebex.Order.Models.Menu>> countryMenuTask = null;

                    var tasks = new List<Task>();

                    // The location menu is requested only when a restaurant is cached. The token
                    // comes from the inherited CancellationSource, not from m_Cts.
                    if (CurrentRestaurant != null)
                    {
                        // Get Menu from Server
                        locationMenuTask = GetLocationMenuWithResponseAsync(CurrentRestaurant.Id,
                            ApplicationModel.Instance.OrderFulfilmentMethod, PageType.OrderLanding, CancellationSource?.Token);
                        tasks.Add(locationMenuTask);
                    }

                    // The country menu request is skipped only when the location menu task is
                    // absent or already complete and the cached m_LocationMenu belongs to the
                    // current restaurant. A location task that is still running always leads to a
                    // country menu request as well.
                    if (!(locationMenuTask?.IsCompleted == false) && m_LocationMenu != null &&
                        m_LocationMenu.LocationId == CurrentRestaurant?.Id) { }
                    else
                    {
                        countryMenuTask = GetCountryMenuWithResponseAsync(PageType.OrderLanding, CancellationSource?.Token, false);
                        tasks.Add(countryMenuTask);
                    }

                    // Both requests run at the same time. Reading .Result below is safe because
                    // both tasks have finished by this point.
                    await Task.WhenAll(tasks);

                    // If an error message is needed an API response is invalid, do not proceed any further
                    var okToContinue = await VerifyServiceResponses(countryMenuTask?.Result, locationMenuTask?.Result);

                    // With a restaurant, the address and location lines are always filled in, even
                    // if the menu checks then fail.
                    if (CurrentRestaurant != null)
                    {
                        SelectedRestaurant = CurrentRestaurant?.FullAddressLine;

                        // Delivery is shown only when all four checks pass. For example, a
                        // restaurant that cannot deliver shows the pickup icon and city even when
                        // the user chose delivery.
                        if (IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery && CurrentRestaurant.CanDeliver && deliveryLocation != null)
                        {
                            DeliveryAddress = ApplicationModel.Instance.DeliveryLocation;
                            LocationIcon = "SelectedDelivery";
                            // If the address is null, LocationInfoLine1 keeps whatever value it
                            // had before. The same holds for a null city in the pickup branch.
                            if (DeliveryAddress?.Address != null)
                            {
                                LocationInfoLine1 = $"{String.Format(OrderLandingPage.DeliveryTo, DeliveryAddress?.Address)}";
                            }
                        }
                        else
                        {

                            LocationIcon = "SelectedPickUp";
                            if (CurrentRestaurant?.Address?.City != null)
                            {
                                LocationInfoLine1 = $"{String.Format(OrderLandingPage.PickupFrom, CurrentRestaurant?.Address?.City)}";
                            }
                        }

                        SetLocationInfoLine2();

                        // The second check runs only if the first passed, so at most one error
                        // message comes from this pair.
                        if (okToContinue)
                            okToContinue = ProcessReponseErrorMessage(PageType.OrderLanding, locationMenuTask?.Result);

                        if (okToContinue)
                        {
                            // An invalid location menu still raises
                            // SelectedRestaurantMenuDownloaded, but MenuUnavailable is raised
                            // before it.
                            if (locationMenuTask?.Result?.IsValid == true)
                            {
                                SetMenuAvailability();
                                await Device.InvokeOnMainThreadAsync(() =>
                                {
                                    OnSelectedRestaurantMenuDownloaded(EventArgs.Empty);
                                });
                            }
                            else
                            {
                                await DisplayMenuUnavailable(CurrentRestaurant);
                                await Device.InvokeOnMainThreadAsync(() =>
                                {
                                    OnSelectedRestaurantMenuDownloaded(EventArgs.Empty);
                                });
                            }
                        }
                        else if (!IsDisposed)
                        {
                            await DisplayMenuUnavailable(CurrentRestaurant);
                        }
                    }
                    else
                    {
                        // With no restaurant, the lines prompt the user to pick one.
                        // DisplayMenuUnavailable(null) then resets the name to the placeholder and
                        // raises both events.
                        if (IsDeliveryEnabled)
                        {
                            LocationInfoLine1 = HomePage.PickupOrDeliveryAvailable;
                        }
                        else
                        {
                            LocationInfoLine1 = HomePage.OnlyPickupAvailable;
                        }
                        LocationInfoLine2 = HomePage.SelectYourRestaurantToStart;
                        await DisplayMenuUnavailable(null);
                        await Device.InvokeOnMainThreadAsync(() =>
                        {
                            OnSelectedRestaurantMenuDownloaded(EventArgs.Empty);
                        });
                    }
                }
                else
                {
                    SelectedRestaurant = OrderLandingPage.OrderStoreName;
                }
            }
            catch (OperationCanceledException)
            {
                // A timeout popup appears only when the cancellation did not come from this view
                // model's own CancellationSource and the view model is still alive. A deliberate
                // cancel stays silent.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception e)
            {
                // Network failures that arrive as general exceptions get the connection popup and
                // are not tracked. Everything else is tracked and shows the generic error.
                if (NetworkHelper.IsNetworkException(e))
                {
                    PopupMessage.ConnectionError();
                }
                else
                {
                    AppCenterHelper.TrackException(e, PageType.OrderLanding);
                    PopupMessage.Error();
                }
            }

            return true;
        }

        /// <summary>
        /// A null restaurant sets the placeholder name, which makes IsRestaurantSelected return
        /// false. Menu availability is recomputed before the event fires.
        /// </summary>
        private async Task DisplayMenuUnavailable(Restaurant selectedRestaurant)
        {
            if (selectedRestaurant == null)
            {
                SelectedRestaurant = OrderLandingPage.OrderStoreName;
            }
            SetMenuAvailability();
            await Device.InvokeOnMainThreadAsync(() =>
            {
                OnMenuUnavailable(EventArgs.Empty);
            });
        }

        /// <summary>
        /// Uses only the Hours and Minutes parts, with three spaces between them. For example,
        /// 1:05:00 gives "01   05", and 1.02:05:00 also gives "02   05" because the day is dropped.
        /// </summary>
        public string GetTimeLabel(TimeSpan timeSpan)
        {
            return $"{timeSpan.Hours:00}   {timeSpan.Minutes:00}";
        }

        public ApplicationSettings GetApplicationSettings()
        {
            return m_ApplicationSettings;
        }

        public Peltebex.Order.Models.Menu GetCountryMenu()
        {
            return m_CountryMenu;
        }

        /// <summary>
        /// Returns true for any value other than the placeholder store name, null included.
        /// </summary>
        public bool IsRestaurantSelected()
        {
            return m_SelectedRestaurant != OrderLandingPage.OrderStoreName;
        }

        public async Task<Restaurant> GetCurrentRestaurantAsync()
        {
            return await RestaurantCacheHelper.GetSelectedRestaurantAsync();
        }

        public bool IsLocationEnabled()
        {
            return AppSettings.LocationEnabled;
        }

        #endregion

        #region Popup Confirmation

        /// <summary>
        /// Resets the order: it shows the message, empties the cart, removes the cached restaurant,
        /// subscribes to the cart again and starts a fresh load. That load then goes down the
        /// no-restaurant path.
        /// </summary>
        private async void ShowNoMenuAvailable()
        {
            AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Alert,
                Simplicity.UI.XF.PromptTypes.GeneralPromptType.ServiceUnavailable);

            await PopupMessage.ShowMessage(
                ErrorMessages.General_ErrorMessage_Title,
                OrderLandingPage.RestaurantClosed_NoMenu);

            ApplicationModel.Instance.ClearCart();

            // The cached restaurant must be removed before the reload, otherwise LoadDataAsync
            // would pick the same restaurant up again.
            await ClearSelectedRestaurant();

            SubscribeToCartData(PageType.OrderLanding);

            // Have to process this call on the UI Thread.
            // It does not happen from the 
            // background worker thread.

            await Device.InvokeOnMainThreadAsync(() =>
            {
                BeginWorkAsync(LoadDataAsync).ConfigureAwait(false);
            });
        }

        private async void ShowNoPickupTimesAvailable()
        {
            AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Alert,
                Simplicity.UI.XF.PromptTypes.GeneralPromptType.ServiceUnavailable);

            await PopupMessage.ShowMessage(
                ErrorMessages.General_ErrorMessage_Title,
                OrderLandingPage.RestaurantOpen_NoPickupTimes);
        }

        /// <summary>
        /// Reads, changes and saves the whole restaurant cache object. Only
        /// CurrentSelectedRestaurant is cleared, and other cached data stays.
        /// </summary>
        private async Task ClearSelectedRestaurant()
        {
            var restaurantCache = await RestaurantCacheHelper.GetDataAsync();
            restaurantCache.CurrentSelectedRestaurant = null;
            await RestaurantCacheHelper.SaveDataAsync(restaurantCache);
        }

        /// <summary>
        /// True only when both the location menu and its categories are non-null. Either one
        /// missing marks the menu unavailable.
        /// </summary>
        private void SetMenuAvailability()
        {
            if (m_LocationMenu == null || m_RestaurantMenuCategories == null)
            {
                IsMenuAvailable = false;
            }
            else
            {
                IsMenuAvailable = true;
            }
        }

        #endregion

        #region Navigation

        private void SelectRestaurant(object obj)
        {
            ChangeRestaurant();
        }

        private async Task CheckLocationAsync()
        {
            await Device.InvokeOnMainThreadAsync(() =>
            {
                CheckAndRequestLocationPermission();
            });
        }

        /// <summary>
        /// Cancels any open popup tokens and starts a fresh source for later popup commands.
        /// </summary>
        public void Disappearing()
        {
            // Cancelling closes any popup awaiting this token. The new source lets later popup
            // commands run normally.
            m_Cts?.Cancel();
            m_Cts = new CancellationTokenSource();
        }

        private void OnSelectedRestaurantMenuDownloaded(EventArgs e)
        {
            // Copies the delegate before the null check, so a handler removed on another thread
            // between the check and the call cannot cause a null reference.
            EventHandler handler = SelectedRestaurantMenuDownloaded;
            handler?.Invoke(this, e);
        }

        private void OnPopupDismissed(EventArgs e)
        {
            EventHandler handler = PopupDismissed;
            handler?.Invoke(this, e);
        }

        private void OnMenuUnavailable(EventArgs e)
        {
            EventHandler handler = MenuUnavailable;
            handler?.Invoke(this, e);
        }

        #endregion

        #region Popup

        private void ConfirmOrder(object obj)
        {
            ApplicationModel.Instance.RestaurantSelectedInThisSession = true;
        }

        /// <summary>
        /// Does nothing without a current restaurant. Otherwise it shows the confirmation popup
        /// sized from HeaderHeight.
        /// </summary>
        private async void VerifyOrder(CancellationToken ct)
        {

            if (CurrentRestaurant == null)
                return;

            AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Alert,
                Simplicity.UI.XF.PromptTypes.GeneralPromptType.RestaurantConfirm);

            var popup = new OrderRestaurantConfirmPopupPage(CurrentRestaurant, GetHeightRequest(), IsLocationEnabled())
            {
                CloseWhenBackgroundIsClicked = true
            };

            PopupDialogResult dialogResult = await popup.ShowDialogAsync(ct);

            // A cancelled token cannot be reused, so the source is replaced before later popups
            // need one.
            if (ct.IsCancellationRequested)
            {
                m_Cts.Dispose();
                m_Cts = new CancellationTokenSource();
            }

            // Yes marks the restaurant as chosen this session. No starts navigation to the
            // restaurant finder. Any other result, such as a background tap, changes neither.
            if (dialogResult == PopupDialogResult.Yes)
            {
                ConfirmOrder(CurrentRestaurant);
            }
            else if (dialogResult == PopupDialogResult.No)
            {
                IsNavigatingToOtherPage = true;
                SelectRestaurant(null);
            }

            // Set whatever the result, including cancel or a background tap, so the confirmation
            // counts as handled either way.
            ApplicationModel.Instance.OrderPickupLocationConfirmed = true;

            await Device.InvokeOnMainThreadAsync(() =>
            {
                OnPopupDismissed(EventArgs.Empty);
            });
        }

        /// <summary>
        /// Same token handling as VerifyOrder. Any exception is only tracked, because the method is
        /// async void and an error escaping it could not be caught by the caller.
        /// </summary>
        private async void ForceSelectRestaurant(CancellationToken ct)
        {
            try
            {
                var popup = new OrderSelectRestaurantPopupPage(GetHeightRequest(), IsLocationEnabled())
                {
                    CloseWhenBackgroundIsClicked = true
                };

                PopupDialogResult dialogResult = await popup?.ShowDialogAsync(ct);

                if (ct.IsCancellationRequested)
                {
                    m_Cts.Dispose();
                    m_Cts = new CancellationTokenSource();
                }

                if (dialogResult == PopupDialogResult.Yes)
                {
                    IsNavigatingToOtherPage = true;
                    SelectRestaurant(null);
                }

                // Recorded whatever the dialog result was, once the dialog has returned.
                ApplicationModel.Instance.OrderSelectRestaurantPopupRequested = true;

                await Device.InvokeOnMainThreadAsync(() =>
                {
                    OnPopupDismissed(EventArgs.Empty);
                });
            }
            catch (Exception exception)
            {
                AppCenterHelper.TrackException(exception, PageType.OrderLanding);
            }
        }

        #endregion

        private double GetHeightRequest()
        {
            return HeaderHeight;
        }

        /// <summary>
        /// Leaves LocationInfoLine2 unchanged when no restaurant is set. The delivery flag requires
        /// both delivery to be enabled and the user to have chosen it.
        /// </summary>
        public void SetLocationInfoLine2()
        {
            if (CurrentRestaurant != null)
            {
                LocationInfoLine2 = GetEstimatedDeliveryOrPickupTimeRangeInMinutes(IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery, PageType.OrderLanding);
            }
        }

        #region Payment

        private void VerifyRestaurantStatusAndContinueToNextPage(string continueToPage)
        {
            // Runs through BeginWorkAsync without awaiting, so the command returns at once.
            this.BeginWorkAsync(VerifyRestaurantStatus, continueToPage).ConfigureAwait(false);
        }

        private async Task<bool> VerifyRestaurantStatus(string continueToPage)
        {
            var currentRestaurant = await GetCurrentRestaurantAsync();

            // With no cached restaurant, the method neither navigates nor shows a popup.
            if (currentRestaurant == null) return true;

            // IsMenuAvailable reflects the last load. An empty menu runs the full reset in
            // ShowNoMenuAvailable instead of navigating.
            if (!IsMenuAvailable)
            {
                ShowNoMenuAvailable();
            }
            else
            {
                IsNavigatingToOtherPage = true;
                // Every case, including default, navigates to the Category page and passes the
                // incoming string on unchanged.
                switch (continueToPage)
                {
                    case "Favourites":
                        await NavigationHelper.GoToAsync(PageType.Category, continueToPage);
                        break;

                    case "Recent":
                        await NavigationHelper.GoToAsync(PageType.Category, continueToPage);
                        break;

                    case "Offers":
                        await NavigationHelper.GoToAsync(PageType.Category, continueToPage);
                        break;

                    default:
                        await NavigationHelper.GoToAsync(PageType.Category, continueToPage);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the first layout that IsOpenOrAvailableTime accepts for its start and end times.
        /// It returns MealTimes.None when settings, layouts or a match are missing.
        /// </summary>
        private MealTimes GetCurrentMealTime(ApplicationSettings settings)
        {
            var layouts =
                settings?.RemoteOrder?.Presentation?.Layouts?.ToList();

            m_CurrentMealTime = layouts?.FirstOrDefault(x => IsOpenOrAvailableTime(x.StartTime, x.EndTime));

            if (m_CurrentMealTime != null)
            {
                return m_CurrentMealTime.MealTime;
            }
            
            return MealTimes.None;

        }

        #endregion

        #region MealTime

        /// <summary>
        /// This also stores the current meal time in ApplicationModel, which
        /// CheckMealTimeAndAppDate compares against later. If no layout matches, the header keeps
        /// its old value and the stored meal time becomes None.
        /// </summary>
        private void GetMealTimeHeader(ApplicationSettings settings)
        {
            // Same layout match as GetCurrentMealTime, but it also updates the stored meal time
            // and the header.
            var layouts =
                settings?.RemoteOrder?.Presentation?.Layouts?.ToList();

            m_CurrentMealTime = layouts?.FirstOrDefault(x => IsOpenOrAvailableTime(x.StartTime, x.EndTime));

            if (m_CurrentMealTime == null)
            {
                ApplicationModel.Instance.AppCurrentMealTime = MealTimes.None;
                return;
            }

            ApplicationModel.Instance.AppCurrentMealTime = m_CurrentMealTime.MealTime;
            MealtimeHeader = m_IsAuthenticated ? m_CurrentMealTime.Salutation?.Authenticated : m_CurrentMealTime.Salutation?.Unauthenticated;
        }

        private void StartUserActivityTimer()
        {
            // Returning false stops the Device timer once disposed, and returning true repeats it.
            // Each run of the command starts a separate timer.
            Device.StartTimer(TimeSpan.FromSeconds(AppSettings.MealTimeVerificationIntervalInSeconds), () =>
            {
                if (IsDisposed)
                {
                    return false;
                }

                CheckMealTimeAndAppDate();
                return true;
            });
        }

        private void CheckMealTimeAndAppDate()
        {
            // Skips the check while a load is running, so a check never overlaps a running reload.
            if (IsBusy || IsDisposed)
            {
                return;
            }

            // Reads settings from ApplicationModel.Instance, not m_ApplicationSettings. It
            // therefore works before this view model has loaded anything.
            var settings = ApplicationModel.Instance.ApplicationSettings.AppSettings;

            var mealTime = GetCurrentMealTime(settings);

            var now = DateTime.Now.Date;
            // A new calendar day triggers a full reload first. For example, a stored date of one
            // day checked just after midnight no longer equals DateTime.Now.Date, so the page
            // reloads.
            if (ApplicationModel.Instance.AppCurrentDate != null &&
                ApplicationModel.Instance.AppCurrentDate.Value != now)
            {
                this.BeginWorkAsync(LoadDataAsync).ConfigureAwait(false); // just reload the whole page
            }
            else if (ApplicationModel.Instance.AppCurrentMealTime != null &&
                     ApplicationModel.Instance.AppCurrentMealTime.Value != mealTime)
            {
                // user is using an older mealtime, get a new one
                this.BeginWorkAsync(LoadDataAsync).ConfigureAwait(false); // just reload the whole page
            }
        }

        #endregion

        #region CRUD

        /// <summary>
        /// Goes to the restaurant finder with the four middle arguments null and
        /// PageType.OrderLanding last.
        /// </summary>
        private void ChangeRestaurant()
        {
            NavigationHelper.GoTo(PageType.FindPeltebexPage1, 
                                  null, 
                                  null, 
                                  null, 
                                  null, 
                                  PageType.OrderLanding);
        }

        #endregion

        #region Unload

        /// <summary>
        /// Adds nothing to the base unload.
        /// </summary>
        protected override void OnUnload()
        {
            base.OnUnload();
        }

        #endregion
    }
}
