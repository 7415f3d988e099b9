/*
 * Runs the landing screen's login, register and skip buttons, which stay disabled until
 * application settings are loaded and the app version has passed its check. The constructor either
 * starts the settings download or joins one already running, and listens for the SETTINGS_LOADED
 * and SETTINGS_NOT_LOADED messages. A successful load leads to CheckVersion, and a failed load
 * offers the user a retry. CheckVersion enables the buttons unless a mandatory upgrade is
 * required. Once the buttons are enabled, the tracking flow reads ApplicationModel flags and the
 * tracking cache, then either shows a consent popup once per session or disables tracking.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF.Gestures;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using Xamarin.Forms;
using Analytics = PriroTix.UI.Helpers.AnalyticsServiceHelper;

namespace PriroTix.UI.ViewModels
{
    public class LandingViewModel : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// Each read of a command property builds a new Command. The three navigation commands each
        /// send NavigationHelper to one fixed page.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new Command(Login);
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                return new Command(Register);
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                return new Command(Skip);
            }
        }

        public ICommand ImageTappedCommand
        {
            get
            {
                return new Command(ImageTapped);
            }
        }

        #endregion Commands

        #region Fields
        /// <summary>
        /// Read once in the constructor from the device's bottom safe-area inset, and raised
        /// through OnPropertyChanged so the view can bind to it.
        /// </summary>
        private double m_BottomSafeAreaSize;
        /// <summary>
        /// Backing field for EnableButtons. It starts false and only CheckVersion sets it true, on
        /// its non-mandatory branches.
        /// </summary>
        private bool m_EnableButtons;
        private int m_ImageTappedCount;
        private DateTime? m_ImageTappedStartTime;
        private static bool m_DebugEnabled;
        private bool m_DebugTracking = false;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// The path depends on whether settings are already loaded. If they are not, the buttons
        /// are disabled and both message handlers are subscribed before any load begins. A load is
        /// started only when none is running; otherwise the page waits for the running load's
        /// message. If settings are loaded, the handlers are subscribed only while a load is still
        /// in progress, and the version is checked at once.
        /// </summary>
        public LandingViewModel()
        {
            // Get the bottom area safe size of the device
            BottomSafeAreaSize = Simplicity.UI.XF.Helpers.SafeAreaHelper.BottomSafeAreaSize();

            // Turn off Default Busy Indicator
            ShowDefaultBusyIndicator = false;

            if (!ApplicationModel.Instance.ApplicationSettingsIsLoaded)
            {
                // Disable the buttons until the App Settings are downloaded
                EnableButtons = false;

                // Subscribe the messages
                SubscribeToMessageCenterEvents();

                // The load call is not awaited. IsBusy below stays true while settings are missing
                // or a load is still active.
                if (!AppSettingsHelper.IsInProgress())
                {
                    // Start Loading App Settings
                    AppSettingsHelper.LoadNornenorAppSettingsAsync(PageType.Landing, false, true);
                }

                // Update State
                IsBusy = (!ApplicationModel.Instance.ApplicationSettingsIsLoaded || AppSettingsHelper.IsInProgress());
            }
            else
            {
                // Subscribe the messages if in progress
                if (AppSettingsHelper.IsInProgress())
                {
                    // CheckVersion still runs immediately below, and it runs again when this
                    // load's SETTINGS_LOADED message arrives.
                    SubscribeToMessageCenterEvents();
                }

                // Check the Version
                CheckVersion();
            }
        }
        #endregion Constructors

        #region Properties
        public double BottomSafeAreaSize
        {
            get { return m_BottomSafeAreaSize; }
            set { m_BottomSafeAreaSize = value; OnPropertyChanged(nameof(BottomSafeAreaSize)); }
        }
        /// <summary>
        /// Reads the live loaded flag instead of a field, and raises no change notification of its
        /// own.
        /// </summary>
        public bool EnableSkipButton
        {
            get { return ApplicationModel.Instance.ApplicationSettingsIsLoaded; }
        }
        public bool EnableButtons
        {
            get { return m_EnableButtons; }
            set
            {
                m_EnableButtons = value;
                OnPropertyChanged(nameof(EnableButtons));
            }
        }


        #endregion Properties
        #region Methods

        /// <summary>
        /// Removes both settings handlers when the page unloads, so messages from a later load no
        /// longer reach this view model.
        /// </summary>
        protected override void OnUnload()
        {
            base.OnUnload();
            Xamarin.Forms.MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_LOADED");
            Xamarin.Forms.MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_NOT_LOADED");
        }

        /// <summary>
        /// Both subscriptions are keyed on MessagingHelper.MsgObj as the sender. The success
        /// handler removes both subscriptions before checking the version, so one subscription
        /// leads to at most one CheckVersion. The failure handler is not removed, so a retry that
        /// fails again shows the retry popup again.
        /// </summary>
        public void SubscribeToMessageCenterEvents()
        {
            // Subscribe to be notified if the App Settings are loaded successfully
            Xamarin.Forms.MessagingCenter.Subscribe<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_LOADED", (sender) =>
            {
                Xamarin.Forms.MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_LOADED");
                Xamarin.Forms.MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_NOT_LOADED");

                // The message can arrive after this view model is disposed; in that case the
                // version check is skipped.
                if (!IsDisposed)
                {
                    CheckVersion();
                }
            });

            // Subscribe to be notified if the App Settings are loaded failed
            Xamarin.Forms.MessagingCenter.Subscribe<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_NOT_LOADED", async (sender) =>
            {
                if (!IsDisposed)
                {
                    // Clears the busy state so the retry popup is not covered by the busy
                    // indicator.
                    IsBusy = false;

                    // Ask user if they want to retry
                    if (await RetryDownloadAppSettingsAsync() == PopupDialogResult.Ok)
                    {
                        // Checks again because settings may have loaded while the popup was open.
                        // IsBusy then follows whether the new load is still running.
                        if (!ApplicationModel.Instance.ApplicationSettingsIsLoaded)
                        {
                            IsBusy = true;
                            AppSettingsHelper.LoadNornenorAppSettingsAsync(PageType.Landing, false, true);
                            IsBusy = AppSettingsHelper.IsInProgress();
                        }
                    }
                }
            });
        }

        private void Login(object obj)
        {
            NavigationHelper.GoTo(PageType.Login);
        }

        private void Register(object obj)
        {
            NavigationHelper.GoTo(PageType.Registration);
        }

        private void Skip(object obj)
        {
            NavigationHelper.GoTo(PageType.Home);
        }

        private void ImageTapped(object obj)
        {

        }

        /// <summary>
        /// Runs once settings are available. When the app version may not run, the mandatory dialog
        /// is shown, its action opens the app store, and EnableButtons is not set. Otherwise an
        /// optional upgrade prompt is shown at most once per session, and the buttons are enabled
        /// whether or not the user upgrades. The tracking flow starts only after the buttons are
        /// enabled.
        /// </summary>
        private async void CheckVersion()
        {
            IsBusy = false;

            // Check if app version is ok to run
            if (!VersionCheckHelper.IsAppVersionOkToRun())
            {
                // If not, then the App needs to be upgraded, it is mandatory
                PopupDialogResult dialogResult = await VersionCheckHelper.ShowAppUpgradeMandatoryDialogAsync(async () =>
                {
                    await VersionCheckHelper.OpenAppStoreAsync();
                });
            }

            // Check if an optional in app upgrade is available, prompt user if this is the case
            else if (VersionCheckHelper.IsUpdateAvailable() && !ApplicationModel.Instance.VersionCheckPromptedInThisSession)
            {
                // Set before the dialog is awaited, so a second CheckVersion call made during the
                // await does not prompt again.
                ApplicationModel.Instance.VersionCheckPromptedInThisSession = true;

                PopupDialogResult dialogResult = await VersionCheckHelper.ShowAppUpgradeOptionalDialogAsync();
                if (dialogResult == PopupDialogResult.Ok)
                {
                    await VersionCheckHelper.OpenAppStoreAsync();
                }

                EnableButtons = true;
            }
            else
            {
                EnableButtons = true;
            }

            // Tracking consent is only asked about once the buttons are enabled.
            if (EnableButtons)
            {
                CheckTrackingAuthorization(GetAppTrackingState());
            }
        }

        /// <summary>
        /// Builds an error popup whose OK button shows the retry text and whose other button text
        /// is an empty string, then returns the user's choice. The caller retries only on Ok.
        /// </summary>
        private async Task<PopupDialogResult> RetryDownloadAppSettingsAsync()
        {
            // Get the popup strings
            string okButtonText = AppResources.LandingPage.Retry_Button;

            // Create popup dialog
            DefaultPopupPage popupPage = new DefaultPopupPage(AppResources.ErrorMessages.General_ErrorMessage_Title,
                                                                AppResources.LandingPage.Retry_Message, string.Empty, okButtonText);

            return await popupPage.ShowDialogAsync();
        }

        #endregion Methods

        #region Tracking

        /// <summary>
        /// Does nothing when there is no tracking state or tracking is already enabled. Otherwise
        /// the popup is shown only if it was not requested this session and the cache either shows
        /// the user never answered or shows a show-later request whose UTC time has passed. Every
        /// other case disables tracking, including null cache data. Example: with HaveAsked and
        /// ShouldShowLater true, a NextTimeToShow one hour ago shows the popup, while one tomorrow
        /// disables tracking.
        /// </summary>
        private async void CheckTrackingAuthorization(AppTrackingState appTrackingState)
        {
            if (appTrackingState != null)
            {
                if (!TrackingHelper.IsTrackingEnabled())
                {
                    if (!ApplicationModel.Instance.TrackingPermissionRequested)
                    {
                        TrackingCacheData data = await TrackingCacheHelper.GetDataAsync();

                        if ((data != null) && (!data.HaveAsked || (data.HaveAsked && data.ShouldShowLater && data.NextTimeToShow < DateTime.UtcNow)))
                        {
                            ShowTrackingPermissionRequestPopup();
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
        /// The session flag is set before the popup is awaited, so the request is made once per
        /// session. RegisterTracking and SkipTracking are passed as the popup's two button actions.
        /// </summary>
        private async void ShowTrackingPermissionRequestPopup()
        {
            if (!ApplicationModel.Instance.TrackingPermissionRequested)
            {
                AnalyticsServiceHelper.TrackPopup(PromptType.Explanation, SpecificPromptType.AppTracking);

                ApplicationModel.Instance.TrackingPermissionRequested = true;

                await PopupMessage.ShowOkCancelMessageAsync("Bread", AppResources.HomePage.Popup_Title_TrackingRequest,
                    AppResources.HomePage.Popup_Message_TrackingRequest, AppResources.HomePage.Popup_Button_Ok_TrackingRequest,
                    AppResources.HomePage.Popup_Button_Cancel_TrackingRequest, new Action(RegisterTracking), new Action(SkipTracking));
            }


        }

        /// <summary>
        /// Registers tracking with analytics and tells the cache not to show the prompt again.
        /// Without a tracking state it does neither, and the cache is left unchanged.
        /// </summary>
        private void RegisterTracking()
        {
            AppTrackingState appTrackingState = GetAppTrackingState();
            if (appTrackingState != null)
            {
                TrackingHelper.RegisterTrackingToAnalytics(appTrackingState);

                TrackingCacheHelper.DontShowAgain();
            }
        }

        /// <summary>
        /// Cancel path: asks the tracking cache to show the prompt again later instead of never.
        /// </summary>
        private void SkipTracking()
        {

            TrackingCacheHelper.ShowAgainLater();
        }

        /// <summary>
        /// Turns tracking off for the current tracking state; nothing happens when no state is
        /// available.
        /// </summary>
        private void DisableTracking()
        {
            AppTrackingState appTrackingState = GetAppTrackingState();
            if (appTrackingState != null)
            {
                TrackingHelper.DisableTracking(appTrackingState);
            }
        }

        #endregion Tracking
    }
}
