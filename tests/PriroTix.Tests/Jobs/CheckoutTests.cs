/*
 * Drives the app end to end through checkout, payment and what follows it, acting as a user would
 * on a PhoneApp whose Store plays the server. xUnit makes a new instance of the class for each
 * test, so every test builds its own phone and Dispose releases it afterwards. The helpers carry
 * that phone forward in stages. SignInWithItemInCart goes from sign-in to a validated cart,
 * OpenCheckout reaches checkout, and PayWithCredits pays with credits and waits for a confirmation
 * kept as a future order. Steps wait with WaitFor, WaitForText and WaitUntil rather than assume
 * the app has caught up. Assertions read both the screen and the Store's orders, cards and
 * accounts.
 */
using System;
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
using Xamarin.Forms;
using Xunit;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>Checkout, payment, confirmation, order status, history and reorder.</summary>
    public class CheckoutTests : IDisposable
    {
        /// <summary>
        /// One phone per test instance, so each test starts on its own phone and store.
        /// </summary>
        private readonly PhoneApp m_Phone = new PhoneApp();

        public void Dispose()
        {
            m_Phone.Dispose();
        }

        [Fact]
        public void CheckoutAndPayWithCreditsTakesTheCardBalanceAndShowsTheConfirmation()
        {
            // Seeds a signed-in member with the cookie (P300) in a validated cart. The account is
            // kept so its profile and card can be checked after payment.
            SeedAccount account = SignInWithItemInCart("P300");
            OpenCheckout(m_Phone);
            // The checkout shows the profile's first and last names joined by a space, which also
            // shows the profile has loaded.
            m_Phone.WaitForText(account.Profile.FirstName + " " + account.Profile.LastName);
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);
            m_Phone.WaitFor<OrderPaymentPage>();
            // Apply puts the card's credits against the order before the second Proceed pays with
            // them.
            m_Phone.Tap(Strings.OrderPaymentPage.Apply);
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);

            m_Phone.WaitFor<OrderConfirmationPage>();
            // Single fails the test unless exactly one order reached the store.
            OrderRecord order = m_Phone.Store.Orders.Values.Single();
            m_Phone.WaitForText("#" + order.OrderNumber);
            m_Phone.WaitForText("Chocolate Chip Cookie");
            m_Phone.WaitForText("Harbour Street");
            Assert.True(order.Paid);
            Assert.Equal(ConfirmOrderPaymentType.NornenorCredits, order.Payments.Payments.Single().Type);
            // The card's reward balance drops from 5.00 by the order's 1.50, leaving 3.50.
            Assert.Equal(5.0m - 1.5m, m_Phone.Store.Cards[account.Card.CardNumber].Reward);
            // The number sent with the order is the profile's mobile, in international form.
            Assert.Equal("+61 412 345 678", order.Request.Order.Customer.PhoneNumber);
        }

        [Fact]
        public void CreditsTypedAboveWhatAnOrderWithAnOfferOwesPayOnlyWhatItOwes()
        {
            // Starts without SignInWithItemInCart because this cart is built through the offers
            // tile rather than by product id.
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            OrderingTests.ChooseRestaurantForPickup(m_Phone);
            m_Phone.Tap(Strings.OrderLandingPage.TileOffers);
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.WaitForText("$3 off your order");   // the offers loaded: the pills take taps
            m_Phone.Tap("Subs");
            m_Phone.Tap("Chicken Teriyaki");   // $8.50
            m_Phone.WaitFor<OrderCustomisationPage>();
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.WaitForText(Strings.OrderLandingPage.ViewCart);   // the sticky cart, refreshed
            m_Phone.Tap("Offers");
            m_Phone.Tap("$3 off your order");
            m_Phone.Tap(Strings.NornenorMemberOfferPage.OfferAddToOrder);
            m_Phone.WaitFor<CartPage>();
            // The total must come from the server's pricing before checkout opens: the sub's 8.50
            // less the 3.00 offer gives 5.50.
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated && ApplicationModel.Instance.Cart.OrderTotal == 5.50m, "the offer priced by the server");
            OpenCheckout(m_Phone);
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);
            m_Phone.WaitFor<OrderPaymentPage>();
            m_Phone.Type("0.50", "3.50");   // gift dollars: $3.00 more than the page offers beside the $5.00 reward
            m_Phone.Tap(Strings.OrderPaymentPage.Apply);
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);

            m_Phone.WaitFor<OrderConfirmationPage>();
            OrderRecord order = m_Phone.Store.Orders.Values.Single();
            Assert.True(order.Paid);
            // The payments add up to the 5.50 owed, so credits typed above the total do not raise
            // what is paid.
            Assert.Equal(5.50m, order.Payments.Payments.Sum(payment => payment.Value));
        }

        [Fact]
        public void CheckoutRefusesAMobileNumberTheServerFindsInvalid()
        {
            SeedAccount account = SignInWithItemInCart("P300");
            OpenCheckout(m_Phone);

            // A number the server refuses as a mobile.
            EditPhoneNumber("02 9876 5432");
            m_Phone.WaitForText(Strings.CheckoutPage.Validation_Mobile_Invalid);
            // The last tappable item on screen is taken as the error popup's dismiss button.
            m_Phone.Screen.Items.Last(item => item.CanTap).Tap();
            m_Phone.WaitUntil(() => PhonePlatform.CurrentPage is CheckoutPage, "the checkout page");
            m_Phone.WaitForText("412 345 678");
            // The refused number is not saved, and the profile keeps its earlier mobile.
            Assert.Equal("0412345678", m_Phone.Store.FindAccount(account.Profile.ProfileID).Profile.MobileNumber);
        }

        [Fact]
        public void CheckoutSavesAValidNewMobileNumberToTheProfile()
        {
            SeedAccount account = SignInWithItemInCart("P300");
            OpenCheckout(m_Phone);

            EditPhoneNumber("0412 999 888");
            // The check matches by ending, so it holds whatever prefix the stored number carries.
            // While the number is null the condition stays false.
            m_Phone.WaitUntil(() => m_Phone.Store.FindAccount(account.Profile.ProfileID).Profile.MobileNumber?.EndsWith("412 999 888") == true, "the number saved on the server");
        }

        [Fact]
        public void CheckoutDoesNotProceedToPaymentWithoutAValidatedNumber()
        {
            SeedAccount account = SignInWithItemInCart("P300");
            // Changes the profile on the server side, under the store's lock, before checkout
            // loads it. The page therefore loads an invalid number.
            lock (m_Phone.Store.Sync)
                m_Phone.Store.FindAccount(account.Profile.ProfileID).Profile.MobileNumber = "123";
            m_Phone.Tap(Strings.CartPage.Proceed);
            CheckoutPage page = m_Phone.WaitFor<CheckoutPage>();
            // Waits for IsBusy to clear, because the Proceed button's state only means something
            // once the profile has loaded.
            m_Phone.WaitUntil(() => !((BaseViewModel)page.BindingContext).IsBusy, "the profile to load");

            m_Phone.WaitForText("123");
            // WaitForText returns the screen item it found; a CanTap of false shows Proceed stays
            // disabled.
            Assert.False(m_Phone.WaitForText(Strings.TopUpPage.ProceedToPayment).CanTap);
        }

        [Fact]
        public void PayByCardComesBackUnpaidToThePaymentPageThenPaidShowsTheConfirmationAlsoByLinkAndAddsAFavourite()
        {
            SeedAccount account = SignInWithItemInCart("P300");
            OpenCheckout(m_Phone);
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);
            m_Phone.WaitFor<OrderPaymentPage>();
            // The saved card, shown masked except for its last four digits, must appear before
            // Proceed pays by card.
            m_Phone.WaitForText("XXXX 1111");
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);

            // The gateway's page takes no payment: it sends the web view back to the payment page
            // with the payment error, and the order stays unpaid.
            m_Phone.WaitForText(Strings.ErrorMessages.Payment_Error_Title_ResponseCode_U9);
            m_Phone.Tap(Strings.Menu.Ok);
            m_Phone.WaitFor<OrderPaymentPage>();
            OrderRecord unpaid = m_Phone.Store.Orders.Values.Single();
            Assert.False(unpaid.Paid);
            // The card payment was recorded under the gateway's payment id, yet the order stays
            // unpaid and the credits are untouched.
            Assert.Equal("pay-1", unpaid.Payments.Payments.Single(p => p.Type == ConfirmOrderPaymentType.CreditCard).PaymentId);
            Assert.Equal(5.0m, m_Phone.Store.Cards[account.Card.CardNumber].Reward);

            // Paying again: the billing service's word that it was paid comes as the gateway's
            // page opens, and the gateway then sends the web view on to the confirmation.
            OrderRecord order = null;
            // Hooked before the second Proceed so it runs as the web view's page is added. Because
            // order is assigned inside the handler, the handler acts only once, and only on the
            // newly confirmed order rather than the unpaid one.
            m_Phone.App.DescendantAdded += (sender, e) =>
            {
                if (e.Element is WebViewPage && order == null)
                {
                    lock (m_Phone.Store.Sync)
                        m_Phone.Store.MarkPaid(order = m_Phone.Store.Orders.Values.Single(o => o.Confirmed && o != unpaid));
                }
            };
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);
            m_Phone.WaitFor<OrderConfirmationPage>();
            m_Phone.WaitForText("#" + order.OrderNumber);
            // The first order is still unpaid; paying again confirmed a different order.
            Assert.False(unpaid.Paid);
            // An app link carrying the order's rsn opens its confirmation again, as a link from
            // outside the app would.
            m_Phone.App.SendOnAppLinkRequestReceived(new Uri($"{m_Phone.Origin}/ul/order/confirmation?rsn={order.Rsn}"));
            // A set Parent shows the confirmation counted is one placed in the navigation tree.
            m_Phone.WaitUntil(() => PhonePlatform.CurrentPage is OrderConfirmationPage page && page.Parent != null, "the confirmation from the link");
            m_Phone.WaitForText("#" + order.OrderNumber);
            m_Phone.Tap(Strings.OrderHistoryPage.AddToFavourites);
            // The favourite's name field is found by its current text, empty here, and replaced
            // with the name.
            m_Phone.Type(string.Empty, "Afternoon cookie");
            m_Phone.Tap(Strings.OrderHistoryPage.AddToMyFavourites);
            m_Phone.WaitUntil(() => m_Phone.Store.FindAccount(account.Profile.ProfileID).Favourites.Count > 0, "the favourite on the server");
        }

        [Fact]
        public void OrderHistoryListsTheOrderUnderUpcomingAndResendsItsReceipt()
        {
            SeedAccount account = SignInWithItemInCart("P300");
            // PayWithCredits leaves the phone on the confirmation, with the order kept as a future
            // order that the history lists as in progress.
            PayWithCredits(m_Phone);
            OrderRecord order = m_Phone.Store.Orders.Values.Single();

            Open(PageType.OrderHistory);
            m_Phone.WaitFor<OrderHistoryPage>();
            // The in-progress tag followed by its separator shows the order listed under the
            // upcoming tab.
            m_Phone.WaitForText(Strings.OrderHistoryPage.InProgress_Tag + " | ");
            m_Phone.Tap(Strings.OrderHistoryPage.Completed);
            // The completed tab has nothing, because the only order has not finished.
            m_Phone.WaitForText(Strings.TransactionPage.NoTransactions);
            m_Phone.Tap(Strings.OrderHistoryPage.InProgress_Tag);
            m_Phone.Tap(Strings.OrderHistoryPage.ViewDetails);
            m_Phone.WaitFor<OrderHistoryItemPage>();
            m_Phone.Tap(Strings.OrderHistoryPage.ResendReceipt);
            m_Phone.WaitUntil(() => m_Phone.Store.ReceiptsSent.Count == 1, "the receipt sent");
            m_Phone.WaitForText(string.Format(Strings.OrderHistoryPage.ReceiptSent, account.Profile.Email));
            // The receipt request names the order by its rsn and the account by the profile's
            // email.
            Assert.Equal(order.Rsn.ToString(), (string)m_Phone.Store.ReceiptsSent[0]["OrderRSN"]);
            Assert.Equal(account.Profile.Email, (string)m_Phone.Store.ReceiptsSent[0]["Email"]);
        }

        [Fact]
        public void AfterAnOrderRatingOpensTheStoreAndHomeShowsTheOrderPlacedForLaterAndOpensIt()
        {
            SignInWithItemInCart("P300");
            PayWithCredits(m_Phone);
            OrderRecord order = m_Phone.Store.Orders.Values.Single();

            // Cancel closes the confirmation, which then asks to rate the app. Its OK answer opens
            // the app store link.
            m_Phone.Tap(Strings.Menu.Cancel);
            // The answer's text is read by resource key from the home page's strings.
            m_Phone.Tap(Strings.HomePage.ResourceManager.GetString("Popup_Button_Ok_RateApp"));
            m_Phone.WaitUntil(() => Xamarin.Essentials.ExternalApps.Opened.Contains(m_Phone.Origin + "/web/app-store"), "the store to open");
            m_Phone.WaitFor<HomePage>();
            // Home shows the future pickup at restaurant 1001; the format's second argument is
            // left empty.
            m_Phone.WaitForText(string.Format(Strings.HomePage.FuturePickup, "Harbour Street", string.Empty));
            m_Phone.Tap(Strings.CategoriesPage.SeeDetails);
            m_Phone.WaitFor<OrderConfirmationPage>();
            m_Phone.WaitForText("#" + order.OrderNumber);
        }

        [Fact]
        public void ReorderFromRecentOrdersPutsTheItemsInTheCartAtTheMenusPrices()
        {
            SignInWithItemInCart("P410");
            Open(PageType.Category, "30");   // Sides: a side added from its list goes without options
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.Tap("Add");
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            // Two items: the P410 item from SignInWithItemInCart and the cookie just added.
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.CartItems.Count == 2, "the cookie in the cart");
            Open(PageType.Cart);
            m_Phone.WaitForText("Chocolate Chip Cookie");
            PayAndOpenItsReorder();
            m_Phone.WaitForText("Cola 600ml");
            m_Phone.WaitForText("$3.50");
            m_Phone.WaitForText("Chocolate Chip Cookie");
            m_Phone.Tap(Strings.ReorderPage.AddItemsToOrder);
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.CartItems.Count == 2, "the items in the cart");
            // The reorder puts the items back in the order they were first added, each under its
            // build id.
            Assert.Equal(new[] { "B410-1", "B300-1" }, ApplicationModel.Instance.Cart.CartItems.Select(i => i.BuildId));
        }

        [Fact]
        public void ReorderingAMealDealPutsEachOfItsPartsInTheCartUnderItsProduct()
        {
            SignInWithItemInCart("P410");
            Open(PageType.OrderEdit, "P100");
            m_Phone.WaitFor<OrderCustomisationPage>();
            // Turns the sub into a meal deal, which opens ComboPage to choose its parts step by
            // step.
            m_Phone.Tap("Make it a meal");
            ComboViewModel meal = (ComboViewModel)m_Phone.WaitFor<ComboPage>().BindingContext;
            m_Phone.Tap("Cola 600ml");
            m_Phone.WaitUntil(() => !meal.IsBusy, "the meal's first step");   // Next is ignored while a step loads
            m_Phone.Tap("Next");
            m_Phone.Tap("Chips");
            m_Phone.WaitUntil(() => !meal.IsBusy, "the meal's last step");
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            // Two items: the P410 item and the whole meal as one. After reordering there are four,
            // namely that item plus each of the meal's parts.
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.CartItems.Count == 2, "the meal in the cart");
            Open(PageType.Cart);
            CartViewModel cart = (CartViewModel)m_Phone.WaitFor<CartPage>().BindingContext;
            // Waits for validation so the order that is paid is the priced meal.
            m_Phone.WaitUntil(() => cart.IsInitialized && !cart.IsBusy, "the cart to be validated");
            PayAndOpenItsReorder();
            m_Phone.WaitForText("Chips");
            m_Phone.Tap(Strings.ReorderPage.AddItemsToOrder);
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.CartItems.Count == 4, "the meal's parts in the cart");
            LocationMenu menu = LocationMenuCacheHelper.GetSelectedRestaurantData().Menu;
            // Each cart item's MasterProductId must match that of the product its build belongs to
            // on the selected restaurant's menu, so no part is filed under another product.
            Assert.All(ApplicationModel.Instance.Cart.CartItems,
                item => Assert.Equal(menu.FindProductBuild(item.BuildId).Product.MasterProductId, item.MasterProductId));
        }

        /// <summary>Opens the mobile number's popup with its Update button (the second on the page), types the number and saves it with Update.</summary>
        private void EditPhoneNumber(string number)
        {
            // The checkout page must be current before Render lists its items.
            m_Phone.WaitUntil(() => PhonePlatform.CurrentPage is CheckoutPage, "the checkout page");
            m_Phone.Screen.Render();
            // Two buttons carry the Update text, and the second opens the mobile number popup.
            // ElementAt throws if fewer than two are on screen.
            m_Phone.Screen.Items.Where(item => item.Text == Strings.CheckoutPage.Button_Update_Primary).ElementAt(1).Tap();
            m_Phone.WaitForText(Strings.CheckoutPage.Heading_Popup_UpdateNumber);
            // The popup's first editable field takes the number.
            m_Phone.Screen.Items.First(item => item.CanType).Type(number);
            // Now the popup's own Update button saves the number.
            m_Phone.Tap(Strings.CheckoutPage.Button_Update_Primary);
        }

        /// <summary>Pays for the cart with credits, goes home and opens that order's reorder page from the recent orders.</summary>
        private void PayAndOpenItsReorder()
        {
            PayWithCredits(m_Phone);
            CloseToHome();

            // Recent lists past orders, each with its reorder button.
            Open(PageType.Category, "Recent");
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.Tap(Strings.CategoriesPage.ReOrder);
            m_Phone.WaitFor<ReorderPage>();
        }

        /// <summary>Closes the confirmation for home, answering the rate-the-app question it asks after an order with "Maybe later".</summary>
        private void CloseToHome()
        {
            m_Phone.Tap(Strings.Menu.Cancel);
            // Read by resource key, like the rate-the-app OK answer.
            m_Phone.Tap(Strings.HomePage.ResourceManager.GetString("Popup_Button_Later_RateApp"));
            m_Phone.WaitFor<HomePage>();
        }

        /// <summary>From the cart: Proceed, then the checkout page with the profile's mobile number loaded.</summary>
        private static void OpenCheckout(PhoneApp phone)
        {
            phone.Tap(Strings.CartPage.Proceed);
            phone.WaitFor<CheckoutPage>();
            // The mobile number's text shows the profile has loaded into the page.
            phone.WaitForText("412 345 678");
        }

        /// <summary>Goes from the cart through checkout to payment and pays all with the card's credits.</summary>
        internal static void PayWithCredits(PhoneApp phone)
        {
            OpenCheckout(phone);
            phone.Tap(Strings.TopUpPage.ProceedToPayment);
            phone.WaitFor<OrderPaymentPage>();
            phone.Tap(Strings.OrderPaymentPage.Apply);
            phone.Tap(Strings.TopUpPage.ProceedToPayment);
            phone.WaitFor<OrderConfirmationPage>();
            // Single throws unless the store holds exactly one order.
            phone.WaitForText("#" + phone.Store.Orders.Values.Single().OrderNumber);
            // The pattern captures the cache task once. IsCompleted is checked before Result is
            // read, so Result never blocks the waiting loop.
            phone.WaitUntil(() => FutureOrdersCacheHelper.GetDataAsync() is var kept && kept.IsCompleted && kept.Result.Count == 1, "the order kept as a future order");
        }

        /// <summary>
        /// Signs in, chooses the restaurant open all day from the list home loaded (as the restaurant
        /// finder does), adds the product's first build with its page's button and opens the cart.
        /// </summary>
        private SeedAccount SignInWithItemInCart(string productId)
        {
            // The first seeded account that finished registration is the member used.
            SeedAccount account = m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete);
            m_Phone.Start();
            m_Phone.SignIn(account);
            // Home loads the restaurant list into the cache, and the choice below needs that list.
            m_Phone.WaitUntil(() => RestaurantCacheHelper.GetData()?.RestaurantLocationList?.Any() == true, "the restaurants");
            RestaurantCache cache = RestaurantCacheHelper.GetData();
            // Selects restaurant 1001 in both the cache and the app model without going through
            // the finder's pages.
            cache.CurrentSelectedRestaurant = ApplicationModel.Instance.SelectedRestaurant = cache.RestaurantLocationList.First(r => r.Id == "1001");
            RestaurantCacheHelper.SaveDataAsync(cache);
            // The order landing loads the chosen restaurant's menu, which OrderEdit needs to find
            // the product.
            Open(PageType.OrderLanding);
            m_Phone.WaitUntil(() => LocationMenuCacheHelper.GetSelectedRestaurantData()?.Menu != null, "the restaurant's menu");
            Open(PageType.OrderEdit, productId);
            m_Phone.WaitFor<OrderCustomisationPage>();
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.HasItems(), "the item in the cart");
            Open(PageType.Cart);
            m_Phone.WaitFor<CartPage>();
            // Returns only once the server has validated the cart, so every caller starts from a
            // priced order.
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated, "the cart to be validated");
            return account;
        }

        private void Open(PageType type, object parameter = null)
        {
            // Navigates straight to the page type, with no taps.
            Task navigation = NavigationHelper.GoToAsync(new NavigationArgs(type, parameter));
            m_Phone.WaitUntil(() => navigation.IsCompleted, $"{type} to open");
            // The task has completed, so GetResult returns at once and rethrows any navigation
            // exception unwrapped.
            navigation.GetAwaiter().GetResult();
        }
    }
}
