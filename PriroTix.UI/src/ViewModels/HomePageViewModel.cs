/*
 * Drives the home screen. Construction sets the margin and member name, then starts LoadDataAsync
 * without awaiting it. That load fills the meal-time header, location lines, future-order banner,
 * meal suggestion, promotion banners, favourites and balance through change-notifying properties.
 * The remote-order module picks the branch: with it, several service calls run in parallel and are
 * verified together; without it, only the card balance is fetched. Notification and tracking
 * prompts run on shared ApplicationModel timers whose remaining time is saved for later visits. A
 * repeating timer reruns the load when the date or meal time changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using Peltebex.Game.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using CardBalance = PriroTix.UI.Models.CardBalance;
using PromotionTypes = Peltebex.NornenorSettings.Models.PromotionTypes;

namespace PriroTix.UI.ViewModels
{
    public class HomePageViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Set only by the error-return constructor and passed unchanged to
        /// GetCountryMenuWithResponseAsync on every load.
        /// </summary>
        private bool m_ReturnedHomeAfterError;

        private string m_PromotionBannerDomain =
            AppSettings.DomainNames.FirstOrDefault(x => x.Name == "PromotionBannerDomain").Fqdn;

        private string m_FirstName;
        private string m_LastName;
        private decimal? m_GiftBalance;
        private decimal? m_RewardBalance;
        private FormattedString m_BalanceText;
        private string m_ScancardLabel;
        private bool m_ShowAuthItems;
        private bool m_ShowUnAuthItems;
        private FormattedString m_GiftBalanceText;
        private bool m_ShowNornenorBalance;
        private MealSuggestionsModel m_MealSuggestion;
        private ObservableCollection<string> m_carouselImages = new ObservableCollection<string>();
        /// <summary>
        /// The layout whose daily window was open when GetMealTimeHeader or GetCurrentMealTime last
        /// ran; the meal-suggestion and promotion filters compare banner meal times against it.
        /// </summary>
        private LayoutSettings m_CurrentMealTime;
        private MealtimeHeaderModel m_MealtimeHeader;
        /// <summary>
        /// Recorded at the start of each load from whether a valid app state exists; it picks the
        /// salutation variant in GetMealTimeHeader and gates the favourites and balance sections.
        /// </summary>
        private bool m_IsAuthenticated;
        private ObservableCollection<PromotionModel> m_PromotionBanners = new ObservableCollection<PromotionModel>();
        private bool m_ShowMealSuggestion;
        private bool m_ShowPromotions;
        private bool m_ShowFavourites;
        private ObservableCollection<FavouritesModel> m_Favourites = new ObservableCollection<FavouritesModel>();
        private string m_SelectedRestaurant;
        private double m_PromotionCardWidth;
        private double m_PromotionCardHeight;
        private bool m_ShowFavouritesForiOS;
        private bool m_ShowFavouritesForAndroid;
        private bool m_ShowCatering;
        private bool m_HasFutureOrderForToday;
        private string m_NextFutureOrderDetails;
        private string m_FutureOrderRsn;
        private bool m_ShowStartOrder;
        private Thickness m_LayoutSideMargin;

        /// <summary>
        /// Each command property builds a new Command on every read, so repeated reads return
        /// different instances wrapping the same method.
        /// </summary>
        public ICommand NavigateToOrderPageCommand => new Command(NavigateToOrderPage);

        public ICommand NavigateToOfferPageCommand => new Command(NavigateToOfferPage);

        public ICommand NavigateToStoreLocatorPageCommand => new Command(NavigateToStoreLocatorPage);

        public ICommand NavigateToSubMenuPageCommand => new Command(NavigateToMenuPage);

        public ICommand NavigateToMyNorneNorPageCommand => new Command(NavigateToMyNorneNorPage);

        public ICommand ChangeRestaurantCommand => new Command(ChangeRestaurant);

        public ICommand CateringCommand => new Command(Catering);

        public ICommand SeeFutureOrderDetailsCommand => new Command(SeeFutureOrderDetails);

        /// <summary>
        /// Lets the view request a meal-time and date recheck; the check itself returns at once
        /// while a load is running or after disposal.
        /// </summary>
        public ICommand CheckMealTimeAndAppDateCommand => new Command(CheckMealTimeAndAppDate);

        /// <summary>
        /// Each execution starts another repeating timer, so the view should run it once per page
        /// lifetime.
        /// </summary>
        public ICommand StartUserActivityTimerCommand => new Command(StartUserActivityTimer);

        private string m_LocationIcon;
        private bool m_IsDelivery;
        private LocationData m_DeliveryAddress;
        private string m_LocationInfoLine2;
        private string m_LocationInfoLine1;

        private bool m_DebugTracking = false;

        /// <summary>
        /// Signed-in path: the name comes from stored application state, and no navigation
        /// analytics event is tracked here, unlike the login constructor.
        /// </summary>
        public HomePageViewModel()
        {
            LoadHomePage();
        }

        /// <summary>
        /// Same sequence as the default constructor, with the error flag stored first so the first
        /// load already forwards it.
        /// </summary>
        public HomePageViewModel(bool returnedHomeAfterError)
        {
            m_ReturnedHomeAfterError = returnedHomeAfterError;

            LoadHomePage();
        }

        /// <summary>
        /// Removes the favourites subscription made in SubscribeToFavouriteItemsChanged, so the
        /// messaging centre stops calling into this instance after unload.
        /// </summary>
        protected override void OnUnload()
        {
            base.OnUnload();

            MessagingCenter.Unsubscribe<MessageCenterData>(this, "FAVORITES_MODIFIED");
        }

        /// <summary>
        /// Order matters: the margin and member details are set synchronously so the first render
        /// has them, then LoadDataAsync is started through BeginWorkAsync without being awaited,
        /// and the version check runs alongside it.
        /// </summary>
        private void LoadHomePage()
        {
            ShowDefaultBusyIndicator = false;

            LayoutSideMargin = GetLayoutSideMargin();

            SetMemberDetailsFromAppState();

            BeginWorkAsync(LoadDataAsync);

            VersionAndRateAppCheck();
        }

        /// <summary>
        /// Used right after a login response: balances and name come from memberLogin, and the home
        /// navigation event is tracked.
        /// </summary>
        public HomePageViewModel(MemberLogin memberLogin)
        {
            LoadHomePage(memberLogin);
        }

        private void LoadHomePage(MemberLogin memberLogin)
        {
            ShowDefaultBusyIndicator = false;

            LayoutSideMargin = GetLayoutSideMargin();

            SetMemberDetails(memberLogin);

            BeginWorkAsync(LoadDataAsync);

            TrackLoadEvent();

            VersionAndRateAppCheck();
        }

        /// <summary>
        /// Reads Select until a restaurant is chosen and Change afterwards; it has no backing
        /// field, so the two location-line setters raise its change notification to keep the
        /// caption current.
        /// </summary>
        public string SelectOrChange =>
            ApplicationModel.Instance.SelectedRestaurant == null ? HomePage.Select : HomePage.Change;

        public string LocationInfoLine1
        {
            get => m_LocationInfoLine1;
            set
            {
                m_LocationInfoLine1 = value;
                OnPropertyChanged(nameof(LocationInfoLine1));
                OnPropertyChanged(nameof(SelectOrChange));
            }
        }

        public string LocationInfoLine2
        {
            get => m_LocationInfoLine2;
            set
            {
                m_LocationInfoLine2 = value;
                OnPropertyChanged(nameof(LocationInfoLine2));
                OnPropertyChanged(nameof(SelectOrChange));
            }
        }

        public LocationData DeliveryAddress
        {
            get => m_DeliveryAddress;
            set
            {
                m_DeliveryAddress = value;
                OnPropertyChanged(nameof(DeliveryAddress));
            }
        }

        /// <summary>
        /// Derived from IsDelivery; the IsDelivery setter raises the change for both, so pickup and
        /// delivery views never disagree.
        /// </summary>
        public bool IsPickup => !IsDelivery;

        public bool IsDelivery
        {
            get => m_IsDelivery;
            set
            {
                m_IsDelivery = value;
                OnPropertyChanged(nameof(IsDelivery));
                OnPropertyChanged(nameof(IsPickup));
            }
        }

        public string LocationIcon
        {
            get => m_LocationIcon;
            set
            {
                m_LocationIcon = value;
                OnPropertyChanged(nameof(LocationIcon));
            }
        }

        /// <summary>
        /// Horizontal page padding from GetLayoutSideMargin, assigned once during construction.
        /// </summary>
        public Thickness LayoutSideMargin
        {
            get => m_LayoutSideMargin;
            set
            {
                m_LayoutSideMargin = value;
                OnPropertyChanged(nameof(LayoutSideMargin));
            }
        }

        /// <summary>
        ///     Checks the background and foreground for push notification information and processes it accordingly.
        /// </summary>
        private async void CheckNotifications(ApplicationState appState)
        {
            // LoadDataAsync calls this without awaiting it, so the cache read and timer start may
            // finish after the load has moved on.
            var debugNotification = false;

            // If the users have logged in and haven't given push notification permission yet.
            if (appState != null)
            {
                // A prompt is considered only when the stored state lacks a push opt-in or the
                // platform reports notifications off, and only if this session has not already
                // shown it.
                if (!appState.PushOptIn.GetValueOrDefault() ||
                    !PushNotificationHelper.AreNotificationsEnabled(debugNotification))
                {
                    if (!ApplicationModel.Instance.NotificationPermissionRequested)
                    {
                        var data = await NotificationCacheHelper.GetDataAsync();

                        if (data != null)
                        {
                            // && binds tighter than ||, so the prompt is due when it was never
                            // asked, or when it was asked with a show-later choice and the saved
                            // next time has passed; for example HaveAsked true, ShouldShowLater
                            // true and NextTimeToShow an hour ago qualifies.
                            if (!data.HaveAsked || data.HaveAsked && data.ShouldShowLater &&
                                                data.NextTimeToShow < DateTime.UtcNow)
                            {
                                // The popup is not shown directly: the shared timer counts down
                                // the saved remaining time and then calls ShowNotificationPopup.
                                // Without a saved remaining time nothing is scheduled.
                                if (data.TimeLeftToShowPermissionRequest.HasValue)
                                {
                                    ApplicationModel.Instance.PushNotificationTimer.Start(
                                        data.TimeLeftToShowPermissionRequest.Value, ShowNotificationPopup,
                                        debugNotification);
                                }
                            }
                            else
                            {
                                // Too early to be asking again.
                            }
                        }
                        else
                        {
                            // The sponsor had error getting our preference data. So... maybe we shouldn't ask for their permission.
                        }
                    }
                    else
                    {
                        // The user has been asked.
                    }
                }
                else
                {
                    // The user has said yes or no to our request, I guess it's okay to let them use the app.
                }
            }
        }

        /// <summary>
        ///     By asking the user to enable push notifications, they allow us to determine
        ///     whether it is likely we have a real human and real users and also they allow us
        ///     to communicate with their devices.
        /// </summary>
        private async void ShowNotificationPopup()
        {
            // The session flag is checked again because the timer fires later, and it is set
            // before awaiting the popup, so a second trigger while the popup is open does nothing.
            if (!ApplicationModel.Instance.NotificationPermissionRequested)
            {
                AnalyticsServiceHelper.TrackPopup(PromptType.Allow, SpecificPromptType.PushNotification);
                ApplicationModel.Instance.NotificationPermissionRequested = true;

                await PopupMessage.ShowOkCancelMessageAsync("Store", HomePage.Popup_Title_Notification,
                    HomePage.Popup_Message_Notification, HomePage.Popup_Button_Ok_Notification,
                    HomePage.Popup_Button_Cancel_Notification, RegisterNotifications, SkipNotification);
            }
        }

        /// <summary>
        /// OK handler of the notification popup. Platform registration always happens; the device
        /// id and opt-in are sent and the prompt is suppressed permanently only when a valid
        /// signed-in state exists.
        /// </summary>
        private void RegisterNotifications()
        {
            PushNotificationHelper.Register(false);

            var appState = VerifyValidAppState();

            if (appState != null)
            {
                PushNotificationHelper.RegisterDeviceIdAndPushOptIn(PageType.Home);
                NotificationCacheHelper.DontShowAgain();
            }
        }

        /// <summary>
        /// Cancel handler: stops the countdown and records a show-later choice, which the due check
        /// in CheckNotifications reads on later loads.
        /// </summary>
        private void SkipNotification()
        {
            ApplicationModel.Instance.PushNotificationTimer?.Stop();
            NotificationCacheHelper.ShowAgainLater();
        }

        /// <summary>
        /// If the countdown is still running, stops it and persists its TimeLeft, so the next
        /// CheckNotifications restarts from the remaining time instead of the full delay. Nothing
        /// is saved when the timer is null, already fired or never started.
        /// </summary>
        public async void StopTimedAction()
        {
            try
            {
                if (ApplicationModel.Instance.PushNotificationTimer != null)
                {
                    if (ApplicationModel.Instance.PushNotificationTimer.IsRunning)
                    {
                        ApplicationModel.Instance.PushNotificationTimer?.Stop();

                        var data = await NotificationCacheHelper.GetDataAsync();

                        data.TimeLeftToShowPermissionRequest =
                            ApplicationModel.Instance.PushNotificationTimer.TimeLeft;

                        await NotificationCacheHelper.SaveDataAsync(data);
                    }
                }
            }
            catch (Exception e)
            {
                var ex = e;
            }
        }

        /// <summary>
        /// Tracking counterpart of CheckNotifications. Here the not-yet-due, missing-cache and
        /// already-asked cases turn tracking off explicitly instead of just skipping the prompt. A
        /// null tracking state, or tracking already enabled, skips everything.
        /// </summary>
        private async void CheckTrackingAuthorization(AppTrackingState appTrackingState)
        {
            if (appTrackingState != null)
            {
                // The user has not opted in or out.
                if (!TrackingHelper.IsTrackingEnabled())
                {
                    if (!ApplicationModel.Instance.TrackingPermissionRequested)
                    {
                        var data = await TrackingCacheHelper.GetDataAsync();

                        if (data != null)
                        {
                            if (!data.HaveAsked || data.HaveAsked && data.ShouldShowLater &&
                                                data.NextTimeToShow < DateTime.UtcNow)
                            {
                                if (data.TimeLeftToShowPermissionRequestOnHomePage.HasValue)
                                {
                                    ApplicationModel.Instance.TrackingPermissionTimer.Start(
                                        data.TimeLeftToShowPermissionRequestOnHomePage.Value,
                                        ShowTrackingPermissionRequestPopup);
                                }
                            }
                            else
                            {
                                DisableTracking();
                            }
                        }
                        else
                        {
                            DisableTracking();
                        }
                    }
                    else
                    {
                        DisableTracking();
                    }
                }
            }
        }

        /// <summary>
        /// Guarded by the session flag, which is set before the popup is awaited, so the tracking
        /// question appears at most once per session even if the timer fires again.
        /// </summary>
        private async void ShowTrackingPermissionRequestPopup()
        {
            if (!ApplicationModel.Instance.TrackingPermissionRequested)
            {
                AnalyticsServiceHelper.TrackPopup(PromptType.Allow, SpecificPromptType.AppTracking);

                ApplicationModel.Instance.TrackingPermissionRequested = true;

                await PopupMessage.ShowOkCancelMessageAsync("Bread", HomePage.Popup_Title_TrackingRequest,
                    HomePage.Popup_Message_TrackingRequest, HomePage.Popup_Button_Ok_TrackingRequest,
                    HomePage.Popup_Button_Cancel_TrackingRequest, RegisterTracking, SkipTracking);
            }
        }

        /// <summary>
        /// OK handler: tracking is registered with analytics and the prompt suppressed permanently
        /// only when a tracking state is available; otherwise nothing is recorded.
        /// </summary>
        private void RegisterTracking()
        {
            var appTrackingState = GetAppTrackingState();

            if (appTrackingState != null)
            {
                TrackingHelper.RegisterTrackingToAnalytics(appTrackingState);
                TrackingCacheHelper.DontShowAgain();
            }
        }

        /// <summary>
        /// Cancel handler: stops the countdown and stores a show-later choice for the next due
        /// check in CheckTrackingAuthorization.
        /// </summary>
        private void SkipTracking()
        {
            ApplicationModel.Instance.TrackingPermissionTimer?.Stop();
            TrackingCacheHelper.ShowAgainLater();
        }

        /// <summary>
        /// Called on each path of CheckTrackingAuthorization that ends without a prompt; does
        /// nothing when no tracking state is available.
        /// </summary>
        private void DisableTracking()
        {
            var appTrackingState = GetAppTrackingState();

            if (appTrackingState != null)
            {
                TrackingHelper.DisableTracking(appTrackingState);
            }
        }

        /// <summary>
        /// Tracking counterpart of StopTimedAction: persists the running timer's TimeLeft into the
        /// home-page field so the next visit resumes the countdown.
        /// </summary>
        public async void StopTrackingTimedAction()
        {
            try
            {
                if (ApplicationModel.Instance.TrackingPermissionTimer != null)
                {
                    if (ApplicationModel.Instance.TrackingPermissionTimer.IsRunning)
                    {
                        ApplicationModel.Instance.TrackingPermissionTimer?.Stop();

                        var data = await TrackingCacheHelper.GetDataAsync();

                        data.TimeLeftToShowPermissionRequestOnHomePage =
                            ApplicationModel.Instance.TrackingPermissionTimer.TimeLeft;

                        await TrackingCacheHelper.SaveDataAsync(data);
                    }
                }
            }
            catch (Exception e)
            {
                var ex = e;
            }
        }

        /// <summary>
        /// Always returns true; failures are reported through popups inside this method rather than
        /// through the result. The two permission checks at the top are started without awaiting,
        /// so they proceed alongside the service calls.
        /// </summary>
        public async Task<bool> LoadDataAsync()
        {
            var appState = VerifyValidAppState();

            CheckNotifications(appState);
            CheckTrackingAuthorization(GetAppTrackingState());

            var apiRequest = new Request();

            // Validity flags start false, so a service that is never called, or a verification
            // that fails, leaves the sections that depend on it hidden.
            var countryMenuValid = false;
            var locationMenuValid = false;

            var cardBalanceValid = false;
            var menuValid = false;
            try
            {
                AppSettingsHelper.CheckAppSettingsValid(PageType.Home);

                var settings = ApplicationModel.Instance.ApplicationSettings?.AppSettings;

                // The ShowAuthItems setter also sets ShowUnAuthItems to the opposite value, so
                // this one assignment drives both signed-in and signed-out views.
                ShowAuthItems = m_IsAuthenticated = appState != null;

                // Awaited before the header and the parallel calls; its response is not inspected
                // here.
                await GetRestaurantsWithResponseAsync(PageType.Home);

                // Must run before the meal-suggestion and promotion filters, which read
                // m_CurrentMealTime as set here, and after m_IsAuthenticated is assigned, which
                // chooses the salutation.
                GetMealTimeHeader(settings);

                var okToContinue = false;

                // With remote ordering, these requests are started together and awaited as one
                // batch: future orders, the country menu, the location menu when a restaurant is
                // selected, and the card balance when signed in with gift or reward.
                if (Modules?.RemoteOrder == true)
                {
                    Task<ApiResponse<LocationMenu>> locationMenuTask = null;
                    Task<ApiResponse<CardBalance>> cardBalanceTask = null;

                    var taskList = new List<Task>();

                    // Need this regardless.
                    var futureOrderTask = CheckFutureOrdersAsync(appState, CancellationSource?.Token);
                    taskList.Add(futureOrderTask);

                    var restaurant = RestaurantCacheHelper.GetSelectedRestaurant();
                    var deliveryLocation = DeliveryLocationCacheHelper.GetDeliveryLocation();

                    // We don't care about anything except is the country menu is valid.
                    var countryMenuTask =
                        GetCountryMenuWithResponseAsync(PageType.Home, CancellationSource?.Token, m_ReturnedHomeAfterError);
                    taskList.Add(countryMenuTask);

                    // A selected restaurant decides between the delivery and pickup text and is
                    // shown by its full address line; with no restaurant, the lines invite the
                    // user to pick one.
                    if (restaurant != null)
                    {
                        SelectedRestaurant = restaurant?.FullAddressLine;

                        var cart = ApplicationModel.Instance.Cart;


                        locationMenuTask = GetLocationMenuWithResponseAsync(restaurant.Id,
                            ApplicationModel.Instance.OrderFulfilmentMethod, PageType.Home, CancellationSource?.Token);

                        taskList.Add(locationMenuTask);

                        // Delivery text is used only when the feature, the saved mode and the
                        // restaurant all allow delivery and a saved address exists; any miss falls
                        // back to pickup, for example delivery mode with CanDeliver false shows
                        // pickup from the restaurant's city.
                        if (IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery && restaurant.CanDeliver &&
                            deliveryLocation != null)
                        {
                            DeliveryAddress = deliveryLocation;
                            LocationIcon = "SelectedDelivery";

                            // Set Location Info Line 1 and 2
                            if (DeliveryAddress?.Address != null)
                            {
                                LocationInfoLine1 = string.Format(HomePage.DeliveryTo, DeliveryAddress?.Address);
                                // Both lines keep their previous values when the saved address has
                                // no Address text.
                                LocationInfoLine2 = DeliveryHelper.GetEstimatedDeliveryTimeRangeInMinutes(settings.RemoteOrder, ApplicationModel.Instance.Cart?.IsCatering ?? false, PageType.Home);
                            }
                        }
                        else
                        {

                            LocationIcon = "SelectedPickUp";

                            // Both lines keep their previous values when the restaurant has no
                            // city.
                            if (restaurant?.Address?.City != null)
                            {
                                LocationInfoLine1 = string.Format(HomePage.PickupFrom, restaurant?.Address?.City);
                                LocationInfoLine2 = PickupHelper.GetEstimatedPickupTimeInMinutes(settings.RemoteOrder, ApplicationModel.Instance.Cart?.IsCatering ?? false, PageType.Home);
                            }
                        }
                    }
                    else
                    {
                        if (IsDeliveryEnabled)
                        {
                            LocationInfoLine1 = HomePage.PickupOrDeliveryAvailable;
                        }
                        else
                        {
                            LocationInfoLine1 = HomePage.OnlyPickupAvailable;
                        }

                        LocationInfoLine2 = HomePage.SelectYourRestaurantToStart;
                    }

                    if (m_IsAuthenticated &&
                        Modules?.GiftOrReward == true &&
                        appState != null)
                    {
                        cardBalanceTask = GetCardBalanceWithResponseAsync(appState.Token, PageType.Home,
                            CancellationSource?.Token);

                        taskList.Add(cardBalanceTask);
                    }

                    // Waits for every started task; tasks never started stay null and hand null
                    // results to the verification calls below.
                    await Task.WhenAll(taskList);

                    // VerifyServiceResponses can stop the load before any validity flag is read;
                    // ProcessReponseErrorMessage then decides whether the remaining sections may
                    // be shown.
                    okToContinue = await VerifyServiceResponses(countryMenuTask?.Result, locationMenuTask?.Result,
                        cardBalanceTask?.Result, futureOrderTask?.Result);

                    if (okToContinue)
                    {
                        // A task that was never started counts as invalid through the ?? false
                        // fallback, for example the location menu when no restaurant is selected.
                        countryMenuValid = countryMenuTask?.Result?.IsValid ?? false;
                        locationMenuValid = locationMenuTask?.Result?.IsValid ?? false;
                        cardBalanceValid = cardBalanceTask?.Result?.IsValid ?? false;

                        okToContinue = ProcessReponseErrorMessage(PageType.Home, locationMenuTask?.Result, countryMenuTask?.Result,
                            cardBalanceTask?.Result);
                    }

                    // Meal suggestions and the catering entry depend only on some menu being
                    // valid, not on okToContinue, so they can still appear when
                    // ProcessReponseErrorMessage returned false.
                    if (locationMenuValid || countryMenuValid)
                    {
                        await GetMealSuggestionAsync(settings, restaurant?.Id);

                        ShowCatering = true;
                    }

                    // Promotions are rebuilt on every load, whatever the service results.
                    GetPromotions(settings);

                    // Favourites and balances need the verification to pass, a valid menu and a
                    // signed-in member.
                    if (okToContinue && (locationMenuValid || countryMenuValid))
                    {
                        if (m_IsAuthenticated)
                        {
                            await GetSavedFavourites(settings, appState, apiRequest, restaurant?.Id);

                            if (Modules?.GiftOrReward == true && cardBalanceValid)
                            {
                                GiftBalance = cardBalanceTask.Result?.Data?.Balances?.Gift?.Balance;
                                RewardBalance = cardBalanceTask.Result?.Data?.Balances?.Reward?.Balance;

                                UpdateBalanceText();

                                // The resource key is ScanCard_ followed by the string form of
                                // RewardBalanceType, so each balance type needs a matching
                                // resource entry.
                                ScancardLabel =
                                    HomePage.ResourceManager.GetString($"ScanCard_{RewardBalanceType}");
                            }
                        }
                    }
                }
                else
                {
                    // Without remote ordering, only the card balance is requested, and the
                    // restaurant is shown by name and description instead of its address line.
                    Task<ApiResponse<CardBalance>> cardBalanceTask = null;
                    var taskList = new List<Task>();

                    var restaurant = RestaurantCacheHelper.GetSelectedRestaurant();

                    if (restaurant != null)
                    {
                        SelectedRestaurant = restaurant.Name + ", " + restaurant.Description;
                    }

                    if (m_IsAuthenticated &&
                        Modules?.GiftOrReward == true &&
                        appState != null)
                    {
                        cardBalanceTask = GetCardBalanceWithResponseAsync(appState.Token, PageType.Home,
                            CancellationSource?.Token);

                        taskList.Add(cardBalanceTask);
                    }

                    await Task.WhenAll(taskList);

                    okToContinue = await VerifyServiceResponses(cardBalanceTask?.Result);

                    if (okToContinue)
                    {
                        cardBalanceValid = cardBalanceTask?.Result?.IsValid ?? false;

                        if (restaurant != null)
                        {
                            menuValid = locationMenuValid;
                        }
                        else
                        {
                            menuValid = countryMenuValid;
                        }

                        okToContinue = ProcessReponseErrorMessage(PageType.Home, cardBalanceTask?.Result);
                    }

                    // Only generic banners can be suggested here, because no menu is loaded to
                    // match products or categories against.
                    GetMealSuggestionForNonRemoteOrder(settings, restaurant?.Id);

                    GetPromotions(settings);

                    if (okToContinue)
                    {
                        if (m_IsAuthenticated)
                        {
                            if (Modules?.GiftOrReward == true && cardBalanceValid)
                            {
                                GiftBalance = cardBalanceTask.Result?.Data?.Balances?.Gift?.Balance;
                                RewardBalance = cardBalanceTask.Result?.Data?.Balances?.Reward?.Balance;

                                UpdateBalanceText();

                                ScancardLabel =
                                    HomePage.ResourceManager.GetString($"ScanCard_{RewardBalanceType}");
                            }
                        }
                    }
                }

                // The token refresh runs at most once per application session: the shared flag is
                // set before the call, so later loads skip it.
                if (okToContinue)
                {
                    if (!ApplicationModel.Instance.TokenRereshHasBeenRun)
                    {
                        ApplicationModel.Instance.TokenRereshHasBeenRun = true;

                        ApplicationStateHelper.RefreshTokenIfNecessary();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation is reported as a timeout only while the view model is alive and
                // its own token source was not cancelled; disposal or a deliberate cancel stays
                // silent.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                // On a connectivity failure, signed-in members still get the balance text rebuilt
                // from whatever balances are already held before the connection popup appears.
                if (appState != null)
                {
                    UpdateBalanceText();
                }

                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Other exceptions are sorted: network-type failures get the same handling as
                // connectivity errors, and anything else is reported to crash tracking and shown
                // as a generic error.
                if (NetworkHelper.IsNetworkException(ex))
                {
                    if (appState != null)
                    {
                        UpdateBalanceText();
                    }

                    PopupMessage.ConnectionError();
                }
                else
                {
                    AppCenterHelper.TrackException(ex, PageType.Home);
                    PopupMessage.Error();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the next cached future order and, when signed in, checks its live status. IsValid
        /// becomes true when there is nothing to check or the status read succeeds. A response with
        /// no data, an error code or an exception leaves it false, and exceptions are stored on the
        /// response for the caller's verification.
        /// </summary>
        public async Task<ApiResponse<SelectOrderStatusResponse>> CheckFutureOrdersAsync(ApplicationState appState,
            CancellationToken? cancellationToken = null)
        {
            var hasResult = false;
            var apiResponse = new ApiResponse<SelectOrderStatusResponse>();
            try
            {
                var futureOrderData = await FutureOrdersCacheHelper.GetNextOrderAsync();

                // Set from the cache before any status check, which keeps the banner and the Start
                // Order button apart: ShowStartOrder needs no cached order and remote ordering on.
                HasFutureOrderForToday = futureOrderData != null;
                ShowStartOrder = !HasFutureOrderForToday &&
                                 Modules?.RemoteOrder == true;

                // The status call needs a token and an order reference; with either missing the
                // method succeeds without asking the server.
                if (futureOrderData != null && appState != null &&
                    !string.IsNullOrEmpty(futureOrderData.OrderRsn))
                {
                    var apiRequest = new Request();

                    apiResponse.DataResponse =
                        await apiRequest.GetOrderStatus(appState.Token, futureOrderData.OrderRsn, cancellationToken);

                    if (apiResponse.DataResponse?.Data != null)
                    {
                        // NotModified is accepted alongside error code 0 as a successful status
                        // read.
                        if (apiResponse.DataResponse.ErrorCode == 0 ||
                            apiResponse.DataResponse.StatusCode == HttpStatusCode.NotModified)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.Home, ApiEndpoint.SelectOrderStatus,
                                apiResponse.DataResponse.Data != null, apiResponse.DataResponse.ErrorCode,
                                apiResponse.DataResponse.StatusCode);

                            // A delivered or cancelled order is removed from the cache and the
                            // method calls itself to check the next one; recursion stops once the
                            // cache has no order or the next is still active. For example, with
                            // two cached orders and the first cancelled, the first pass removes it
                            // and the second builds the banner for the other.
                            if (apiResponse.DataResponse.Data.OrderStatus == VirtualOrderStatus.Delivered ||
                                apiResponse.DataResponse.Data.OrderStatus == VirtualOrderStatus.Cancelled)
                            {
                                await FutureOrdersCacheHelper.RemoveInvalidOrder(futureOrderData.OrderRsn);

                                // So we removed it but there might be others so we need to recheck.
                                apiResponse = await CheckFutureOrdersAsync(appState, cancellationToken);
                            }
                            else if (HasFutureOrderForToday)
                            {
                                if (futureOrderData.IsDelivery)
                                {
                                    if (futureOrderData.OrderedFrom != null && futureOrderData.DeliveryAddress != null)
                                    {
                                        // The stored time is converted to device local time and
                                        // passed with the restaurant's time zone to
                                        // LocalTimeToRestaurantTime before it is formatted.
                                        var deliveryTime = LocalTimeToRestaurantTime(
                                            futureOrderData.OrderedFrom.TimeZone,
                                            futureOrderData.PickupOrDeliveryTime.ToLocalTime());

                                        // The delivery window is built from the from and to times
                                        // derived from that time and the remote-order settings,
                                        // and dots are removed from the range text.
                                        NextFutureOrderDetails = string.Format(HomePage.FutureDelivery,
                                            GetFullLineAddress(futureOrderData.DeliveryAddress, true),
                                            DeliveryHelper.GetDeliveryTimeRange(
                                                DeliveryHelper.GetDeliveryTimeFrom(deliveryTime,
                                                    ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder, PageType.Home),
                                                DeliveryHelper.GetDeliveryTimeTo(deliveryTime,
                                                    ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder, PageType.Home), PageType.Home).Replace(".", ""));

                                        // SeeFutureOrderDetails opens this reference, so it is set
                                        // only when the banner text was built.
                                        FutureOrderRsn = futureOrderData.OrderRsn;
                                    }
                                }
                                else
                                {
                                    if (futureOrderData.OrderedFrom != null)
                                    {
                                        var pickupTime = LocalTimeToRestaurantTime(futureOrderData.OrderedFrom.TimeZone,
                                            futureOrderData.PickupOrDeliveryTime.ToLocalTime());
                                        // The pickup time is lowercased and stripped of dots, so a
                                        // time formatted as 5:30 P.M. becomes 5:30 pm.
                                        NextFutureOrderDetails = string.Format(HomePage.FuturePickup,
                                            futureOrderData.OrderedFrom.Name,
                                            pickupTime.ToString(Format.PickupTime_FormatString).ToLower()
                                                .Replace(".", ""));

                                        FutureOrderRsn = futureOrderData.OrderRsn;
                                    }
                                }
                            }

                            apiResponse.IsValid = true;
                        }
                        else
                        {
                            // Failed status reads are tracked as API errors and leave IsValid
                            // false.
                            AnalyticsServiceHelper.TrackApiError(PageType.Home, ApiEndpoint.SelectOrderStatus,
                                apiResponse.DataResponse.ErrorCode, apiResponse.DataResponse.StatusCode);
                        }
                    }
                }
                else
                {
                    apiResponse.IsValid = true;
                }
            }
            catch (OperationCanceledException ex)
            {
                // Exceptions are stored on the response instead of thrown, so Task.WhenAll in
                // LoadDataAsync does not fault on this task; only non-network failures are also
                // reported to crash tracking.
                apiResponse.Exception = ex;
            }
            catch (ConnectivityException ex)
            {
                apiResponse.Exception = ex;
            }
            catch (Exception ex)
            {
                apiResponse.Exception = ex;
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.Home);
                }
            }

            return apiResponse;
        }

        #region "APP UI PROPERTIES METHODS"

        #region "AUTH PROPERTIES"

        public string ScancardLabel
        {
            get => m_ScancardLabel;
            set
            {
                m_ScancardLabel = value;
                OnPropertyChanged("ScancardLabel");
            }
        }

        public string FirstName
        {
            get => m_FirstName;
            set
            {
                m_FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get => m_LastName;
            set
            {
                m_LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public decimal? GiftBalance
        {
            get => m_GiftBalance;
            set
            {
                m_GiftBalance = value;
                OnPropertyChanged("GiftBalance");
            }
        }

        public decimal? RewardBalance
        {
            get => m_RewardBalance;
            set
            {
                m_RewardBalance = value;
                OnPropertyChanged("RewardBalance");
            }
        }

        public FormattedString BalanceText
        {
            get => m_BalanceText;
            set
            {
                m_BalanceText = value;
                OnPropertyChanged("BalanceText");
            }
        }

        public ObservableCollection<string> CarouselImages
        {
            get => m_carouselImages;
            set
            {
                m_carouselImages = value;
                OnPropertyChanged("CarouselImages");
            }
        }

        /// <summary>
        /// Setting this always sets ShowUnAuthItems to the opposite value, so exactly one of the
        /// two is true after any assignment.
        /// </summary>
        public bool ShowAuthItems
        {
            get => m_ShowAuthItems;
            set
            {
                m_ShowAuthItems = value;
                OnPropertyChanged("ShowAuthItems");

                ShowUnAuthItems = !ShowAuthItems;
            }
        }

        public bool ShowUnAuthItems
        {
            get => m_ShowUnAuthItems;
            set
            {
                m_ShowUnAuthItems = value;
                OnPropertyChanged("ShowUnAuthItems");
            }
        }

        /// <summary>
        /// Filled by UpdateBalanceText with a formatted balance, or with the HomePage.Nornenor text
        /// when no suitable balance is known.
        /// </summary>
        public FormattedString AvailableBalanceText
        {
            get => m_GiftBalanceText;
            set
            {
                m_GiftBalanceText = value;
                OnPropertyChanged(nameof(AvailableBalanceText));
            }
        }

        public bool ShowNornenorBalance
        {
            get => m_ShowNornenorBalance;
            set
            {
                m_ShowNornenorBalance = value;
                OnPropertyChanged("ShowNornenorBalance");
            }
        }

        public MealSuggestionsModel MealSuggestion
        {
            get => m_MealSuggestion;
            set
            {
                m_MealSuggestion = value;
                OnPropertyChanged("MealSuggestion");
            }
        }

        public MealtimeHeaderModel MealtimeHeader
        {
            get => m_MealtimeHeader;
            set
            {
                m_MealtimeHeader = value;
                OnPropertyChanged("MealtimeHeader");
            }
        }

        public ObservableCollection<PromotionModel> PromotionBanners
        {
            get => m_PromotionBanners;
            set
            {
                m_PromotionBanners = value;
                OnPropertyChanged("PromotionBanners");
            }
        }

        /// <summary>
        /// At most one platform flag is true: on Android the Android flag mirrors the value and the
        /// iOS flag is false, on any other platform the reverse. The ShowFavourites notification is
        /// raised after both platform flags.
        /// </summary>
        public bool ShowFavourites
        {
            get => m_ShowFavourites;
            set
            {
                m_ShowFavourites = value;

                if (Device.RuntimePlatform == Device.Android)
                {
                    ShowFavouritesForAndroid = m_ShowFavourites;
                    ShowFavouritesForiOS = false;
                }
                else
                {
                    ShowFavouritesForiOS = m_ShowFavourites;
                    ShowFavouritesForAndroid = false;
                }

                OnPropertyChanged("ShowFavourites");
            }
        }

        public bool ShowPromotions
        {
            get => m_ShowPromotions;
            set
            {
                m_ShowPromotions = value;
                OnPropertyChanged("ShowPromotions");
            }
        }

        public bool ShowMealSuggestion
        {
            get => m_ShowMealSuggestion;
            set
            {
                m_ShowMealSuggestion = value;
                OnPropertyChanged("ShowMealSuggestion");
            }
        }

        public ObservableCollection<FavouritesModel> Favourites
        {
            get => m_Favourites;
            set
            {
                m_Favourites = value;
                OnPropertyChanged("Favourites");
            }
        }

        #endregion "AUTH PROPERTIES"

        #region "NON AUTH PROPERTIES"

        public string SelectedRestaurant
        {
            get => m_SelectedRestaurant;
            set
            {
                m_SelectedRestaurant = value;
                OnPropertyChanged("SelectedRestaurant");
            }
        }

        public double PromotionCardWidth
        {
            get => m_PromotionCardWidth;
            set
            {
                m_PromotionCardWidth = value;
                OnPropertyChanged("PromotionCardWidth");
            }
        }

        public double PromotionCardHeight
        {
            get => m_PromotionCardHeight;
            set
            {
                m_PromotionCardHeight = value;
                OnPropertyChanged("PromotionCardHeight");
            }
        }

        public bool ShowFavouritesForiOS
        {
            get => m_ShowFavouritesForiOS;
            set
            {
                m_ShowFavouritesForiOS = value;
                OnPropertyChanged("ShowFavouritesForiOS");
            }
        }

        public bool ShowFavouritesForAndroid
        {
            get => m_ShowFavouritesForAndroid;
            set
            {
                m_ShowFavouritesForAndroid = value;
                OnPropertyChanged("ShowFavouritesForAndroid");
            }
        }

        public object NavivationHelper { get; private set; }

        public bool ShowCatering
        {
            get => m_ShowCatering;
            set
            {
                m_ShowCatering = value;
                OnPropertyChanged("ShowCatering");
            }
        }
        public string NextFutureOrderDetails
        {
            get => m_NextFutureOrderDetails;
            set
            {
                m_NextFutureOrderDetails = value;
                OnPropertyChanged(nameof(NextFutureOrderDetails));
            }
        }
        public bool HasFutureOrderForToday
        {
            get => m_HasFutureOrderForToday;
            set
            {
                m_HasFutureOrderForToday = value;
                OnPropertyChanged(nameof(HasFutureOrderForToday));
            }
        }
        public string FutureOrderRsn
        {
            get => m_FutureOrderRsn;
            set
            {
                m_FutureOrderRsn = value;
                OnPropertyChanged(nameof(FutureOrderRsn));
            }
        }

        public bool ShowStartOrder
        {
            get => m_ShowStartOrder;
            set
            {
                m_ShowStartOrder = value;
                OnPropertyChanged("ShowStartOrder");
            }
        }

        #endregion "NON AUTH PROPERTIES"

        #endregion "APP UI PROPERTIES METHODS"
        #region "MEAL SUGGESTIONS"

        /// <summary>
        /// A banner qualifies when its ItemId equals a cached product's MasterProductId or a
        /// category Id. Product matches are listed before category matches, and the stable OrderBy
        /// keeps that order for equal SortOrder values. The first banner inside its daily window,
        /// strictly between ValidFrom and ValidTo and tagged for the current meal time is shown.
        /// ShowMealSuggestion is cleared first, so a failure leaves the card hidden.
        /// </summary>
        private async Task GetMealSuggestionAsync(ApplicationSettings settings, string restaurantId)
        {
            try
            {
                ShowMealSuggestion = false;

                var promotionBanners = settings?.RemoteOrder?.MealTimeBanners;

                if (promotionBanners != null)
                {
                    var menu = await GetMenuCacheAsync(PageType.Home, restaurantId);

                    // A banner whose ItemId matches both a product and a category is added twice;
                    // FirstOrDefault below still yields a single suggestion.
                    var productIds = menu.Products.Select(x => x.MasterProductId).ToList();
                    var categoryIds = menu.Categories.Select(x => x.Id).ToList();

                    var promotionBannersToDisplay = new List<PromotionBannerSettings>();

                    var productBanners = promotionBanners.Where(x => productIds.Contains(x.ItemId)).ToList();

                    if (productBanners.Any())
                        promotionBannersToDisplay.AddRange(productBanners);

                    var categoryBanners = promotionBanners.Where(x => categoryIds.Contains(x.ItemId)).ToList();

                    if (categoryBanners.Any())
                        promotionBannersToDisplay.AddRange(categoryBanners);

                    var date = new DateTimeOffset(DateTime.Now);

                    if (promotionBannersToDisplay.Any())
                    {
                        var mealSuggestionFoundToDisplay = promotionBannersToDisplay.Where(x =>
                                IsOpenOrAvailableTime(x.StartTime, x.EndTime) &&
                                x.ValidFrom < date &&
                                date < x.ValidTo &&
                                x.MealTimes.Any(m => m == m_CurrentMealTime.MealTime))
                            .OrderBy(x => x.SortOrder)
                            .Select(x => new MealSuggestionsModel
                            {
                                PromotionType = x.PromotionType,
                                ItemId = x.ItemId,
                                HeadingText = x.HeadingText,
                                SummaryText = x.SummaryText,
                                HeadingColor = SetTextColor(x.Presentation?.TextColor),
                                SummaryColor = SetAltTextColor(x.Presentation?.AltTextColor),
                                BackgroundColor = SetBackgroundColor(x.Presentation?.BackgroundColor),
                                ShadowColor = SetShadowColor(x.Presentation?.ShadowColor)
                            })
                            .FirstOrDefault();

                        if (mealSuggestionFoundToDisplay != null)
                        {
                            // Product suggestions get a placeholder and image chosen by build
                            // type; category suggestions use the category image, centred and full
                            // size. Other promotion types keep only their texts and colours.
                            if (mealSuggestionFoundToDisplay.PromotionType == PromotionTypes.Product)
                            {
                                var product = menu.Products.FirstOrDefault(x =>
                                    x.MasterProductId == mealSuggestionFoundToDisplay.ItemId);

                                if (product != null)
                                {
                                    SetMealSuggestionProductImageProperties(mealSuggestionFoundToDisplay, product);
                                }
                            }
                            else if (mealSuggestionFoundToDisplay.PromotionType == PromotionTypes.Category)
                            {
                                var category = menu.Categories.FirstOrDefault(x =>
                                    x.Id == mealSuggestionFoundToDisplay.ItemId);

                                if (category != null)
                                {
                                    mealSuggestionFoundToDisplay.ImageUrl = $"{m_ImageBaseUrl}{category.ImageUrl}";
                                    mealSuggestionFoundToDisplay.ImageLayout = ImageLayoutForCard.CenterFull;
                                }
                            }

                            MealSuggestion = mealSuggestionFoundToDisplay;

                            ShowMealSuggestion = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var e = ex;
            }
        }

        /// <summary>
        /// Synchronous variant for when remote ordering is off: only Generic banners qualify, and
        /// the image comes from the first presentation image instead of the menu.
        /// </summary>
        private void GetMealSuggestionForNonRemoteOrder(ApplicationSettings settings, string restaurantId)
        {
            var track = false;
            try
            {
                ShowMealSuggestion = false;

                var promotionBanners = settings?.RemoteOrder?.MealTimeBanners;

                if (promotionBanners != null)
                {
                    var date = new DateTimeOffset(DateTime.Now);

                    if (promotionBanners.Any())
                    {
                        var mealSuggestionFoundToDisplay = promotionBanners.Where(x =>
                                IsOpenOrAvailableTime(x.StartTime, x.EndTime) &&
                                x.ValidFrom < date &&
                                date < x.ValidTo &&
                                x.MealTimes.Any(m => m == m_CurrentMealTime.MealTime) &&
                                x.PromotionType == PromotionTypes.Generic)
                            .OrderBy(x => x.SortOrder)
                            .Select(x => new MealSuggestionsModel
                            {
                                PromotionType = x.PromotionType,
                                ItemId = x.ItemId,
                                HeadingText = x.HeadingText,
                                SummaryText = x.SummaryText,
                                HeadingColor = SetTextColor(x.Presentation?.TextColor),
                                SummaryColor = SetAltTextColor(x.Presentation?.AltTextColor),
                                BackgroundColor = SetBackgroundColor(x.Presentation?.BackgroundColor),
                                ShadowColor = SetShadowColor(x.Presentation?.ShadowColor),
                                ImageUrl = x.Presentation?.Images?.FirstOrDefault()?.ImageUrl
                            })
                            .FirstOrDefault();

                        if (mealSuggestionFoundToDisplay != null)
                        {
                            MealSuggestion = mealSuggestionFoundToDisplay;

                            ShowMealSuggestion = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var e = ex;
            }
        }

        /// <summary>
        /// The build type comes from the product's first build, defaulting to Regular, and each
        /// group of build types gets its own bundled placeholder; the default case sets none. Every
        /// branch looks up MediaType.Default, and a product image replaces the placeholder only
        /// when its URL is non-empty.
        /// </summary>
        private void SetMealSuggestionProductImageProperties(MealSuggestionsModel mealSuggestion,
            MenuProduct product)
        {
            MediaType mediaType;

            var build = product?.Builds?.FirstOrDefault();

            mealSuggestion.ProductBuildType = build?.BuildType ?? BuildType.Regular;

            switch (mealSuggestion.ProductBuildType)
            {
                case BuildType.SandwichBundle:
                case BuildType.SaladBundle:
                case BuildType.BagComboMeal:
                case BuildType.Footlong:
                    mediaType = MediaType.Default;

                    // Special Case Sub.
                    if (mealSuggestion.ProductCategoryType == CategoryTypes.FootlongBreakfast)
                    {
                        // Breakfast footlongs get their own placeholder; the other builds in this
                        // group share the footlong one. The resource string is the embedded
                        // resource path, a comma, then the assembly name.
                        mealSuggestion.PlaceholderImageResource =
                            $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.SubFootlong_Breakfast.png, {m_ResourceAssemblyName}";
                    }
                    else
                    {
                        mealSuggestion.PlaceholderImageResource =
                            $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.SubFootlong.png, {m_ResourceAssemblyName}";
                    }

                    break;
                case BuildType.Kids:
                    mediaType = MediaType.Default;
                    mealSuggestion.PlaceholderImageResource =
                        $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.KidsPak.png, {m_ResourceAssemblyName}";
                    break;
                case BuildType.StandAlone:
                case BuildType.StandAloneSalad:
                case BuildType.SaladBowl:
                    mediaType = MediaType.Default;
                    mealSuggestion.PlaceholderImageResource =
                        $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Salad.png, {m_ResourceAssemblyName}";
                    break;
                case BuildType.StandAloneWrap:
                case BuildType.StandAloneBreakfastWrap:
                case BuildType.StandAloneKidWrap:
                    mediaType = MediaType.Default;
                    mealSuggestion.PlaceholderImageResource =
                        $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Wrap.png, {m_ResourceAssemblyName}";
                    break;
                case BuildType.Tray:
                    mediaType = MediaType.Default;
                    mealSuggestion.PlaceholderImageResource =
                        $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Catering.png, {m_ResourceAssemblyName}";
                    break;
                case BuildType.Side:
                case BuildType.StandAloneSoup:
                    mediaType = MediaType.Default;
                    mealSuggestion.PlaceholderImageResource =
                        $"{m_ResourceAssemblyName}.Media.Menu.PlaceholderImages.Sides.png, {m_ResourceAssemblyName}";
                    break;
                default:
                    mediaType = MediaType.Default;
                    break;
            }

            if (product?.Images != null)
            {
                var imageUrl = product.Images.FirstOrDefault(img => img.MediaType == mediaType);

                if (!string.IsNullOrEmpty(imageUrl?.ImageUrl))
                {
                    mealSuggestion.ImageUrl = $"{m_ImageBaseUrl}{imageUrl.ImageUrl}";
                }
            }
        }

        /// <summary>
        /// Picks the first layout whose daily window is open now. Breakfast, lunch and dinner each
        /// get fixed gradient colours and a hero image, and the salutation picks the signed-in or
        /// signed-out variant. The chosen meal time is recorded on ApplicationModel so
        /// CheckMealTimeAndAppDate can detect a change. Any other meal time publishes a null
        /// header; with no open layout the header is left unchanged.
        /// </summary>
        private void GetMealTimeHeader(ApplicationSettings settings)
        {
            var layouts = settings?.RemoteOrder?.Presentation?.Layouts?.ToList();

            m_CurrentMealTime = layouts?.FirstOrDefault(x => IsOpenOrAvailableTime(x.StartTime, x.EndTime));

            if (m_CurrentMealTime != null)
            {
                MealtimeHeaderModel mealLayout = null;

                switch (m_CurrentMealTime.MealTime)
                {
                    case MealTimes.Breakfast:
                        mealLayout = new MealtimeHeaderModel
                        {
                            Salutation = m_IsAuthenticated
                                ? m_CurrentMealTime.Salutation.Authenticated
                                : m_CurrentMealTime.Salutation.Unauthenticated,
                            BackgroundGradientStartColor = Color.FromHex("#fb8003"),
                            BackgroundGradientEndColor = Color.FromHex("#d46b03"),
                            ImageSource = "BreakfastHero"
                        };

                        ApplicationModel.Instance.AppCurrentMealTime = MealTimes.Breakfast;
                        break;

                    case MealTimes.Lunch:
                        mealLayout = new MealtimeHeaderModel
                        {
                            Salutation = m_IsAuthenticated
                                ? m_CurrentMealTime.Salutation.Authenticated
                                : m_CurrentMealTime.Salutation.Unauthenticated,
                            BackgroundGradientStartColor = Color.FromHex("#03a3e7"),
                            BackgroundGradientEndColor = Color.FromHex("#0383bb"),
                            ImageSource = "LunchHero"
                        };

                        ApplicationModel.Instance.AppCurrentMealTime = MealTimes.Lunch;
                        break;

                    case MealTimes.Dinner:
                        mealLayout = new MealtimeHeaderModel
                        {
                            Salutation = m_IsAuthenticated
                                ? m_CurrentMealTime.Salutation.Authenticated
                                : m_CurrentMealTime.Salutation.Unauthenticated,
                            BackgroundGradientStartColor = Color.FromHex("#610387"),
                            BackgroundGradientEndColor = Color.FromHex("#330347"),
                            ImageSource = "DinnerHero"
                        };

                        ApplicationModel.Instance.AppCurrentMealTime = MealTimes.Dinner;
                        break;
                }

                MealtimeHeader = mealLayout;
            }
        }
        /// <summary>
        ///     Gets the best size of the rather small list to match the Device.Density.
        /// </summary>
        /// <param name="Images"></param>
        /// <returns></returns>
        private string GetBestAvailableImage(List<PromotionBannerImage> Images)
        {
            // An absent image list, or no image close enough to the device density, yields an
            // empty string.
            var img = string.Empty;

            if (Images == null)
            {
                return img;
            }

            // Check what is our Device.Density and find the image that matches closest.
            var deviceDensity = DeviceDensity;

            PromotionBannerImage imageInfo = null;
            // Only images whose density differs from the device's by less than 5 can be chosen,
            // and a later image replaces the pick only when strictly closer, so ties keep the
            // earlier one. For example, densities 1, 2 and 3 on a density-3 device give
            // differences 2, 1 and 0, picking the density-3 image.
            var difference = 5;
            for (var index = 0; index < Images.Count; index++)
            {
                var testDifference = Math.Abs(Images[index].Density - deviceDensity);

                if (difference > testDifference)
                {
                    difference = (int) testDifference;
                    imageInfo = Images[index];
                }
            }

            if (!string.IsNullOrEmpty(imageInfo?.ImageUrl))
            {
                img = $"https://{m_PromotionBannerDomain}{imageInfo?.ImageUrl}";
            }

            return img;
        }

        /// <summary>
        /// Banners must be inside their daily window, strictly within their validity range, tagged
        /// for the current meal time and allowed by ShowPromotionBanner, then are ordered by
        /// SortOrder. With no current meal time, m_CurrentMealTime?.MealTime is null, no tag
        /// matches and no banners show. The single sign-on URL is used only when the banner
        /// supports it, provides one and the user is logged in.
        /// </summary>
        private void GetPromotions(ApplicationSettings settings)
        {
            ShowPromotions = false;

            var date = new DateTimeOffset(DateTime.Now);

            List<PromotionModel> promotionBanners = null;

            promotionBanners = settings?.RemoteOrder?.PromotionBanners?
                .Where(x =>
                    IsOpenOrAvailableTime(x.StartTime, x.EndTime) &&
                    x.ValidFrom < date && date < x.ValidTo &&
                    x.MealTimes.Any(m => m == m_CurrentMealTime?.MealTime) &&
                    ShowPromotionBanner(x, settings)
                )
                .OrderBy(x => x.SortOrder)
                .Select(x => new PromotionModel
                {
                    ItemId = x.ItemId,
                    PromotionType = x.PromotionType,
                    ImageUrl = GetBestAvailableImage(x.Presentation?.Images),
                    PlaceholderImageResource =
                        $"resource://{m_ResourceAssemblyName}.Media.Promotions.PlaceholderImages.TastyPromotion.png?assembly={m_ResourceAssemblyName}",
                    PromotionTargetType = x.TargetType,
                    TargetUrl = x.TargetSupportsSso &&
                                !string.IsNullOrEmpty(x.SsoTargetUrl) &&
                                IsLoggedIn() ? x.SsoTargetUrl : x.TargetUrl,
                    TargetSupportsSso = x.TargetSupportsSso,
                    TitleText = x.TitleText,
                })
                .ToList();

            // The bound collection is rebuilt on the main thread; ShowPromotions was cleared
            // synchronously above and becomes true only after at least one banner is added there.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                if (PromotionBanners.Count > 0)
                {
                    PromotionBanners.Clear();
                }

                if (promotionBanners?.Count > 0)
                {
                    for (var index = 0; index < promotionBanners.Count; index++)
                    {
                        var item = promotionBanners[index];

                        // ItemIndex and IsLastItem feed GetCarouselMargin, which pads only the
                        // first item on the left and the last on the right.
                        item.ItemIndex = index;

                        item.IsLastItem = index == promotionBanners.Count - 1;

                        PromotionBanners.Add(item);
                    }

                    if (PromotionBanners.Count > 0)
                    {
                        ShowPromotions = true;
                    }
                }
            });
        }

        /// <summary>
        /// Generic banners always show; category and product banners need remote ordering, game
        /// banners an active game, merchandise banners the merchandise module. Any other promotion
        /// type is hidden.
        /// </summary>
        private bool ShowPromotionBanner(PromotionBannerSettings promotionBanner, ApplicationSettings settings)
        {
            var show = false;

            switch (promotionBanner.PromotionType)
            {
                case PromotionTypes.Generic:
                    show = true;
                    break;
                case PromotionTypes.Category:
                case PromotionTypes.Product:
                    show = Modules?.RemoteOrder == true;
                    break;
                case PromotionTypes.Game:
                    show = ApplicationModel.Instance.GameIsActive;
                    break;
                case PromotionTypes.Merchandise:
                    show = Modules?.Merchandise == true;
                    break;
            }

            return show;
        }

        /// <summary>
        /// Balances are copied only when the login carries a card, and the text is rebuilt only
        /// when it carries a profile, so a card without a profile updates the balances but not the
        /// text. The scan-card label is set for any non-null login.
        /// </summary>
        private void SetMemberDetails(MemberLogin memberLogin)
        {
            if (memberLogin != null)
            {
                if (memberLogin.Card != null)
                {
                    GiftBalance = memberLogin.Card?.Balances?.Gift?.Balance;
                    RewardBalance = memberLogin.Card?.Balances?.Reward?.Balance;
                }

                if (memberLogin.Profile != null)
                {
                    FirstName = memberLogin.Profile?.FirstName;
                    LastName = memberLogin.Profile?.LastName;

                    UpdateBalanceText();
                }

                ScancardLabel = HomePage.ResourceManager.GetString($"ScanCard_{RewardBalanceType}");
            }
        }

        /// <summary>
        /// Restores only the name; at construction both balances are still null, so
        /// UpdateBalanceText shows the HomePage.Nornenor text when the gift-or-reward module is on.
        /// </summary>
        private void SetMemberDetailsFromAppState()
        {
            var appState = ApplicationStateHelper.GetState();

            if (appState != null)
            {
                FirstName = appState.FirstName;
                LastName = appState.LastName;

                UpdateBalanceText();
            }
        }

        /// <summary>
        /// Loads favourites for the selected restaurant and rebuilds the bound list on the main
        /// thread with index and last-item markers. The change subscription is made only when at
        /// least one favourite exists. A failure is tracked and shown as a generic error popup, and
        /// the rest of the load continues.
        /// </summary>
        private async Task GetSavedFavourites(ApplicationSettings settings, ApplicationState appState,
            Request apiRequest, string restaurantId)
        {
            try
            {
                ShowFavourites = false;


                var responseObject =
                    await GetFavouritesWithResponse(settings, appState, apiRequest, restaurantId, PageType.Home);

                if (responseObject.Data != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Favourites.Clear();

                        for (var index = 0; index < responseObject.Data.Count; index++)
                        {
                            // Each item is cast to FavouritesItem to set the carousel markers and
                            // to FavouritesModel for the bound list.
                            var item = (FavouritesItem) responseObject.Data[index];

                            item.ItemIndex = index;

                            item.IsLastItem = index == responseObject.Data.Count - 1;

                            Favourites.Add((FavouritesModel) item);
                        }

                        if (Favourites.Count > 0)
                        {
                            ShowFavourites = true;

                            SubscribeToFavouriteItemsChanged();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Home);
                PopupMessage.Error();
            }
        }

        public void TrackLoadEvent()
        {
            AnalyticsServiceHelper.TrackNavigation(PageType.Home);
        }

        /// <summary>
        /// Runs only with the gift-or-reward module. With both balances, rewards-only shows the
        /// reward, gift-only the gift, otherwise the gift total plus the reward when
        /// RewardCurrencyIsDollars: gift 10 and reward 5 show 15, or 10 if false. A single known
        /// balance shows only when its type is the only one enabled; else the HomePage.Nornenor
        /// text.
        /// </summary>
        private void UpdateBalanceText()
        {
            try
            {
                if (Modules?.GiftOrReward == true)
                {
                    ShowNornenorBalance = true;

                    var balanceTextFormat = HomePage.Nornenor_Balance;

                    if (GiftBalance.HasValue && RewardBalance.HasValue)
                    {
                        // Are we Rewards Only?
                        if (OnlyRewardIsEnabled)
                        {
                            var rewardString =
                                FormatHelper.FormatRewardValueWithSymbol(RewardBalance.Value);

                            AvailableBalanceText = string.Format(balanceTextFormat, rewardString);
                        }
                        else if (OnlyGiftIsEnabled)
                        {
                            var giftString = FormatHelper.FormatGiftValueWithSymbol(GiftBalance.Value);

                            AvailableBalanceText = string.Format(balanceTextFormat, giftString);
                        }
                        else
                        {
                            var total = RewardCurrencyIsDollars
                                ? GiftBalance.Value + RewardBalance.Value
                                : GiftBalance.Value;

                            var giftString = FormatHelper.FormatGiftValueWithSymbol(total);

                            AvailableBalanceText = string.Format(balanceTextFormat, giftString);
                        }
                    }
                    else if (RewardBalance.HasValue && OnlyRewardIsEnabled)
                    {
                        var rewardString =
                            FormatHelper.FormatRewardValueWithSymbol(RewardBalance.Value);

                        AvailableBalanceText = string.Format(balanceTextFormat, rewardString);
                    }
                    else if (GiftBalance.HasValue && OnlyGiftIsEnabled)
                    {
                        var giftString = FormatHelper.FormatGiftValueWithSymbol(GiftBalance.Value);

                        AvailableBalanceText = string.Format(balanceTextFormat, giftString);
                    }
                    else
                    {
                        // We might not have a balance if we don't have anything from the CardBalance.
                        AvailableBalanceText = HomePage.Nornenor;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ordering opens only after the selected restaurant's menu loads successfully; this method
        /// shows no popup when the menu is invalid. IsBusy is cleared in finally, so it resets even
        /// if a call throws.
        /// </summary>
        private async void NavigateToOrderPage()
        {
            IsBusy = true;
            try
            {
                var restaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();   // gets the restaurant from the cache
                if (restaurant != null)
                {
                    var menuIsValid = await GetLocationMenuAsync(restaurant.Id, ApplicationModel.Instance.OrderFulfilmentMethod, PageType.Home);  // caches the menu for the restaurant to the cache
                    if (menuIsValid)
                    {
                        NavigationHelper.GoTo(PageType.OrderLanding);   // if we have a menu nav to the order landing pages
                    }
                }
                else
                {
                    // cant find restaurant
                    // popup to change restaurant
                    // let user cancel
                    AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.General);
                    // The OK choice leads to the restaurant finder; cancel just closes the popup.
                    await PopupMessage.ShowOkCancelMessageAsync(HomePage.General_ErrorMessage_Title,
                        HomePage.SelectRestaurantMessage, HomePage.Button_OK,
                        HomePage.Button_Cancel,
                        ChangeRestaurantAndGoToOrderLandingPage);
                }

            }
            finally
            {
                IsBusy = false;
            }
        }

        private void NavigateToOfferPage()
        {
            NavigationHelper.GoTo(PageType.Offers);
        }

        private void NavigateToStoreLocatorPage()
        {
            NavigationHelper.GoTo(PageType.StoreLocator);
        }

        private void NavigateToMenuPage()
        {
            NavigationHelper.GoTo(PageType.Menu);
        }

        private void NavigateToMyNorneNorPage()
        {
            // Navigate to My NorneNor
            NavigationHelper.GoTo(PageType.Nornenor);
        }

        /// <summary>
        /// Needs a selected restaurant, a valid location menu and a catering category in the app
        /// settings; that category's Id is then looked up in m_LocationMenu and opened directly. A
        /// category missing from the menu shows the no-catering message, while an invalid menu or
        /// missing catering settings shows the restaurant-closed message.
        /// </summary>
        private async void Catering()
        {
            IsBusy = true;
            try
            {
                var restaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();
                if (restaurant != null)
                {
                    var menuIsValid = await GetLocationMenuAsync(restaurant.Id, ApplicationModel.Instance.OrderFulfilmentMethod, PageType.Home);

                    // Settings here come from the settings cache rather than from
                    // ApplicationModel, which LoadDataAsync reads.
                    var settings = await ApplicationSettingsCacheHelper.GetAppSettingsAsync();

                    var cateringCategorySettings = settings?.RemoteOrder?.Presentation?.Categories?.FirstOrDefault(c => c.CategoryType == CategoryTypes.Catering);

                    var ok = menuIsValid && cateringCategorySettings != null;

                    if (ok)
                    {
                        var cateringCategory =
                            m_LocationMenu?.Categories?.FirstOrDefault(c => c.Id == cateringCategorySettings.Id);

                        if (!string.IsNullOrEmpty(cateringCategory?.Id))
                        {
                            NavigationHelper.GoTo(PageType.Category, cateringCategory.Id);
                        }
                        else
                        {
                            AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.General);
                            await PopupMessage.ShowMessage(HomePage.General_ErrorMessage_Title,
                                HomePage.NoCateringMessage);
                        }
                    }
                    else
                    {
                        AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.General);
                        await PopupMessage.ShowMessage(HomePage.General_ErrorMessage_Title,
                            HomePage.RestaurantClosed_NoMenu);
                    }

                }
                else
                {
                    AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.General);
                    await PopupMessage.ShowOkCancelMessageAsync(HomePage.General_ErrorMessage_Title,
                        HomePage.SelectRestaurantMessage, HomePage.Button_OK,
                        HomePage.Button_Cancel,
                        ChangeRestaurant);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ChangeRestaurant()
        {
            NavigationHelper.GoTo(PageType.FindPeltebexPage1);
        }

        private void ChangeRestaurantAndGoToOrderLandingPage()
        {
            NavigationHelper.GoTo(PageType.FindPeltebexPage1);
        }

        /// <summary>
        /// Opens the confirmation page for the reference captured by CheckFutureOrdersAsync; the
        /// command parameter is ignored.
        /// </summary>
        private void SeeFutureOrderDetails(object obj)
        {
            NavigationHelper.GoTo(PageType.OrderConfirmation, FutureOrderRsn);
        }

        /// <summary>
        /// Left padding for the first item, right padding for the last, none for the rest: 16 on
        /// small devices, 24 otherwise. A one-item list gets only the left padding, because index 0
        /// is tested first. For example, three items on a large device get (24,0,0,0), zero and
        /// (0,0,24,0).
        /// </summary>
        internal static Thickness GetCarouselMargin(int itemIndex, bool isLastItem)
        {
            var newMargin = new Thickness();

            int sideMargin;

            if (DeviceHelper.IsSmallDevice)
            {
                sideMargin = 16;
            }
            else
            {
                sideMargin = 24;
            }

            if (itemIndex == 0)
            {
                newMargin = new Thickness(sideMargin, 0, 0, 0);
            }
            else if (isLastItem)
            {
                newMargin = new Thickness(0, 0, sideMargin, 0);
            }

            return newMargin;
        }
        /// <summary>
        /// Unsubscribing first keeps a single handler even though every load can call this again.
        /// The handler ignores messages after disposal and payloads that are not a
        /// List&lt;FavouritesItem&gt;.
        /// </summary>
        private void SubscribeToFavouriteItemsChanged()
        {
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "FAVORITES_MODIFIED");

            MessagingCenter.Subscribe<MessageCenterData>(this,
                "FAVORITES_MODIFIED",
                sender =>
                {
                    if (!IsDisposed)
                    {
                        if (sender?.Data is List<FavouritesItem> favouritesItems)
                        {
                            RefreshFavouritesItem(favouritesItems);
                        }
                    }
                });
        }

        /// <summary>
        /// ShowFavourites is cleared at once and set again on the main thread only if the payload
        /// has items, so an empty payload hides the section.
        /// </summary>
        private void RefreshFavouritesItem(IReadOnlyList<FavouritesItem> favourites)
        {
            try
            {
                ShowFavourites = false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    Favourites.Clear();

                    for (var index = 0; index < favourites.Count; index++)
                    {
                        var item = favourites[index];

                        item.ItemIndex = index;

                        item.IsLastItem = index == favourites.Count - 1;

                        Favourites.Add((FavouritesModel) item);
                    }

                    if (Favourites.Count > 0)
                    {
                        ShowFavourites = true;
                    }
                });
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Home);
                PopupMessage.Error();
            }
        }
        /// <summary>
        /// Thickness with two values gives equal left and right margins and zero top and bottom: 16
        /// on small devices, 24 otherwise.
        /// </summary>
        private static Thickness GetLayoutSideMargin()
        {
            int sideMargin;

            if (DeviceHelper.IsSmallDevice)
            {
                sideMargin = 16;
            }
            else
            {
                sideMargin = 24;
            }

            return new Thickness(sideMargin, 0);
        }

        private async void VersionAndRateAppCheck()
        {
            // Check app version
            // if it is not ok to run due to locked down version, we prompt our customer to
            // download the app and no other action or checks are required
            if (!VersionCheckHelper.IsAppVersionOkToRun())
            {
                var dialogResult =
                    await VersionCheckHelper.ShowAppUpgradeMandatoryDialogAsync(async () =>
                        await VersionCheckHelper.OpenAppStoreAsync());
            }
            // If there is a newer app version in app store, we give our customer the
            // option to update their app
            // This prompt will occur every 7 days until the user updates or the locked down version  
            // hits and gets caught by the IsAppVersionOkToRun() condition above
            else if (VersionCheckHelper.IsUpdateAvailable() && !ApplicationModel.Instance.VersionCheckPromptedInThisSession)
            {
                // Set before the suppression rule is evaluated, so the optional prompt is
                // considered at most once per session even when that rule skips it.
                ApplicationModel.Instance.VersionCheckPromptedInThisSession = true;

                var promptForVersionUpdate = true;

                // The optional prompt is skipped when the user already dismissed it for the
                // same recorded version less than 7 days ago; for example, a dismissal on
                // the 1st suppresses it until after the 8th.
                if (ApplicationModel.Instance.AppState != null &&
                    !string.IsNullOrEmpty(ApplicationModel.Instance.AppState.LastOptionalUpdateVersionNumber) &&
                    ApplicationModel.Instance.AppState.LastOptionalVersionUpdatePromptedOn > DateTime.MinValue &&
                    (ApplicationModel.Instance.AppState.LastOptionalUpdateVersionNumber == (ApplicationModel.Instance.ApplicationSettings?.AppSettings?.VersionCompatibility?.CurrentVersion.ToString() ?? string.Empty) &&
                    ApplicationModel.Instance.AppState.LastOptionalVersionUpdatePromptedOn.AddDays(7) > DateTime.Now))
                {
                    promptForVersionUpdate = false;
                }

                if (promptForVersionUpdate)
                {
                    var dialogResult =
                        await VersionCheckHelper.ShowAppUpgradeOptionalDialogAsync();

                    switch (dialogResult)
                    {
                        case PopupDialogResult.Ok:
                            await VersionCheckHelper.OpenAppStoreAsync();
                            break;
                        // Any result other than OK records the current version and time, which the
                        // seven-day rule above reads on later checks, and then runs the rate-app
                        // check.
                        default:
                            if (ApplicationModel.Instance.AppState != null)
                            {
                                ApplicationModel.Instance.AppState.LastOptionalUpdateVersionNumber = ApplicationModel.Instance.ApplicationSettings?.AppSettings?.VersionCompatibility?.CurrentVersion.ToString() ?? string.Empty;
                                ApplicationModel.Instance.AppState.LastOptionalVersionUpdatePromptedOn = DateTime.Now;

                                ApplicationStateHelper.SetState(ApplicationModel.Instance.AppState);
                            }

                            RateApp.Check();
                            break;
                    }
                }
                else
                {
                    RateApp.Check();
                }
            }
            else
            {
                RateApp.Check();
            }
        }

        /// <summary>
        /// Skipped while a load runs or after disposal. A date change is checked before a meal-time
        /// change, and each triggers only when a previous value was recorded. For example, with
        /// Breakfast recorded and the lunch window now open, LoadDataAsync runs again and
        /// GetMealTimeHeader records Lunch.
        /// </summary>
        private void CheckMealTimeAndAppDate()
        {
            if (IsBusy || IsDisposed) return;

            var settings = ApplicationModel.Instance.ApplicationSettings.AppSettings;

            var currentMealTime = GetCurrentMealTime(settings);

            var currentDate = DateTime.Now.Date;

            if (ApplicationModel.Instance.AppCurrentDate.HasValue &&
                ApplicationModel.Instance.AppCurrentDate.Value != currentDate)
            {
                BeginWorkAsync(LoadDataAsync);
            }
            else if (ApplicationModel.Instance.AppCurrentMealTime.HasValue &&
                     ApplicationModel.Instance.AppCurrentMealTime.Value != currentMealTime)
            {
                BeginWorkAsync(LoadDataAsync);
            }
        }

        /// <summary>
        /// Also overwrites m_CurrentMealTime, which the next load's filters read; with no open
        /// layout window it returns Breakfast.
        /// </summary>
        private MealTimes GetCurrentMealTime(ApplicationSettings settings)
        {
            var layouts = settings?.RemoteOrder?.Presentation?.Layouts?.ToList();

            m_CurrentMealTime = layouts?.FirstOrDefault(x => IsOpenOrAvailableTime(x.StartTime, x.EndTime));

            if (m_CurrentMealTime != null)
            {
                return m_CurrentMealTime.MealTime;
            }
            else
            {
                return MealTimes.Breakfast;
            }
        }

        /// <summary>
        /// Device.StartTimer repeats the callback while it returns true, so the check runs every
        /// configured interval until disposal, when returning false stops the timer.
        /// </summary>
        private void StartUserActivityTimer()
        {
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(AppSettings.MealTimeVerificationIntervalInSeconds),
                () =>
                {
                    if (IsDisposed)
                    {
                        return false;
                    }
                    else
                    {
                        CheckMealTimeAndAppDate();

                        return true;
                    }
                });
        }

        #endregion "MEAL SUGGESTIONS"
    }
}
