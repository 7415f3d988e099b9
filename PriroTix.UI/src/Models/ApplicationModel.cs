using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using Peltebex.NornenorSettings.Models;
using Peltebex.Order.Models;

using Simplicity.UI.XF.Helpers;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;

namespace PriroTix.UI.Models
{
	public class ApplicationModel
	{
		/// <summary>
		/// Guards only the double-checked creation of the cart in the Cart getter.
		/// </summary>
		private object m_SyncLock = new object();

		/// <summary>
		/// Created on the first read of Instance and kept for the life of the process.
		/// </summary>
		private static ApplicationModel m_Instance;

		private bool m_RestaurantSelectedInThisSession = false;
		/// <summary>
		/// Starts at 1 and advances on every read of GetTrackingId, so reads return "1", "2", "3"
		/// and so on.
		/// </summary>
		private int m_XTrackingID = 1;

		private ApplicationSettingsModel m_ApplicationSettings;
		private ApplicationState m_AppState;
		private AppTrackingState m_AppTrackingState;
		/// <summary>
		/// Stays null until settings supply module flags; the getters below treat a null Modules as
		/// every module being disabled.
		/// </summary>
		private Modules m_Modules;
		/// <summary>
		/// Empty until RewardType can read the reward currency from settings; after that the cached
		/// value is returned without reading settings again.
		/// </summary>
		private RewardBalanceTypes? m_RewardType;

		private Cart m_Cart;
		private DateTime? m_SelectedPickupTime;
		private Restaurant m_SelectedRestaurant;
		private List<FavouritesPerRestaurant> m_AllFavourites;
		private bool m_OrderSelectRestaurantPopupRequested;
		private bool m_OrderPickupLocationConfirmed;
		private bool m_LocationPermissionRequested;
		private bool m_NotificationPermissionRequested;
		private bool m_TrackingPermissionRequested;

		private MenuTabBarViewModel m_TabBarViewModel;
		private ConnectivityHelper m_ConnectivityTest;
		private PushNotificationTimer m_PushNotificationTimer;
		private TrackingPermissionTimer m_TrackingPermissionTimer;
		/// <summary>
		/// Cached from the remote order settings by EnergyUnit, the same way m_RewardType is
		/// cached.
		/// </summary>
		private EnergyUnits? m_EnergyUnit;

		private string m_ResourceAssemblyName;

		private bool m_IsDelivery = false;
		private LocationData m_DeliveryLocation;

		private string m_CopyrightYear;
		public string CopyrightYear => this.m_CopyrightYear;

		/// <summary>
		/// Instance accessor
		/// </summary>
		public static ApplicationModel Instance
		{
			get
			{
				// Instance
				if (ApplicationModel.m_Instance == null)
				{
					ApplicationModel.m_Instance = new ApplicationModel();
				}

				// Return
				return ApplicationModel.m_Instance;
			}
		}

		public string GetTrackingId
		{
			// Each read has a side effect: it returns the current counter as text and then
			// increments it, so two reads never return the same id.
			get
			{
				// Get Id
				var Id = String.Format("{0}", m_XTrackingID++);

				// Return
				return Id;
			}
		}

		// Contructor
		private ApplicationModel()
		{
		}

		public Modules Modules
		{
			get
			{
				// Return
				return m_Modules;
			}

			// Set
			set
			{
				m_Modules = value;
			}
		}

		public Cart Cart
		{
			get
			{
				// Check Poperty
				if (this.m_Cart == null)
				{
					// The outer null check skips locking once the cart exists; the inner check
					// under the lock keeps two concurrent first reads from each creating a Cart.
					lock (this.m_SyncLock)
					{
						if (this.m_Cart == null)
						{
							this.m_Cart = new Cart();
						}
					}
				}

				// Return Poperty
				return this.m_Cart;
			}
		}

		public RewardBalanceTypes RewardType
		{
			get
			{
				// Check Type
				if (!this.m_RewardType.HasValue)
				{
					// Until settings with a Reward section are loaded, nothing is cached and the
					// default enum value is returned, so a later read tries again.
					if (this.m_ApplicationSettings != null &&
						this.m_ApplicationSettings.AppSettings != null &&
						this.m_ApplicationSettings.AppSettings.Loyalty != null &&
						this.m_ApplicationSettings.AppSettings.Loyalty.Reward != null)
					{
						// Set Type
						if (this.m_ApplicationSettings.AppSettings.Loyalty.Reward.Currency.Equals("Pts", StringComparison.InvariantCultureIgnoreCase))
						{
							this.m_RewardType = RewardBalanceTypes.Points;
						}
						else
						{
							this.m_RewardType = RewardBalanceTypes.Currency;
						}
					}
				}

				// Return Type
				return this.m_RewardType.GetValueOrDefault();
			}
		}

		public ApplicationState AppState => this.m_AppState;

		public AppTrackingState AppTrackingState => this.m_AppTrackingState;

		public ApplicationSettingsModel ApplicationSettings => this.m_ApplicationSettings;

		/// <summary>
		/// True only when the server settings payload is present, not merely when the wrapper model
		/// exists.
		/// </summary>
		public bool ApplicationSettingsIsLoaded => this.ApplicationSettings?.AppSettings != null;

		public bool TokenRereshHasBeenRun { get; set; }

		public bool IsPickup => !this.IsDelivery;

		public bool IsDelivery
		{
			get {
				// The stored choice is hidden whenever the delivery module is off or Modules is
				// still null, even if it was set while the module was on.
				if (this.Modules?.Delivery ?? false)
					return m_IsDelivery;
                else
					return false;
			}

			set {
				// Setting true while delivery is disabled stores false, so turning the module on
				// later does not bring back an old delivery choice.
				if (this.Modules?.Delivery ?? false) {
					m_IsDelivery = value;
				} else {
					m_IsDelivery = false;
				}
			}
		}

		/// <summary>
		/// Falls back to PickUp whenever delivery is not both enabled and chosen, including before
		/// Modules is set.
		/// </summary>
		public OrderFulfilmentMethod OrderFulfilmentMethod => this.IsDeliveryEnabled && this.IsDelivery ? OrderFulfilmentMethod.Delivery : OrderFulfilmentMethod.PickUp;

		public bool IsDeliveryEnabled => this.Modules != null && this.Modules.Delivery;

		public LocationData DeliveryLocation
		{
			get
			{
				return this.m_DeliveryLocation;
			}

			set
			{
				this.m_DeliveryLocation = value;
			}
		}

		public DeliveryLocationCache DeliveryLocationCache { get; set; }

		/// <summary>
		/// Server Date Time.
		/// </summary>
		public DateTime? AppCurrentDate { get; set; }

		/// <summary>
		/// Server Meal Time.
		/// </summary>
		public MealTimes? AppCurrentMealTime { get; set; }

		/// <summary>
		/// Retrieve the resource assembly name
		/// </summary>
		public string ResourceAssemblyName {
			get {
				// Return
				return this.m_ResourceAssemblyName;
			}
		}

		public Restaurant SelectedRestaurant
		{
			get {
				// Return
				return m_SelectedRestaurant;
			}

			// Set
			set { m_SelectedRestaurant = value; }
		}

		public CountryMenuCache CountryMenu { get; set; }

		public bool RestaurantSelectedInThisSession
		{
			get {
				// Return
				return m_RestaurantSelectedInThisSession;
			}

			// Set
			set { m_RestaurantSelectedInThisSession = value; }
		}

		public RestaurantCache RestaurantCache{ get; set; }
        public bool VersionCheckPromptedInThisSession { get; set; }
        public List<FavouritesPerRestaurant> AllFavourites { get => m_AllFavourites; set => m_AllFavourites = value; }
        public bool OrderSelectRestaurantPopupRequested { get => m_OrderSelectRestaurantPopupRequested; set => m_OrderSelectRestaurantPopupRequested = value; }
        public MenuTabBarViewModel TabBarViewModel { get => m_TabBarViewModel; set => m_TabBarViewModel = value; }
        public bool NotificationPermissionRequested { get => m_NotificationPermissionRequested; set => m_NotificationPermissionRequested = value; }
        public bool LocationPermissionRequested { get => m_LocationPermissionRequested; set => m_LocationPermissionRequested = value; }
        public bool TrackingPermissionRequested { get => m_TrackingPermissionRequested; set => m_TrackingPermissionRequested = value; }
        public bool OrderPickupLocationConfirmed { get => m_OrderPickupLocationConfirmed; set => m_OrderPickupLocationConfirmed = value; }
        public PushNotificationTimer PushNotificationTimer => this.m_PushNotificationTimer;
        public TrackingPermissionTimer TrackingPermissionTimer => this.m_TrackingPermissionTimer;

        public bool GameOrderQualificationIsAvailable
		{
			get {
				var isAvailable = false;

                // Requires the game to be active and its native factory registered before the
                // order qualification window is checked.
                if (this.GameIsActiveAndAvailable) {
                    // A missing bound leaves that side of the window open, and both ends count as
                    // inside it.
                    var from = this.m_ApplicationSettings.AppSettings.Game.OrderQualification.AvailableFrom ?? DateTimeOffset.MinValue;
                    var to = this.m_ApplicationSettings.AppSettings.Game.OrderQualification.AvailableTo ?? DateTimeOffset.MaxValue;

                    isAvailable = DateTimeOffset.Now >= from && DateTimeOffset.Now <= to;
                }

				return isAvailable;
			}
		}

		/// <summary>
		/// Initilize the ApplicationModel
		/// </summary>
		/// <param name="callerPageType"></param>
		public void Init(PageType callerPageType)
		{
			// Init Resource Setting
			m_ResourceAssemblyName = MediaHelper.GetResourcesAssemblyName();

			// Settings come from the cache here because no settings model is passed.
			this.UpdateSettings(callerPageType);
			this.CunnectivityCheck_Init();
			this.PushNotification_Init();
			this.TrackingPermission_Init();
		}

		public void Init(ApplicationState appState, ApplicationSettingsModel appSettings, PageType callerPageType)
		{
			// Init Resource Setting
			m_ResourceAssemblyName = MediaHelper.GetResourcesAssemblyName();

			// The given settings model replaces the cached settings.
			this.UpdateSettings(callerPageType, appSettings);
			this.CunnectivityCheck_Init();
			this.PushNotification_Init();
			this.TrackingPermission_Init();
		}

		/// <summary>
		/// Initilize the ApplicationModel
		/// </summary>
		/// <param name="appSettings"></param>
		/// <param name="callerPageType"></param>
		public void Init(ApplicationSettingsModel appSettings, PageType callerPageType)
		{
			// Init Resource Setting
			m_ResourceAssemblyName = MediaHelper.GetResourcesAssemblyName();

			this.UpdateSettings(callerPageType, appSettings);
			this.CunnectivityCheck_Init();
			// This overload starts the tracking-permission timer before the push-notification
			// timer, the reverse of the other two overloads.
			this.TrackingPermission_Init();
			this.PushNotification_Init();
		}

		/// <summary>
		/// Set Application State
		/// </summary>
		/// <param name="appState"></param>
		public void SetAppState(ApplicationState appState)
		{
			m_AppState = appState;
		}

		/// <summary>
		/// Set Application Tracking State
		/// </summary>
		/// <param name="appTrackingState"></param>
		public void SetAppTrackingState(AppTrackingState appTrackingState)
		{
			m_AppTrackingState = appTrackingState;
		}

		private void UpdateSettings(PageType callerPageType, ApplicationSettingsModel appSettings = null)
		{
			// A null argument falls back to the cached settings, which may themselves be null.
			this.m_ApplicationSettings = appSettings ?? ApplicationSettingsCacheHelper.GetData();

			this.GetModuleSettings(callerPageType);

            //Get Copyright Year
            this.GetCopyrightYear();
		}

		private void GetCopyrightYear()
		{
			// Prefers the server date over the device clock; the invariant culture keeps the year
			// as four Gregorian digits whatever the device culture is.
			if (this.m_ApplicationSettings?.ServerDate != null) {
                this.m_CopyrightYear = this.m_ApplicationSettings.ServerDate.Value.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture);
			} else {
				this.m_CopyrightYear = System.DateTime.Now.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		private void GetModuleSettings(PageType callerPageType)
		{
			try {
				// Store locator comes from local config, while every other module flag comes from
				// the server settings below.
				var config = Config.AppSettings.Modules;

				//Set morule settings from api
				if (this.m_ApplicationSettings.AppSettings != null) {
					// If the server sends no module section, Modules keeps its previous value,
					// which is null on the first call.
					var moduleSettings = this.m_ApplicationSettings?.AppSettings?.Modules;
					if (moduleSettings != null) {
						this.Modules = new Modules {
							Gift = moduleSettings.GiftEnabled,
							Reward = moduleSettings.RewardEnabled,
							RemoteOrder = moduleSettings.RemoteOrderEnabled,
							Voucher = moduleSettings.VoucherEnabled,
							StoreLocator = config.StoreLocator,
							Combo = moduleSettings.ComboEnabled,
							Merchandise = moduleSettings.MerchandiseEnabled,
							Delivery = moduleSettings.DeliveryEnabled,
							Game = moduleSettings.GameEnabled
						};
					}
				}
			} catch (Exception ex) {
				// Any failure while reading config or settings is reported for the caller page and
				// an error popup is shown instead of the exception propagating to Init.
				AppCenterHelper.TrackException(ex, callerPageType);
				PopupMessage.Error(Int32.MinValue, Int32.MinValue, callerPageType);
			}
		}
		#region Cart
		public DateTime? SelectedPickupTime
		{
			get
			{
				return m_SelectedPickupTime;
			}
			set { m_SelectedPickupTime = value; }
		}

		public void ClearCart()
		{
			// Empties the existing cart rather than replacing it, so holders of the Cart reference
			// see the cleared contents; if no cart was created yet, nothing is done.
			this.m_Cart?.Clear();
			this.m_SelectedPickupTime = null;
		}
		#endregion

		public void Logout()
		{
			// Clears the cart and pickup time first, then resets per-user session fields;
			// settings, modules, caches and permission flags are kept.
			this.ClearCart();

			this.m_AllFavourites = null;
			this.m_SelectedRestaurant = null;
			this.m_RestaurantSelectedInThisSession = false;
			this.TokenRereshHasBeenRun = false;
			this.AppCurrentDate = null;
			this.AppCurrentMealTime = null;

			this.m_DeliveryLocation = null;
			// Goes through the property setter, which stores false whether or not delivery is
			// enabled.
			this.IsDelivery = false;
		}

		public void UpdateFavourites(List<FavoriteItem> availableFavourites, string restaurantId, DateTimeOffset? LastUpdated)
		{
			// Replaces the entry for this restaurant: only the first matching entry is removed,
			// and the new one is appended at the end of the list.
			if (this.AllFavourites != null) {
				var restaurant = this.AllFavourites.FirstOrDefault(x => x.RestaurantId == restaurantId);

				if (restaurant != null)
					this.AllFavourites.Remove(restaurant);
			} else {
                // The list is created on the first update, so AllFavourites stays null until then
                // or after Logout.
                this.AllFavourites = new List<FavouritesPerRestaurant>();
			}

            this.AllFavourites.Add(new FavouritesPerRestaurant {
				RestaurantId = restaurantId,
				FavouriteItems = availableFavourites,
				LastUpdated = LastUpdated
			});
		}

		#region Connectivity
		private void CunnectivityCheck_Init()
		{
			// Repeated Init calls keep the existing helper instead of creating another one.
			if (this.m_ConnectivityTest == null)
			{
				// Init
				this.m_ConnectivityTest = new ConnectivityHelper();
			}
		}

		private void PushNotification_Init()
		{
			// The timer is a shared instance; its Init runs only the first time this model picks
			// it up.
			if (this.m_PushNotificationTimer == null)
			{
				// Init
				this.m_PushNotificationTimer = PushNotificationTimer.Instance;
				this.m_PushNotificationTimer.Init();
			}
		}

		private void TrackingPermission_Init()
		{
			if (this.m_TrackingPermissionTimer == null)
			{
				// Init
				this.m_TrackingPermissionTimer = TrackingPermissionTimer.Instance;
				this.m_TrackingPermissionTimer.Init();
			}
		}

		public EnergyUnits EnergyUnit {
			get {
				// Read only while remote ordering is enabled; once cached, the unit is returned
				// even if the module is later turned off, and before that the default enum value
				// is returned.
				if (this.Modules?.RemoteOrder ?? false) {
					if (!this.m_EnergyUnit.HasValue && this.m_ApplicationSettings?.AppSettings?.RemoteOrder?.NutritionEnergyUnits != null)
					{
						this.m_EnergyUnit = this.m_ApplicationSettings?.AppSettings?.RemoteOrder?.NutritionEnergyUnits;
					}
				}

				return this.m_EnergyUnit.GetValueOrDefault();
			}
		}

		/// <summary>
		/// Checks to see if the game module is enabled, the game is active
		/// and the current time lies within its active period
		/// </summary>
		public bool GameIsActive {
			get {
				var isActive = false;

				// The game needs the module flag and the server's active flag together; a missing
				// start or end date leaves that side of the period open, and both ends are
				// inclusive.
				if ((this.Modules?.Game ?? false) && this.m_ApplicationSettings?.AppSettings?.Game?.IsActive == true) {
					var from = this.m_ApplicationSettings.AppSettings.Game.ActiveFrom ?? DateTimeOffset.MinValue;
					var to = this.m_ApplicationSettings.AppSettings.Game.ActiveTo ?? DateTimeOffset.MaxValue;

					isActive = DateTimeOffset.Now >= from && DateTimeOffset.Now <= to;
				}

				return isActive;
			}
		}

        public bool GameIsActiveAndAvailable {
            get {
                var isAvailable = false;

                // Check that the game is included since it relies upon GameProcessor platform-specific native implementation
                if (this.GameIsActive) {
                    // Being active is not enough: without a registered game factory implementation
                    // for the platform the game counts as unavailable.
                    var service = Xamarin.Forms.DependencyService.Get<Game.IGameFactory>();

                    if (service != null) {
                        isAvailable = true;
                    }
                }

                return isAvailable;
            }
        }

        public bool GameOfferClaimInProgress { get; set; } = false;
		#endregion

		public void OnSleep()
		{
			// The connectivity helper is created only by Init, so calling this before Init throws
			// a NullReferenceException; the same holds for OnResume.
			this.m_ConnectivityTest.Disable();
		}

		public void OnResume()
		{
			this.m_ConnectivityTest.Enable();
		}
	}
}
