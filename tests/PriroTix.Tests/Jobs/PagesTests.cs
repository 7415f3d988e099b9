/*
 * Opens every page type through NavigationHelper.GoToAsync in one signed-in session and checks
 * that each comes up as a new page of the expected class. Open catches any failure, notes it with
 * its page type and the exception, and returns null so the remaining pages still run; the single
 * assertion at the end reports every note at once. Some pages are given what earlier ones
 * produced: the registration and restaurant-finder pages get the view model of their first page.
 * The ordering pages need a restaurant chosen partway through. Parameters come from the server
 * Store's seeded menu, combos and accounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltebexApi;
using Peltebex.Order.Models;
using PhoneHost;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Views;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.Jobs
{
    /// <summary>Every page of the program opens with its view model on the phone stand-in.</summary>
    public class PagesTests : IDisposable
    {
        private readonly PhoneApp m_Phone = new PhoneApp();
        /// <summary>
        /// Collected by Open, one line of text per page that did not come up; only the final
        /// assertion reads it.
        /// </summary>
        private readonly List<string> m_Failures = new List<string>();

        public void Dispose()
        {
            m_Phone.Dispose();
        }

        [Fact]
        public void EveryPageNavigationHelperOpensComesUpWithItsViewModel()
        {
            // The seed is read before Start, so the test uses the same data the server will serve.
            Seed seed = m_Phone.Store.Data;
            // The product must have at least one build; a null Builds compares false and is
            // skipped.
            MenuProduct product = seed.Menu.Products.First(p => p.Builds?.Length > 0);
            SeedCombo combo = seed.Combos.First();
            m_Phone.Start();
            m_Phone.SignIn(seed.Accounts.First(a => a.RegistrationComplete));

            Open<HomePage>(PageType.Home);
            Open<MenuMoreAboutPage>(PageType.MenuMoreAbout);
            Open<ChangePasswordPage>(PageType.ChangePassword);
            // If the first page fails, registration is null and the later registration pages get
            // null too, so they fail and get noted instead of throwing here.
            RegistrationViewModel registration = Open<RegistrationPage1>(PageType.Registration)?.BindingContext as RegistrationViewModel;
            Open<RegistrationPage2>(PageType.Registration2, registration);
            Open<RegistrationPage3>(PageType.Registration3, registration);
            Open<RegistrationPage4>(PageType.Registration4, registration);
            Open<CompleteRegistrationPage>(PageType.CompleteRegistration);
            Open<EditProfilePage>(PageType.EditProfile);
            Open<ForgottenPasswordPage>(PageType.ForgottenPassword);
            Open<LoginPage>(PageType.Login);
            Open<ResetPasswordPage>(PageType.ResetPassword, "reset-code");
            Open<UnSubscribePage>(PageType.UnSubscribe, "email", "submission");
            Open<MenuMoreSupportPage>(PageType.MenuMoreSupport);
            Open<TransactionsPage>(PageType.Transactions);
            Open<NornenorPage>(PageType.Nornenor);
            Open<TopUpPage>(PageType.TopUp);
            Open<DeveloperPage>(PageType.Developer);
            Open<OrderCategoryPage>(PageType.Favourites);
            Open<OrderCategoryPage>(PageType.Category, seed.Menu.Categories.First().Id);
            Open<MenuMoreNornenorPage>(PageType.MenuMoreNornenor);
            Open<MenuMoreMyAccountPage>(PageType.MenuMoreMyAccount);
            Open<NotificationPage>(PageType.Notification);
            Open<ManageWalletPage>(PageType.ManageWallet);
            Open<LostOrStolenPage>(PageType.LostOrStolenCard);
            Open<MergeCardsPage>(PageType.MergeCards);
            Open<NornenorMemberOfferPage>(PageType.NornenorMemberOffer);
            Open<OrderHistoryPage>(PageType.OrderHistory);
            // The smallest CompletedOrder the page is given: a number, an RSN and an empty item
            // list.
            Open<OrderHistoryItemPage>(PageType.OrderHistoryItem, new CompletedOrder { OrderNumber = "1", OrderRsn = "order-rsn", OrderHistoryItems = new List<OrderHistoryItem>() });
            Open<OrderCustomisationPage>(PageType.OrderEdit, product.MasterProductId);
            Open<ComboPage>(PageType.Combo, combo.Builds.First(), combo.Promotion.MasterPromotionId, (decimal?)combo.BundledPrice);
            Open<CartPage>(PageType.Cart);
            // The order time and the offers belong to a chosen restaurant (without one the page
            // closes itself, the offers ask for one):
            // choose the open-all-day one from the list home loaded, as the restaurant finder does.
            RestaurantCache cache = RestaurantCacheHelper.GetData();
            // One chained assignment selects the restaurant in the cache and in ApplicationModel.
            // This code runs outside Open's try, so a missing "1001" fails the whole test at once
            // instead of being noted.
            cache.CurrentSelectedRestaurant = ApplicationModel.Instance.SelectedRestaurant = cache.RestaurantLocationList.First(r => r.Id == "1001");
            RestaurantCacheHelper.SaveDataAsync(cache);
            Open<OrderCategoryPage>(PageType.Offers);
            Open<ChangeOrderDateTimePage>(PageType.ChangeOrderDateTime);
            Open<ReorderPage>(PageType.Reorder, ApplicationModel.Instance.Cart);
            Open<OrderPaymentPage>(PageType.OrderPayment);
            Open<OrderConfirmationPage>(PageType.OrderConfirmation, "order-rsn");
            Open<CheckoutPage>(PageType.Checkout);
            Open<DeleteAccountPage>(PageType.DeleteAccount);
            FindPeltebexViewModel restaurants = Open<FindPeltebexPage1>(PageType.FindPeltebexPage1)?.BindingContext as FindPeltebexViewModel;
            Open<FindPeltebexPage2>(PageType.FindPeltebexPage2, restaurants);
            Open<FindPeltebexPage3>(PageType.FindPeltebexPage3, restaurants);
            // Each of these opens a WebViewPage; the snapshot in Open makes sure a fresh one is
            // found every time instead of one left from the loop before.
            foreach (PageType web in new[] { PageType.PrivacyPolicy, PageType.TermsAndConditions, PageType.FAQ, PageType.PeltebexListens, PageType.eGift,
                PageType.eGiftTermsAndConditions, PageType.RedemptionTable, PageType.GameFAQ, PageType.GameHowToPlay, PageType.GameTAndC, PageType.PaymentGateway,
                PageType.Menu, PageType.Merchandise })
            {
                Open<WebViewPage>(web);
            }
            Open<WebViewPage>(PageType.DeliveryTracking, "order-rsn");
            Open<WebViewPage>(PageType.Advertisement, "Advertisement", m_Phone.Origin + "/web/menu", false);
            Open<WebViewPageGreen>(PageType.FreshStory);
            Open<OrderLandingPage>(PageType.OrderLanding);
            Open<MenuMorePage>(PageType.MenuMore);

            // The message lists every noted failure on its own line, so one run shows every page
            // that failed.
            Assert.True(m_Failures.Count == 0, string.Join(Environment.NewLine, m_Failures));
        }

        /// <summary>
        /// Opens a page through NavigationHelper as the app does and waits until it is shown; notes a
        /// failure (with what went wrong) and returns null if it is not.
        /// </summary>
        private T Open<T>(PageType type, object parameter1 = null, object parameter2 = null, object parameter3 = null) where T : Page
        {
            try
            {
                // A page's own message left open by the page before (e.g. an order that is not
                // found) is answered first with its last button, as a user would.
                foreach (PopupPage popup in PopupNavigation.Instance.PopupStack.Reverse().ToList())
                    ((IButtonController)popup.Descendants().OfType<Button>().Last(b => b.IsVisible)).SendClicked();
                m_Phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0, "the open popups to close");
                // Taken before navigating so that a page of the same class opened earlier
                // (OrderCategoryPage three times, WebViewPage many times) is not mistaken for the
                // new one.
                List<Page> before = PhonePlatform.ShownPages.ToList();
                Task navigation = NavigationHelper.GoToAsync(new NavigationArgs(type, parameter1, parameter2, parameter3));
                m_Phone.WaitUntil(() => navigation.IsCompleted, $"{type} to open");
                // The task is waited for by pumping; GetResult then rethrows any exception the
                // navigation ended with, so it is caught and noted.
                navigation.GetAwaiter().GetResult();
                T page = null;
                // The newest matching page not in the snapshot is captured through the assignment
                // inside the lambda.
                m_Phone.WaitUntil(() => (page = PhonePlatform.ShownPages.OfType<T>().LastOrDefault(p => !before.Contains(p))) != null, $"{type}: a new {typeof(T).Name}");
                // Lets the new page's first work run before the next navigation starts on top of
                // it.
                PhoneApp.Pump(TimeSpan.FromMilliseconds(300));
                return page;
            }
            catch (Exception e)
            {
                m_Failures.Add($"{type} ({typeof(T).Name}): {e}");
                return null;
            }
        }
    }
}
