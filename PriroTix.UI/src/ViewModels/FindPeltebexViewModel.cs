using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;

using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Peltebex.Order.Models;
using Peltebex.Order.Models.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;

using AppResources = PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Services;
using PriroTix.UI.Extensions;
using PriroTix.UI.Models;
using Simplicity.UI.XF;
using PromptTypes = Simplicity.UI.XF.PromptTypes;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Members used here without a declaration, such as BeginWorkAsync, IsBusy, CancellationSource,
    /// IsDisposed and the response helpers, come from BaseFindPeltebexViewModel or its ancestors.
    /// The workers handed to BeginWorkAsync return Task&lt;bool&gt;, and each one here returns true
    /// on every path that does not throw, so that result carries no success signal.
    /// </summary>
    public class FindPeltebexViewModel : BaseFindPeltebexViewModel
    {
        #region Fields

        /// <summary>
        /// Full outlet list from the last successful fetch, already stamped with normalized search
        /// strings; pickup text searches filter over it.
        /// </summary>
        private List<Restaurant> m_Restaurants;
        /// <summary>
        /// Delivery-mode result of the last location search: only outlets inside the configured
        /// radius, sorted by distance. Delivery text searches filter over this list instead of the
        /// full one.
        /// </summary>
        private List<Restaurant> m_ClosestFoundRestaurants;
        private bool m_ShouldDeliver;
        private string m_CurrentAddress;
        private Simplicity.UI.XF.Helpers.LocationData m_CurrentLocation;
        private string m_PredictionSearchText;
        private Simplicity.UI.XF.Helpers.LocationData m_SelectedLocation;
        private ObservableCollection<FormattedAddressInfo> m_PredictedAddresses;
        /// <summary>
        /// Autocomplete results keyed by the exact raw search text, so "Main" and "main" are
        /// separate entries. CacheSearchAddress creates it the first time non-blank text arrives
        /// while no cache exists.
        /// </summary>
        private ConcurrentDictionary<string, List<FormattedAddressInfo>> m_PredictedAddressCache;
        private bool m_SearchPredictionIsBusy;
        /// <summary>
        /// Session token sent with both autocomplete and place-details requests; it stays null
        /// until GenerateGooglePlacesSessionToken is called.
        /// </summary>
        private string m_GooglePlacesSessionId;
        private List<Restaurant> m_LoadMoreCollection;
        private bool m_StartedSearching;
        private bool m_ShouldShowLoadMore;
        private Restaurant m_SelectedRestaurant;
        private bool m_DisplayStartSearching;
        private bool m_NoResult;
        /// <summary>
        /// Raw text of the last SearchRestaurant call. When the normalized form of a new text
        /// begins with it, the new search filters the previous matches instead of the full list.
        /// </summary>
        private string m_PreviousSearch;
        private string m_NotFoundRestaurantText;
        private bool m_LocationDisabled;
        /// <summary>
        /// Values ChangeAddress expects as its command parameter; they decide how far back the
        /// navigation unwinds.
        /// </summary>
        private const string STEP2 = "Step 2";
        private const string STEP3 = "Step 3";
        private string m_ContentHeaderText;
        private string m_ApartmentSuiteOrFloor;
        private bool m_RestaurantsAreLoading;
        private bool m_DisplayOrderButton;
        private bool m_ToggleDefault;
        private bool m_ShowNoPredictionResultText;
        private double m_ScrollChildHeight;
        private string m_SearchText;
        private PageType m_CurrentPage;
        private string m_NoResultText;
        private bool m_SearchEntryHasFocus;
        private bool m_InFlateKeyboardSupportStack;
        private bool m_InflateContentStack;
        private double m_KeyboardSupportStackHeight;
        private View m_ScrollViewParent;
        private string m_CategoryType;
        /// <summary>
        /// Set only by the two-argument constructor. When it has no value, ViewMenu ends on the
        /// order landing page.
        /// </summary>
        private PageType? m_ContinueToPage;
        private bool m_UseSelectedAddress;

        #endregion

        #region Commands

        /// <summary>
        /// Each read of these command properties builds a new Command around its handler. Handlers
        /// that need a parameter receive it as object, test its type themselves and ignore values
        /// of other types.
        /// </summary>
        public ICommand ToggleDeliveryCommand => new Command(this.ToggleDelivery);

        public ICommand SelectAddressCommand => new Command(SelectAddress);

        public ICommand ChangeAddressCommand => new Command(ChangeAddress);

        public ICommand SelectRestaurantCommand => new Command(SelectRestaurant);

        public ICommand ChangeRestaurantCommand => new Command(ChangeRestaurant);

        public ICommand ViewMenuCommand => new Command(ViewMenu);

        public ICommand LoadMoreRestaurantsCommand => new Command(LoadMoreRestaurants);

        public ICommand ChangeTimeCommand => new Command(ChangeTime);

        public ICommand SearchTextChangedCommand => new Command(SearchTextChanged);


        /// <summary>
        /// Each text change restarts the 500 ms countdown, so the search runs only after typing
        /// pauses. ShowCurrentLocation is refreshed because it depends on the entry being empty.
        /// </summary>
        private void SearchTextChanged(object obj)
        {
            ResetSearchKeyTimer();
            OnPropertyChanged("ShowCurrentLocation");
        }

        #endregion

        #region Properties

        public bool UseSelectedAddress
        {
            get
            {
                return m_UseSelectedAddress;
            }
            set
            {
                m_UseSelectedAddress = value;
                OnPropertyChanged("UseSelectedAddress");
            }
        }

        /// <summary>
        /// The prompt text follows the mode; ShouldDeliver's setter raises the change for it.
        /// </summary>
        public string ReasonDescription
            => ShouldDeliver ? AppResources.FindAPeltebex.ProvideAddressForDelivery : AppResources.FindAPeltebex.ProvideAddressForPickup;

        /// <summary>
        /// Starts as an empty collection so Add and SafeClear work before the first load.
        /// SearchRestaurant later replaces the instance rather than editing it.
        /// </summary>
        private ObservableCollection<Restaurant> m_SearchResults = new ObservableCollection<Restaurant>();
        /// <summary>
        /// Page size used for the first fill of SearchResults, for every Load More step and in
        /// ShowLoadMore's full-page test.
        /// </summary>
        private int RecordsPerPage = 10;
        /// <summary>
        /// Both constructors call InitSearchKeyTimer, which replaces this instance with one that
        /// has the Elapsed handler attached.
        /// </summary>
        private System.Timers.Timer m_SearchKeyTimer = new System.Timers.Timer();
        /// <summary>
        /// Limits the location-services-disabled popup to one showing per instance, because
        /// LoadDataAsync runs again whenever a pickup search is cleared. The permission popup has
        /// no such guard.
        /// </summary>
        private bool m_LocationDisabledPopupWasShown = false;
        /// <summary>
        /// The mode comes from the app-wide IsDelivery flag, and ToggleDefault is set after it so
        /// it reflects pickup. BeginWorkAsync is not awaited, so the constructor returns while
        /// location and outlets are still loading.
        /// </summary>
        public FindPeltebexViewModel()
        {
            InitSearchKeyTimer();
            ShowDefaultBusyIndicator = false;
            PredictionSearchText = "";
            ShouldDeliver = ApplicationModel.Instance.IsDelivery;

            ToggleDefault = ShouldPickup;

            BeginWorkAsync(LoadDataAsync);
        }

        /// <summary>
        /// Same start-up as the parameterless constructor, plus the category and page that
        /// SetSelectedRestaurantAndDeliveryLocationAsync navigates to once the menu and cart checks
        /// pass. A null or empty category is not forwarded.
        /// </summary>
        public FindPeltebexViewModel(string categoryType, PageType continueTo)
        {
            InitSearchKeyTimer();
            ShowDefaultBusyIndicator = false;
            PredictionSearchText = "";
            ShouldDeliver = ApplicationModel.Instance.IsDelivery;

            ToggleDefault = ShouldPickup;

            m_CategoryType = categoryType;
            m_ContinueToPage = continueTo;

            BeginWorkAsync(LoadDataAsync);
        }

        #region ScrollAnimation
        public event EventHandler<EventArgs> ReadyToScroll;

        public event EventHandler<EventArgs> ReadyToRecalculateAfterKeyboardHide;
        public View ScrollViewParent
        {
            get { return m_ScrollViewParent; }
            set
            {
                m_ScrollViewParent = value;
                OnPropertyChanged("ScrollViewParent");
            }
        }
        #endregion

        #region Timer
        /// <summary>
        /// Setting Enabled starts the timer and Stop halts it at once, so the net effect is a
        /// restart with a fresh 500 ms interval. Keystrokes at 0, 200 and 400 ms therefore lead to
        /// a single Elapsed near 900 ms.
        /// </summary>
        private void ResetSearchKeyTimer()
        {
            if (!m_SearchKeyTimer.Enabled) m_SearchKeyTimer.Enabled = true;
            m_SearchKeyTimer.Stop();
            m_SearchKeyTimer.Interval = TimeSpan.FromMilliseconds(500).TotalMilliseconds;
            m_SearchKeyTimer.Start();
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so the
        /// search runs on the UI thread, where it changes the bound lists. The timer is stopped
        /// first so a single pause triggers a single search.
        /// </summary>
        private void AutoCompleteTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_SearchKeyTimer.Stop();

            Device.BeginInvokeOnMainThread(() =>
            {
                // The mode is read when the timer fires, not when the key was pressed, so the
                // current mode decides which search receives the text.
                if (ShouldDeliver)
                {
                    SearchAddress(SearchText);
                }
                else
                {
                    SearchRestaurant(SearchText);
                }
            });
        }

        /// <summary>
        /// Called once from each constructor, so the handler is attached exactly once to the new
        /// timer.
        /// </summary>
        private void InitSearchKeyTimer()
        {
            m_SearchKeyTimer = new System.Timers.Timer();
            m_SearchKeyTimer.Elapsed += new ElapsedEventHandler(AutoCompleteTimer_Elapsed);
        }
        #endregion

        public bool ToggleDefault
        {
            get
            {
                return m_ToggleDefault;
            }
            set
            {
                m_ToggleDefault = value;
                OnPropertyChanged("ToggleDefault");
            }
        }

        /// <summary>
        /// NoResult wins over the start-typing state. The start-typing image appears only in
        /// delivery, or in pickup when location is off, because pickup with a location shows the
        /// nearest outlets instead. Any other state gives an empty source.
        /// </summary>
        public string NoResultImageOrStartSearchingImage
        {
            get
            {
                string source = string.Empty;
                if (NoResult)
                {
                    source = "LocationNotFound";
                }
                else if (DisplayStartSearching)
                {
                    // && binds tighter than ||, so this reads (ShouldPickup && LocationDisabled)
                    // || ShouldDeliver; the text and flag properties below apply the same test.
                    if (ShouldPickup && LocationDisabled || ShouldDeliver)
                    {
                        source = "FindRestaurant";
                    }
                }

                return source;
            }
        }

        /// <summary>
        /// Mirrors the image choice: the no-result text comes first, then the address or outlet
        /// prompt according to mode, and otherwise an empty string.
        /// </summary>
        public string NoResultTextOrStartSearchingText
        {
            get
            {
                string resultText = string.Empty;
                if (NoResult)
                {
                    resultText = NoResultText;
                }
                else if (DisplayStartSearching)
                {
                    if (ShouldPickup && LocationDisabled || ShouldDeliver)
                    {
                        string address = AppResources.FindAPeltebex.Address_StartTyping;
                        string restaurant = AppResources.SelectRestaurantPage.Restaurants_StartTyping;
                        resultText = ShouldDeliver ? address : restaurant;
                    }
                }

                return resultText;
            }
        }

        /// <summary>
        /// Example: pickup with location on and DisplayStartSearching true gives false, so the list
        /// of nearest outlets stays visible; the same state in delivery gives true.
        /// </summary>
        public bool NoResultOrStartSearching
            => ShouldDeliver ? NoResult || DisplayStartSearching : NoResult || (DisplayStartSearching && LocationDisabled);

        /// <summary>
        /// Focus changes both the placeholder and whether the current-location row shows, so both
        /// are re-raised.
        /// </summary>
        public bool SearchEntryHasFocus
        {
            get
            {
                return m_SearchEntryHasFocus;
            }
            set
            {
                m_SearchEntryHasFocus = value;
                OnPropertyChanged("SearchEntryHasFocus");
                OnPropertyChanged("SearchPlaceHolder");
                OnPropertyChanged("ShowCurrentLocation");
            }
        }

        public string NoResultText
        {
            get { return m_NoResultText; }
            set
            {
                m_NoResultText = value;
                OnPropertyChanged("NoResultText");
            }
        }

        public PageType CurrentPage
        {
            get { return m_CurrentPage; }
            set { m_CurrentPage = value; OnPropertyChanged("CurrentPage"); }
        }

        public string SearchText
        {
            get { return m_SearchText; }
            set
            {
                m_SearchText = value;
                OnPropertyChanged("SearchText");
                OnPropertyChanged("ShowCurrentLocation");
            }
        }

        /// <summary>
        /// True only while outlet loading and the inherited busy flag are both on; its change is
        /// announced from RestaurantsAreLoading's setter.
        /// </summary>
        public bool BlockWhileLoading
        {
            get { return RestaurantsAreLoading && IsBusy; }
        }

        public bool RestaurantsAreLoading
        {
            set
            {
                m_RestaurantsAreLoading = value;
                OnPropertyChanged("RestaurantsAreLoading");
                OnPropertyChanged("BlockWhileLoading");
            }
            get { return m_RestaurantsAreLoading; }
        }

        public string SearchPlaceHolder => ShouldDeliver ? AppResources.FindAPeltebex.SearchBar_Placeholder_EnterYourAddress : AppResources.FindAPeltebex.SearchBar_Placeholder_Restaurant;

        public bool LocationDisabled
        {
            get { return m_LocationDisabled; }
            set
            {
                m_LocationDisabled = value;
                OnPropertyChanged("LocationDisabled");
                OnPropertyChanged("IsLocationEnabled");
            }
        }
        public bool IsLocationEnabled
        {
            get { return !LocationDisabled; }
        }

        public string ContentHeaderText
        {
            set { m_ContentHeaderText = value; OnPropertyChanged("ContentHeaderText"); }
            get { return m_ContentHeaderText; }
        }

        public string NotFoundRestaurantText
        {
            set
            {
                m_NotFoundRestaurantText = value; OnPropertyChanged("NotFoundRestaurantText");
            }
            get { return m_NotFoundRestaurantText; }
        }

        /// <summary>
        /// The setter re-raises every property derived from this flag, including
        /// DisplayStartSearching, so bound views re-evaluate the combined placeholder.
        /// </summary>
        public bool NoResult
        {
            set
            {
                m_NoResult = value;
                OnPropertyChanged("NoResult");
                OnPropertyChanged("DisplayStartSearching");
                OnPropertyChanged("NoResultOrStartSearching");
                OnPropertyChanged("NoResultImageOrStartSearchingImage");
                OnPropertyChanged("NoResultTextOrStartSearchingText");
            }
            get { return m_NoResult; }
        }

        public bool DisplayStartSearching
        {
            set
            {
                m_DisplayStartSearching = value;
                OnPropertyChanged("DisplayStartSearching");
                OnPropertyChanged("NoResultOrStartSearching");
                OnPropertyChanged("NoResultImageOrStartSearchingImage");
                OnPropertyChanged("NoResultTextOrStartSearchingText");
            }
            get { return m_DisplayStartSearching; }
        }

        public bool ShouldShowLoadMore
        {
            set
            {
                m_ShouldShowLoadMore = value;
                OnPropertyChanged("ShouldShowLoadMore");
                OnPropertyChanged("ShowLoadMore");
            }
            get { return m_ShouldShowLoadMore; }
        }

        public Restaurant SelectedRestaurant
        {
            set
            {
                m_SelectedRestaurant = value;
                OnPropertyChanged("SelectedRestaurant");
            }
            get { return m_SelectedRestaurant; }
        }

        /// <summary>
        /// Example: 23 candidates with 10 shown gives true; after two Load More steps all 23 are
        /// shown and it turns false. A null list on either side makes the lifted comparison false,
        /// and fewer than ten visible rows also hide the button.
        /// </summary>
        public bool ShowLoadMore
        {
            get
            {
                return ShouldShowLoadMore &&
                  LoadMoreCollection?.Count() > SearchResults?.Count() &&
                  SearchResults?.Count() >= RecordsPerPage;
            }
        }

        /// <summary>
        /// Full ordered candidate list behind the visible page. SearchResults shows its first
        /// entries and Load More appends the next ones, while SearchRestaurant reassigns it to the
        /// filtered matches.
        /// </summary>
        public List<Restaurant> LoadMoreCollection
        {
            get { return m_LoadMoreCollection; }
            set
            {
                m_LoadMoreCollection = value;
                OnPropertyChanged("LoadMoreCollection");
            }
        }

        public ObservableCollection<Restaurant> SearchResults
        {
            set
            {
                m_SearchResults = value;
                OnPropertyChanged("SearchResults");
                OnPropertyChanged("ShowLoadMore");
            }
            get { return m_SearchResults; }
        }

        public ConcurrentDictionary<string, List<FormattedAddressInfo>> PredictedAddressCache
        {
            set
            {
                m_PredictedAddressCache = value;
                OnPropertyChanged("PredictedAddressCache");
            }
            get { return m_PredictedAddressCache; }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null and callers can clear it without
        /// checks. Assigning the same instance raises no change.
        /// </summary>
        public ObservableCollection<FormattedAddressInfo> PredictedAddresses
        {
            get => m_PredictedAddresses ?? (m_PredictedAddresses = new ObservableCollection<FormattedAddressInfo>());
            set
            {
                if (m_PredictedAddresses == value)
                    return;

                m_PredictedAddresses = value;
                OnPropertyChanged("PredictedAddresses");
            }
        }

        public bool SearchPredictionIsBusy
        {
            get { return m_SearchPredictionIsBusy; }
            set
            {
                m_SearchPredictionIsBusy = value;
                OnPropertyChanged("SearchPredictionIsBusy");
            }
        }

        public bool StartedSearching
        {
            get { return m_StartedSearching; }
            set
            {
                m_StartedSearching = value;
                OnPropertyChanged("StartedSearching");
            }
        }

        /// <summary>
        /// Since PredictedAddresses is never null, this simply means the list is empty. Its change
        /// is raised only from ShowNoPredictionResultText's setter.
        /// </summary>
        public bool NoPredictionResult
        {
            get
            {
                return (PredictedAddresses?.Count < 1);
            }
        }

        public bool HasPredictionResult
        {
            get { return !NoPredictionResult; }
        }

        public string NoPredictionResultText
        {
            get { return string.Format(AppResources.FindAPeltebex.NoAddressResult, PredictionSearchText); }
        }

        public bool ShowNoPredictionResultText
        {
            get { return m_ShowNoPredictionResultText; }
            set
            {
                m_ShowNoPredictionResultText = value;
                OnPropertyChanged("ShowNoPredictionResultText");
                OnPropertyChanged("NoPredictionResult");
                OnPropertyChanged("HasPredictionResult");
                OnPropertyChanged("NoPredictionResultText");
            }
        }

        public Simplicity.UI.XF.Helpers.LocationData SelectedLocation
        {
            get { return m_SelectedLocation; }
            set
            {
                m_SelectedLocation = value;
                OnPropertyChanged("SelectedLocation");
            }
        }

        /// <summary>
        /// Shown only when a device location is known and the entry is both empty and unfocused.
        /// The SearchText and SearchEntryHasFocus setters re-raise it, and LoadDataAsync raises it
        /// after setting CurrentLocation.
        /// </summary>
        public bool ShowCurrentLocation
        {
            get { return CurrentLocation != null && string.IsNullOrEmpty(SearchText) && !SearchEntryHasFocus; }
        }

        /// <summary>
        /// Notifies only on an actual change; CacheSearchAddress and GoogleAddressSearch both
        /// assign it before searching.
        /// </summary>
        public string PredictionSearchText
        {
            get { return m_PredictionSearchText; }
            set
            {
                if (m_PredictionSearchText != value)
                {
                    m_PredictionSearchText = value;
                    OnPropertyChanged("PredictionSearchText");
                }
            }
        }

        public Simplicity.UI.XF.Helpers.LocationData CurrentLocation
        {
            get { return m_CurrentLocation; }
            set
            {
                m_CurrentLocation = value;
                OnPropertyChanged("CurrentLocation");
            }
        }

        /// <summary>
        /// Raises changes only when the value really changes, together with ShouldPickup and the
        /// mode-dependent texts, so assigning the current mode again does nothing.
        /// </summary>
        public bool ShouldDeliver
        {
            get { return m_ShouldDeliver; }
            set
            {
                if (m_ShouldDeliver != value)
                {
                    m_ShouldDeliver = value;
                    OnPropertyChanged("ShouldDeliver");
                    OnPropertyChanged("ShouldPickup");
                    OnPropertyChanged("SearchPlaceHolder");
                    OnPropertyChanged("NoResultOrStartSearching");
                    OnPropertyChanged("ReasonDescription");
                }
            }
        }

        public bool ShouldPickup => !ShouldDeliver;

        public string CurrentAddress
        {
            get { return m_CurrentAddress; }
            set
            {
                m_CurrentAddress = value;
                OnPropertyChanged("CurrentAddress");
            }
        }

        /// <summary>
        /// Seeded from the device location and copied into each address picked from the
        /// predictions. When non-empty, it is written onto SelectedLocation before the delivery
        /// location is cached.
        /// </summary>
        public string ApartmentSuiteOrFloor
        {
            set
            {
                m_ApartmentSuiteOrFloor = value;

                OnPropertyChanged("ApartmentSuiteOrFloor");
            }
            get { return m_ApartmentSuiteOrFloor; }
        }

        public bool DisplayOrderButton
        {
            set
            {
                m_DisplayOrderButton = value;
                OnPropertyChanged("DisplayOrderButton");
            }
            get { return m_DisplayOrderButton; }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Location failures are caught by type and leave locationData null, so the method always
        /// goes on to the outlet step. Only the not-enabled case, shown at most once, and the
        /// permission case show a popup. The resulting state is applied only if the shared source
        /// has not been cancelled.
        /// </summary>
        private async Task<bool> LoadDataAsync()
        {
            Simplicity.UI.XF.Helpers.LocationData locationData = null;

            try
            {
                locationData = await LocationHelper.GetLocationDataAsync();
            }
            catch (OperationCanceledException)
            {
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
                if (!m_LocationDisabledPopupWasShown)
                {
                    AnalyticsHelper.TrackPopup(PromptTypes.PromptType.General, PromptTypes.GeneralPromptType.ErrorMessage);
                    PopupMessage.ShowMessage(AppResources.ErrorMessages.Location_Error_FeatureNotEnabled_Title, AppResources.ErrorMessages.Location_Error_FeatureNotEnabled_Message);
                    m_LocationDisabledPopupWasShown = true;
                }
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                AnalyticsHelper.TrackPopup(PromptTypes.PromptType.General, PromptTypes.GeneralPromptType.ErrorMessage);
                PopupMessage.ShowMessage(AppResources.ErrorMessages.Location_Error_PermissionRequired_Title, AppResources.ErrorMessages.Location_Error_PermissionRequired_Message);
            }
            catch (Exception ex)
            {
                // Unable to get location
            }

            // A null source reads as not cancelled, because null compared with true is unequal.
            if (CancellationSource?.IsCancellationRequested != true)
            {
                if (locationData != null)
                {
                    CurrentLocation = locationData;
                    // The address is kept only when non-empty, so an earlier CurrentAddress
                    // survives a location result without one; the apartment value is copied even
                    // when empty.
                    ApartmentSuiteOrFloor = locationData.ApartmentSuiteOrFloor;
                    if (!string.IsNullOrEmpty(locationData.Address))
                    {
                        CurrentAddress = locationData.Address;
                    }

                    LocationDisabled = false;
                    // With a location, delivery still waits for a typed address, while pickup will
                    // list the nearest outlets.
                    DisplayStartSearching = ShouldDeliver;
                    DisplayOrderButton = IsRemoteOrderEnabled();
                }
                else
                {
                    // Without a location, both modes show the start-typing state; pickup's
                    // placeholder condition becomes true through LocationDisabled.
                    LocationDisabled = true;
                    DisplayStartSearching = true;
                }

                OnPropertyChanged("ShowCurrentLocation");

                // Outlets are loaded only while the field is empty, and the start-searching flag
                // chosen above is passed on so the loader keeps it.
                if (string.IsNullOrEmpty(SearchText))
                {
                    // CurrentLocation is not cleared when the fix fails, so this passes either an
                    // earlier fix or null. With null, the loader fetches outlets but leaves the
                    // visible list unchanged.
                    await GetClosestRestaurantLocationDataAsync(CurrentLocation, DisplayStartSearching);
                }
                else
                {
                    // Ensure restaurant search is cancelled on local failure
                    if (CancellationSource?.Token.CanBeCanceled == true)
                    {
                        CancellationSource?.Cancel();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Appends the next page. With 23 candidates and 10 shown, Skip(10).Take(10) adds entries
        /// 11 to 20, and the next call adds 21 to 23. The button is visible only when ShowLoadMore
        /// has found LoadMoreCollection non-null.
        /// </summary>
        private void LoadMoreRestaurants(object obj)
        {
            var closestRestaurantIndex = LoadMoreCollection
                .Skip(m_SearchResults.Count())
                .Take(this.RecordsPerPage)
                .ToList();

            foreach (var item in closestRestaurantIndex)
            {
                SearchResults.Add(item);
            }

            OnPropertyChanged("ShowLoadMore");
        }


        /// <summary>
        /// For Step 2, the search is cleared and one page is popped. For Step 3, the entry below
        /// the top of the navigation stack is removed before popping, so two levels are unwound:
        /// with a stack [..., A, B, C] of Count n, index n minus 2 is B, and the pop then lands on
        /// A. Any other value does nothing.
        /// </summary>
        private void ChangeAddress(object obj)
        {
            if (obj is string step)
            {
                switch (step)
                {
                    case STEP2:
                        MessagingCenter.Send(MessagingHelper.MsgObj, "FIND_A_PELTEBEX_CLEAR_SEARCH");
                        GoBack();
                        break;
                    case STEP3:
                        MessagingCenter.Send(MessagingHelper.MsgObj, "FIND_A_PELTEBEX_CLEAR_SEARCH");
                        var index = Application.Current.MainPage.Navigation.NavigationStack.Count - 2;
                        var page = Application.Current.MainPage.Navigation.NavigationStack[index];
                        Application.Current.MainPage.Navigation.RemovePage(page);
                        GoBack();
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores non-bool parameters and repeats of the current mode. Otherwise it wipes text,
        /// focus, result flags and both lists. Pickup then reloads the nearest outlets from the
        /// current location, while delivery stays in the start-typing state until an address is
        /// typed.
        /// </summary>
        private void ToggleDelivery(object obj)
        {
            if (obj is bool prefersToDeliver)
            {
                if (ShouldDeliver == prefersToDeliver)
                    return;


                // Load More is switched off first; GetClosestRestaurantLocationDataAsync turns it
                // back on only for pickup.
                ShouldShowLoadMore = false;
                ShouldDeliver = prefersToDeliver;

                if (!string.IsNullOrEmpty(SearchText))
                    SearchText = string.Empty;
                SearchEntryHasFocus = false;

                NoResult = false;
                DisplayStartSearching = true;
                PredictedAddresses.SafeClear();
                SearchResults.SafeClear();

                if (ShouldPickup)
                {
                    FindClosestRestaurantsFromCurrentLocationAsync();
                }
            }
        }

        /// <summary>
        /// Clears the search and pops a single page.
        /// </summary>
        private void ChangeRestaurant(object obj)
        {
            MessagingCenter.Send(MessagingHelper.MsgObj, "FIND_A_PELTEBEX_CLEAR_SEARCH");
            GoBack();
        }

        /// <summary>
        /// Declared async void so it can serve as a parameterless Command action; the work itself
        /// runs through BeginWorkAsync.
        /// </summary>
        private async void ViewMenu()
        {
            await BeginWorkAsync(SetSelectedRestaurantAndDeliveryLocationAsync);
        }

        /// <summary>
        /// Order matters. The outlet and cart checks can end the flow with no cache change, the
        /// delivery location is saved only after they pass, and navigation comes last. With a
        /// continue-to page, the category is forwarded only when non-empty; without one, the order
        /// landing page opens.
        /// </summary>
        private async Task<bool> SetSelectedRestaurantAndDeliveryLocationAsync()
        {
            bool isOKToContinue = await SetSelectedRestaurantAsync(SelectedRestaurant, ShouldDeliver);
            if (isOKToContinue)
            {
                await UpdateDeliveryLocationCacheAsync();

                if (m_ContinueToPage.HasValue)
                {
                    if (!string.IsNullOrEmpty(m_CategoryType))
                    {
                        NavigationHelper.GoTo(m_ContinueToPage.Value, m_CategoryType);
                    }
                    else
                    {
                        NavigationHelper.GoTo(m_ContinueToPage.Value);
                    }
                }
                else
                {
                    GoToOrderLandingPage();
                }
            }
            return true;
        }

        /// <summary>
        /// Only a Restaurant parameter is accepted. This instance goes along with the navigation,
        /// so page 3 sees SelectedRestaurant and SelectedLocation.
        /// </summary>
        private void SelectRestaurant(object obj)
        {
            if (obj is Restaurant restaurant)
            {
                SelectedRestaurant = restaurant;
                NavigationHelper.GoTo(PageType.FindPeltebexPage3, this);
            }
        }

        /// <summary>
        /// Awaits the search near SelectedLocation so the count check sees the refilled list. Any
        /// result moves to page 2; no result clears the predictions and shows a message naming the
        /// address.
        /// </summary>
        private async Task OnAddressSelectedAsync()
        {
            SearchResults.SafeClear();

            await FindClosestRestaurantsFromSelectedLocationAsync();

            // In delivery, UpdateSearchResult adds only outlets that can deliver, so a radius
            // holding only outlets that cannot deliver still counts as no result.
            if (SearchResults.Count > 0)
            {
                NavigationHelper.GoTo(PageType.FindPeltebexPage2, this);
            }
            else
            {
                PredictedAddresses.SafeClear();
                NoResultText = string.Format(AppResources.FindAPeltebex.NoRestaurantsNearAddress, SelectedLocation.Address);
                NoResult = true;
            }
        }

        /// <summary>
        /// Accepts two shapes. A ready LocationData is used directly. A prediction is turned into a
        /// LocationData whose coordinates come from place details or, failing that, from geocoding
        /// the address text. Other parameter types are ignored.
        /// </summary>
        private async void SelectAddress(object obj)
        {
            if (obj is Simplicity.UI.XF.Helpers.LocationData locationData)
            {
                SelectedLocation = locationData;
                await OnAddressSelectedAsync();
                return;
            }
            else if (obj is FormattedAddressInfo result)
            {
                // RestaurantsAreLoading is switched off again in the loader's finally block, and
                // IsBusy is reset below even when a step throws.
                RestaurantsAreLoading = true;

                IsBusy = true;

                try
                {
                    SelectedLocation = new Simplicity.UI.XF.Helpers.LocationData
                    {
                        Address = result.AddressInfo?.Address ?? string.Empty,
                        StreetNameAndNumber = result.AddressInfo?.FormattedAddress?.MainText ?? string.Empty,
                        AddressWithoutStreet = result.AddressInfo?.FormattedAddress?.SecondaryText ?? string.Empty,
                        ApartmentSuiteOrFloor = this.ApartmentSuiteOrFloor
                    };

                    // GetGooglePlaceDetails returns an empty placemark rather than null for a
                    // missing id, an error code or a caught connectivity or cancellation failure,
                    // so Placemark can be dereferenced below.
                    SelectedLocation.Placemark = await GetGooglePlaceDetails(result.AddressInfo?.PlaceId);

                    if (SelectedLocation.Placemark?.Location != null)
                    {
                        SelectedLocation.Location = SelectedLocation.Placemark.Location;
                    }
                    else
                    {
                        // A placemark without coordinates falls back to geocoding the full address
                        // text.
                        SelectedLocation.Location = await LocationHelper.GetLocationFromAddressAsync(result.AddressInfo?.Address);
                    }

                    if (result.AddressInfo != null && !string.IsNullOrEmpty(result.AddressInfo.Address))
                    {
                        // Keeps the text before the first comma: "1 Example Rd, Town, Region"
                        // gives "1 Example Rd", and text without a comma is kept whole.
                        SelectedLocation.Placemark.AddressLine1 = result.AddressInfo.Address.Split(new[] { ',' }, 2)[0];
                    }

                    await OnAddressSelectedAsync();
                }
                finally
                {
                    this.IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Empties the visible list and then refills it with at most RecordsPerPage (10) outlets on
        /// the main thread. In delivery mode only outlets with CanDeliver are taken, so skipped
        /// outlets do not count toward the 10. The returned task completes once the refill has run.
        /// </summary>
        private Task UpdateSearchResult(List<Restaurant> restaurants)
        {
            return Task.Run(async () =>
            {
                int recordsAdded = 0;

                SearchResults.SafeClear();

                if (restaurants != null)
                {
                    // Awaiting InvokeOnMainThreadAsync makes the outer task wait until the loop
                    // has finished adding.
                    await Device.InvokeOnMainThreadAsync(() =>
                       {
                           foreach (var restaurant in restaurants)
                           {
                               // Example: in delivery, with 15 candidates of which 12 can deliver,
                               // the first 10 deliverable ones in list order are added, and the
                               // rest remain only in LoadMoreCollection.
                               if (ShouldPickup || (ShouldDeliver && restaurant.CanDeliver))
                               {
                                   SearchResults?.Add(restaurant);

                                   recordsAdded++;

                                   // Display only limited records
                                   if (recordsAdded >= RecordsPerPage)
                                   {
                                       break;
                                   }
                               }
                           }
                       });
                }
            });
        }

        private void ChangeTime(object obj)
        {
            NavigationHelper.GoTo(PageType.ChangeOrderDateTime, this);
        }

        /// <summary>
        /// Does nothing and returns true unless remote ordering is on. It then fetches the menu for
        /// the outlet with the matching fulfilment method and stops on an error response or an
        /// invalid menu. If the cart has items, it asks before discarding them, and declining
        /// returns false before any cache is touched. A null outlet skips the menu check but still
        /// goes through the cart and cache steps.
        /// </summary>
        private async Task<bool> SetSelectedRestaurantAsync(Restaurant selectedRestaurant, bool isDelivery)
        {
            // Check to see if we're in menu mode
            if (Modules.RemoteOrder)
            {
                // Get Menu for new Location
                if (selectedRestaurant != null)
                {
                    var locationMenuResponse = await GetLocationMenuWithResponseAsync(selectedRestaurant.Id, GetOrderFulfilmentMethod(isDelivery), PageType.FindPeltebexPage1, CancellationSource?.Token);
                    // No response so bail
                    var isOkToContinue = ProcessReponseErrorMessage(PageType.FindPeltebexPage1, locationMenuResponse);
                    if (!isOkToContinue)
                    {
                        return false;
                    }

                    if (!locationMenuResponse.IsValid)
                    {
                        AnalyticsHelper.TrackPopup(PromptTypes.PromptType.General, PromptTypes.GeneralPromptType.ErrorMessage);
                        await PopupMessage.ShowMessage(AppResources.ErrorMessages.General_ErrorMessage_Title,
                            AppResources.SelectRestaurantPage.RestaurantClosed_NoMenu);
                        return false;
                    }
                }

                // Do we have something in the cart?
                if (ApplicationModel.Instance.Cart.HasItems())
                {
                    // Selected a different restaurant?
                    var abandonCart = await AbandonOrderPopupAsync();
                    if (abandonCart)
                    {
                        // Reset the sender location and delivery Address and cart
                        ApplicationModel.Instance.ClearCart();
                        await UpdateRestaurantCacheAsync(selectedRestaurant);
                        await DeliveryLocationCacheHelper.ClearCacheAsync();
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    await UpdateRestaurantCacheAsync(selectedRestaurant);
                    await DeliveryLocationCacheHelper.ClearCacheAsync();
                }
            }

            return true;
        }

        /// <summary>
        /// Read-modify-write of the stored outlet cache; a null outlet is stored as given.
        /// </summary>
        private async Task UpdateRestaurantCacheAsync(Restaurant selectedRestaurant)
        {
            var restaurantCache = await RestaurantCacheHelper.GetDataAsync();
            restaurantCache.CurrentSelectedRestaurant = selectedRestaurant;
            await RestaurantCacheHelper.SaveDataAsync(restaurantCache);
        }

        /// <summary>
        /// Runs only in delivery with delivery enabled. The apartment value is copied only when
        /// non-empty, so an empty field does not wipe one already on SelectedLocation.
        /// </summary>
        private async Task UpdateDeliveryLocationCacheAsync()
        {
            if (ShouldDeliver && IsDeliveryEnabled)
            {
                if (!string.IsNullOrEmpty(ApartmentSuiteOrFloor))
                {
                    SelectedLocation.ApartmentSuiteOrFloor = ApartmentSuiteOrFloor;
                }

                var deliveryLocationCache = await DeliveryLocationCacheHelper.GetDataAsync();
                deliveryLocationCache.DeliveryLocation = SelectedLocation;
                await DeliveryLocationCacheHelper.SaveDataAsync(deliveryLocationCache);
            }
        }

        /// <summary>
        /// Only the OK result counts as consent; cancel or any other dialog result keeps the cart.
        /// </summary>
        private async Task<bool> AbandonOrderPopupAsync()
        {
            AnalyticsHelper.TrackPopup(PromptTypes.PromptType.General, PromptTypes.GeneralPromptType.Confirmation);

            string positiveButtonText = AppResources.SelectRestaurantPage.ButtonText_OK;
            string negativeButtonText = AppResources.SelectRestaurantPage.ButtonText_Cancel;

            var popupPage = new OkCancelPopupPage(
                AppResources.SelectRestaurantPage.AbandonOrder_Title,
                AppResources.SelectRestaurantPage.AbandonOrder_Message,
                positiveButtonText, negativeButtonText);

            PopupDialogResult dialogResult = await popupPage.ShowDialogAsync();

            // if popup returns positive, then agnostic abandon shopping cart
            return dialogResult == PopupDialogResult.OK;
        }

        /// <summary>
        /// Awaitable, so callers can inspect SearchResults afterwards; the search is centred on the
        /// chosen address.
        /// </summary>
        public Task FindClosestRestaurantsFromSelectedLocationAsync()
        {
            return BeginWorkAsync(this.GetClosestRestaurantLocationDataAsync, SelectedLocation, false);
        }

        /// <summary>
        /// Returns at once. After the 100 ms pause, the load from CurrentLocation starts without
        /// being awaited, so callers cannot observe when it completes.
        /// </summary>
        public void FindClosestRestaurantsFromCurrentLocationAsync()
        {
            Task.Run(async () =>
            {
                // To allow for setting IsBusy animation before search
                await Task.Delay(100);

                BeginWorkAsync(this.GetClosestRestaurantLocationDataAsync, CurrentLocation, false);
            });
        }

        /// <summary>
        /// Fetches the outlet list and shapes it by mode. Delivery keeps outlets within the
        /// configured radius of the given point, while pickup keeps all of them; both attach a
        /// distance and sort nearest first. Without coordinates, distances are cleared and the
        /// start-typing state is shown. Results are written only while the shared source is not
        /// cancelled, errors end in a popup, and the loading flags are reset on every path.
        /// </summary>
        public async Task<bool> GetClosestRestaurantLocationDataAsync(Simplicity.UI.XF.Helpers.LocationData locationData, bool displayStartSearching = false)
        {
            RestaurantsAreLoading = true;
            DisplayStartSearching = displayStartSearching;
            DisplayOrderButton = false;

            try
            {
                // A source cancelled before the request throws here and lands in the cancellation
                // handler, which stays silent because cancellation was requested.
                CancellationSource?.Token.ThrowIfCancellationRequested();

                var restaurantsResponse = await GetRestaurantsWithResponseAsync(PageType.FindPeltebexPage1, false, CancellationSource?.Token);
                bool isOKToContinue = ProcessReponseErrorMessage(PageType.FindPeltebexPage1, restaurantsResponse);

                // Requires the response helper to accept the response, the response to be valid,
                // and no cancellation since the request.
                if (isOKToContinue && restaurantsResponse.IsValid && CancellationSource?.Token.IsCancellationRequested != true)
                {
                    // Stamps each outlet with its normalized address text for later text searches;
                    // missing data becomes an empty list.
                    var restaurants = NormalizeAddressSearchStrings(restaurantsResponse?.Data);
                    var closestRestaurants = new List<Restaurant>();

                    DateTimeOffset? lastModified = restaurantsResponse?.DataResponse?.LastModified;
                    // Not awaited, so this method continues while the list update runs.
                    UpdateRestaurantListAsync(restaurants, lastModified);

                    double? currentLatitude = locationData?.Location?.Latitude;
                    double? currentLongitude = locationData?.Location?.Longitude;

                    if (currentLatitude.HasValue && currentLongitude.HasValue)
                    {
                        if (ShouldDeliver)
                        {

                            // The radius falls back to 5 and the unit to KM when the settings
                            // carry none; both feed only the radius filter.
                            var maxDistanceRestaurants = ApplicationModel.Instance.ApplicationSettings.AppSettings.RemoteOrder?.Delivery?.MaximumRadius ?? 5;
                            var locationUnits = (DistanceUnits?)ApplicationModel.Instance.ApplicationSettings.AppSettings.RemoteOrder?.LocationDistanceUnits ?? DistanceUnits.KM;


                            var findResult = GeoLocator.FindLocations(restaurants,
                                                                      currentLatitude ?? 0.000,
                                                                      currentLongitude ?? 0.000,
                                                                      (double)maxDistanceRestaurants, locationUnits);


                            foreach (var item in findResult)
                            {
                                // The shown distance is computed in kilometres, and sorting uses
                                // this value. Example: an outlet 2.3 km away gets DistanceValue
                                // 2.3, and its label is built from DistanceFormat with that value
                                // and the kilometres text.
                                item.DistanceValue = item.GetDistanceTo(new GeoCoordinate(currentLatitude ?? 0.000,
                                                                                          currentLongitude ?? 0.000), DistanceUnits.KM);
                                item.Distance = string.Format(AppResources.FindAPeltebex.DistanceFormat, item.DistanceValue, AppResources.FindAPeltebex.Kilometers);
                            }

                            // Kept separately so delivery text searches filter only the outlets
                            // inside the radius.
                            closestRestaurants = m_ClosestFoundRestaurants = findResult.OrderBy(o => o.DistanceValue).ToList();
                        }
                        else if (ShouldPickup)
                        {
                            foreach (var item in restaurants)
                            {
                                item.DistanceValue = item.GetDistanceTo(new GeoCoordinate(currentLatitude ?? 0.000,
                                   currentLongitude ?? 0.000), DistanceUnits.KM);
                                item.Distance = string.Format(AppResources.FindAPeltebex.DistanceFormat, item.DistanceValue, AppResources.FindAPeltebex.Kilometers);
                            }

                            // Pickup applies no radius, so every fetched outlet is ranked.
                            closestRestaurants = restaurants.OrderBy(o => o.DistanceValue).ToList();
                        }


                        if (CancellationSource?.Token.IsCancellationRequested != true)
                        {
                            // The whole ranked list becomes the Load More source, and its first
                            // page is copied into SearchResults after the pause.
                            this.LoadMoreCollection = closestRestaurants;

                            // Allow restaurant results enough time to display at smaller search radius.

                            await Task.Delay(500);
                            await UpdateSearchResult(LoadMoreCollection);

                            // Load More stays off in delivery, so delivery shows at most one page
                            // of deliverable outlets.
                            ShouldShowLoadMore = ShouldPickup;
                            m_Restaurants = restaurants;
                        }
                    }
                    else
                    {
                        foreach (var item in restaurants)
                        {
                            // Without coordinates no distance can be computed, so old labels are
                            // cleared; the visible list and LoadMoreCollection keep their previous
                            // contents.
                            item.Distance = null;
                        }

                        //Cancelled Search
                        if (CancellationSource?.Token.IsCancellationRequested != true)
                        {
                            DisplayStartSearching = true;
                            ShouldShowLoadMore = false;
                            m_Restaurants = restaurants;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Silent when the view model is disposed or the shared source asked for
                // cancellation; any other cancellation is reported as a timeout.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Other network-type failures get the same connection popup; everything else is
                // tracked and shown as a generic error.
                if (NetworkHelper.IsNetworkException(ex))
                {
                    PopupMessage.ConnectionError();
                }
                else
                {
                    AppCenterHelper.TrackException(ex, PageType.FindPeltebexPage1);
                    PopupMessage.Error(int.MinValue, int.MinValue, PageType.FindPeltebexPage1);
                }
            }
            finally
            {
                // Runs however the method ends, including early cancellation, so the loading flag
                // and the order button are always restored.
                RestaurantsAreLoading = false;
                DisplayOrderButton = IsRemoteOrderEnabled();
            }

            return true;
        }

        /// <summary>
        /// Joins the non-empty address parts with single spaces in a fixed order, then normalizes
        /// the result; a null outlet or address gives an empty string. Example: Line1 "1 Example
        /// Rd", City "Town" and PostCode "AB1" give "1 example rd town ab1".
        /// </summary>
        public string NormalizeAddressSearchString(Restaurant restaurant)
        {
            StringBuilder sb = new StringBuilder();
            if (restaurant?.Address != null)
            {
                if (!string.IsNullOrEmpty(restaurant.Address.Line1))
                {
                    sb.Append(restaurant.Address.Line1);
                }
                if (!string.IsNullOrEmpty(restaurant.Address.Line2))
                {
                    sb.Append(" ");
                    sb.Append(restaurant.Address.Line2);
                }
                if (!string.IsNullOrEmpty(restaurant.Address.Line3))
                {
                    sb.Append(" ");
                    sb.Append(restaurant.Address.Line3);
                }
                if (!string.IsNullOrEmpty(restaurant.Address.City))
                {
                    sb.Append(" ");
                    sb.Append(restaurant.Address.City);
                }
                if (!string.IsNullOrEmpty(restaurant.Address.State))
                {
                    sb.Append(" ");
                    sb.Append(restaurant.Address.State);
                }
                if (!string.IsNullOrEmpty(restaurant.Address.PostCode))
                {
                    sb.Append(" ");
                    sb.Append(restaurant.Address.PostCode);
                }
            }

            return NormalizeAddressSearchString(sb.ToString());
        }

        /// <summary>
        /// Keeps letters and digits in lower case and turns each run of other characters into one
        /// space. lastChar starts as a space, so leading separators are dropped, and a trailing
        /// space is removed at the end. Example: "  12-B Main St., NY " becomes "12 b main st ny".
        /// Outlet strings and typed queries both pass through here, so the later Contains test
        /// ignores case and punctuation.
        /// </summary>
        public string NormalizeAddressSearchString(string searchString)
        {
            string normalizedString = string.Empty;
            StringBuilder stringBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(searchString))
            {
                char lastChar = (char)32;
                foreach (char element in searchString)
                {
                    if (char.IsLetterOrDigit(element))
                    {
                        if (char.IsLower(element) || char.IsDigit(element))
                        {
                            stringBuilder.Append(element);
                        }
                        else
                        {
                            stringBuilder.Append(char.ToLower(element));
                        }
                        lastChar = element;
                    }
                    else if (!char.IsWhiteSpace(lastChar))
                    {
                        stringBuilder.Append((char)32);
                        lastChar = (char)32;
                    }
                }
                // Because runs collapse to a single space, at most one trailing space can exist.
                if (lastChar == (char)32 && stringBuilder.Length > 0)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
            }
            normalizedString = stringBuilder.ToString();
            return normalizedString;
        }

        /// <summary>
        /// Changes the given outlets in place and returns the same list; null input yields a new
        /// empty list so callers can enumerate without a check.
        /// </summary>
        public List<Restaurant> NormalizeAddressSearchStrings(List<Restaurant> restaurants)
        {
            if (restaurants != null)
            {
                for (int addressCount = 0; addressCount < restaurants.Count; addressCount++)
                {
                    restaurants[addressCount].NormalizedSearchString = NormalizeAddressSearchString(restaurants[addressCount]);
                }
                return restaurants;
            }
            return new List<Restaurant>();
        }

        /// <summary>
        /// Creates a fresh GUID string on each call. The autocomplete and details requests that
        /// follow share it, which lets the service treat them as one session.
        /// </summary>
        public void GenerateGooglePlacesSessionToken()
        {
            m_GooglePlacesSessionId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Checks the cache first; only a miss goes to the network.
        /// </summary>
        public void SearchAddress(string searchString)
        {
            if (!CacheSearchAddress(searchString))
            {
                GoogleAddressSearch(searchString);
            }
        }

        /// <summary>
        /// A hit needs the exact raw text as key and a non-empty stored list; it then replaces
        /// PredictedAddresses and clears both placeholder flags. Blank text is never a hit. A
        /// missing cache is created here, and the call still reports a miss.
        /// </summary>
        public bool CacheSearchAddress(string searchString)
        {
            bool gotResultFromCache = false;
            PredictionSearchText = searchString; ;
            if (!string.IsNullOrWhiteSpace(PredictionSearchText) && !string.IsNullOrEmpty(PredictionSearchText))
            {
                var predictedAddresses = new ObservableCollection<FormattedAddressInfo>();
                List<FormattedAddressInfo> resultList = new List<FormattedAddressInfo>();

                if (PredictedAddressCache != null)
                {
                    if (PredictedAddressCache.ContainsKey(searchString))
                    {
                        resultList = PredictedAddressCache.FirstOrDefault(x => x.Key == searchString).Value;
                        if (resultList != null && resultList.Count > 0)
                        {
                            foreach (var item in resultList)
                            {
                                predictedAddresses.Add(item);
                            }

                            PredictedAddresses = predictedAddresses;
                            gotResultFromCache = true;
                            DisplayStartSearching = false;
                            NoResult = false;
                        }
                    }

                }
                else
                {
                    //search entry was cleared, clear cache too
                    PredictedAddressCache = new ConcurrentDictionary<string, List<FormattedAddressInfo>>();
                }
            }

            return gotResultFromCache;
        }
        /// <summary>
        /// Reached through SearchAddress on a cache miss. It requests predictions for the text with
        /// the session token, accepts status OK or ZERO_RESULTS, wraps each prediction and caches a
        /// non-empty list. A non-zero error code or blank text clears the predictions. Afterwards
        /// it sets either the no-result message or, only for empty text, the start-typing state.
        /// </summary>
        public async void GoogleAddressSearch(string searchString)
        {
            SearchPredictionIsBusy = true;
            var predictedAddresses = new ObservableCollection<FormattedAddressInfo>();
            List<FormattedAddressInfo> resultList = new List<FormattedAddressInfo>();
            PredictionSearchText = searchString;
            if (!string.IsNullOrWhiteSpace(PredictionSearchText) && !string.IsNullOrEmpty(PredictionSearchText))
            {
                var request = new Request();
                try
                {
                    // AddressSearch Address
                    var result = await request.GoogleAddressSearchAsync(this.PredictionSearchText, m_GooglePlacesSessionId);
                    // A null result also fails this comparison, so the predictions are cleared in
                    // the else branch.
                    if (result?.ErrorCode == 0)
                    {
                        if (result != null)
                        {
                            List<AddressInfo> autoCompleteResult = new List<AddressInfo>();
                            var predictionList = result;
                            if (predictionList.Status == "OK" || predictionList.Status == "ZERO_RESULTS")
                            {
                                if (predictionList.Predictions.Count > 0)
                                {
                                    foreach (var prediction in predictionList.Predictions)
                                    {
                                        var addressPrediction = new AddressInfo
                                        {
                                            Address = prediction.Description,
                                            PlaceId = prediction.PlaceId,
                                            MatchedSubstrings = prediction.MatchedSubstrings,
                                            FormattedAddress = prediction.StructuredFormatting
                                        };
                                        autoCompleteResult.Add(addressPrediction);
                                    }
                                }
                            }


                            if (autoCompleteResult != null)
                            {
                                if (autoCompleteResult.Count > 0)
                                {
                                    foreach (AddressInfo item in autoCompleteResult)
                                    {
                                        var itemAddress = new FormattedAddressInfo()
                                        {
                                            AddressInfo = item,
                                        };
                                        predictedAddresses.Add(itemAddress);
                                        resultList.Add(itemAddress);
                                    }

                                    PredictedAddresses = predictedAddresses;
                                    if (PredictedAddressCache != null)
                                    {
                                        // cache the results
                                        if (!PredictedAddressCache.ContainsKey(searchString))
                                        {
                                            // Only successful non-empty lists are stored, so text
                                            // that once returned nothing is sent again next time.
                                            // TryAdd keeps the first list stored for a key.
                                            PredictedAddressCache.TryAdd(searchString, resultList);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            PredictedAddresses.SafeClear();
                        }
                    }
                    else
                    {
                        PredictedAddresses.SafeClear();
                    }
                }
                catch (ConnectivityException)
                {
                    PopupMessage.ConnectionError();
                }
                catch (OperationCanceledException)
                {
                    // do nothing
                }
            }
            else
            {
                PredictedAddresses.SafeClear();
            }

            //Show no address prediction message
            if (PredictedAddresses?.Count < 1 &&
                !string.IsNullOrEmpty(PredictionSearchText))
            {
                // Example: typing "zzzz" with no predictions sets NoResult and a message built
                // from NoAddressResult and that text. Erasing the field instead sets the
                // start-typing state.
                NoResult = true;
                DisplayStartSearching = false;
                NoResultText = string.Format(AppResources.FindAPeltebex.NoAddressResult, PredictionSearchText);
            }
            else
            {
                DisplayStartSearching = string.IsNullOrEmpty(searchString);
                NoResult = false;
            }

            SearchPredictionIsBusy = false;
        }

        /// <summary>
        /// Never returns null. An empty id, an error code or a caught failure give a placemark
        /// without Location, which sends SelectAddress to geocoding. Each field takes the first
        /// address component whose Types include its tag; AdminArea, CountryCode and PostalCode use
        /// ShortName, and the rest use LongName. Coordinates are set only when both latitude and
        /// longitude are present, stamped with the current UTC time.
        /// </summary>
        private async Task<PlacemarkData> GetGooglePlaceDetails(string placeId)
        {
            var placeMarkData = new PlacemarkData();
            if (string.IsNullOrEmpty(placeId))
            {
                return placeMarkData;
            }

            try
            {
                var request = new Request();

                var result = await request.GooglePlacesDetailsAsync(placeId, m_GooglePlacesSessionId);
                if (result?.ErrorCode == 0)
                {
                    if (result != null)
                    {
                        var googleAddressComponents = result.Result?.AddressComponent;
                        placeMarkData = new PlacemarkData
                        {
                            UnitNumber = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("subpremise"))?.LongName,
                            SubThoroughfare = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("street_number"))?.LongName,
                            Thoroughfare = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("route"))?.LongName,
                            SubLocality = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("sublocality"))?.LongName,
                            Locality = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("locality"))?.LongName,
                            SubAdminArea = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("administrative_area_level_2"))?.LongName,
                            AdminArea = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("administrative_area_level_1"))?.ShortName,
                            CountryCode = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("country"))?.ShortName,
                            CountryName = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("country"))?.LongName,
                            PostalCode = googleAddressComponents?.FirstOrDefault(x => x.Types.Contains("postal_code"))?.ShortName
                        };

                        if (result.Result?.Geometry?.Location?.Lng != null &&
                            result.Result?.Geometry?.Location?.Lat != null)
                        {
                            placeMarkData.Location = new Xamarin.Essentials.Location
                            {
                                Latitude = result.Result.Geometry.Location.Lat,
                                Longitude = result.Result.Geometry.Location.Lng,
                                Timestamp = DateTime.UtcNow
                            };
                        }

                    }
                }
                else
                {
                    PopupMessage.Error(result.ErrorCode, (int)result.StatusCode , PageType.FindPeltebexPage1);
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (OperationCanceledException)
            {
                // do nothing
            }
            return placeMarkData;
        }



        /// <summary>
        /// Cancels work on the shared source and creates a new one, so an older load or search
        /// stops writing results. Empty text reloads the nearest outlets through LoadDataAsync.
        /// Otherwise each outlet's normalized address is tested with Contains against the
        /// normalized text, and the first ten matches are shown, with Load More in pickup.
        /// </summary>
        public async void SearchRestaurant(string searchString)
        {
            if (CancellationSource?.Token.CanBeCanceled == true)
            {
                CancellationSource?.Cancel();
            }

            CancellationSource = new CancellationTokenSource();
            IsBusy = true;
            List<Restaurant> searchResults = new List<Restaurant>();
            if (string.IsNullOrEmpty(searchString))
            {
                await BeginWorkAsync(LoadDataAsync);
                if (CancellationSource?.Token.IsCancellationRequested != true)
                {
                    DisplayStartSearching = true;
                    NoResult = false;
                }
                else
                {
                    IsBusy = false;
                    return;
                }
            }
            else
            {
                var normalizedSearchString = NormalizeAddressSearchString(searchString);
                // Example: after "main", a search for "main st" filters only the earlier matches,
                // since any string containing "main st" also contains "main". A search for "high"
                // starts again from the full list sorted by distance.
                if (!string.IsNullOrEmpty(m_PreviousSearch) && normalizedSearchString.StartsWith(m_PreviousSearch))
                {
                    // Narrowing keeps the earlier distance order, because Where preserves sequence
                    // order.
                    LoadMoreCollection = LoadMoreCollection?
                        .Where(x => x.NormalizedSearchString.Contains(normalizedSearchString)).ToList();

                    if (LoadMoreCollection != null && LoadMoreCollection.Any())
                    {
                        // Example: 23 matches show the first 10 and keep all 23 for Load More; 7
                        // matches are shown in full.
                        if (LoadMoreCollection.Count() > RecordsPerPage)
                        {
                            searchResults = LoadMoreCollection.Take(RecordsPerPage).ToList();
                        }
                        else
                        {
                            searchResults = LoadMoreCollection;
                        }
                    }
                }
                else
                {
                    // Delivery searches only the outlets inside the radius, and pickup searches
                    // all fetched outlets.
                    var restaurants = this.ShouldDeliver ? m_ClosestFoundRestaurants : m_Restaurants;

                    LoadMoreCollection = restaurants?.Where(x => x.NormalizedSearchString.Contains(normalizedSearchString))
                         .OrderBy(o => o.DistanceValue)
                         .ToList();

                    if (LoadMoreCollection != null && LoadMoreCollection.Any())
                    {
                        if (LoadMoreCollection.Count() > RecordsPerPage)
                        {
                            searchResults = LoadMoreCollection.Take(RecordsPerPage).ToList();
                        }
                        else
                        {
                            searchResults = LoadMoreCollection;
                        }
                    }
                }

                DisplayStartSearching = false;

                if (searchResults != null)
                {
                    if (searchResults.Any())
                    {
                        NoResult = false;
                    }
                    else
                    {
                        NoResult = true;
                        // The message quotes the raw text the user typed, not its normalized form.
                        NoResultText = string.Format(AppResources.SelectRestaurantPage.Restaurants_NotFound, "\"" + searchString + "\"");
                    }
                }
                else
                {
                    DisplayStartSearching = false;
                    NoResult = true;
                    NoResultText = AppResources.SelectRestaurantPage.Restaurant_NotFound_Empty;
                }

                DisplayStartSearching = false;
            }
            // Replaces the bound collection instance; the setter also re-raises ShowLoadMore.
            SearchResults = searchResults?.ToObservableCollection();
            ShouldShowLoadMore = ShouldPickup;
            // Stored raw; the next call tests its normalized text against this with StartsWith.
            m_PreviousSearch = searchString;
            IsBusy = false;
        }

        public void GoBack()
        {
            NavigationHelper.GoBack();
        }

        public void Close()
        {
            NavigationHelper.ReturnFromFindAPeltebex();
        }

        public void GoToOrderLandingPage()
        {
            NavigateFromTap(PageType.OrderLanding);
        }
        #endregion
    }
}
