/*
 * Sets up shared services when the app is built, chooses the first page when it starts, and routes
 * incoming deep links. The constructors record how the app was launched (a push message, a
 * universal link or a URL scheme) and call InitializeApp. On Android, OnStart shows SplashPage and
 * waits for the SPLASH_SCREEN_COMPLETED message before calling ApplicationIsReady; other platforms
 * call it at once. ApplicationIsReady runs one-time setup, then picks HomePage or LandingPage from
 * the stored state unless a link is being handled. GoToDeepLinkPage sets m_LinkRequestReceived and
 * navigates, and DeepLinkFallback clears the link flags and, if only the BlankPage placeholder is
 * showing, reruns ApplicationIsReady to choose a normal page.
 */
using FFImageLoading;
using FFImageLoading.Config;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Simplicity.Internationalization.Telephony;
using Simplicity.UI.XF;
using Simplicity.UI.XF.IDependencies;
using Simplicity.UI.XF.PageAnimations;
using PriroTix.Helpers;
using PriroTix.UI.Assets;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Game;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Views;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix
{ 
    public partial class App : Application
    {
        bool m_DebugAppStartup = false;
        /// <summary>
        /// Set by GoToDeepLinkPage. It makes OnStart skip the splash on Android and
        /// ApplicationIsReady skip choosing a page while MainPage exists. ApplicationIsReady and
        /// DeepLinkFallback reset it.
        /// </summary>
        bool m_LinkRequestReceived = false;
        /// <summary>
        /// Guards the one-time setup in ApplicationIsReady, which can be reached from OnStart, the
        /// splash message, GoToDeepLinkPage and DeepLinkFallback.
        /// </summary>
        bool m_ApplicationIsReadyHasRun = false;
        /// <summary>
        /// Kept by the push constructor and handed to OnNotificationMessageReceived after
        /// ApplicationIsReady shows HomePage.
        /// </summary>
        PushNotificationMessage m_PushNotificationMessage;
        bool m_NotificationMessageReceived = false;
        /// <summary>
        /// These two flags are read by InitializeApp to show BlankPage and by ApplicationIsReady to
        /// leave that page alone; DeepLinkFallback clears them.
        /// </summary>
        bool m_IsLaunchedFromUniversalLink = false;
        bool m_IsLaunchedFromUrlScheme = false;
        /// <summary>
        /// Height in device-independent units, also published as the "NavigationBarHeight" resource
        /// so XAML can bind to it.
        /// </summary>
        static double m_NavigationBarHeight;

        public App()
        {
            InitializeComponent();
            InitializeApp();
        }

        public App(PushNotificationMessage message)
        {
            InitializeComponent();
            InitializeApp();
            // The message is kept only when it is non-null with a non-empty Body; otherwise the
            // app starts as if no push arrived.
            if (message != null && !string.IsNullOrEmpty(message.Body))
            {
                m_PushNotificationMessage = message;
                m_NotificationMessageReceived = true;
            }
        }

        public App(bool isLaunchedFromUniversalLink, bool isLaunchFromUrlScheme)
        {
            // Assigned before InitializeApp because InitializeApp reads them on non-Android
            // platforms to decide whether to show BlankPage.
            m_IsLaunchedFromUniversalLink = isLaunchedFromUniversalLink;
            m_IsLaunchedFromUrlScheme = isLaunchFromUrlScheme;
            InitializeComponent();
            InitializeApp();
        }

        private void InitializeApp()
        {
            // Created first because OnStart subscribes to splash messages keyed on this object as
            // the sender type instance.
            MessagingHelper.MsgObj = new MessageCenterData();
            AssemblyHelper.SetMainAssembly(Assembly.GetExecutingAssembly());
            ApplicationModel.Instance.Init(PageType.AppStart);
            DependencyService.Get<IClearCookiesService>().ClearAllCookies();
            DeviceHelper.Init();
            // The Android branch sets no MainPage here; OnStart supplies the splash page instead.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                BackgroundListener.InitListener();
                m_NavigationBarHeight = DependencyService.Get<INavigationBarHelper>().GetHeightInDP();
                Resources.Add("NavigationBarHeight", m_NavigationBarHeight);
            }
            else
            {
                // Image loading uses a custom HTTP handler, keeps the disk cache for 180 days,
                // clears the memory cache on out-of-memory and draws images without fading.
                var config = new Configuration
                {
                    HttpClient = new HttpClient(new PeltebexImageHttpClientHandler()),
                    ClearMemoryCacheOnOutOfMemory = true,
                    DiskCacheDuration = TimeSpan.FromDays(180),
                    FadeAnimationEnabled = false
                };
                ImageService.Instance.Initialize(config);
                AppSettingsHelper.LoadNornenorAppSettings(PageType.AppStart);
                m_NavigationBarHeight = DependencyService.Get<INavigationBarHelper>().GetHeightInDP();
                Resources.Add("NavigationBarHeight", m_NavigationBarHeight);
                DeviceCacheHelper.GetDeviceId_NonAsync();

                // A link launch gets a BlankPage root so that ApplicationIsReady keeps it and
                // DeepLinkFallback can recognise it as a placeholder.
                if (m_IsLaunchedFromUniversalLink || m_IsLaunchedFromUrlScheme)
                {
                    MainPage = new AnimationNavigationPage(new BlankPage());
                }
            }
        }

        protected override void OnStart()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // Only goto splash screen if it isn't a Deep Link
                if (!m_LinkRequestReceived)
                {
                    AnalyticsServiceHelper.TrackNavigation(PageType.AppStart);
                    MainPage = new AnimationNavigationPage(new SplashPage())
                    {
                        BackgroundColor = PeltebexColor.PeltebexGreen
                    };

                    // The callback unsubscribes from both splash messages after building the page,
                    // so a repeated completion message cannot rebuild MainPage; the null source
                    // accepts the message from any sender.
                    MessagingCenter.Subscribe<MessageCenterData>(MessagingHelper.MsgObj, "SPLASH_SCREEN_COMPLETED", (sender) =>
                    {
                        ApplicationIsReady();

                        MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "SPLASH_SCREEN_STARTED");
                        MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "SPLASH_SCREEN_COMPLETED");
                    }, null);
                }          
            }
            else
            {
                ApplicationIsReady();
            }
        }

        public void ApplicationIsReady()
        {
            // Setup runs once per App instance; the page choice below runs on every call.
            if (!m_ApplicationIsReadyHasRun)
            {
                Crashes.SendingErrorReport += OnSendingErrorReport;
                Crashes.SentErrorReport += OnSentErrorReport;
                Crashes.FailedToSendErrorReport += OnFailedToSendErrorReport;
                try
                {
                    // Starts App Center with the Crashes module; any exception is swallowed so the
                    // rest of startup still runs.
                    AppCenter.Start("android=<android-app-secret>;ios=<ios-app-secret>;",
                                       typeof(Crashes));
                }
                catch {}
                
                InitializeTelephony();
                FirstRunHelper.CheckFirstRun();
                DeviceCacheHelper.GetDeviceId_NonAsync();

                // Set only after the calls above succeed; if one throws, the whole block runs
                // again on the next call.
                m_ApplicationIsReadyHasRun = true;
            }

            //Only run this code if it isn't a universal link
            if ((!m_LinkRequestReceived && !m_IsLaunchedFromUniversalLink && !m_IsLaunchedFromUrlScheme) || MainPage == null)
            {
                // Routing: no state gives LandingPage; an expired token records a logout and gives
                // LandingPage; a valid token gives HomePage only if app settings are loaded,
                // otherwise LandingPage.
                ApplicationState appstate = ApplicationStateHelper.GetState();

                if(appstate != null)
                {
                    if(!appstate.TokenExpired)
                    {
                        ApplicationModel.Instance.SetAppState(appstate);
                        var NornenorSettings = ApplicationModel.Instance.ApplicationSettings;
                        if(NornenorSettings.AppSettings != null )
                        {
                            AnalyticsServiceHelper.TrackNavigation(PageType.Home);

                            // PushOptIn is nullable; only an explicit true starts registration.
                            if (appstate.PushOptIn.HasValue && appstate.PushOptIn.Value )
                            {
                                //Start up push notifications in a background task
                                Task.Run(() => 
                                {
                                    if (PushNotificationHelper.AreNotificationsEnabled(false))
                                    {
                                        PushNotificationHelper.Register(false);
                                    }
                                });
                            }

                            MainPage = new AnimationNavigationPage(new HomePage());
                            if(m_NotificationMessageReceived)
                            {
                                // The pending push message is handed on only after HomePage is in
                                // place.
                                OnNotificationMessageReceived(m_PushNotificationMessage);
                            }
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackNavigation(PageType.LandingPage);
                            MainPage = new Simplicity.UI.XF.NavigationPage(new LandingPage());
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackLogout(default(PageType),true,false);
                        AnalyticsServiceHelper.TrackNavigation(PageType.LandingPage);
                        MainPage = new Simplicity.UI.XF.NavigationPage(new LandingPage());
                    }
                }
                else
                {
                    AnalyticsServiceHelper.TrackNavigation(PageType.LandingPage);
                    MainPage = new Simplicity.UI.XF.NavigationPage(new LandingPage());
                }
            }
            else if (m_LinkRequestReceived)
            {
                m_LinkRequestReceived = false;
            }
        }

        /* Use this opportunity to configure some of the stuff we know early on that we'll need in 
        * things like register flow. */
        private void InitializeTelephony()
        {
            // Phone numbers always include the country code, and the default country comes from
            // AppSettings.DefaultIDD.
            PhoneNumberConfigurationOptions opts = new PhoneNumberConfigurationOptions();
            opts.AlwaysIncludeCountryCode = true;
            opts.DefaultCountry = CountryPhoneInfo.FromCountryCode(AppSettings.DefaultIDD);
            PhoneNumberConfiguration.Configure(opts);
        }

        #region Crashes

        private void OnFailedToSendErrorReport(object sender, FailedToSendErrorReportEventArgs e)
        {

        }
        private void OnSentErrorReport(object sender, SentErrorReportEventArgs e)
        {

        }
        protected virtual void OnSendingErrorReport(object sender, SendingErrorReportEventArgs e)
        {

        }

        #endregion

        protected override void OnSleep()
        {
            ApplicationModel.Instance.OnSleep();
            // Game audio is muted only when a game is active and a game factory is registered.
            if( ApplicationModel.Instance.GameIsActive )
            {
                IGameFactory gFactory = DependencyService.Get<IGameFactory>();
                if (gFactory != null)
                {
                    gFactory.MuteAudio();
                }
            }
        }

        protected override void OnResume()
        {
            // Cleared on every resume so the token refresh can run again.
            ApplicationModel.Instance.TokenRereshHasBeenRun = false;
            ApplicationModel.Instance.OnResume();
            if (ApplicationModel.Instance.GameIsActive)
            {
                IGameFactory gFactory = DependencyService.Get<IGameFactory>();
                if (gFactory != null)
                {
                    gFactory.UnMuteAudio();
                }
            }
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            // The result of GoToDeepLinkPage is not used here.
            GoToDeepLinkPage(uri);
            base.OnAppLinkRequestReceived(uri);
        }

        /// <summary>
        /// Returns true when it navigated, set LandingPage, or handled a token link, even if that
        /// token handling fell back. It returns false on fallback and for a LandingPage target on
        /// Android. Only URIs whose AbsoluteUri contains "/ul/" or "/sas/" are handled; anything
        /// else, or any exception, ends in DeepLinkFallback.
        /// </summary>
        bool GoToDeepLinkPage(Uri uri)
        {
            bool rtVal = false;
            try
            {
                if (uri.AbsoluteUri.Contains("/ul/") || uri.AbsoluteUri.Contains("/sas/") )
                {
                    try
                    {
                        // Set before ApplicationIsReady is called below, so an existing MainPage
                        // is kept rather than replaced.
                        m_LinkRequestReceived = true;
                        DeepLinkPage page = DeepLinkHelper.RedirectToPage(uri);
                        if (page != null)
                        {
                            AppLinkTrackNavigation(page.Page);
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                // Ensures setup has run and a base page exists. Because the flag
                                // is set, an existing MainPage stays and the flag is cleared.
                                ApplicationIsReady();
                                // Token links do not navigate: Parameter1 goes to the game
                                // factory. Without a factory the fallback runs, but rtVal is still
                                // true.
                                if (page.Page == PageType.DeepLinkAddToken)
                                {
                                    IGameFactory gFactory = DependencyService.Get<IGameFactory>();
                                    if (gFactory != null)
                                    {
                                        gFactory.AddTokenFromScan(page.Parameter1);
                                    }
                                    else
                                    {
                                        DeepLinkFallback();
                                    }

                                    rtVal = true;
                                }
                                else if (page.Page != PageType.LandingPage)
                                {
                                    rtVal = true;
                                    NavigationHelper.GoTo(page.Page, page.Parameter1, page.Parameter2);
                                }
                            }
                            else
                            {
                                // Here ApplicationIsReady is not called, so the landing case sets
                                // MainPage directly.
                                if (page.Page == PageType.DeepLinkAddToken)
                                {
                                    IGameFactory gFactory = DependencyService.Get<IGameFactory>();
                                    if (gFactory != null)
                                    {
                                        gFactory.AddTokenFromScan(page.Parameter1);
                                    }
                                    else
                                    {
                                        DeepLinkFallback();
                                    }
                                    rtVal = true;
                                }
                                else if (page.Page == PageType.LandingPage)
                                {
                                    rtVal = true;
                                    MainPage = new Simplicity.UI.XF.NavigationPage(new LandingPage());
                                }
                                else
                                {
                                    rtVal = true;
                                    NavigationHelper.GoTo(page.Page, page.Parameter1, page.Parameter2);
                                }
                            }
                        }
                        else
                        {
                            DeepLinkFallback();
                        }
                    }
                    catch (Exception)
                    {
                        /* In case of any exception go to landingpage */
                        DeepLinkFallback();
                    }
                }
                else
                {
                    /* Not a Universal Link or SAS Link; go to landing page */
                    DeepLinkFallback();
                }
            }
            catch(Exception)
            {
                DeepLinkFallback();
            }

            return rtVal;
        }

        public bool OnDeepLinkRequested(string url)
        {
            // new Uri throws on a null or malformed string before GoToDeepLinkPage's try block, so
            // the caller gets that exception.
            return GoToDeepLinkPage(new Uri(url));
        }

        /* DeepLinkFallback - handles dropping back to LandingPage if the wrong thing gets passed to
        * DeepLinkRequest */
        void DeepLinkFallback()
        { 
            // Clearing all three flags lets the next ApplicationIsReady take the normal
            // page-choice branch.
            m_LinkRequestReceived = false;
            m_IsLaunchedFromUniversalLink = false;
            m_IsLaunchedFromUrlScheme = false;
            var navpage = Application.Current.MainPage?.Navigation;
            if(navpage?.NavigationStack?.Any() == true)
            {
                // Only the BlankPage placeholder from a link launch is replaced; any other root
                // page stays as it is.
                if (navpage.NavigationStack[0] is BlankPage)
                {
                    ApplicationIsReady();
                }
            }
        }

        static void AppLinkTrackNavigation(PageType pageType)
        {
            // Only the listed page types are tracked; any other type records nothing.
            switch (pageType)
            {
                case PageType.Home:
                    AnalyticsServiceHelper.TrackNavigation(PageType.Home);
                    break;
                case PageType.Offers:
                    AnalyticsServiceHelper.TrackNavigation(PageType.Offers);
                    break;
                case PageType.OfferDetails:
                    AnalyticsServiceHelper.TrackNavigation(PageType.OfferDetails);
                    break;
                case PageType.ReferAFriend:
                    AnalyticsServiceHelper.TrackNavigation(PageType.ReferAFriend);
                    break;
                case PageType.LandingPage:
                    AnalyticsServiceHelper.TrackNavigation(PageType.LandingPage);
                    break;
                case PageType.TrackAnOrder:
                    AnalyticsServiceHelper.TrackNavigation(PageType.TrackAnOrder);
                    break;
                case PageType.DeepLinkAddToken:
                    AnalyticsServiceHelper.TrackNavigation(PageType.DeepLinkAddToken);
                    break;
            }
        }

        async void NavigateToPageAsync(Page page)
        {
            // Navigation runs on the main thread because it changes the UI.
            await Device.InvokeOnMainThreadAsync(async() =>
            {
                try
                {
                    // Just push the page on top of the current navigation stack
                    INavigation navPage = Application.Current.MainPage.Navigation;
                    await navPage.PushAsync(page);
                }
                catch
                {
                    // The we just finished scanning the QR code and opened app with a deep link
                    // We don't have a navigation stack
                    // Push Landing Page to provide ability to return back
                    // The pop the root entry on the stack
                    // Finally push the page.
                    INavigation navPage = Application.Current.MainPage.Navigation;
                    // Trace: stack [root] becomes [LandingPage, root], the pop leaves
                    // [LandingPage], and the push gives [LandingPage, page], so Back returns to
                    // LandingPage.
                    Page root = navPage.NavigationStack.FirstOrDefault();
                    navPage.InsertPageBefore(new LandingPage(), root);
                    await navPage.PopAsync();
                    await navPage.PushAsync(page);
                }
            });
        }

        public void OnNotificationMessageReceived(PushNotificationMessage message)
        {
           
        }

        #region NavigationBar Methods
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private void NavigationBar_LeftActionTapped(object sender, EventArgs e)
        {
            // The page can set Handled to cancel the default back navigation.
            var args = new HandledEventArgs();
            View view = (View)sender;
            // Climbs from the tapped view until its direct parent is a Page, which is the page
            // hosting the navigation bar.
            while(!ParentIsPage(view))
                view = (View)view.Parent;
            var thispage = view.Parent as BasePage;
            thispage?.BackButtonTapped(args);
            // If the page did not handle the tap, the default GoBack(true) runs.
            if(!args.Handled)
                NavigationHelper.GoBack(true);
        }

        public bool ParentIsPage(View view)
        {
            // Checks only the direct parent, which lets the two tap handlers stop at the first
            // view placed directly on a page.
            return view.Parent is Page;
        }
        private void NavigationBar_RightActionTapped(object sender, EventArgs e)
        {
            var args = new HandledEventArgs();
            View view = (View)sender;
            while (!ParentIsPage(view))
                view = (View)view.Parent;
            var thispage = view.Parent as BasePage;
            // Unlike the left action, nothing runs by default if the page leaves the tap
            // unhandled.
            thispage?.RightButtonTapped(args);
        }
        #endregion
	}
}
