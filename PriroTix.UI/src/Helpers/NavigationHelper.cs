/*
 * Maps a PageType plus up to four untyped parameters to a page and shows it. The page is either
 * pushed onto the navigation stack of Application.Current.MainPage, or MainPage is replaced with a
 * new AnimationNavigationPage for root destinations such as Home, Landing, OrderLanding and
 * MenuMore. Navigation work is marshalled to the main thread, except ReturnTo, ReturnFromLogin,
 * ReturnFromRegistration and the direct stack edits in ReturnFromCombo and
 * ReturnFromFindAPeltebex. The one piece of shared state, m_LastPageType, lets GoTo and
 * GoToAsync(PageType) drop a repeated request for the same page; the back, root, return and logout
 * methods reset it so later requests pass. Pages leaving the stack go through PrepareDispose or
 * DisposePage, which dispose the page and its binding context once it has disappeared or finished
 * its exit animation. Logout clears the model, cookies and a messaging subscription, then calls
 * the logout API in the background and reports unexpected results to analytics.
 */
using Simplicity.UI.XF.PageAnimations;
using PriroTix.UI.Core;
using PriroTix.UI.Extensions;
using PriroTix.UI.Game;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.ViewModels;
using PriroTix.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
  public static class NavigationHelper
  {

    /// <summary>
    /// Type of the most recent navigation request, used as a repeat guard: while it equals the
    /// requested type, GoTo and GoToAsync(PageType) return without doing anything. For example, two
    /// quick taps that both request Cart: the first sets this to Cart and navigates, and the second
    /// finds Cart and is ignored. Methods that change the stack in other ways set it to
    /// NotSpecified so the same type can be requested again afterwards.
    /// </summary>
    private static PageType m_LastPageType;


    private static bool debugNavigationHelper = false;

    /// <summary>
    /// Navigates to a new page. Designed to be short-hand for easier integration into IOS/Android.
    /// Convert parameters into their correct types before navigating to the new page.
    /// </summary>
    /// <param name="pagetype">Navigate To Page</param>
    /// <param name="parameter1">First Parameter</param>
    /// <param name="parameter2">Second Parameter</param>
    /// <param name="parameter3">Third Parameter</param>
    /// <param name="parameter4">Fourth Parameter</param>
    /// <param name="continueTo">don't log user out when called</param>

    public static void GoTo(PageType pagetype, object parameter1 = null, object parameter2 = null,
      object parameter3 = null, object parameter4 = null,
      PageType? continueTo = null)
    {
      // Repeat guard, so the same page type cannot be pushed twice in a row before something
      // resets the field.
      if (m_LastPageType == pagetype)
      {
        return;// there is already a new page being displayed (this stop double-ups of the same page)
      }
      // Recorded before the main-thread work is queued, so a second call arriving before that work
      // runs is already blocked.
      m_LastPageType = pagetype;
      // BeginInvokeOnMainThread only queues the lambda and returns, so the caller gets no
      // completion signal and does not observe exceptions raised during navigation.
      Device.BeginInvokeOnMainThread(async () =>
      {
        NavigationArgs navArgs = new NavigationArgs(pagetype, parameter1, parameter2, parameter3, parameter4, continueTo);
        await GoToOnMainThreadAsync(navArgs);
      });
    }

    /// <summary>
    /// Navigates to a new page. Designed to be short-hand for easier integration into IOS/Android.
    /// Convert parameters into their correct types before navigating to the new page.
    /// </summary>
    /// <param name="pagetype">Navigate To Page</param>
    /// <param name="parameter1">First Parameter</param>
    /// <param name="parameter2">Second Parameter</param>
    /// <param name="parameter3">Third Parameter</param>
    /// <param name="parameter4">Fourth Parameter</param>
    /// <param name="continueTo">don't log user out when called</param>
    /// <returns></returns>
    public static async Task GoToAsync(PageType pagetype, object parameter1 = null, object parameter2 = null,
      object parameter3 = null, object parameter4 = null,
      PageType? continueTo = null)
    {
      // Same repeat guard as GoTo, but the caller can await the whole navigation.
      if (m_LastPageType == pagetype)
      {
        return;// there is already a new page being displayed (this stop double-ups of the same page)
      }
      m_LastPageType = pagetype;
      // This overload builds the NavigationArgs and awaits InvokeOnMainThreadAsync, so the await
      // covers the page push itself.
      await GoToOnMainThreadAsync(pagetype, parameter1, parameter2, parameter3, parameter4, continueTo);
    }

    /// <summary>
    /// Navigates to a new page. Designed to be short-hand for easier integration into IOS/Android.
    /// Convert parameters into their correct types before navigating to the new page.
    /// </summary>
    /// <param name="navArgs">Navigation arguments</param>
    /// <returns></returns>
    public static async Task GoToAsync(NavigationArgs navArgs)
    {
      // A null argument falls back to NavigationArgs.Default rather than failing.
      if (navArgs == null)
      {
        navArgs = NavigationArgs.Default;
      }

      // This overload records the type but skips the repeat check, so it navigates even when the
      // same type was last requested.
      m_LastPageType = navArgs.PageType;
      await GoToOnMainThreadAsync(navArgs);
    }

    private static async Task GoToOnMainThreadAsync(PageType pagetype, object parameter1 = null, object parameter2 = null,
      object parameter3 = null, object parameter4 = null,
      PageType? continueTo = null)
    {
      NavigationArgs navArgs = new NavigationArgs(pagetype, parameter1, parameter2, parameter3, parameter4, continueTo);
      // InvokeOnMainThreadAsync completes only after the inner navigation task finishes, unlike
      // the BeginInvokeOnMainThread path used by GoTo.
      await Device.InvokeOnMainThreadAsync(async () =>
      {
        await GoToOnMainThreadAsync(navArgs);
      });
    }

    /// <summary>
    /// Core dispatcher. Each case either builds a page that is pushed after the switch, or performs
    /// its own navigation (root replacement, logout) and leaves page null. An unmatched type, or a
    /// parameter of an unexpected type, leaves page null and nothing is pushed. Direct casts such
    /// as (string) or (RegistrationViewModel) pass null through but throw InvalidCastException for
    /// any other type.
    /// </summary>
    private static async Task GoToOnMainThreadAsync(NavigationArgs navArgs)
    {
      if (navArgs == null)
      {
        navArgs = NavigationArgs.Default;
      }

      Page page = null;
      // These two flags are set only by the OrderPayment case and choose which stack-rewriting
      // method receives the page after the switch.
      bool midOrderLogin = false;
      bool midOrderRegistration = false;

      switch (navArgs.PageType)
      {
        #region Registration

        case PageType.MenuMoreAbout:
          page = new MenuMoreAboutPage();
          break;

        case PageType.ChangePassword:
          page = new ChangePasswordPage();
          break;

        case PageType.Registration:
        {
          // Using as bool? turns anything that is not a boxed bool into null, and
          // GetValueOrDefault makes that false. A string "true" therefore also gives false.
          var fromCheckout = (navArgs.Parameter1 as bool?).GetValueOrDefault();
          // The ContinueTo overload is used only when a follow-up page type was supplied.
          page = navArgs.ContinueTo != null? new RegistrationPage1(fromCheckout, navArgs.ContinueTo.Value) : new RegistrationPage1(fromCheckout);
        }
        break;

        case PageType.Registration2:
          {
            // Each registration step receives the shared view model built by the earlier step as
            // Parameter1.
            RegistrationViewModel registrationViewModel = (RegistrationViewModel)navArgs.Parameter1;
            page = new RegistrationPage2(registrationViewModel);
          }
          break;

        case PageType.Registration3:
        {
          RegistrationViewModel registrationViewModel = (RegistrationViewModel)navArgs.Parameter1;
          page = new RegistrationPage3(registrationViewModel);
        }
        break;

        case PageType.Registration4:
        {
          RegistrationViewModel registrationViewModel = (RegistrationViewModel)navArgs.Parameter1;
          page = new RegistrationPage4(registrationViewModel);
        }
        break;


        case PageType.CompleteRegistration:
          // Without a MemberLogin the parameterless constructor is used; any other non-null type
          // throws on the cast.
          if (navArgs.Parameter1 == null)
          {
            page = new CompleteRegistrationPage();
          }
          else
          {
            page = new CompleteRegistrationPage((MemberLogin)navArgs.Parameter1);
          }
          break;

        #endregion

        #region Menu

        case PageType.EditProfile:
          page = new EditProfilePage();
          break;

        case PageType.ForgottenPassword:
          page = new ForgottenPasswordPage();
          break;
        case PageType.Home:
          // Home is always shown by replacing the root, so page stays null and the push at the end
          // is skipped. The visit is tracked before the parameter is examined.
          AnalyticsServiceHelper.TrackNavigation(PageType.Home);
          if (navArgs.Parameter1 == null)
          {
            GoToRootPage(new HomePage());
          }
          else
          {
            // Only MemberLogin or bool select a HomePage overload. A parameter of any other type
            // shows nothing, although the navigation was already tracked.
            switch (navArgs.Parameter1)
            {
              case MemberLogin memberLogin:
                GoToRootPage(new HomePage(memberLogin));
                break;
              // The when-guard accepts any boxed bool, and the following unboxing cast then cannot
              // fail.
              case var p when p is bool:
                bool returnToHomeAfterError = (bool)navArgs.Parameter1;
                GoToRootPage(new HomePage(returnToHomeAfterError));
                break;
            }
          }
          break;
        #endregion

        #region Login
        case PageType.Login:
          {
            bool fromCheckout = (navArgs.Parameter1 as bool?).GetValueOrDefault();
            page = navArgs.ContinueTo != null ? new LoginPage(navArgs.ContinueTo.Value, fromCheckout) : new LoginPage(fromCheckout);
          }
          break;

        #endregion

        #region Logout

        case PageType.Logout:
          // Order matters here: Logout reads the stored token and starts the API call, the local
          // state is then cleared, and only afterwards is the LandingPage made the new root.
          Logout();
          await ApplicationStateHelper.ClearStateAsync();
          AnalyticsServiceHelper.TrackNavigation(navArgs.PageType);
          AnalyticsServiceHelper.TrackLogout(PageType.Logout);
          AnalyticsServiceHelper.TrackNavigation(PageType.Landing);
          GoToRootPage(new LandingPage());
          break;

        #endregion Logout

        #region Static WebView Pages

        case PageType.PrivacyPolicy:
          page = new WebViewPage("PrivacyPolicy");
          break;
        case PageType.TermsAndConditions:
          page = new WebViewPage("TermsAndConditions");
          break;
        case PageType.MenuMoreSupport:
          page = new MenuMoreSupportPage();
          break;
        case PageType.FAQ:
          // The bool tells the FAQ page whether the user is logged in; it is false when missing or
          // of another type.
          bool isLoggedIn = (navArgs.Parameter1 as bool?).GetValueOrDefault();
          page = new WebViewPage("FAQ", isLoggedIn);
          break;
        case PageType.PeltebexListens:
          page = new WebViewPage("PeltebexListens");
          break;
        case PageType.Transactions:
        // Three page types share the transactions page.
        case PageType.NornenorActivity:
        case PageType.ViewActvity:
          page = new TransactionsPage();
          break;

        case PageType.LogoutUnauthorized:
          // Handled entirely inside LogoutUnauthorised, which replaces the root with the landing
          // page, so page stays null.
          LogoutUnauthorised(navArgs.PageType);
          break;

        case PageType.ResetPassword:
          // The reset token, or null, is passed as a string using ToString.
          page = new ResetPasswordPage(navArgs.Parameter1?.ToString());
          break;

        case PageType.Nornenor:
        case PageType.ViewMyNorneNor:
          {
            // The only page here given a slide-from-bottom entry animation.
            NornenorPage nornenorPage = new NornenorPage()
            {
              PageAnimation = AnimateFromBottom()
            };
            page = nornenorPage;
          }
          break;

        case PageType.TopUp:
        case PageType.TopupNornenor:
          page = new TopUpPage();
          break;

        case PageType.eGift:
          page = new WebViewPage("eGift", true);
          break;

        case PageType.eGiftTermsAndConditions:
          page = new WebViewPage("eGiftTermsAndConditions");
          break;

        case PageType.RedemptionTable:
          page = new WebViewPage("RedemptionTable");
          break;
        case PageType.UnSubscribe:
          // Parameter2 is passed as the first constructor argument and Parameter1 as the second.
          page = new UnSubscribePage(navArgs.Parameter2?.ToString(), navArgs.Parameter1?.ToString());
          break;

        case PageType.Developer:
          page = new DeveloperPage();
          break;

        #endregion Static WebView Pages

        #region Cart

        case PageType.OrderLanding:
          AnalyticsServiceHelper.TrackNavigation(navArgs.PageType);
          // The async root replacement is used so that a NavigationArgs.PageAppearing handler can
          // be attached to the new navigation page.
          await GoToRootPageAsync(new OrderLandingPage(), navArgs);
          break;

        case PageType.OrderEdit:
          // A CartItem edits an existing cart line. Any other non-null value is cast to string and
          // throws if it is not one, and null pushes nothing.
          if (navArgs.Parameter1 != null)
          {
            switch (navArgs.Parameter1)
            {
              case CartItem cartItem:
                page = new OrderCustomisationPage(cartItem, navArgs.ContinueTo);
                break;
              default:
                page = new OrderCustomisationPage((string)navArgs.Parameter1, navArgs.ContinueTo);
                break;
            }
          }
          break;

        case PageType.Cart:
          // A missing category becomes an empty string instead of null.
          string category = (navArgs.Parameter1 != null) ? (string)navArgs.Parameter1 : String.Empty;
          page = new CartPage(category);
          break;


        #endregion Cart

        #region Refresh

        case PageType.FreshStory:
          page = new WebViewPageGreen("FreshStory");
          break;

        case PageType.Favourites:
          page = new OrderCategoryPage("Favourites");
          break;

        case PageType.Offers:
          // The offers are listed with the restaurant's menu: without a restaurant, as Home's Order.
          if (await RestaurantCacheHelper.GetSelectedRestaurantAsync() == null)
          {
            // The guard is cleared because no Offers page is shown, so a later Offers request
            // after a restaurant is chosen is not ignored. The callback passed to the popup opens
            // the restaurant finder, and break leaves page null.
            m_LastPageType = PageType.NotSpecified;
            await PopupMessage.ShowOkCancelMessageAsync(AppResources.HomePage.General_ErrorMessage_Title, AppResources.HomePage.SelectRestaurantMessage,
              AppResources.HomePage.Button_OK, AppResources.HomePage.Button_Cancel, () => GoTo(PageType.FindPeltebexPage1));
            break;
          }
          page = new OrderCategoryPage("Offers");
          break;
        #endregion

        #region Game

        case PageType.Game:
          string tokenId = null;
          // A MemberLogin first makes a logged-in HomePage the root; the game landing page is
          // still requested afterwards with a null token. A string parameter is used as the token
          // id instead.
          if (navArgs.Parameter1 is MemberLogin gameMemberLogin)
          {
            AnalyticsServiceHelper.TrackNavigation(PageType.Home);
            GoToRootPage(new HomePage(gameMemberLogin));
          }
          else if (navArgs.Parameter1 is string gameTokenIdParameter)
          {
            tokenId = gameTokenIdParameter;
          }

          // When no IGameFactory is registered, or it returns null, page stays null and nothing is
          // pushed.
          IGameFactory gameFactory = DependencyService.Get<IGameFactory>();
          if (gameFactory != null)
          {
            Page gameLanding = gameFactory.ViewLandingPage(tokenId);
            if (gameLanding != null)
            {
              page = gameLanding;
            }
          }
          break;
        case PageType.GameMenu:
          IGameFactory gameMenuFactory = DependencyService.Get<IGameFactory>();
          if (gameMenuFactory != null)
          {
            Page gameMenu = gameMenuFactory.ViewMenuPage();
            if (gameMenu != null)
            {
              page = gameMenu;
            }
          }
          break;
        case PageType.GameFAQ:
          page = new WebViewPage("GameFAQ");
          break;
        case PageType.GameHowToPlay:
          page = new WebViewPage("GameHowToPlay");
          break;
        case PageType.GameTAndC:
          page = new WebViewPage("GameTAndC");
          break;
        case PageType.AddGameToken:
          IGameFactory addTokensFactory = DependencyService.Get<IGameFactory>();
          if (addTokensFactory != null)
          {
            Page addTokens = addTokensFactory.AddTokens();
            if (addTokens != null)
            {
              page = addTokens;
            }
          }
          break;
        case PageType.GameDeveloperPage:
          IGameFactory developerFactory = DependencyService.Get<IGameFactory>();
          // The factory result is pushed only when it returns a page.
          Page developerPage = developerFactory.DeveloperPage();
          if (developerPage != null)
          {
            page = developerPage;
          }
          break;

        #endregion

        #region MoreMenu

        case PageType.MenuMore:
          // MenuMore is a root destination, replacing the stack rather than pushing onto it.
          AnalyticsServiceHelper.TrackNavigation(navArgs.PageType);
          GoToRootPage(new MenuMorePage());
          break;

        case PageType.MenuMoreNornenor:
          page = new MenuMoreNornenorPage();
          break;

        case PageType.MenuMoreMyAccount:
          page = new MenuMoreMyAccountPage();
          break;

        case PageType.PaymentGateway:
          // The gateway address comes from Parameter1 as a string, and an empty string is passed
          // as the third argument.
          string paymentGatewayUrl = navArgs.Parameter1?.ToString();
          page = new WebViewPage("PaymentGateway", paymentGatewayUrl, String.Empty);
          break;

        case PageType.Menu:
          page = new WebViewPage("Menu");
          break;
        case PageType.Notification:
          page = new NotificationPage();
          break;
        case PageType.ManageWallet:
          page = new ManageWalletPage();
          break;
        case PageType.LostOrStolenCard:
          page = new LostOrStolenPage();
          break;
          
        case PageType.MergeCards:
          page = new MergeCardsPage();
          break;

        #endregion MoreMenu

        #region Order

      case PageType.Category:
        string categoryId = navArgs.Parameter1?.ToString();
        page = new OrderCategoryPage(categoryId);
        break;
      case PageType.NornenorMemberOffer:
        // A Voucher opens that offer; any other value, including null, opens the page without one.
        switch (navArgs.Parameter1)
        {
          case Voucher voucherDetail:
            page = new NornenorMemberOfferPage(voucherDetail);
            break;
          default:
            page = new NornenorMemberOfferPage();
            break;
        }
        break;
      case PageType.OrderHistory:
        page = new OrderHistoryPage();
        break;

      case PageType.OrderHistoryItem:
        if (navArgs.Parameter1 != null)
        {
          // Each of the three order types selects its own constructor overload. Any other type
          // leaves page null.
          switch (navArgs.Parameter1)
          {
            case CompletedOrder order:
              page = new OrderHistoryItemPage(order);
              break;
            case UpcomingOrder order:
              page = new OrderHistoryItemPage(order);
              break;
            case CancelledOrder order:
              page = new OrderHistoryItemPage(order);
              break;
          }
        }
        break;

      case PageType.OrderPayment:
        // A MemberLogin means the user has just logged in partway through an order, and
        // PageType.Registration means they have just registered. Either way an OrderPaymentPage is
        // built, but the flag sends it through ReturnFromLogin or ReturnFromRegistration instead
        // of a plain push.
        switch (navArgs.Parameter1)
        {
          case MemberLogin member:
            midOrderLogin = true;
            break;
          case var p when p is PageType:
            PageType pageType = (PageType)p;
            if (pageType == PageType.Registration)
            {
              midOrderRegistration = true;
            }
            break;
        }

        page = new OrderPaymentPage();
        break;

      case PageType.OrderConfirmation:
        // Without an order reference nothing is shown.
        if (navArgs.Parameter1 == null)
          break;

        string orderRSN = navArgs.Parameter1.ToString();

        if (navArgs.Parameter2 != null)
        {
          // Parameter2 must be a boxed bool when present, or the unboxing cast throws.
          bool keepCartCache = (bool)navArgs.Parameter2;
          page = new OrderConfirmationPage(orderRSN, keepCartCache);
        }
        else
        {
          page = new OrderConfirmationPage(orderRSN);
        }
        break;

      case PageType.Reorder:
        {
          switch (navArgs.Parameter1)
          {
            // Only a Cart parameter opens the reorder page.
            case Cart data:
              page = new ReorderPage(data);
              break;
          }
        }
        break;

      case PageType.Combo:
        switch (navArgs.Parameter1)
        {
          case CartItem cartItemCombo:
            page = new ComboPage(cartItemCombo, navArgs.ContinueTo);
            break;
          default:
            // The string-based ComboPage needs all three parameters. Parameter3 is unboxed as
            // decimal?, so it must be a decimal.
            if (navArgs.Parameter1 != null && navArgs.Parameter2 != null && navArgs.Parameter3 != null)
            {
              page = new ComboPage((string)navArgs.Parameter1, (string)navArgs.Parameter2, (decimal?)navArgs.Parameter3, navArgs.ContinueTo);
            }
            break;
        }
        break;

      case PageType.Advertisement:
        switch (navArgs.Parameter1)
        {
          // The page opens only when Parameter1 is a title string, Parameter2 a target URL string
          // and Parameter3 a bool SSO flag; any mismatch leaves page null.
          case string title when (navArgs.Parameter2 is string targetUrl && navArgs.Parameter3 is bool targetSupportsSso):
            page = new WebViewPage(title, targetUrl, targetSupportsSso);
            break;
        }
        break;
        #endregion

        case PageType.Merchandise:
          page = new WebViewPage("Merchandise", true);
          break;

      case PageType.DeleteAccount:
        page = new DeleteAccountPage(navArgs.Parameter1?.ToString());
        break;

      case PageType.StoreLocator:
      case PageType.Restaurant:
      case PageType.FindPeltebexPage1:
        // Three page types open the first finder step. ContinueTo decides the constructor, and
        // Parameter1, if set, must be a string.
        if (navArgs.ContinueTo != null)
        {
          if (navArgs.Parameter1 != null)
          {
            page = new FindPeltebexPage1((string)navArgs.Parameter1, navArgs.ContinueTo.Value);
          }
          else
          {
            page = new FindPeltebexPage1(null, navArgs.ContinueTo.Value);
          }
        }
        else
        {
          page = new FindPeltebexPage1();
        }
        break;

      case PageType.FindPeltebexPage2:
        switch (navArgs.Parameter1)
        {
          // The later finder steps need the view model from the step before; any other parameter
          // shows nothing.
          case FindPeltebexViewModel vm1:
            page = new FindPeltebexPage2(vm1);
            break;
        }
        break;

      case PageType.FindPeltebexPage3:
        switch (navArgs.Parameter1)
        {
          case FindPeltebexViewModel vm2:
            page = new FindPeltebexPage3(vm2);
            break;
        }
        break;
      case PageType.ChangeOrderDateTime:
        switch (navArgs.Parameter1)
        {
          // A boxed DateTime pre-selects the expected ready time; otherwise the page uses its own
          // default.
          case DateTime expectedReadyTime:
            page = new ChangeOrderDateTimePage(expectedReadyTime);
            break;
          default:
            page = new ChangeOrderDateTimePage();
            break;
        }
        break;
      case PageType.Checkout:
        page = new CheckoutPage();
        break;
      case PageType.DeliveryTracking:
        switch (navArgs.Parameter1)
        {
          case string rsn:
            page = new WebViewPage("DeliveryTracking", string.Empty, rsn);
            break;
        }
        break;
      }

      // Cases that navigated by themselves left page null and end here without any push.
      if (page != null)
      {
        if (midOrderLogin)
        {
          // The mid-order paths rewrite the stack after pushing and do not track the navigation in
          // analytics.
          ReturnFromLogin(page);
        }
        else if (midOrderRegistration)
        {
          ReturnFromRegistration(page);
        }
        else
        {
          AnalyticsServiceHelper.TrackNavigation(navArgs.PageType);
          // AfterAnimationFinished is attached only when the page raises that event; other page
          // types ignore the callback.
          if (navArgs.AfterAnimationFinished != null && page is AnimatedContentPage animatedPage)
          {
            animatedPage.AnimationFinished += navArgs.AfterAnimationFinished;
          }
          await Application.Current.MainPage.Navigation.PushAsync(page);
        }
      }
    }

    /// <summary>
    /// Defers disposal until the page is actually gone. An AnimatedContentPage that is not an
    /// IViewModelObserver has its binding context disposed at once, and the page itself is disposed
    /// after its animation finishes. Other pages are disposed when Disappearing fires. Callers
    /// therefore call this before removing or popping the page, so the event is already subscribed.
    /// </summary>
    private static void PrepareDispose(Page page)
    {
      if (page is AnimatedContentPage animatedPage)
      {
        if (!(page is IViewModelObserver))
        {
          (page.BindingContext as IDisposable)?.Dispose();
        }
        animatedPage.AnimationFinished += OnPageAnimationFinished;
      }
      else
      {
        page.Disappearing += OnPageDisappearing;
      }
    }

    /// <summary>
    /// A binding context that implements ICancelTask has its task cancelled instead of being
    /// disposed. Otherwise the context is disposed unless the page is an IViewModelObserver. A null
    /// page is tolerated through the null-conditional operators.
    /// </summary>
    private static void DisposePage(Page page)
    {
      (page as IDisposable)?.Dispose();
      if (page?.BindingContext is ICancelTask cancelTask)
      {
        cancelTask.CancelTask();
      }
      else if (!(page is IViewModelObserver))
      {
        ((page?.BindingContext) as IDisposable)?.Dispose();
      }
    }

    private static void OnPageDisappearing(object sender, EventArgs e)
    {
      if (sender is Page page)
      {
        // Unsubscribing first makes the handler a one-shot, so disposal runs once even if the page
        // raises the event again.
        page.Disappearing -= OnPageDisappearing;
        DisposePage(page);
      }
    }

    private static void OnPageAnimationFinished(object sender, EventArgs e)
    {
      if (sender is AnimatedContentPage page)
      {
        // Same one-shot pattern as OnPageDisappearing, keyed on the animation event.
        page.AnimationFinished -= OnPageAnimationFinished;
        DisposePage(page);
      }
    }

    /// <summary>
    /// Replaces the whole navigation stack with a new AnimationNavigationPage rooted at rootPage.
    /// As async void, callers cannot await it. Off the main thread it re-invokes itself there; on
    /// the main thread the swap happens synchronously.
    /// </summary>
    public async static void GoToRootPage(Page rootPage)
    {
      m_LastPageType = PageType.NotSpecified;
      if (MainThread.IsMainThread)
      {
        // The old navigation page is captured before MainPage is overwritten, so its pages can
        // still be scheduled for disposal after the swap.
        AnimationNavigationPage rootNavigationPage = Application.Current.MainPage as AnimationNavigationPage;
        Application.Current.MainPage = new AnimationNavigationPage(rootPage);
        if (rootNavigationPage != null)
        {
          IReadOnlyList<Page> pages = rootNavigationPage.Navigation.NavigationStack;
          foreach (Page page in pages)
          {
            PrepareDispose(page);
          }
        }
      }
      else
      {
        await Device.InvokeOnMainThreadAsync(() =>
        {
          GoToRootPage(rootPage);
        });
      }
    }

    /// <summary>
    /// Awaitable version of GoToRootPage. It also attaches navArgs.PageAppearing to the new
    /// navigation page before that page becomes MainPage, so the first Appearing event is caught.
    /// </summary>
    public async static Task GoToRootPageAsync(Page rootPage, NavigationArgs navArgs = null)
    {
      m_LastPageType = PageType.NotSpecified;
      if (MainThread.IsMainThread)
      {
        AnimationNavigationPage rootNavigationPage = Application.Current.MainPage as AnimationNavigationPage;
        AnimationNavigationPage navPage = new AnimationNavigationPage(rootPage);
        if(navArgs != null && navArgs.PageAppearing != null)
        {
          navPage.Appearing += navArgs.PageAppearing;
        }

        Application.Current.MainPage = navPage;
        if (rootNavigationPage != null)
        {
          IReadOnlyList<Page> pages = rootNavigationPage.Navigation.NavigationStack;
          foreach (Page page in pages)
          {
            PrepareDispose(page);
          }
        }
      }
      else
      {
        await Device.InvokeOnMainThreadAsync(async () =>
        {
          await GoToRootPageAsync(rootPage, navArgs);
        });
      }
    }

    /// <summary>
    /// Pops the top page on the main thread. It returns void, so callers cannot await the pop.
    /// </summary>
    public async static void GoBackAsync(bool animated = true)
    {
      m_LastPageType = PageType.NotSpecified;
      await Device.InvokeOnMainThreadAsync(async () =>
      {
        IReadOnlyList<Page> navStack = Application.Current.MainPage.Navigation.NavigationStack;
        // Disposal is scheduled only when a page other than the root is on top.
        if (navStack.Count > 1)
        {
          Page page = navStack[navStack.Count - 1];
          PrepareDispose(page);
        }
        await Application.Current.MainPage.Navigation.PopAsync(animated);
      });
    }

    /// <summary>
    /// Same as GoBackAsync, but queued with BeginInvokeOnMainThread and returning immediately.
    /// </summary>
    public static void GoBack(bool animated = true)
    {
      m_LastPageType = PageType.NotSpecified;
      Device.BeginInvokeOnMainThread(async () =>
      {
        IReadOnlyList<Page> navStack = Application.Current.MainPage.Navigation.NavigationStack;
        if (navStack.Count > 1)
        {
          Page page = navStack[navStack.Count - 1];
          PrepareDispose(page);
        }
        await Application.Current.MainPage.Navigation.PopAsync(animated);
      });
    }

    public static Task GoBackToAsync(Page page, bool animated = true, bool removeInBetweenPages = false)
    {
      m_LastPageType = PageType.NotSpecified;
      // Pops back to page. With removeInBetweenPages the pages between page and the top are
      // removed without animation, and then a single animated pop shows page. Otherwise pages are
      // popped one at a time while more than one page remains and page is not on top.
      return Device.InvokeOnMainThreadAsync(async () =>
      {
        IReadOnlyList<Page> navStack = Application.Current.MainPage.Navigation.NavigationStack;
        // pop back to the appropriate page
        if (removeInBetweenPages)
        {
          //remove all pages in between
          List<Page> pagesToRemove = new List<Page>();
          // Walks downward from just below the top to index 1, so both the visible top page and
          // the root are excluded. With stack [A,B,C,D,E] and target B, D and C are collected,
          // giving [A,B,E], and the pop leaves [A,B]. If the target is absent, every page from
          // index 1 up to the page below the top is removed.
          for (int navIndex = navStack.Count - 2; navIndex >= 1; navIndex--)
          {
            Page pageToRemove = navStack[navIndex];
            if (page == pageToRemove)
            {
              break;
            }
            pagesToRemove.Add(pageToRemove);
          }
          foreach (Page pageToRemove in pagesToRemove)
          {
            Application.Current.MainPage.Navigation.RemovePage(pageToRemove);
            DisposePage(pageToRemove);
          }


          // pop the last page by animating
          await Application.Current.MainPage.Navigation.PopAsync(animated);
        }
        else
        {
          // If page is not in the stack, the loop pops until only the root remains.
          while (navStack.Count > 1 && navStack[navStack.Count - 1] != page)
          {
            Page popPage = navStack[navStack.Count - 1];
            PrepareDispose(popPage);
            await Application.Current.MainPage.Navigation.PopAsync(animated);
          }
        }
      });
    }

    public static Task RemoveLoginPageFromStack()
    {
      // Matching pages are collected first and removed afterwards, so the stack is not changed
      // while it is being indexed.
      List<Page> pagesToRemove = new List<Page>();
      return Device.InvokeOnMainThreadAsync(() =>
      {
        IReadOnlyList<Page> navStack = Application.Current.MainPage.Navigation.NavigationStack;
        // Every LoginPage above the root is removed and disposed, including the visible top page.
        // m_LastPageType is not changed here.
        for (int navIndex = navStack.Count - 1; navIndex >= 1; navIndex--)
        {
          Page pageToRemove = navStack[navIndex];
          if (pageToRemove is LoginPage)
          {
            pagesToRemove.Add(pageToRemove);
          }

        }
        foreach (Page pageToRemove in pagesToRemove)
        {
          Application.Current.MainPage.Navigation.RemovePage(pageToRemove);
          DisposePage(pageToRemove);
        }
      });
    }

    public static Task RemoveAndDisposePages(List<Page> pages)
    {
      m_LastPageType = PageType.NotSpecified;
      List<Page> pagesToRemove = new List<Page>();
      return Device.InvokeOnMainThreadAsync(() =>
      {
        IReadOnlyList<Page> navStack = Application.Current.MainPage.Navigation.NavigationStack;
        // Only pages at index 1 or above are considered, so the root is never removed even when it
        // is in the list.
        for (int navIndex = navStack.Count - 1; navIndex >= 1; navIndex--)
        {
          Page pageToRemove = navStack[navIndex];
          if (pages.Contains(pageToRemove))
          {
            pagesToRemove.Add(pageToRemove);
          }

        }
        foreach (Page pageToRemove in pagesToRemove)
        {
          Application.Current.MainPage.Navigation.RemovePage(pageToRemove);
          DisposePage(pageToRemove);
        }
      });
    }

    /// <summary>
    /// Inserts page just below the current top page and pops the top, so page becomes visible. With
    /// [A,B,C], ReturnTo(X) gives [A,B,X,C] and then [A,B,X]. It runs on the calling thread with no
    /// main-thread marshalling.
    /// </summary>
    public async static void ReturnTo(Page page)
    {
      m_LastPageType = PageType.NotSpecified;
      int currentPageIndex = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;
      Page currentPage = Application.Current.MainPage.Navigation.NavigationStack[currentPageIndex];
      Application.Current.MainPage.Navigation.InsertPageBefore(page, currentPage);

      IReadOnlyList<Page> navStack = Application.Current.MainPage.Navigation.NavigationStack;
      if (navStack.Count > 1)
      {
        Page poppedPage = navStack[navStack.Count - 1];
        PrepareDispose(poppedPage);
      }
      await Application.Current.MainPage.Navigation.PopAsync();
    }

    /// <summary>
    /// Pushes page, removes the page that was on top before the push, then inserts a fresh
    /// empty-category CartPage beneath page. With [A,B,C] and page P: [A,B,C,P], then [A,B,P], then
    /// [A,B,CartPage,P]. Going back from P therefore lands on a new cart.
    /// </summary>
    public async static void ReturnFromLogin(Page page)
    {
      m_LastPageType = PageType.NotSpecified;
      await Application.Current.MainPage.Navigation.PushAsync(page);
      Page pageToRemove = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];
      PrepareDispose(pageToRemove);
      Application.Current.MainPage.Navigation.RemovePage(pageToRemove);
      Page currentPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1];
      Application.Current.MainPage.Navigation.InsertPageBefore(new CartPage(String.Empty), currentPage);
    }

    public async static void ReturnFromRegistration(Page page)
    {
      m_LastPageType = PageType.NotSpecified;
      await Application.Current.MainPage.Navigation.PushAsync(page);
      // Removes the six pages directly beneath the newly pushed page, one at a time at index
      // Count-2. The stack must hold at least seven pages after the push, or the index becomes
      // negative on a later pass.
      for (int i = 0; i < 6; i++)
      {
        Page pageToRemove = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];
        PrepareDispose(pageToRemove);
        Application.Current.MainPage.Navigation.RemovePage(pageToRemove);
      }
      Page currentPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1];
      Application.Current.MainPage.Navigation.InsertPageBefore(new CartPage(String.Empty), currentPage);
    }

    public async static void ReturnFromResetPassword(bool successfullyResetPassword)
    {
      m_LastPageType = PageType.NotSpecified;
      await Device.InvokeOnMainThreadAsync(async () =>
      {
        // Restarts at the landing page when the reset succeeded, when the stack has only one page
        // or its root is a BlankPage, or when the root is a SplashPage. Otherwise it simply goes
        // back one page.
        if ((successfullyResetPassword) ||
          !(Application.Current.MainPage.Navigation.NavigationStack.Count > 1 &&
            !(Application.Current.MainPage.Navigation.NavigationStack[0] is BlankPage)) ||
          (Application.Current.MainPage.Navigation.NavigationStack[0] is SplashPage))
        {
          await ApplicationStateHelper.ClearStateAsync();
          await GoToRootPageAsync(new LandingPage());
          if (successfullyResetPassword)
          {
            // GoToRootPageAsync has already reset m_LastPageType, so this Login request is not
            // blocked by the repeat guard.
            await GoToAsync(PageType.Login);
          }
        }
        else
        {
          GoBackAsync(true);
        }
      });
    }

    /// <summary>
    /// Return from Combo branches depending if the Combo was edited via the
    /// Edit Cart page or added to the Cart using the normal flow:
    ///
    ///   - If the combo was edited via the Edit cart page, just return to
    ///     the Edit Cart page using the standard GoBack function.
    ///
    ///   - If the combo was added to the cart using the normal flow,
    ///     remove the standard Product page off the page stack before
    ///     returning to it.
    /// </summary>
    public static void ReturnFromCombo()
    {
      m_LastPageType = PageType.NotSpecified;
      // Reads the page below the top, so at least two pages must be on the stack.
      Page lastPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];

      if (lastPage is OrderCustomisationPage)
      {
        PrepareDispose(lastPage);
        Application.Current.MainPage.Navigation.RemovePage(lastPage);
      }

      GoBack();
    }

    public static void ReturnFromFindAPeltebex()
    {
      m_LastPageType = PageType.NotSpecified;
      // Unwinds the restaurant-finder steps in one back action. With [A,F1,F2,F3], F2 and F1 are
      // removed to give [A,F3], and GoBack then leaves [A]. With [A,F1,F2] only F1 is removed. Any
      // other top page leaves the stack unchanged.
      int navStackSize = Application.Current.MainPage.Navigation.NavigationStack.Count;

      if (navStackSize > 1)
      {
        Page lastPage = Application.Current.MainPage.Navigation.NavigationStack[navStackSize - 1];

        if (lastPage is FindPeltebexPage1)
        {
          GoBack();
        }
        else if ((lastPage is FindPeltebexPage2) || (lastPage is FindPeltebexPage3))
        {
          Page secondLastPage = Application.Current.MainPage.Navigation.NavigationStack[navStackSize - 2];

          if (secondLastPage is FindPeltebexPage1)
          {
            PrepareDispose(secondLastPage);
            Application.Current.MainPage.Navigation.RemovePage(secondLastPage);
          }
          else if (secondLastPage is FindPeltebexPage2)
          {
            // if lastPage is FindPeltebexPage3, remove secondLastPage and
            // check if next page is also FindPeltebexPage1.  If so, remove it too.
            Page thirdLastPage = Application.Current.MainPage.Navigation.NavigationStack[navStackSize - 3];

            PrepareDispose(secondLastPage);
            Application.Current.MainPage.Navigation.RemovePage(secondLastPage);

            if (thirdLastPage is FindPeltebexPage1)
            {
              PrepareDispose(thirdLastPage);
              Application.Current.MainPage.Navigation.RemovePage(thirdLastPage);
            }
          }

          GoBack();
        }
      }
    }

    public static Page GetCurrentPage()
    {
      Page page = null;
      // Holds the top index, not the count. The top page is returned only when it is above the
      // root, so a one-page stack gives null.
      int navStackSize = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;
      if (navStackSize > 0)
      {
        page = Application.Current.MainPage.Navigation.NavigationStack[navStackSize];
      }
      return page;
    }

    public static Page GetRootPage()
    {
      Page page = null;

      // Null only when the stack is empty.
      if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
      {
        page = Application.Current.MainPage.Navigation.NavigationStack[0];
      }

      return page;
    }

    public static T GetFirstPage<T>() where T : Page
    {
      T page = null;
      var navStackSize = Application.Current.MainPage.Navigation.NavigationStack.Count;
      if (navStackSize >= 1)
      {
        // Searches from the top downward and stops before index 0, so it returns the T nearest the
        // top and never the root. It returns null when no match exists.
        for (int i = navStackSize; i > 1; i--)
        {
          if (Application.Current.MainPage.Navigation.NavigationStack[i - 1] is T)
          {
            page = (T)Application.Current.MainPage.Navigation.NavigationStack[i - 1];
            break;
          }
        }
      }

      return page;
    }

    private static void LogoutUnauthorised(PageType pagetype)
    {
      // Unlike Logout, this path does not call ApplicationModel.Logout, clear cookies or call the
      // logout API. It clears the tab bar view model, starts clearing the stored state, tracks the
      // event and shows the landing page.
      m_LastPageType = PageType.NotSpecified;
      ApplicationModel.Instance.TabBarViewModel = null;
      ApplicationStateHelper.ClearStateAsync();
      AnalyticsServiceHelper.TrackNavigation(pagetype);
      AnalyticsServiceHelper.TrackLogout(PageType.LogoutUnauthorized);
      AnalyticsServiceHelper.TrackNavigation(PageType.Landing);
      GoToRootPage(new LandingPage());
    }

    /// <summary>
    /// Same local logout steps as Logout, but the API call is awaited on a thread-pool thread
    /// before returning. The result is always true.
    /// </summary>
    private async static Task<bool> LogoutAsync()
    {
      m_LastPageType = PageType.NotSpecified;
      ApplicationModel.Instance.TabBarViewModel = null;
      // The state is read before ApplicationModel.Instance.Logout runs, so the API call uses the
      // token held before logout.
      ApplicationState appState = ApplicationStateHelper.GetState();
      ApplicationModel.Instance.Logout();
      DependencyService.Get<IClearCookiesService>()?.ClearAllCookies();
      MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, 
        "SETTINGS_LOADED");
      await Task.Run(async () =>
      {
        Request request = new Request();
        try
        {
          var result = await request.LogoutAsync(appState?.Token);
          // OK, Unauthorized and Forbidden are not reported. ServiceUnavailable and every other
          // status are sent to analytics as an API error.
          switch (result.StatusCode)
          {
            case HttpStatusCode.ServiceUnavailable:
              AnalyticsServiceHelper.TrackApiError(PageType.Logout,
                 ApiEndpoint.Logout, result.ErrorCode, result.StatusCode);
              break;
            case HttpStatusCode.OK:
              break;
            case HttpStatusCode.Unauthorized:
              break;
            case HttpStatusCode.Forbidden:
              break;
            default:
              AnalyticsServiceHelper.TrackApiError(PageType.Logout,
                ApiEndpoint.Logout, result.ErrorCode, result.StatusCode);
              break;
          }
        }
        catch (TaskCanceledException)
        {
          // Do nothing, just exit
        }
        catch (ConnectivityException)
        {
          // Do nothing, just exit
        }
        catch (Exception ex)
        {
          // didn't handle these exceptions, should be a UnknownHostException, but could be TimeoutException etc
          // send to AppCenter to log
          if (!NetworkHelper.IsNetworkException(ex))
          {
            AppCenterHelper.TrackException(ex, PageType.Logout);
          }
        }
      });

      return true;
    }

    /// <summary>
    /// Performs the local logout synchronously and starts the API call as a background task. Forget
    /// lets Logout return without waiting for it.
    /// </summary>
    private static void Logout()
    {
      m_LastPageType = PageType.NotSpecified;
      ApplicationModel.Instance.TabBarViewModel = null;

      ApplicationState appState = ApplicationStateHelper.GetState();
      ApplicationModel.Instance.Logout();
      DependencyService.Get<IClearCookiesService>()?.ClearAllCookies();
      MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj,
        "SETTINGS_LOADED");
      Task.Run(async () =>
      {
        await LogoutServiceAsync(appState);
      }).Forget();
    }

    /// <summary>
    /// Calls the logout API with the captured token and reports unexpected statuses and exceptions.
    /// No exception escapes, so the background call never faults.
    /// </summary>
    private static async Task LogoutServiceAsync(ApplicationState appState)
    {
      Request request = new Request();
      try
      {
        var result = await request.LogoutAsync(appState?.Token);
        // Same status handling as in LogoutAsync: only statuses other than OK, Unauthorized and
        // Forbidden are reported.
        switch (result.StatusCode)
        {
          case HttpStatusCode.ServiceUnavailable:
            AnalyticsServiceHelper.TrackApiError(PageType.Logout,
               ApiEndpoint.Logout, result.ErrorCode, result.StatusCode);
            break;
          case HttpStatusCode.OK:
            break;
          case HttpStatusCode.Unauthorized:
            break;
          case HttpStatusCode.Forbidden:
            break;
          default:
            AnalyticsServiceHelper.TrackApiError(PageType.Logout,
              ApiEndpoint.Logout, result.ErrorCode, result.StatusCode);
            break;
        }
      }
      catch (TaskCanceledException)
      {
        // Do nothing, just exit
      }
      catch (ConnectivityException)
      {
        // Do nothing, just exit
      }
      catch (OperationCanceledException)
      {
        // Addresses application state issues being displayed when user force closes the app by killing the
        // process while the logout API call is taking too long to respond.
      }
      catch (Exception ex)
      {
        // didn't handle these exceptions, should be a UnknownHostException, but could be TimeoutException etc
        // send to AppCenter to log
        if (!NetworkHelper.IsNetworkException(ex))
        {
          // Network failures are expected while logging out offline, so only non-network
          // exceptions are sent to AppCenter.
          AppCenterHelper.TrackException(ex, PageType.Logout);
        }
      }
    }

    private static IPageAnimation AnimateFromBottom()
    {
      // Used for the Nornenor pages so they slide up from the bottom.
      return GetAnimation(AnimationType.SlideReveal, AnimationSubtype.SlideFromBottom);
    }

    private static IPageAnimation GetAnimation(AnimationType animationType, AnimationSubtype animationSubtype)
    {
      IPageAnimation animation;
      // Only SlideReveal produces a real animation, a SlidePageAnimation with the given subtype.
      // Every other type, including unlisted values, falls back to EmptyPageAnimation.
      switch (animationType)
      {
        case AnimationType.SlideReveal:
          animation = new SlidePageAnimation()
          {
            Subtype = animationSubtype
          };
          break;
        case AnimationType.Push:
        case AnimationType.MoveIn:
        case AnimationType.Reveal:
        case AnimationType.Fade:
        case AnimationType.None:
        default:
          animation = new EmptyPageAnimation();
          break;
      }
      return animation;
    }
  }
}
