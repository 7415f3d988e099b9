/*
 * Drives the app through the More tab and the features reached from it, one PhoneApp per test:
 * each test starts the app, taps and types through PhoneApp's helpers, then asserts on the page
 * shown, the popups, the texts on screen or a static flag. xUnit builds a new MoreTests for each
 * Fact, so every test has its own server, Store and state folder, and Dispose tears them down
 * afterwards. Tests that need other server settings change the Store's seed before Start, because
 * the launch reads them. Calling Start again counts as the next launch, which is how the rate-app
 * test checks what survives a restart.
 */
using System;
using System.IO;
using System.Linq;
using PhoneHost;
using PhoneHost.Services;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Views;
using Simplicity.UI.XF.Effects;
using Simplicity.UI.XF.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>The More tab and its pages, web pages, the version check, offline, the developer page and the game.</summary>
    public class MoreTests : IDisposable
    {
        private readonly PhoneApp m_Phone = new PhoneApp();

        public void Dispose()
        {
            // Runs after each test, whether it passed or failed: it ends the app's process, stops
            // the server, restores the state folder variable and deletes the folder.
            m_Phone.Dispose();
        }

        [Fact]
        public void EachMoreEntryLeadsWhereTheCodeSays()
        {
            m_Phone.Start();
            // First throws if the seed has no account with RegistrationComplete set.
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.WaitFor<MenuMorePage>();

            // Every Open and OpenWeb ends by waiting for MenuMorePage, so each entry is tapped
            // from More no matter what came before it.
            Open<MenuMoreMyAccountPage>(Strings.Menu.MyAccount_Title);
            Open<MenuMoreNornenorPage>(Strings.Menu.Nornenor);
            Open<MenuMoreAboutPage>(Strings.Menu.About_Title);
            Open<TopUpPage>(Strings.Menu.TopUpNornenor);
            // Find falls back to a Contains match when no item has exactly this text, so the
            // address is found whatever token follows "token=".
            OpenWeb(Strings.Menu.FAQ, "/web/handoff/faq?token=");
            OpenWeb(Strings.Menu.SendFeedback, "/web/listens");
            OpenWeb("Merchandise", "/web/handoff/merchandise?token=");
            OpenWeb(Strings.eGiftPage.PageTitle, "/web/handoff/egift?token=");
        }

        [Fact]
        public void WebPagesShowTheirAddressAndHandAppLinksToTheApp()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.Tap(Strings.Menu.About_Title);
            m_Phone.WaitFor<MenuMoreAboutPage>();
            m_Phone.Tap(Strings.Menu.FreshStory);
            m_Phone.WaitFor<WebViewPageGreen>();
            // The web page shows its address as text, which is how the test checks where it went.
            m_Phone.WaitForText(m_Phone.Origin + "/web/fresh-story");
            m_Phone.Screen.Back();
            m_Phone.Tap(Strings.Menu.PrivacyPolicy);
            // The item whose text is the address is taken to be the WebView itself; the cast
            // throws if some other element shows that text.
            WebView web = (WebView)m_Phone.WaitForText(m_Phone.Origin + "/web/privacy-policy").Element;

            // A page of the site stays in the web view; the payment's return address goes back to the app with its error.
            Navigate(web, m_Phone.Origin + "/web/terms-and-conditions");
            // Nothing should change here, so there is nothing to wait for; a fixed 300 ms pump
            // gives the app time to react before the assert checks it stayed.
            PhoneApp.Pump(TimeSpan.FromMilliseconds(300));
            Assert.IsType<WebViewPage>(PhonePlatform.CurrentPage);
            // The status 99 has to come back in the formatted error text, and the app has to leave
            // the web view.
            Navigate(web, m_Phone.Origin + "/top-up?paymentstatus=99");
            m_Phone.WaitForText(string.Format(Strings.ErrorMessages.Payment_Error_Default, "99"));
            // The error message is a PopupPage on top of the stack, so popups are skipped to find
            // the page underneath it.
            Assert.IsType<MenuMoreAboutPage>(PhonePlatform.ShownPages.Last(page => !(page is PopupPage)));
        }

        [Fact]
        public void AVersionBelowTheMinimumMustUpgradeFromTheStore()
        {
            // Raised before Start so the launch reads this minimum from the server.
            m_Phone.Store.Data.AppSettings.AppSettings.VersionCompatibility.MinimumVersion = new Peltebex.NornenorSettings.Models.ApplicationVersion(99, 0, 0, 0);
            m_Phone.Start();

            // LastOrDefault is the topmost popup, or null while none is shown.
            m_Phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is VersionUpgradeMandatoryPopupPage, "the upgrade popup");
            m_Phone.Tap(Strings.VersionCheck.UpdateAvailable_Mandatory_Confirmation_ButtonText);

            // The app hands the store address to ExternalApps instead of opening it itself; Opened
            // records each address handed over.
            m_Phone.WaitUntil(() => ExternalApps.Opened.Contains(m_Phone.Origin + "/web/app-store"), "the store to open");
        }

        [Fact]
        public void WithoutInternetTheAppSaysSoAndLoadsItsSettingsWhenItReturns()
        {
            m_Phone.Start();
            // Cut off after Start, so the app has already begun its launch when the network goes
            // away.
            Connectivity.SetNetworkAccess(NetworkAccess.None);

            m_Phone.WaitForText(Strings.ErrorMessages.ConnectionErrorMessage);
            m_Phone.Tap(Strings.ErrorMessages.Button_OK);
            m_Phone.WaitFor<LandingPage>();
            PhoneApp.Pump(TimeSpan.FromSeconds(1));
            // The one-second pump lets the page settle; after it, no item showing the Login text
            // may be tappable while the phone is offline.
            Assert.Null(m_Phone.Screen.Items.FirstOrDefault(item => item.Text == Strings.LandingPage.Login && item.CanTap));

            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            // Tap waits up to PhoneApp.Timeout for Login to become tappable, so this passes only
            // once the app has noticed the internet is back.
            m_Phone.Tap(Strings.LandingPage.Login);
            m_Phone.WaitFor<LoginPage>();
        }

        /// <summary>The developer page's view model is empty in the code: the export and import it rests on, through the phone's cache folder.</summary>
        [Fact]
        public void TheCacheIsWrittenToAFileInTheCacheFolderAndReadBack()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            string state = (string)Application.Current.Properties["APP-STATE"];

            CacheHelper.Export("State", "APP-STATE");
            // Single throws unless the export left exactly one file in the State folder under the
            // cache path.
            string file = Directory.GetFiles(Path.Combine(new FileSystemHelper().GetCachePath(), "State")).Single();
            // The value is overwritten so that the equality check below can only pass if the
            // import restored it from the file.
            Application.Current.Properties["APP-STATE"] = "{}";
            bool imported = false;
            // The import reports that it is done through the callback, possibly later, so the test
            // pumps until the flag is set.
            CacheHelper.Import("APP-STATE", file, () => imported = true);

            m_Phone.WaitUntil(() => imported, "the import");
            Assert.Equal(state, Application.Current.Properties["APP-STATE"]);
        }

        [Fact]
        public void TheGameOpensFromMoreAndFromItsLinkAndIsMutedWhileAsleep()
        {
            // Both flags are set on the server before Start so the launch sees the game as enabled
            // and active.
            m_Phone.Store.Data.AppSettings.AppSettings.Modules.GameEnabled = true;
            m_Phone.Store.Data.AppSettings.AppSettings.Game.IsActive = true;
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));

            // The link is sent the way the platform delivers one; its last segment has to show up
            // on the game's page as the token text.
            m_Phone.App.SendOnAppLinkRequestReceived(new Uri($"{m_Phone.Origin}/sas/gt/mission-7"));
            m_Phone.WaitForText("Token mission-7");
            m_Phone.Screen.Back();
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.WaitFor<MenuMorePage>();
            m_Phone.Tap("MenuPage.PlaySinkASub");
            // CurrentPage can be null between pages, which is why the null-conditional is there.
            m_Phone.WaitUntil(() => PhonePlatform.CurrentPage?.Title == "Game", "the game");

            // Sleep and Resume each pump for 500 ms, so the mute flag has been updated before it
            // is asserted.
            m_Phone.Sleep();
            Assert.True(GameFactory.IsAudioMuted);
            m_Phone.Resume();
            Assert.False(GameFactory.IsAudioMuted);
        }

        [Fact]
        public void AfterAnOrderHomeAsksToRateTheAppAndMaybeLaterWaitsTheConfiguredTime()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            System.Threading.Tasks.Task completed = RateAppHelper.CompletedOrderAsync();
            // WaitUntil pumps the phone while it waits, so the phone keeps running until the task
            // completes.
            m_Phone.WaitUntil(() => completed.IsCompleted, "the order to be noted");

            // The second Start is the next launch, and the state folder keeps the noted order
            // across it.
            m_Phone.Start();
            // These texts are looked up by resource name through the ResourceManager.
            m_Phone.WaitForText(Strings.HomePage.ResourceManager.GetString("Popup_Message_RateApp"));
            m_Phone.Tap(Strings.HomePage.ResourceManager.GetString("Popup_Button_Later_RateApp"));
            m_Phone.WaitUntil(() => RateAppHelper.GetData().ShouldAskLater, "the answer to be kept");

            // The later time should be about 30 days ahead; the one-day margin on each side
            // absorbs the time taken by the test. Value throws if no time was stored.
            Assert.InRange(RateAppHelper.GetData().ShouldAskLaterTime.Value, DateTime.UtcNow.AddDays(29), DateTime.UtcNow.AddDays(31));
            m_Phone.Start();
            m_Phone.WaitFor<HomePage>();
            // The third launch: two seconds on Home with no popup shows the later time is
            // respected.
            PhoneApp.Pump(TimeSpan.FromSeconds(2));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        /// <summary>The pass phrases that open the game are kept only as hashes: the taps are read, the phrase is not tried.</summary>
        [Fact]
        public void TapsOnTheAboutTitleAreReadAsMorseCode()
        {
            m_Phone.Start();
            m_Phone.Tap(Strings.LandingPage.Skip);
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.Tap(Strings.Menu.About_Title);
            MenuMoreAboutPage about = m_Phone.WaitFor<MenuMoreAboutPage>();
            TapEffect title = ((Label)m_Phone.WaitForText(Strings.Menu.About_Title).Element).Effects.OfType<TapEffect>().Single();

            // Order matters: a short tap then a long tap reads as ".-", which is the Morse code
            // for A.
            foreach (TapActionType tap in new[] { TapActionType.ShortTap, TapActionType.LongTap })
                title.SendTapped(new TapActionEventArgs(0, tap, DateTime.Now, DateTime.Now, Point.Zero, Point.Zero));

            // The taps are read asynchronously, so the test waits for the message instead of
            // checking it straight away.
            m_Phone.WaitUntil(() => ((MenuMoreAboutViewModel)about.BindingContext).TapMessage == "A", "the taps to read as A");
            Assert.Equal(".-", ((MenuMoreAboutViewModel)about.BindingContext).TapMessageCode);
        }

        private static void Navigate(WebView web, string url)
        {
            ((IWebViewController)web).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url));
        }

        /// <summary>Taps the entry, waits for its page, and goes back to More.</summary>
        private void Open<T>(string entry) where T : Page
        {
            m_Phone.Tap(entry);
            m_Phone.WaitFor<T>();
            // Back from the opened page has to land on More again, otherwise the wait times out.
            m_Phone.Screen.Back();
            m_Phone.WaitFor<MenuMorePage>();
        }

        /// <summary>Taps the entry, waits for a web page showing the address, and goes back to More.</summary>
        private void OpenWeb(string entry, string path)
        {
            m_Phone.Tap(entry);
            m_Phone.WaitFor<WebViewPage>();
            m_Phone.WaitForText(m_Phone.Origin + path);
            m_Phone.Screen.Back();
            m_Phone.WaitFor<MenuMorePage>();
        }
    }
}
