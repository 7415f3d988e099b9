/*
 * Tests three UI helpers on a bare application started on PhonePlatform. DeepLinkHelper maps
 * app-link paths to a page and its parameters. FutureOrdersCacheHelper drops orders whose time has
 * passed. VersionCheckHelper decides from the served VersionCompatibility settings whether the app
 * may run and whether an update is offered.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.UI
{
    public class HelpersTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private static void StartApp()
        {
            PhonePlatform.StartApplication(() => new Application { MainPage = new ContentPage() });
            PhonePlatform.RunUntilIdle(Timeout);
        }

        /// <summary>
        /// Only the path and query matter to these tests, since the host is fixed; the result is
        /// null when no page matches.
        /// </summary>
        private static DeepLinkPage Open(string pathAndQuery) => DeepLinkHelper.RedirectToPage(new Uri("https://app.example" + pathAndQuery));

        [Fact]
        public void AppLinksOpenThePageTheirPathNamesWithTheirParameters()
        {
            StartApp();

            DeepLinkPage reset = Open("/ul/reset-password?rr=abc123");
            // The reset token comes from the rr query parameter.
            Assert.Equal((PageType.ResetPassword, "abc123"), (reset.Page, reset.Parameter1));

            DeepLinkPage unsubscribe = Open("/ul/unsubscribe/email/F-42");
            Assert.Equal((PageType.UnSubscribe, "email", "F-42"), (unsubscribe.Page, unsubscribe.Parameter1, unsubscribe.Parameter2));

            // rsn is picked out even when another query parameter comes before it.
            DeepLinkPage confirmation = Open("/ul/order/confirmation?x=1&rsn=R77");
            Assert.Equal((PageType.OrderConfirmation, "R77"), (confirmation.Page, confirmation.Parameter1));

            // A missing parameter or an unknown path opens nothing.
            Assert.Null(Open("/ul/reset-password"));
            Assert.Null(Open("/ul/elsewhere"));
        }

        [Fact]
        public async Task FutureOrdersWhoseTimeHasPassedAreDroppedFromTheCache()
        {
            StartApp();
            // Clearing first keeps orders left by earlier tests out of the result.
            await FutureOrdersCacheHelper.ClearCacheAsync();

            // A time one minute ago has passed and one two hours ahead has not, so only "later"
            // should remain.
            await FutureOrdersCacheHelper.AddFutureOrderAsync(new FutureOrderData { OrderRsn = "past", PickupOrDeliveryTime = DateTime.UtcNow.AddMinutes(-1) });
            await FutureOrdersCacheHelper.AddFutureOrderAsync(new FutureOrderData { OrderRsn = "later", PickupOrDeliveryTime = DateTime.UtcNow.AddHours(2) });

            Assert.Equal(new[] { "later" }, (await FutureOrdersCacheHelper.GetDataAsync()).Select(order => order.OrderRsn));
        }

        [Fact]
        public void TheAppRunsUnlessBelowTheMinimumVersionOrAForcedCurrentOne()
        {
            StartApp();
            // Parsing through System.Version gives the four numeric parts needed to build an equal
            // version and one a revision newer.
            Version app = Version.Parse(VersionCheckHelper.AppVersion.ToString());
            ApplicationVersion same = new ApplicationVersion(app.Major, app.Minor, app.Build, app.Revision);
            ApplicationVersion newer = new ApplicationVersion(app.Major, app.Minor, app.Build, app.Revision + 1);

            // Serve replaces the application settings with the given minimum, current and
            // forced-upgrade values before each group of checks.
            void Serve(ApplicationVersion minimum, ApplicationVersion current, bool force) =>
                ApplicationModel.Instance.Init(new ApplicationSettingsModel
                {
                    AppSettings = new ApplicationSettings
                    {
                        VersionCompatibility = new VersionCompatibility { MinimumVersion = minimum, CurrentVersion = current, ForceUpgrade = force, AppStoreUrl = "https://store.example/app" }
                    }
                }, PageType.Version);

            Serve(same, same, true);
            Assert.True(VersionCheckHelper.IsAppVersionOkToRun());
            Assert.True(VersionCheckHelper.IsUpToDate());
            Assert.False(VersionCheckHelper.IsUpdateAvailable());

            // A newer current version without forcing is offered as an update, but the app still
            // runs.
            Serve(same, newer, false);
            Assert.True(VersionCheckHelper.IsAppVersionOkToRun());
            Assert.True(VersionCheckHelper.IsUpdateAvailable());

            // Forcing the newer current version stops the app, and so does a minimum above the
            // app's version.
            Serve(same, newer, true);
            Assert.False(VersionCheckHelper.IsAppVersionOkToRun());

            Serve(newer, newer, false);
            Assert.False(VersionCheckHelper.IsAppVersionOkToRun());
        }
    }
}
