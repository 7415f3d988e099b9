/*
 * Drives the app through start-up on the PhoneApp host: a first start with no saved state, a
 * restart after signing in, a start from an app link and a link sent while running, and sleeping
 * and resuming around a network drop. Each test moves through the screens by waiting for a page
 * type or a visible text, tapping texts taken from the app's string resources, and pressing back.
 */
using System;
using System.Linq;
using PhoneHost;
using PriroTix.UI.Views;
using Simplicity.UI.XF.Popup;
using Xamarin.Essentials;
using Xunit;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>The app starts on the phone stand-in as it starts on a phone.</summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets
        /// its own PhoneApp.
        /// </summary>
        private readonly PhoneApp m_Phone = new PhoneApp();

        public void Dispose()
        {
            m_Phone.Dispose();
        }

        [Fact]
        public void WithoutSavedStateTheLandingPageOpensSignInAndRegistrationOnceTheSettingsLoad()
        {
            m_Phone.Start();

            m_Phone.WaitFor<LandingPage>();
            m_Phone.Tap(Strings.LandingPage.Login);
            m_Phone.WaitFor<LoginPage>();
            m_Phone.Screen.Back();
            m_Phone.WaitFor<LandingPage>();
            m_Phone.Tap(Strings.LandingPage.Register);
            m_Phone.WaitFor<RegistrationPage1>();
        }

        [Fact]
        public void ASavedSignInStartsOnTheHomePage()
        {
            m_Phone.Start();
            // First throws if the store holds no account whose registration is complete.
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));

            // The second start checks that the sign-in survives a restart.
            m_Phone.Start();

            m_Phone.WaitFor<HomePage>();
        }

        [Fact]
        public void ALinkToHomeReachesHomeAndAnUnknownLinkFallsBackToLanding()
        {
            m_Phone.Start(new Uri($"{m_Phone.Origin}/ul/no-such-page"));
            m_Phone.WaitForText(Strings.LandingPage.Login, true);
            Assert.IsType<LandingPage>(PhonePlatform.CurrentPage);

            m_Phone.App.SendOnAppLinkRequestReceived(new Uri($"{m_Phone.Origin}/ul/page/home"));

            m_Phone.WaitFor<HomePage>();
        }

        [Fact]
        public void SleepStopsWatchingTheNetworkAndResumeWatchesItAgain()
        {
            m_Phone.Start();
            m_Phone.WaitForText(Strings.LandingPage.Login, true);

            m_Phone.Sleep();
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            PhoneApp.Pump(TimeSpan.FromMilliseconds(500));
            // Cutting the network while asleep must raise no popup; access comes back before
            // resuming, so the popup seen later can only come from the drop after Resume.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);

            m_Phone.Resume();
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            m_Phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Any(), "the no-connection popup");
        }
    }
}
