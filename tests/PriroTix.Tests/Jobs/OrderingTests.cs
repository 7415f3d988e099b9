/*
 * Drives the app through finding a restaurant, building items and meals, favourites, the order
 * time and the cart, for both guests and signed-in members. xUnit makes a new instance of the
 * class per test, so each test owns a fresh PhoneApp that Dispose releases. The helpers move that
 * phone from stage to stage. StartAsGuest takes it to home, OpenFinder opens the finder,
 * ChooseRestaurantForPickup reaches the menu, and AddItemToCart ends on a cart whose order time is
 * set. The phone's location is set to one fixed point before each finder search, so distances and
 * nearby results repeat from test to test. ChooseRestaurantForPickup and AddItemToCart are
 * internal and static so CheckoutTests can reuse them with its own phone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF.Popup;
using PriroTix.UI.Views;
using Geolocation = Xamarin.Essentials.Geolocation;
using Location = Xamarin.Essentials.Location;
using Xunit;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>Ordering (home, find a restaurant, menu, customise, combo, favourites, cart, order time).</summary>
    public class OrderingTests : IDisposable
    {
        /// <summary>Where the phone is: a street away from the open-all-day restaurant 1001 (Harbour Street).</summary>
        private static readonly Location m_NearHarbourStreet = new Location(-33.87, 151.21);

        /// <summary>
        /// Each test instance gets its own phone, released by Dispose.
        /// </summary>
        private readonly PhoneApp m_Phone = new PhoneApp();

        public void Dispose()
        {
            m_Phone.Dispose();
        }

        [Fact]
        public void PickupNearThePhoneListsTheRestaurantsByDistanceAndHomeShowsTheOneChosen()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            // The member's card balance on home shows that sign-in has finished loading.
            m_Phone.WaitForText(string.Format(Strings.HomePage.Nornenor_Balance, "$30.00"));
            m_Phone.WaitForText(Strings.HomePage.SelectYourRestaurantToStart);

            FindPeltebexViewModel finder = OpenFinder();
            // Exactly three restaurants come back for the phone's location.
            m_Phone.WaitUntil(() => finder.SearchResults.Count == 3, "the restaurants near the phone");
            Assert.Equal(new[] { "Harbour Street", "Bondi Beach", "Parramatta Station" }, finder.SearchResults.Select(r => r.Name));
            // The distance from the set location to the nearest restaurant, in km to one decimal.
            m_Phone.WaitForText("0.1 km");
            m_Phone.Tap("Harbour Street");
            m_Phone.WaitFor<FindPeltebexPage3>();
            m_Phone.Tap(Strings.FindAPeltebex.ButtonText_OrderHere);
            m_Phone.WaitFor<OrderLandingPage>();

            // Starting the app again shows home kept the restaurant chosen, offering Change in
            // place of Select.
            m_Phone.Start();
            m_Phone.WaitFor<HomePage>();
            m_Phone.WaitForText(string.Format(Strings.HomePage.PickupFrom, "Sydney"));
            m_Phone.WaitForText(Strings.HomePage.Change, true);
        }

        [Fact]
        public void DeliveryToAnAddressFindsOnlyARestaurantThatDeliversThereAndItsOrderIsPricedTimedAndConfirmedThere()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            m_Phone.WaitForText(Strings.CategoriesPage.Offers, true);   // a member's home offers the offers
            FindPeltebexViewModel finder = OpenFinder();
            // Switches the finder to delivery, which searches by address rather than by location.
            m_Phone.Tap(Strings.FindAPeltebex.ButtonText_Deliver);

            // Parramatta Station is near this address, but does not deliver.
            m_Phone.Type(Strings.FindAPeltebex.SearchBar_Placeholder_EnterYourAddress, "Church");
            m_Phone.Tap("15 Church Street");
            // The message names the full address that was picked.
            m_Phone.WaitForText(string.Format(Strings.FindAPeltebex.NoRestaurantsNearAddress, "15 Church Street, Parramatta NSW 2150, Australia"));

            m_Phone.Type(Strings.FindAPeltebex.SearchBar_Placeholder_EnterYourAddress, "George");
            m_Phone.Tap("200 George Street");
            m_Phone.WaitFor<FindPeltebexPage2>();
            m_Phone.WaitForText("Harbour Street", true);
            Assert.Equal(new[] { "Harbour Street" }, finder.SearchResults.Select(r => r.Name));   // Bondi Beach does not deliver
            m_Phone.Tap("Harbour Street");
            m_Phone.WaitFor<FindPeltebexPage3>();
            m_Phone.Tap(Strings.FindAPeltebex.ButtonText_OrderHere);
            m_Phone.WaitFor<OrderLandingPage>();

            m_Phone.Tap("Home");
            m_Phone.WaitFor<HomePage>();
            m_Phone.WaitForText(string.Format(Strings.HomePage.DeliveryTo, "200 George Street, Sydney NSW 2000, Australia"));
            // Restaurant 1001 is now selected, for delivery.
            Assert.Equal(("1001", true), (ApplicationModel.Instance.SelectedRestaurant.Id, ApplicationModel.Instance.IsDelivery));

            // $8.50 is under the delivery minimum: the server refuses the order, with its totals.
            CartViewModel cart = (CartViewModel)AddItemToCart(m_Phone, false).BindingContext;
            // IsInitialized with IsBusy cleared means the server's reply, refusal included, has
            // been applied to the page.
            m_Phone.WaitUntil(() => cart.IsInitialized && !cart.IsBusy, "the server's answer");
            m_Phone.WaitForText(string.Format(Strings.CartPage.DeliveryMinOrder_Warning_MustBeOver, "$15.00"));
            m_Phone.WaitForText(string.Format(Strings.FindAPeltebex.DeliveryFee, "$4.95"));
            // 8.50 plus the 4.95 fee gives the 13.45 shown, still under the 15.00 minimum.
            m_Phone.WaitForText(string.Format(Strings.CartPage.CartTotalWithDeliveryLabel, "$13.45"));
            Assert.False(ApplicationModel.Instance.Cart.IsOrderValidated);

            // Two are over it: the server's estimated delivery window is the one the order time showed.
            string orderTime = cart.HeaderLabelTime;
            // Two subs make 17.00, over the minimum, so the server now prices the order.
            m_Phone.Tap(Strings.CartPage.ItemQuantity);
            m_Phone.Tap("2");
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated && !cart.IsBusy, "the server to price the order");
            // The order time shown before repricing is unchanged after the server's answer.
            Assert.Equal(orderTime, cart.HeaderLabelTime);

            // Pays with CheckoutTests' helper, here on a delivery order.
            CheckoutTests.PayWithCredits(m_Phone);
            m_Phone.WaitForText("200 George Street, Sydney, NSW, 2000");
            // The format's text before its first placeholder finds the confirmation's delivery
            // time line.
            string deliveryTime = m_Phone.WaitForText(Strings.OrderConfirmationPage.DeliveryTime_FormatString.Split('{')[0]).Text;
            // Drops everything up to the first comma and space of the order time, leaving the
            // window, and requires the confirmation line to end with that window.
            Assert.EndsWith(orderTime.Substring(orderTime.IndexOf(", ") + 2), deliveryTime);   // "Delivery <day>, <the window>"
        }

        [Fact]
        public void AnOrderForALaterDayKeepsItsTimeAndARestaurantClosedSinceGivesTheClosedPopup()
        {
            StartAsGuest();
            AddItemToCart(m_Phone);
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated, "the server to validate the order");

            m_Phone.Tap(Strings.FindAPeltebex.Change);
            // The order time page opens from Change over the cart.
            ChangeOrderDateTimeViewModel time = (ChangeOrderDateTimeViewModel)m_Phone.WaitFor<ChangeOrderDateTimePage>().BindingContext;
            m_Phone.WaitUntil(() => time.AvailablePickupDays?.Count > 1, "the order days");
            // The last day offered is the latest day.
            PickupDay later = time.AvailablePickupDays.Last();
            m_Phone.Type(Strings.ChangeOrderDateTimePage.Today + " - ", later.DayLabel);   // the day picker
            m_Phone.WaitUntil(() => time.HeaderLabelDay == later.DayLabel, "the later day's times");
            m_Phone.Type(later.DayLabel, time.AvailablePickupDays.First().DayLabel);   // back to today: today's times
            m_Phone.WaitUntil(() => time.HeaderLabelDay == Strings.ChangeOrderDateTimePage.Today, "today's times");
            m_Phone.Type(Strings.ChangeOrderDateTimePage.Today + " - ", later.DayLabel);
            m_Phone.WaitUntil(() => time.HeaderLabelDay == later.DayLabel, "the later day's times");
            m_Phone.Type("12:00", "12:00");                                              // the time picker
            m_Phone.Tap(Strings.ChangeOrderDateTimePage.UpdateOrder);
            m_Phone.WaitFor<CartPage>();
            // The cart header shows the later day's label joined to the chosen time.
            m_Phone.WaitForText($"{later.DayLabel}, 12:00");
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated, "the server to validate the later order");
            Cart cart = ApplicationModel.Instance.Cart;
            // The pickup date plus the pickup time must be noon on that later day.
            Assert.Equal(later.Day.Date.AddHours(12), cart.PickupDate.Date.Value.Add(cart.PickupTime.Time.Value));

            // Harbour Street now keeps Parramatta Station's hours: closed every day.
            m_Phone.Store.FindRestaurant("1001").LocationHours = m_Phone.Store.FindRestaurant("1003").LocationHours;
            // Back on the landing page, ViewCart validates the cart again against the new hours.
            m_Phone.Screen.Back();
            m_Phone.Tap(Strings.OrderLandingPage.ViewCart);
            // The closed popup's message appears, and the cart is no longer validated.
            m_Phone.WaitForText(Strings.ErrorMessages.General_ErrorCodeMessage_24041);
            Assert.False(ApplicationModel.Instance.Cart.IsOrderValidated);
        }

        [Fact]
        public void ACustomisedItemKeepsToItsOptionRulesAndGoesIntoTheCartAtItsPrice()
        {
            StartAsGuest();
            ChooseRestaurantForPickup(m_Phone);
            m_Phone.Tap("Subs");
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.Tap("Chicken Teriyaki");
            m_Phone.WaitFor<OrderCustomisationPage>();
            // The 6 inch build's price with its default options.
            m_Phone.WaitForText("$8.50");

            m_Phone.Tap("Herbs and Cheese");   // one bread: replaces Italian White, +$0.50
            m_Phone.Tap("Herbs and Cheese");   // and stays chosen
            m_Phone.Tap("Swiss");              // one cheese: replaces Cheddar
            m_Phone.Tap("Extra Cheese");       // extras +$1.50 and +$2.00
            m_Phone.Tap("Bacon");
            m_Phone.Tap("+");
            // One sub costs 8.50 + 0.50 + 1.50 + 2.00 = 12.50; the + makes two, so 25.00.
            m_Phone.WaitForText("$25.00");
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            m_Phone.WaitFor<OrderCategoryPage>();

            CartItem item = Assert.Single(ApplicationModel.Instance.Cart.CartItems);
            // The cart item keeps the unit price, 12.50, with a quantity of 2.
            Assert.Equal(("B100-6", 2, 12.50m), (item.BuildId, item.Quantity, item.Price));
            // Only the chosen options remain, in this order; the replaced bread and cheese are
            // gone.
            Assert.Equal(new[] { "BR-HERB", "CH-SWISS", "EX-CHEESE", "EX-BACON" }, item.Options.Select(o => o.Id));
        }

        [Fact]
        public void AGuestAddsAnItemThroughTheMenuAndGoesFromTheCartToSignIn()
        {
            StartAsGuest();

            AddItemToCart(m_Phone);
            m_Phone.WaitForText("Chicken Teriyaki");
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated, "the server to validate the order");
            m_Phone.WaitForText("$8.50");
            // A guest cannot pay, so Proceed leads to sign-in.
            m_Phone.Tap(Strings.CartPage.Proceed);

            m_Phone.WaitFor<LoginPage>();
        }

        [Fact]
        public void AnItemOutOfStockAtTheRestaurantGivesTheOutOfStockPopupInTheCart()
        {
            StartAsGuest();
            // Marks the 6 inch teriyaki build out of stock on the server before it is ordered.
            m_Phone.Store.OutOfStock.Add("B100-6");

            AddItemToCart(m_Phone);

            // The popup sits on PopupNavigation's stack, not the page stack.
            m_Phone.WaitUntil(() => PopupNavigation.Instance.PopupStack.OfType<OutOfStockPopupPage>().Any(), "the out-of-stock popup");
            m_Phone.WaitForText("Chicken Teriyaki - 6 inch");
            // The out-of-stock item keeps the order from being validated.
            Assert.False(ApplicationModel.Instance.Cart.IsOrderValidated);
        }

        [Fact]
        public void ASearchThatMatchesNoRestaurantShowsThePagesEmptyResult()
        {
            StartAsGuest();
            FindPeltebexViewModel finder = OpenFinder();
            // The nearby list must show first, so the result checked belongs to the typed search.
            m_Phone.WaitForText("Harbour Street", true);

            // Replaces the search bar's placeholder text with the search.
            m_Phone.Type(Strings.FindAPeltebex.SearchBar_Placeholder_Restaurant, "Nowhere Town");

            // The not-found message quotes the search text.
            m_Phone.WaitForText(string.Format(Strings.SelectRestaurantPage.Restaurants_NotFound, "\"Nowhere Town\""));
            // The view model's results empty as well as the screen's message.
            m_Phone.WaitUntil(() => finder.SearchResults.Count == 0, "the list to empty");
        }

        [Fact]
        public void AMealDealBuiltStepByStepGoesIntoTheCartWithItsUpcharges()
        {
            StartAsGuest();
            ChooseRestaurantForPickup(m_Phone);
            m_Phone.Tap("Subs");
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.Tap("Chicken Teriyaki");
            m_Phone.WaitFor<OrderCustomisationPage>();

            m_Phone.Tap("Make it a meal");
            // The meal opens ComboPage, whose steps each take one part.
            m_Phone.WaitFor<ComboPage>();
            m_Phone.Tap("Cola 600ml");
            m_Phone.Tap("Next");
            m_Phone.Tap("Chips");
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);

            m_Phone.WaitFor<OrderCategoryPage>();   // back on the menu
            CartItem meal = Assert.Single(ApplicationModel.Instance.Cart.CartItems);
            // The meal is one cart item for the sub's build under promotion C100, at 13.50, which
            // is 5.00 above the sub alone.
            Assert.Equal(("B100-6", "C100", 13.50m), (meal.BuildId, meal.Combo?.PromotionId, meal.Price));

            m_Phone.Tap("Drinks");   // drinks have no options: a quantity and Add to order each
            m_Phone.WaitForText("Water 600ml");
            m_Phone.Tap("Add");
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.CartItems.Count == 2, "the water in the cart");
            CartItem water = ApplicationModel.Instance.Cart.CartItems[1];
            // The water goes in as its own second item, one at 3.00.
            Assert.Equal(("B400-1", 1, 3.00m), (water.BuildId, water.Quantity, water.Price));
        }

        [Fact]
        public void AFavouriteIsListedUnderFavouritesAndCanBeRemoved()
        {
            m_Phone.Start();
            m_Phone.SignIn(m_Phone.Store.Data.Accounts.First(a => a.RegistrationComplete));
            // Saved as the order confirmation's "add to favourites" saves it (see CheckoutTests).
            var saved = new PriroTix.UI.Services.Request().AddMenuFavourites(ApplicationStateHelper.GetState().Token, "B100-6",
                new MenuFavouriteItemRequestData { Name = "My teriyaki", Options = new List<FavoriteOptionItem> { new FavoriteOptionItem { OptionId = "BR-WHITE" } } });
            // The request's task must finish before the menu loads favourites.
            m_Phone.WaitUntil(() => saved.IsCompleted, "the favourite to be saved");
            ChooseRestaurantForPickup(m_Phone);

            m_Phone.Tap(Strings.Menu.Favourites);
            m_Phone.WaitFor<OrderCategoryPage>();
            // The favourite is listed under the name it was saved with.
            m_Phone.WaitForText("My teriyaki");
            m_Phone.WaitForText("8.50");   // with its bread it can be ordered here, at its price
            m_Phone.Tap("Drinks");   // each pill shows its own list only
            m_Phone.WaitForText("Water 600ml");
            // Render returns the screen's text, so the favourite must be missing from the drinks
            // list.
            Assert.DoesNotContain("My teriyaki", m_Phone.Screen.Render());
            m_Phone.Tap(Strings.CategoriesPage.Recent);
            // The Recent pill clears the drinks from the screen too.
            m_Phone.WaitUntil(() => !m_Phone.Screen.Render().Contains("Water 600ml"), "the drinks to go");
            m_Phone.Tap(Strings.CategoriesPage.Favourites);
            m_Phone.WaitForText("My teriyaki");
            // The favourite's delete control, tapped by its image name, then Remove in the
            // confirmation that follows.
            m_Phone.Tap("DeleteOutline");
            m_Phone.Tap(Strings.CategoriesPage.Remove);

            // The favourite must also be gone from the member's favourites on the server.
            m_Phone.WaitUntil(() => m_Phone.Store.FindByEmail("test.user@example.com").Favourites.Count == 0, "the favourite to be removed on the server");
        }

        [Fact]
        public void QuantitiesChangedAndItemsRemovedInTheCartRecomputeTheTotalsShown()
        {
            StartAsGuest();
            m_Phone.WaitForText("Good ");   // a guest's header: the meal time's salutation from the app settings
            Assert.DoesNotContain(m_Phone.Screen.Items, item => item.Text == Strings.CategoriesPage.Offers);   // offers need a member
            CartViewModel cart = (CartViewModel)AddItemToCart(m_Phone).BindingContext;
            m_Phone.WaitUntil(() => cart.IsInitialized && !cart.IsBusy, "the cart to be validated");   // the page takes no quantity before
            m_Phone.WaitForText(string.Format(Strings.CategoriesPage.OrderTotal, "$8.50"));

            m_Phone.Tap(Strings.CartPage.ItemQuantity);   // the row's quantity picker opens its list
            m_Phone.Tap("2");
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated, "the server to price the order");
            // Two at 8.50 each.
            m_Phone.WaitForText(string.Format(Strings.CategoriesPage.OrderTotal, "$17.00"));
            // The energy shown for the two subs together.
            m_Phone.WaitForText("2,620 kJ");

            m_Phone.Tap(Strings.Menu.Order);
            m_Phone.Tap("Subs");
            m_Phone.Tap("Veggie Delite");
            m_Phone.WaitFor<OrderCustomisationPage>();
            // The Veggie Delite's energy shown on its own page.
            m_Phone.WaitForText("880 kJ");
            m_Phone.WaitForText("Footlong", true);   // the size toggle
            m_Phone.Tap(Strings.CategoriesPage.AddToOrder);
            m_Phone.WaitFor<OrderCategoryPage>();
            m_Phone.Tap(Strings.OrderLandingPage.ViewCart);   // the category page's sticky cart
            cart = (CartViewModel)m_Phone.WaitFor<CartPage>().BindingContext;
            m_Phone.WaitUntil(() => cart.IsInitialized && !cart.IsBusy, "the cart to be validated");
            // 24.00 is 17.00 plus the Veggie Delite's 7.00.
            m_Phone.WaitForText(string.Format(Strings.CategoriesPage.OrderTotal, "$24.00"));

            m_Phone.Tap(Strings.CartPage.Order_Remove);   // the first row's: both Chicken Teriyaki
            m_Phone.Tap(Strings.CartPage.RemoveItems_Button_OK);
            // Only the Veggie Delite's 7.00 remains, shown before the server prices the cart
            // again.
            m_Phone.WaitForText(string.Format(Strings.CategoriesPage.OrderTotal, "$7.00"));
            m_Phone.WaitUntil(() => ApplicationModel.Instance.Cart.IsOrderValidated, "the server to price the order");
            // One item is left, and the server's total agrees with the screen.
            Assert.Equal(("B110-6", 7.00m), (Assert.Single(ApplicationModel.Instance.Cart.CartItems).BuildId, ApplicationModel.Instance.Cart.OrderTotal));
        }

        /// <summary>Starts the app and skips sign-in, as a guest does, to home.</summary>
        private void StartAsGuest()
        {
            m_Phone.Start();
            // Skip on the landing page bypasses sign-in.
            m_Phone.Tap(Strings.LandingPage.Skip);
            m_Phone.WaitFor<HomePage>();
        }

        /// <summary>From home, with the phone near Harbour Street: opens the restaurant finder (Select) and returns its view model.</summary>
        private FindPeltebexViewModel OpenFinder()
        {
            // Setting the location before the finder opens makes its first load search near
            // restaurant 1001.
            Geolocation.SetLocation(m_NearHarbourStreet);
            m_Phone.Tap(Strings.HomePage.Select);
            FindPeltebexViewModel finder = (FindPeltebexViewModel)m_Phone.WaitFor<FindPeltebexPage1>().BindingContext;
            // Its first load (the phone's location) cancels the searches when it ends after the user has typed.
            m_Phone.WaitUntil(() => !finder.IsBusy, "the finder's first load");
            return finder;
        }

        /// <summary>
        /// From home: finds the restaurants near the phone (pick-up), chooses one and orders there
        /// (Order here), which caches the choice and opens the menu.
        /// </summary>
        internal static OrderLandingPage ChooseRestaurantForPickup(PhoneApp phone, string restaurant = "Harbour Street")
        {
            // The location is set again here because this helper can run without OpenFinder.
            Geolocation.SetLocation(m_NearHarbourStreet);
            // The home button reads Select until a restaurant is chosen, and Change after.
            phone.Tap(ApplicationModel.Instance.SelectedRestaurant == null ? Strings.HomePage.Select : Strings.HomePage.Change);
            phone.WaitFor<FindPeltebexPage1>();
            // Taps the restaurant's row by its name.
            phone.Tap(restaurant);
            phone.WaitFor<FindPeltebexPage3>();
            phone.Tap(Strings.FindAPeltebex.ButtonText_OrderHere);
            return phone.WaitFor<OrderLandingPage>();
        }

        /// <summary>
        /// From home (signed in or a guest): picks up from Harbour Street (1001) (or orders from the
        /// restaurant chosen), adds a 6 inch Chicken Teriyaki with its default options ($8.50) to the
        /// cart through the menu, views the cart and takes the order time offered (the next day's, when none is left today); returns the cart page.
        /// </summary>
        internal static CartPage AddItemToCart(PhoneApp phone, bool pickup = true)
        {
            // Without pickup, the restaurant already chosen is kept, reached through the menu's
            // Order tab.
            if (pickup) ChooseRestaurantForPickup(phone); else phone.Tap(Strings.Menu.Order);
            phone.Tap("Subs");
            phone.WaitFor<OrderCategoryPage>();
            phone.Tap("Chicken Teriyaki");
            phone.WaitFor<OrderCustomisationPage>();
            phone.Tap(Strings.CategoriesPage.AddToOrder);
            phone.WaitFor<OrderCategoryPage>();
            // Returns to the landing page so that its ViewCart can be used.
            phone.Tap("ChevronLeftGreen");   // the page's back arrow
            phone.WaitFor<OrderLandingPage>();
            // Viewing the cart first asks for the order time.
            phone.Tap(Strings.OrderLandingPage.ViewCart);
            ChangeOrderDateTimeViewModel time = (ChangeOrderDateTimeViewModel)phone.WaitFor<ChangeOrderDateTimePage>().BindingContext;
            // && binds before ||. The wait ends either when a day with times is shown and Update
            // is enabled, or when loading ends with no time chosen, which is the case where today
            // has none left.
            phone.WaitUntil(() => time.UpdateButtonIsEnabled && !string.IsNullOrEmpty(time.HeaderLabelDay)
                || !time.IsBusy && time.HeaderLabelTime == Strings.ChangeOrderDateTimePage.SelectTime, "the order times");
            if (!time.UpdateButtonIsEnabled)
            {
                // Late in the restaurant's day no time is left today: a user takes the next day.
                PickupDay next = time.AvailablePickupDays[1];
                phone.Type(Strings.ChangeOrderDateTimePage.Today + " - ", next.DayLabel);   // the day picker
                // Waits until the next day's times have loaded and Update is enabled.
                phone.WaitUntil(() => time.UpdateButtonIsEnabled && time.HeaderLabelDay == next.DayLabel, "the next day's times");
            }
            // Next takes the time offered and opens the cart.
            phone.Tap(Strings.ChangeOrderDateTimePage.Button_Next);
            return phone.WaitFor<CartPage>();
        }
    }
}
