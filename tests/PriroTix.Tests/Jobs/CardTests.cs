/*
 * Drives the card, offer, top-up, wallet and link features of the app through PhoneApp, checking
 * each outcome on both the screen and the server's Store. The constructor picks a seeded member
 * with a completed registration and a card. MyCard, Orders and Wallet read that member's server
 * records again on each access, so a value taken before an action can be compared with the value
 * after it. Most tests begin with SignIn or OpenCardMenu, and OpenOffers and OpenTopUp add the
 * steps those pages need first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PeltebexApi;
using PhoneHost;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.Helpers;
using ApplicationModel = PriroTix.UI.Models.ApplicationModel;
using PriroTix.UI.Views;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Popup;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>The loyalty card and wallet jobs.</summary>
    public class CardTests : IDisposable
    {
        private readonly PhoneApp m_Phone = new PhoneApp();
        private readonly SeedAccount m_Account;

        public CardTests()
        {
            // xUnit builds a new instance for each test, so this runs once per test; First throws
            // if the seed has no such member.
            m_Account = m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete && a.Card != null);
        }

        public void Dispose()
        {
            m_Phone.Dispose();
        }

        /// <summary>
        /// The card is indexed by the seeded card's number, so this throws if the server no longer
        /// lists that card.
        /// </summary>
        private Card MyCard => m_Phone.Store.Cards[m_Account.Card.CardNumber];

        private OrderRecord[] Orders
        {
            get
            {
                // Copied to an array under the lock, so callers can go through it while the server
                // adds orders.
                lock (m_Phone.Store.Sync)
                    return m_Phone.Store.Orders.Values.ToArray();
            }
        }

        /// <summary>
        /// The member's saved payment cards as raw JSON objects, read by keys such as IsDefault and
        /// PaymentId.
        /// </summary>
        private List<JObject> Wallet => m_Phone.Store.FindByEmail(m_Account.Profile.Email).WalletCards;

        [Fact]
        public void MyCardShowsTheBalanceThenTheCardNumberAndItsBarcode()
        {
            SignIn();
            // The balance tile shows gift plus reward value with the currency sign, and it is
            // tapped by that exact text.
            string balance = string.Format(Strings.HomePage.Nornenor_Balance, FormatHelper.FormatGiftValueWithSymbol(MyCard.Gift + MyCard.Reward));

            m_Phone.Tap(balance);

            NornenorPage page = m_Phone.WaitFor<NornenorPage>();
            m_Phone.WaitForText(string.Format(Strings.NornenorPage.NornenorNo, MyCard.CardNumber));
            // Single also asserts that the page has exactly one barcode; its value must be the
            // card number, and it must have drawn children.
            BarcodeImage barcode = page.Descendants().OfType<BarcodeImage>().Single();
            Assert.Equal(MyCard.CardNumber, barcode.BarcodeValue);
            Assert.NotEmpty(barcode.Children);
        }

        [Fact]
        public void MemberOffersPageOnAndOneIsAddedToTheMobileOrder()
        {
            OpenOffers();
            m_Phone.Tap(Strings.FindAPeltebex.LoadMore);
            // After Load more, the second page holds the birthday offer, and Load more then leaves
            // the screen.
            m_Phone.WaitForText("Happy birthday | $5 off for your birthday.");
            Assert.DoesNotContain(Strings.FindAPeltebex.LoadMore, m_Phone.Screen.Render());

            m_Phone.Tap("Happy birthday");
            m_Phone.WaitFor<NornenorMemberOfferPage>();
            m_Phone.Tap(Strings.NornenorMemberOfferPage.ViewToC);
            m_Phone.WaitForText("One per order. Not valid with other offers.");
            m_Phone.Tap(Strings.Menu.Ok);
            // Tapping "CloseGreen" leaves the offer page for the category page, where the cookie
            // offer is then chosen.
            m_Phone.Tap("CloseGreen");
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.Tap("A free cookie");
            m_Phone.Tap(Strings.NornenorMemberOfferPage.OfferAddToOrder);

            m_Phone.WaitFor<CartPage>();
            // Once the offer is added, the cart's discount item carries its voucher code.
            Assert.Equal("FREECOOKIE", ApplicationModel.Instance.Cart.DiscountItem?.VoucherCode);
        }

        [Fact]
        public void AnEmptyLaterPageOfOffersKeepsThoseListedAndEndsLoadMore()
        {
            OpenOffers();
            // Removing the voucher at index 2 under the lock makes the next page come back empty.
            lock (m_Phone.Store.Sync)
                m_Phone.Store.Data.Vouchers.RemoveAt(2);

            m_Phone.Tap(Strings.FindAPeltebex.LoadMore);

            m_Phone.WaitUntil(() => !m_Phone.Screen.Render().Contains(Strings.FindAPeltebex.LoadMore), "load more to go");
            // The two offers already listed stay, counted by their members' label prefix.
            Assert.Equal(2, m_Phone.Screen.Items.Count(i => i.Text.StartsWith(Strings.CategoriesPage.NornenorMembers)));

            m_Phone.Tap("Subs");   // the offers go with their pill
            m_Phone.WaitForText("Chicken Teriyaki");
            // Choosing another pill hides the member offers.
            Assert.DoesNotContain(Strings.CategoriesPage.NornenorMembers, m_Phone.Screen.Render());
        }

        [Fact]
        public void ActivityListsTheCardsTransactions()
        {
            OpenCardMenu();

            m_Phone.Tap(Strings.Menu.ViewActivity);

            m_Phone.WaitFor<TransactionsPage>();
            m_Phone.WaitForText("Harbour Street | " + Strings.TransactionPage.TransactionType_TopUp);
            // There is one screen item of kind "item" for each transaction the server holds for
            // the card.
            Assert.Equal(MyCard.Transactions.Count, m_Phone.Screen.Items.Count(i => i.Kind == "item"));
        }

        [Fact]
        public void APaidTopUpRaisesTheBalanceAndAddsATransaction()
        {
            decimal before = MyCard.Gift;
            OpenCardMenu();
            OpenTopUp();
            m_Phone.Type(Strings.Format.Currency_Symbol, "25");

            // The member pays on the gateway's page: the billing service's word comes as the page
            // opens, before the web view loads it (the gateway then sends it back to the app).
            OrderRecord paid = null;
            // DescendantAdded is raised as elements join the app; at the first WebViewPage the
            // confirmed order is marked paid, and the paid == null check keeps this to one time.
            m_Phone.App.DescendantAdded += (sender, e) =>
            {
                if (e.Element is WebViewPage && paid == null)
                {
                    // Single requires exactly one confirmed order, the one this top-up created.
                    paid = Orders.Single(o => o.Confirmed);
                    lock (m_Phone.Store.Sync)
                        m_Phone.Store.MarkPaid(paid);
                }
            };

            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);

            // Waits for both the paid mark and the return to TopUpPage; Pump then gives the app
            // half a second before the check that no error popup came up.
            m_Phone.WaitUntil(() => paid != null && PhonePlatform.CurrentPage is TopUpPage, "the gateway's page to send the app back to Top up");
            PhoneApp.Pump(TimeSpan.FromMilliseconds(500));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Equal(before + 25, MyCard.Gift);
            // The newest transaction comes first in the card's list.
            Assert.Equal("TopUp", (string)MyCard.Transactions.First()["TransactionType"]);
            m_Phone.Screen.Back();
            m_Phone.Tap(Strings.Menu.ViewActivity);
            // Activity shows today's date as dd/MM/yyyy before the top-up type label.
            m_Phone.WaitForText(DateTime.Today.ToString("dd/MM/yyyy") + " | " + Strings.TransactionPage.TransactionType_TopUp);
        }

        [Fact]
        public void AnUnpaidTopUpComesBackWithThePaymentErrorAndNoCredit()
        {
            decimal before = MyCard.Gift;
            OpenCardMenu();
            OpenTopUp();
            m_Phone.Type(Strings.Format.Currency_Symbol, "25");
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);

            // Nothing marks the order paid here, so the app comes back with the U9 response's
            // error, and the gift balance stays as it was.
            m_Phone.WaitForText(Strings.ErrorMessages.Payment_Error_Title_ResponseCode_U9);
            m_Phone.Tap(Strings.Menu.Ok);
            m_Phone.WaitFor<TopUpPage>();
            Assert.Equal(before, MyCard.Gift);
        }

        [Fact]
        public void AnAmountOutsideTheTopUpLimitsIsRefusedByThePage()
        {
            OpenCardMenu();
            OpenTopUp();

            ScreenItem field = m_Phone.WaitForText(Strings.Format.Currency_Symbol);
            // 9 and 201 both fall outside the limits the page loaded; each shows the amount
            // message and leaves Proceed to payment untappable, and no order reaches the server.
            foreach (string amount in new[] { "9", "201" })
            {
                field.Type(amount);
                m_Phone.WaitForText(Strings.TopUpPage.Validation_Amount_Invalid);
                Assert.False(m_Phone.WaitForText(Strings.TopUpPage.ProceedToPayment).CanTap);
            }
            Assert.Empty(Orders);
            // 10 is the lowest amount accepted, and the single order carries it as TopupAmount.
            field.Type("10");
            m_Phone.Tap(Strings.TopUpPage.ProceedToPayment);
            m_Phone.WaitUntil(() => Orders.Any(), "the lowest amount to go to payment");
            Assert.Equal(10, Assert.Single(Orders).TopupAmount);
        }

        [Fact]
        public void TheWalletSetsTheDefaultCardAndRemovesACard()
        {
            SignIn();
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.Tap(Strings.Menu.MyAccount_Title);
            m_Phone.Tap(Strings.Menu.ManageWallet);
            m_Phone.WaitFor<ManageWalletPage>();
            m_Phone.WaitForText("XXXX 4444");

            // The second card's default button, then its remove link (confirmed).
            m_Phone.Screen.Items.Where(i => i.Kind == "button" && i.CanTap).ElementAt(1).Tap();
            m_Phone.WaitForText(Strings.ManageWalletPage.Popup_Message_DefaultCardUpdated);
            // Only pay-2 is marked IsDefault on the server after the change.
            Assert.Equal(new[] { "pay-2" }, Wallet.Where(w => (bool)w["IsDefault"]).Select(w => (string)w["PaymentId"]));
            m_Phone.Tap(Strings.Menu.Ok);
            m_Phone.Tap(Strings.ManageWalletPage.Remove);
            m_Phone.WaitForText(Strings.ManageWalletPage.Popup_Message_RemoveCard);
            m_Phone.Tap(Strings.ManageWalletPage.Popup_Button_OK_RemoveCard);

            // Waits for the confirm popup to close and for the removed card to leave the list; the
            // wallet then holds only pay-2.
            m_Phone.WaitUntil(() => !PopupNavigation.Instance.PopupStack.Any() && !m_Phone.Screen.Render().Contains("XXXX 1111"), "the removed card to leave the list");
            Assert.Equal(new[] { "pay-2" }, Wallet.Select(w => (string)w["PaymentId"]));
        }

        [Fact]
        public void MergingMovesTheOtherCardsBalanceAndAWrongCardIsRefused()
        {
            Card other = m_Phone.Store.Cards["628000000099"];
            // The total is taken before the merge, to check that the other card's whole gift
            // balance moves onto this card.
            decimal total = MyCard.Gift + other.Gift;
            OpenCardMenu();
            m_Phone.Tap(Strings.Menu.MergeNornenors);
            m_Phone.WaitFor<MergeCardsPage>();
            m_Phone.Type(Strings.MergeCardsPage.NornenorNumber, other.CardNumber);

            m_Phone.Type(Strings.MergeCardsPage.AccessCode, "1111");
            // A wrong access code brings a popup, and the other card stays Active.
            m_Phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.Any(), "the server's refusal");
            Assert.Equal("Active", other.CardStatus);
            m_Phone.Tap(Strings.Menu.Ok);

            // The access code field is found by the wrong code now in it and given the right one.
            m_Phone.Type("1111", other.AccessCode);
            m_Phone.WaitForText(Strings.MergeCardsPage.MergeRequestSuccess);
            Assert.Equal(total, MyCard.Gift);
            Assert.Equal(0, other.Gift);
        }

        [Fact]
        public void ReportingTheCardLostOrStolenCancelsItOnTheServer()
        {
            OpenCardMenu();
            m_Phone.Tap(Strings.Menu.ReportLostStolen);
            m_Phone.WaitFor<LostOrStolenPage>();

            m_Phone.Tap(Strings.LostOrStolenPage.CancelNornenor);
            m_Phone.Tap(Strings.LostOrStolenPage.Popup_CancelNornenor_Ok);

            m_Phone.WaitForText(Strings.LostOrStolenPage.LostOrStolenRequestSuccess);
            // The server marks the card LostOrStolen.
            Assert.Equal("LostOrStolen", MyCard.CardStatus);
        }

        [Fact]
        public void TheUnsubscribeLinkRecordsTheChannelOnTheServer()
        {
            // The link's path gives the channel and the request key, which the record checked
            // below carries.
            m_Phone.Start(new Uri($"{m_Phone.Origin}/ul/unsubscribe/email/request-1"));
            m_Phone.WaitFor<UnSubscribePage>();

            m_Phone.WaitForText(Strings.UnSubscribePage.ConfirmText);
            // The box is ticked as the phone's check box renderer does: checked, then its Clicked raised.
            ScreenItem box = m_Phone.Screen.Items.Single(i => i.Kind == "checkbox");
            box.Tap();
            ((CustomCheckBox)box.Element).RaiseClickEvent(box.Element, EventArgs.Empty);
            m_Phone.Tap(Strings.UnSubscribePage.Submit);

            m_Phone.WaitForText(Strings.UnSubscribePage.SuccessText);
            // Exactly one unsubscribe record is kept, with the channel and request key from the
            // link.
            JObject record = Assert.Single(m_Phone.Store.Unsubscribes);
            Assert.Equal("email", (string)record["LabelCode"]);
            Assert.Equal("request-1", (string)record["RequestRSN"]);
        }

        [Fact]
        public void TheEGiftPageOpensTheSiteWithAHandOffTokenForTheMember()
        {
            SignIn();
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.WaitFor<MenuMorePage>();

            m_Phone.Tap(Strings.eGiftPage.PageTitle);

            // The web view's address shows as screen text; the token after "token=" is URL-decoded
            // and must map to the member's ProfileID in the server's transfer tokens.
            string url = m_Phone.WaitForText(m_Phone.Origin + "/web/handoff/egift?token=").Text;
            // Adding 6 skips the length of "token=".
            string token = WebUtility.UrlDecode(url.Substring(url.IndexOf("token=") + 6));
            Assert.Equal(m_Account.Profile.ProfileID, m_Phone.Store.TransferTokens[token]);
        }

        [Fact]
        public void TurningNotificationsOnRegistersTheDeviceAndOptsIn()
        {
            m_Phone.Start();
            m_Phone.WaitForText(Strings.LandingPage.Login, true);
            // The member's wait for the home page's question is nearly over.
            NotificationCacheHelper.SaveDataAsync(new NotificationCacheData { TimeLeftToShowPermissionRequest = 1 }).GetAwaiter().GetResult();
            m_Phone.SignIn(m_Account);

            m_Phone.WaitForText(Strings.HomePage.Popup_Message_Notification);
            m_Phone.Tap(Strings.HomePage.Popup_Button_Ok_Notification);

            // PushOptIn is nullable, so it is compared with == true.
            m_Phone.WaitUntil(() => m_Phone.Store.DeviceRegistrations.Any() && m_Phone.Store.FindByEmail(m_Account.Profile.Email).Profile.PushOptIn == true, "the device registered and opted in");
            // The single registration carries the device token of the host's push service.
            Assert.Equal(PhoneHost.Services.PushNotificationService.DeviceToken, (string)m_Phone.Store.DeviceRegistrations.Single()["DeviceToken"]);
        }

        /// <summary>Signs in as the seed's member with a card and a wallet.</summary>
        private void SignIn()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Account);
        }

        /// <summary>Signs in and opens More, then Nornenor.</summary>
        private void OpenCardMenu()
        {
            SignIn();
            m_Phone.Tap(Strings.Menu.More);
            m_Phone.WaitFor<MenuMorePage>();
            m_Phone.Tap(Strings.Menu.Nornenor);
            m_Phone.WaitFor<MenuMoreNornenorPage>();
        }

        /// <summary>
        /// Signs in, chooses a restaurant (the menu's offers tile needs one) and opens its offers:
        /// the server's first page of two.
        /// </summary>
        private void OpenOffers()
        {
            SignIn();
            // The pickup restaurant is chosen through OrderingTests before the offers tile is
            // tapped.
            OrderingTests.ChooseRestaurantForPickup(m_Phone);
            m_Phone.Tap(Strings.OrderLandingPage.TileOffers);
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.WaitForText("A free cookie | A cookie on us.");
        }

        /// <summary>Opens Top up from the card menu and waits for the limits it loads.</summary>
        private void OpenTopUp()
        {
            m_Phone.Tap(Strings.Menu.TopUpNornenor);
            m_Phone.WaitFor<TopUpPage>();
            // Split('{')[0] keeps the text before the first placeholder, which shows as it is once
            // the page has loaded its limits.
            m_Phone.WaitForText(Strings.TopUpPage.Amount_Detail.Split('{')[0]);
        }
    }
}
