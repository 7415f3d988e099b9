/*
 * Backs the cart page: it turns the shared application cart into display rows with prices and
 * energy, sends the cart to the order validation service, and shows totals, the collection or
 * delivery header, voucher state and error popups from the reply. The constructor captures the
 * cart from ApplicationModel, shows its stored total, and starts a first validation in the
 * background. MessagingCenter messages for pickup-time changes and item edits, and the remove,
 * quantity and voucher actions, all rerun ValidateOrderAsync. Validation state is kept both in
 * IsCartValidated/IsDeliveryCartValidated and in the cart's IsOrderValidated flag. Removing an
 * item, changing a quantity or editing an item clears these flags before revalidating. Checkout
 * moves on only when the cart flag is set; otherwise it starts a validation that calls Checkout
 * again on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows.Input;
using PriroTix.AppResources;
using Xamarin.Forms;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using System.Threading.Tasks;
using PriroTix.UI.Services;
using System.Net.Http;
using Simplicity.UI.XF.Popup;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PageType = PriroTix.UI.Core.PageType;
using static Simplicity.UI.XF.Helpers.AnalyticsHelper;
using PromptType = Simplicity.UI.XF.PromptTypes.PromptType;
using GeneralPromptType = Simplicity.UI.XF.PromptTypes.GeneralPromptType;
using CartItem = PriroTix.UI.Models.CartItem;
using EnergyUnits = Peltebex.NornenorSettings.Models.EnergyUnits;
using Simplicity.UI.XF.Helpers;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Holds the cart screen's bindable state and command handlers. Most public properties are
    /// plain notify-on-set wrappers. Those that raise extra notifications, such as the totals'
    /// text, the voucher display values and ShouldPickup, must keep raising them when they change,
    /// or the bound labels go stale.
    /// </summary>
    public class CartViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// The three money fields are nullable; the *Text properties format a null as zero through
        /// GetValueOrDefault.
        /// </summary>
        private decimal? m_CartTotal;
        private decimal? m_CartSubTotal;
        private decimal? m_CartDeliveryFee;
        /// <summary>
        /// Starts as an empty collection rather than null, so validation can clear and refill it,
        /// and the count and remove code can enumerate it before the first load finishes.
        /// </summary>
        private ObservableCollection<CartProductItem> m_CartProductItems = new ObservableCollection<CartProductItem>();
        private readonly string m_CategoryId;
        private string m_RestaurantAddress;
        private string m_RestaurantName;
        /// <summary>
        /// True when VerifyValidAppState returned a state; set at the start of each validation and
        /// again in Checkout.
        /// </summary>
        private bool m_IsAuthenticated;
        private bool m_ShowAuthItems;
        private bool m_ShowUnAuthItems;
        private ObservableCollection<PickupTime> m_AvailablePickupTimes;
        private ObservableCollection<PickupDay> m_AvailablePickupDays;
        /// <summary>
        /// m_SelectedTime and m_SelectedDay hold label text, not times. Validation and header code
        /// write them directly, which raises no SelectedTime/SelectedDay notification, and then
        /// format them into HeaderLabelTime and HeaderLabelDay.
        /// </summary>
        private string m_SelectedTime;
        private string m_SelectedDay;
        private string m_CollectionLabel;
        private string m_HeaderLabel;
        private string m_HeaderLabelTime;
        private string m_HeaderLabelDay;
        /// <summary>
        /// Backs ShowOrderNotesLink and starts true, so the link is shown until the notes area is
        /// opened.
        /// </summary>
        private bool m_ShowOrderNotesButton = true;
        private string m_DailyEnergyIntake;
        /// <summary>
        /// Loaded on every validation run; when the load returns null, validation stops before
        /// building rows or calling the service.
        /// </summary>
        private RemoteOrderSettings m_RemoteOrderSettings;
        /// <summary>
        /// Last accepted list of available slots, taken from the validation reply or from the
        /// availability check in LoadPickupTimesAsync. A null or empty list makes
        /// SetAvailableTimesCheckOption force the Always option.
        /// </summary>
        private List<DateTime> m_AvailableTimes;
        /// <summary>
        /// Refreshed from RestaurantCacheHelper at the start of each validation run with a
        /// non-empty cart; the header, time-zone and limit code read it afterwards.
        /// </summary>
        private Restaurant m_SelectedRestaurant;
        /// <summary>
        /// m_Voucher is the cart's discount item once a validation succeeds. The voucher image,
        /// title and terms properties read it directly.
        /// </summary>
        private Voucher m_Voucher;
        private bool m_HasVoucher;
        private bool m_IsVoucherApplied;
        private bool m_ShowOrderNotes;
        private string m_OrderNotes;
        /// <summary>
        /// Reset to false on each validation, set to true when any built row is a catering item,
        /// and then overwritten from the server's order type on success.
        /// </summary>
        private bool m_IsCatering;
        /// <summary>
        /// Comes from the validation reply, or from SetCollectionHeader, which falls back to the
        /// restaurant's current time. It seeds ChangeDateTime and the time-of-day used for a
        /// date-only pickup on the next run.
        /// </summary>
        private DateTime? m_ExpectedReadyTime;
        /// <summary>
        /// The ApplicationModel cart object, captured once in the constructor. Every assignment to
        /// its members here changes the cart the rest of the app sees.
        /// </summary>
        private Cart m_Cart;
        private bool m_IsCartValidated;
        private bool m_IsDeliveryCartValidated;
        /// <summary>
        /// m_NumberOfPlatters counts only platter units, while m_NumberOfItems counts all units
        /// including platters. Both are passed to the same-day limit check.
        /// </summary>
        private int m_NumberOfPlatters;
        private int m_NumberOfItems;
        private Thickness m_CartItemActionMargin;
        private bool m_ShouldDeliver;
        private LocationData m_SelectedLocation;
        /// <summary>
        /// Starts from the cart's IsOnline value. A successful reply replaces it with IsOpen
        /// &amp;&amp; IsOnline == true, and it is sent with both the validation and the
        /// availability requests.
        /// </summary>
        private bool? m_IsOnline;
        /// <summary>
        /// Set by callers through SetAvailableTimesCheckOption just before a validation starts. It
        /// is sent to the service as its enum name and decides whether the reply's available times
        /// replace m_AvailableTimes.
        /// </summary>
        private AvailableTimesCheckOption m_AvailableTimesCheck;
        private bool m_IsHeaderDisplayed;
        private bool m_IsTimeDisplayed;
        private decimal? m_CartDiscount;
        private bool m_ShowDiscounts;
        private bool m_DisplayMinDeliveryOrderWarning;
        private string m_MinDeliveryOrderWarningMessage;

        /// <summary>
        /// Each getter builds a new Command on every read. Remove and Customize expect the bound
        /// CommandParameter to be a CartProductItem and ignore anything else.
        /// </summary>
        public ICommand CloseCommand => new Command(Close);
        public ICommand RemoveCommand => new Command(Remove);
        public ICommand CustomizeCommand => new Command(Customize);
        public ICommand OrderMoreCommand => new Command(OrderMore);
        public ICommand CheckoutCommand => new Command(Checkout);
        public ICommand ShowOrderNotesCommand => new Command(ShowOrderNotesAsync);
        public ICommand ShowVoucherTermsAndConditionsCommand => new Command(ShowVoucherTermsAndConditions);
        public ICommand RemoveVoucherCommand => new Command(RemoveVoucher);
        public ICommand ChangeDateTimeCommand => new Command(ChangeDateTime);
        public ICommand ChangeAddressCommand => new Command(ChangeAddress);

        #region: Properties

        public decimal? CartTotal
        {
            get => m_CartTotal;
            set
            {
                // Raising CartTotalText together with CartTotal keeps the formatted label in step;
                // the subtotal, fee and discount setters below follow the same pattern.
                m_CartTotal = value;
                OnPropertyChanged(nameof(CartTotal));
                OnPropertyChanged(nameof(CartTotalText));
            }
        }

        /// <summary>
        /// A null total is shown as a formatted zero.
        /// </summary>
        public string CartTotalText => FormatHelper.FormatGiftValueWithSymbol(CartTotal.GetValueOrDefault());

        public decimal? CartSubTotal
        {
            get => m_CartSubTotal;
            set
            {
                m_CartSubTotal = value;
                OnPropertyChanged(nameof(CartSubTotal));
                OnPropertyChanged(nameof(CartSubTotalText));
            }
        }

        public string CartSubTotalText => FormatHelper.FormatGiftValueWithSymbol(CartSubTotal.GetValueOrDefault());

        public decimal? CartDeliveryFee
        {
            get => m_CartDeliveryFee;
            set
            {
                m_CartDeliveryFee = value;
                OnPropertyChanged(nameof(CartDeliveryFee));
                OnPropertyChanged(nameof(CartDeliveryFeeText));
            }
        }

        public string CartDeliveryFeeText => FormatHelper.FormatGiftValueWithSymbol(CartDeliveryFee.GetValueOrDefault());

        public decimal? CartDiscount
        {
            get => m_CartDiscount;
            set
            {
                m_CartDiscount = value;
                OnPropertyChanged(nameof(CartDiscount));
                OnPropertyChanged(nameof(CartDiscountText));
            }
        }

        /// <summary>
        /// Prefixes a minus sign to the formatted discount. A discount of 3.00 shows as "-"
        /// followed by the formatted 3.00, and a null discount shows as a negative formatted zero.
        /// </summary>
        public string CartDiscountText => "-" + FormatHelper.FormatGiftValueWithSymbol(CartDiscount.GetValueOrDefault());

        public string SelectedTime
        {
            get => m_SelectedTime;
            set
            {
                m_SelectedTime = value;
                OnPropertyChanged(nameof(SelectedTime));
            }
        }

        public string SelectedDay
        {
            get => m_SelectedDay;
            set
            {
                m_SelectedDay = value;
                OnPropertyChanged(nameof(SelectedDay));
            }
        }

        public ObservableCollection<PickupTime> AvailablePickupTimes
        {
            get => m_AvailablePickupTimes;
            set
            {
                m_AvailablePickupTimes = value;
                OnPropertyChanged(nameof(AvailablePickupTimes));
            }
        }

        public ObservableCollection<PickupDay> AvailablePickupDays
        {
            get => m_AvailablePickupDays;
            set
            {
                m_AvailablePickupDays = value;
                OnPropertyChanged(nameof(AvailablePickupDays));
            }
        }

        public string RestaurantAddress
        {
            get => m_RestaurantAddress;
            set
            {
                m_RestaurantAddress = value;
                OnPropertyChanged(nameof(RestaurantAddress));
            }
        }

        public string RestaurantName
        {
            get => m_RestaurantName;
            set
            {
                m_RestaurantName = value;
                OnPropertyChanged(nameof(RestaurantName));
            }
        }

        public bool ShowAuthItems
        {
            get => m_ShowAuthItems;
            set
            {
                // Setting ShowAuthItems also sets ShowUnAuthItems to the opposite value, so
                // exactly one of the two item groups is visible.
                m_ShowAuthItems = value;
                OnPropertyChanged(nameof(ShowAuthItems));
                ShowUnAuthItems = !ShowAuthItems;
            }
        }

        public bool ShowUnAuthItems
        {
            get => m_ShowUnAuthItems;
            set
            {
                m_ShowUnAuthItems = value;
                OnPropertyChanged(nameof(ShowUnAuthItems));
            }
        }

        public string HeaderLabel
        {
            get => m_HeaderLabel;
            set
            {
                m_HeaderLabel = value;
                OnPropertyChanged(nameof(HeaderLabel));
            }
        }

        public string HeaderLabelTime
        {
            get => m_HeaderLabelTime;
            set
            {
                m_HeaderLabelTime = value;
                OnPropertyChanged(nameof(HeaderLabelTime));
            }
        }

        public string HeaderLabelDay
        {
            get => m_HeaderLabelDay;
            set
            {
                m_HeaderLabelDay = value;
                OnPropertyChanged(nameof(HeaderLabelDay));
            }
        }

        public string DailyEnergyIntake
        {
            get => m_DailyEnergyIntake;
            set
            {
                m_DailyEnergyIntake = value;
                OnPropertyChanged(nameof(DailyEnergyIntake));
            }
        }

        public ObservableCollection<CartProductItem> CartProductItems
        {
            get => m_CartProductItems;
            set
            {
                m_CartProductItems = value;
                OnPropertyChanged(nameof(CartProductItems));
            }
        }

        public bool ShowOrderNotesLink
        {
            get => m_ShowOrderNotesButton;
            set
            {
                m_ShowOrderNotesButton = value;
                OnPropertyChanged(nameof(ShowOrderNotesLink));
            }
        }

        public bool ShowOrderNotes
        {
            get => m_ShowOrderNotes;
            set
            {
                // Opening the notes area hides the "add notes" link, and closing it shows the link
                // again.
                m_ShowOrderNotes = value;
                ShowOrderNotesLink = !m_ShowOrderNotes;
                OnPropertyChanged(nameof(ShowOrderNotes));
            }
        }

        public string OrderNotes
        {
            get => m_OrderNotes;
            set
            {
                m_OrderNotes = value;
                OnPropertyChanged(nameof(OrderNotes));
            }
        }

        public string CollectionLabel
        {
            get => m_CollectionLabel;
            set
            {
                m_CollectionLabel = value;
                OnPropertyChanged(nameof(CollectionLabel));
            }
        }

        public bool HasVoucher
        {
            get => m_HasVoucher;
            set
            {
                // Notifications fire only when the flag actually flips. The voucher image, text
                // and terms values are re-read from m_Voucher, so m_Voucher must be assigned
                // before this flag changes. If HasVoucher is already true, replacing m_Voucher
                // raises no notification.
                if (m_HasVoucher != value)
                {
                    m_HasVoucher = value;
                    OnPropertyChanged(nameof(HasVoucher));
                    OnPropertyChanged(nameof(VoucherImageUrl));
                    OnPropertyChanged(nameof(VoucherText));
                    OnPropertyChanged(nameof(VoucherHasTermsAndConditions));
                }
            }
        }

        /// <summary>
        /// True only when a voucher is set and its conditions text is non-empty; it drives whether
        /// the terms link is offered.
        /// </summary>
        public bool VoucherHasTermsAndConditions => !string.IsNullOrEmpty(m_Voucher?.VoucherConditions);

        public bool IsVoucherApplied
        {
            get => m_IsVoucherApplied;
            set
            {
                // Raises the text and background colour notifications only on a real change,
                // because both are derived from this flag.
                if (m_IsVoucherApplied != value)
                {
                    m_IsVoucherApplied = value;
                    OnPropertyChanged(nameof(IsVoucherApplied));
                    OnPropertyChanged(nameof(VoucherAppliedText));
                    OnPropertyChanged(nameof(VoucherAppliedBackgroundColor));
                }
            }
        }

        public string VoucherAppliedText
        {
            get
            {
                string text;
                if (m_IsVoucherApplied)
                {
                    text = AppResources.CartPage.OfferApplied;
                }
                else
                {
                    text = AppResources.CartPage.OfferNotApplied;
                }
                return text;
            }
        }

        public Color VoucherAppliedBackgroundColor
        {
            get
            {
                Color color;
                if (m_IsVoucherApplied)
                {
                    color = Helpers.PeltebexColor.PeltebexGreen400;
                }
                else
                {
                    color = Helpers.PeltebexColor.AlertError;
                }

                return color;
            }
        }

        /// <summary>
        /// Null when there is no voucher or the voucher has no images, so bindings get null rather
        /// than an exception.
        /// </summary>
        public string VoucherImageUrl => m_Voucher?.Images?.Thumbnail;

        public string VoucherText => m_Voucher?.VoucherTitle;

        /// <summary>
        /// False while ValidateOrderAsync runs and set to true at its end. Early returns for a
        /// missing restaurant, menu, delivery location or remote settings, or for disposal, leave
        /// it false.
        /// </summary>
        public bool IsInitialized { get; protected set; }

        /// <summary>
        /// Slot chosen by GetNearestSelectedTime; reset to null at the start of each validation run
        /// that builds rows.
        /// </summary>
        public PickupTime NearestSelectedTime { get; set; }

        /// <summary>
        /// Bottom margin is 24 plus the device's bottom safe area, so the button clears the home
        /// indicator.
        /// </summary>
        public Thickness ProceedToPaymentButtonMargin => new Thickness(16, 20, 16, 24 + BottomSafeAreaSize);

        public bool IsCartValidated
        {
            get => m_IsCartValidated;
            set
            {
                m_IsCartValidated = value;
                OnPropertyChanged(nameof(IsCartValidated));
            }
        }

        public bool IsDeliveryCartValidated
        {
            get => m_IsDeliveryCartValidated;
            set
            {
                m_IsDeliveryCartValidated = value;
                OnPropertyChanged(nameof(IsDeliveryCartValidated));
            }
        }

        public Thickness CartItemActionMargin
        {
            get => m_CartItemActionMargin;
            set
            {
                m_CartItemActionMargin = value;
                OnPropertyChanged(nameof(CartItemActionMargin));
            }
        }

        public bool ShouldDeliver
        {
            get => m_ShouldDeliver;
            set
            {
                m_ShouldDeliver = value;
                // ShouldPickup is derived from this flag, so both are announced together.
                OnPropertyChanged(nameof(ShouldDeliver));
                OnPropertyChanged(nameof(ShouldPickup));
            }
        }

        public bool ShouldPickup => !ShouldDeliver;

        public LocationData SelectedLocation
        {
            get => m_SelectedLocation;
            set
            {
                m_SelectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
            }
        }

        public bool IsHeaderDisplayed
        {
            get => m_IsHeaderDisplayed;
            set
            {
                m_IsHeaderDisplayed = value;
                OnPropertyChanged(nameof(IsHeaderDisplayed));
            }
        }

        public bool IsTimeDisplayed
        {
            get => m_IsTimeDisplayed;
            set
            {
                m_IsTimeDisplayed = value;
                OnPropertyChanged(nameof(IsTimeDisplayed));
            }
        }

        public bool ShowDiscounts
        {
            get => m_ShowDiscounts;
            set
            {
                m_ShowDiscounts = value;
                OnPropertyChanged(nameof(ShowDiscounts));
            }
        }

        public bool DisplayMinDeliveryOrderWarning
        {
            get => m_DisplayMinDeliveryOrderWarning;
            set
            {
                m_DisplayMinDeliveryOrderWarning = value;
                OnPropertyChanged(nameof(DisplayMinDeliveryOrderWarning));
            }
        }

        public string MinDeliveryOrderWarningMessage
        {
            get => m_MinDeliveryOrderWarningMessage;
            set
            {
                m_MinDeliveryOrderWarningMessage = value;
                OnPropertyChanged(nameof(MinDeliveryOrderWarningMessage));
            }
        }
        #endregion

        public event EventHandler AddOrderNotesSelected;

        public event EventHandler OrderValidated;

        /// <summary>
        /// Runs in this order: layout margin, energy label, cart capture, the cart's stored total
        /// as an initial figure, the pickup-time subscription, and finally a background validation
        /// with all four options false.
        /// </summary>
        public CartViewModel(string categoryId)
        {
            // Small devices get a 12-unit right margin for item actions; other devices get 24.
            if(DeviceHelper.IsSmallDevice)
            {
                CartItemActionMargin = new Thickness(0, 0, 12, 0);
            }
            else
            {
                CartItemActionMargin = new Thickness(0, 0, 24, 0);
            }

            // Chooses the kilojoule or calorie wording for the energy-intake note from the
            // app-wide energy unit.
            if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.Kilojules)
            {
                DailyEnergyIntake = AppResources.CartPage.Energy_Intake;
            }
            else
            {
                DailyEnergyIntake = AppResources.CartPage.Energy_Intake_Calories;
            }

            m_Cart = ApplicationModel.Instance.Cart;
            // Null when the cart is null; the value is later sent with the validation request as
            // the restaurant's online state.
            m_IsOnline = m_Cart?.IsOnline;

            // Shows the cart's last stored OrderTotal before the server answers; validation
            // replaces it later.
            GetCartBalance();

            m_CategoryId = categoryId;

            SubscribeToPickupTimeChangeEvent();

            // The four bool type arguments bind the four-parameter overload. The returned task is
            // not awaited, so the constructor returns while validation is still running.
            this.BeginWorkAsync<bool, bool, bool, bool>(ValidateOrderAsync, false, false, false, false).ConfigureAwait(false);
        }

        private void OnAddOrderNotesSelected(EventArgs e)
        {
            // Copies the delegate to a local before the null check, so a handler removed
            // concurrently cannot cause a null invocation.
            EventHandler handler = AddOrderNotesSelected;
            handler?.Invoke(this, e);
        }

        private void OnOrderValidated(EventArgs e)
        {
            EventHandler handler = OrderValidated;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Chooses the initial value for the change date/time page. It prefers the server's
        /// expected ready time, if set and not MinValue. Next comes the cart's pickup date plus its
        /// time of day when a pickup time exists: a pickup date at midnight plus 12:30 gives that
        /// day at 12:30. Otherwise it uses the date alone, and with neither it passes no value.
        /// </summary>
        private void ChangeDateTime(object obj)
        {
            if (m_ExpectedReadyTime != null && m_ExpectedReadyTime != DateTime.MinValue)
            {
                NavigationHelper.GoTo(PageType.ChangeOrderDateTime, m_ExpectedReadyTime);
            }
            else if (m_Cart?.PickupDate?.Date != null)
            {
                if (m_Cart?.PickupTime?.Time != null)
                {
                    NavigationHelper.GoTo(PageType.ChangeOrderDateTime, m_Cart.PickupDate.Date.Value.Date.Add(m_Cart.PickupTime.Time.Value));
                }
                else
                {
                    NavigationHelper.GoTo(PageType.ChangeOrderDateTime, m_Cart.PickupDate.Date.Value);
                }
            }
            else
            {
                NavigationHelper.GoTo(PageType.ChangeOrderDateTime);
            }
        }

        private void ChangeAddress(object obj)
        {
            NavigationHelper.GoTo(PageType.FindPeltebexPage1);
        }

        /// <summary>
        /// Offers quantities 1 to 10, plus the current quantity when it is above 10. A quantity of
        /// 12 gives 1..10 followed by 12; a quantity of 0 gives only 1..10.
        /// </summary>
        ObservableCollection<int> GetQuantitySpinnerItems(int selectedQuantity)
        {
            ObservableCollection<int> quantitySpinnerItems = new ObservableCollection<int>();
            for (int i = 1; i < 11; i++)
            {
                quantitySpinnerItems.Add(i);
            }
            if (selectedQuantity > 10)
            {
                quantitySpinnerItems.Add(selectedQuantity);
            }
            return quantitySpinnerItems;
        }

        /// <summary>
        /// Two-parameter overload used by BeginWorkAsync&lt;bool, bool&gt;; it forwards with
        /// proceedtoPayment and onErrorGoBack both false.
        /// </summary>
        private Task<bool> ValidateOrderAsync(bool isReload = false, bool isCustom = false)
        {
            return ValidateOrderAsync(isReload, isCustom, false, false);
        }

        /// <summary>
        /// Full validation pass. It rebuilds the rows and local totals, sends the order to
        /// ValidateOrderV2, then either copies the server's totals, times, order identity and
        /// voucher state into the cart and view, or handles the error code. It returns true on
        /// every path, including early exits, so callers cannot tell success from failure by the
        /// result; read IsCartValidated or m_Cart.IsOrderValidated instead.
        /// </summary>
        private async Task<bool> ValidateOrderAsync(bool isReload = false, bool isCustom = false, bool proceedtoPayment = false, bool onErrorGoBack = false)
        {
            try
            {
                IsInitialized = false;
                string sessionTrackingId = ApplicationModel.Instance.GetTrackingId;
                ApplicationState appState = VerifyValidAppState();
                // Signed-in state is decided by whether VerifyValidAppState returns a state; the
                // chained assignment updates both the field and the bound flag.
                ShowAuthItems = m_IsAuthenticated = appState != null;
                // Per-run flags are reset first, so values from a previous run cannot leak into
                // this one.
                m_IsCatering = false;
                bool isVoucherApplied = false;
                ShowDiscounts = false;
                IsDeliveryCartValidated = false;
                string authToken = appState?.Token;
                // Delivery versus pickup is re-read from ApplicationModel on every run, so a mode
                // change elsewhere applies at the next validation.
                ShouldDeliver = ApplicationModel.Instance.IsDelivery;

                if (m_Cart != null)
                {
                    var isValid = false;
                    // With an empty cart no request is sent and isValid stays false; only the
                    // onErrorGoBack navigation further down can follow.
                    if (m_Cart.CartItems.Count > 0)
                    {
                        var cachedRestaurants = await RestaurantCacheHelper.GetDataAsync();
                        m_SelectedRestaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();
                        var selectedRestaurantMenu = await GetSelectedRestaurantMenu();
                        // Without a restaurant, a menu for it, or (when delivering) a delivery
                        // location, the cart is cleared and the user is sent to the order landing
                        // page. This return skips the CART_MODIFIED message and the IsInitialized
                        // update at the end.
                        if (m_SelectedRestaurant == null || selectedRestaurantMenu == null || (ShouldDeliver && ApplicationModel.Instance.DeliveryLocation == null))
                        {
                            ApplicationModel.Instance.ClearCart();
                            NavigationHelper.GoTo(PageType.OrderLanding);
                            return true;
                        }

                        // A null remote order setting stops validation with no popup or navigation
                        // from this method.
                        m_RemoteOrderSettings = await GetRemoteOrder();
                        if (m_RemoteOrderSettings == null)
                        {
                            return true;
                        }

                        var productItems = new List<CartProductItem>();
                        foreach (CartItem cartItem in m_Cart.CartItems)
                        {
                            // Items without a BuildId are skipped here; BuildOrderRequest applies
                            // the same filter, so the rows and the request line up.
                            if (!string.IsNullOrEmpty(cartItem.BuildId))
                            {
                                // Price and nutrition come from the selected menu for this build
                                // and options, and combo energy and price are added on top.
                                var productNutrition = selectedRestaurantMenu.Menu?.CalculateBuildPriceAndNutrition(cartItem.BuildId, cartItem?.Options);
                                decimal energy = NutritionHelper.GetEnergyValue(productNutrition?.Nutrition) + GetComboEnergy(cartItem.Combo);
                                // The + binds tighter than ??, so a missing menu price makes the
                                // whole sum null and the result zero. With a price of 5.00 and a
                                // combo of 2.00 the result is 7.00; if the build lookup returns
                                // nothing, it is 0 even with a combo.
                                var price = productNutrition?.Price + GetComboPrice(cartItem.Combo) ?? decimal.Zero;
                                // A null quantity becomes 0, which gives a row price and energy of
                                // 0.
                                int quantity = cartItem.Quantity ?? default(int);
                                // The first catering item marks both this view model and the cart
                                // as catering; later items do not reset it.
                                if (cartItem.IsCatering && !m_IsCatering)
                                {
                                    m_Cart.IsCatering = m_IsCatering = true;
                                }

                                // Price and Energy are per-row totals. With a quantity of 3 and an
                                // item price of 4.50, Price is 13.50. ItemEnergyUnit keeps the
                                // per-unit energy so UpdateQuantities can recompute energy after a
                                // quantity change.
                                var productItem = new CartProductItem
                                {
                                    CartItemId = cartItem.CartItemId,
                                    ProductId = cartItem.MasterProductId,
                                    BuildId = cartItem.BuildId,
                                    BuildType = GetBuildType(selectedRestaurantMenu.Menu, cartItem.BuildId),
                                    Name = cartItem.Name,
                                    Options = cartItem.Options,
                                    Ingredients = await GetIngredientInfoAsync(selectedRestaurantMenu, cartItem.BuildId, cartItem.Options, PageType.Cart),
                                    QuantitySpinnerItems = GetQuantitySpinnerItems(cartItem.Quantity.GetValueOrDefault()),
                                    Quantity = quantity,
                                    ItemPrice = price,
                                    Price = quantity * price,
                                    ItemEnergy = energy,
                                    Energy = energy * cartItem.Quantity.GetValueOrDefault(),
                                    ItemEnergyUnit = energy,
                                    IsCatering = cartItem.IsCatering,
                                    Combo = cartItem.Combo
                                };

                                productItems.Add(productItem);
                            }
                        }

                        // The bound collection is changed on the UI thread. Clearing and refilling
                        // the same instance keeps the list binding attached. The totals computed
                        // here are provisional local sums, which a successful validation replaces
                        // with the server's totals.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (CartProductItems.Any())
                            {
                                CartProductItems.Clear();
                            }

                            foreach (var item in productItems)
                            {
                                CartProductItems.Add(item);
                            }

                            if (ShouldDeliver)
                            {
                                // For delivery, the subtotal is the row sum and the fee comes from
                                // the cart's last stored delivery fee; a null fee makes CartTotal
                                // null, which shows as zero.
                                CartSubTotal = CartProductItems.Sum(x => x.Price);
                                CartDeliveryFee = m_Cart.DeliveryFee;
                                CartTotal = CartSubTotal + CartDeliveryFee;
                            }
                            else
                            {
                                CartTotal = CartProductItems.Sum(x => x.Price);
                            }
                        });

                        OrderNotes = m_Cart.SpecialInstruction;
                        // The notes area opens automatically when the cart already carries special
                        // instructions.
                        ShowOrderNotes = !string.IsNullOrEmpty(OrderNotes);

                        DateTime? selectedRestaurantTime = null;
                        // Current time converted into the restaurant's time zone; every "is today"
                        // decision below compares against this value, not the device clock.
                        var restaurantTimeNow = LocalTimeToRestaurantTime(cachedRestaurants.CurrentSelectedRestaurant.TimeZone, DateTime.Now);
                        bool? isCurrentDay = null;

                        NearestSelectedTime = null;
                        // A stored pickup date sets the target day and records whether it is the
                        // restaurant's current day.
                        if (m_Cart.PickupDate?.Date != null)
                        {
                            isCurrentDay = m_Cart.PickupDate.Date == restaurantTimeNow.Date;
                            selectedRestaurantTime = m_Cart.PickupDate.Date.Value;
                        }

                        // A stored pickup time is added to the pickup date, or to today when no
                        // date is stored. With only a time of 13:00, the target becomes today at
                        // 13:00.
                        if (m_Cart.PickupTime?.Time != null)
                        {
                            if (selectedRestaurantTime == null)
                            {
                                selectedRestaurantTime = restaurantTimeNow.Date;
                            }
                            selectedRestaurantTime = selectedRestaurantTime.Value.Date.Add(m_Cart.PickupTime.Time.Value);
                        }
                        else if (selectedRestaurantTime != null)
                        {
                            // With a date but no time, the time of day of the previous expected
                            // ready time is reused. A date with no time plus an earlier ready time
                            // of 11:15 targets that date at 11:15.
                            if (m_ExpectedReadyTime != null)
                            {
                                selectedRestaurantTime = selectedRestaurantTime.Value.Date.Add(m_ExpectedReadyTime.Value.TimeOfDay);
                            }
                        }

                        string orderType = null;

                        // A known order type is sent as its label; without one, the
                        // available-times check is forced to Always so the reply's times are
                        // taken.
                        if (m_Cart.OrderType != null)
                        {
                            orderType = GetCartOrderType(IsCatering(m_Cart.OrderType.Value));
                        }
                        else
                        {
                            m_AvailableTimesCheck = SetAvailableTimesCheckOption(AvailableTimesCheckOption.Always);
                        }

                        DateTime? availableFrom = null;
                        // availableFrom is set only when a pickup date exists and is not today. It
                        // is then the start of that day. For today without an explicit pickup
                        // time, the target time is dropped so the service chooses it.
                        if (selectedRestaurantTime != null && isCurrentDay != null)
                        {
                            if ((bool)isCurrentDay)
                            {
                                if (m_Cart.PickupTime?.Time == null)
                                {
                                    selectedRestaurantTime = null;
                                }
                            }
                            else
                            {
                                if (selectedRestaurantTime != null)
                                {
                                    availableFrom = selectedRestaurantTime.Value.Date;
                                }
                                else if (m_Cart.PickupDate?.Date != null)
                                {
                                    availableFrom = m_Cart.PickupDate.Date;
                                }
                            }
                        }

                        // A cart without customer details gets a delivery block built from the
                        // delivery mode, the app's delivery location and the restaurant; the
                        // apartment/suite/floor text becomes the delivery instructions.
                        if (m_Cart?.CustomerDetails == null)
                        {
                            m_Cart.CustomerDetails = new CustomerDetails()
                            {
                                Delivery = new CustomerDeliveryDetails()
                                {
                                    DeliveryAddress = GetDeliveryAddress(ShouldDeliver, ApplicationModel.Instance.DeliveryLocation, m_SelectedRestaurant),
                                    DeliveryInstructions = ApplicationModel.Instance.DeliveryLocation?.ApartmentSuiteOrFloor
                                }
                            };
                        }

                        // For a signed-in user, the name and mobile number from the app state
                        // overwrite the cart's customer details on every run.
                        if (appState != null && m_Cart?.CustomerDetails != null)
                        {
                            m_Cart.CustomerDetails.FirstName = appState.FirstName;
                            m_Cart.CustomerDetails.LastName = appState.LastName;
                            m_Cart.CustomerDetails.PhoneNumber = appState.MobileNumber;
                        }

                        // The fulfilment method is copied from ApplicationModel into the cart just
                        // before it is sent, so the request and the cart agree.
                        m_Cart.FulfilmentMethod = ApplicationModel.Instance.OrderFulfilmentMethod;
                        var request = new Request();
                        var validatedOrder = await request.ValidateOrderV2(authToken, BuildOrderRequest(
                             m_SelectedRestaurant,
                            selectedRestaurantMenu,
                            m_Cart,
                            appState?.ProfileID,
                            selectedRestaurantTime,
                             customer: m_Cart.CustomerDetails,
                             orderFulfilmentMethod: m_Cart.FulfilmentMethod),
                            m_IsOnline,
                            GetAvailableTimesCheckOptionLabel(m_AvailableTimesCheck),
                            availableFrom,
                            orderType,
                            CancellationSource?.Token,
                            sessionTrackingId
                            );

                        // The disposal check comes right after the awaited call, so a page closed
                        // during the request is not updated or shown popups.
                        isValid = await VerifyServiceResponse(validatedOrder);
                        if (IsDisposed)
                        {
                            return true;
                        }

                        // The success path needs all three: a verified response, HTTP 200 and
                        // error code 0. Any other combination goes to the error-code branches
                        // below.
                        if (isValid && validatedOrder.StatusCode == HttpStatusCode.OK && validatedOrder.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.Cart, ApiEndpoint.ValidateOrder, validatedOrder.Data != null, validatedOrder.ErrorCode, validatedOrder.StatusCode);

                            if (validatedOrder.Data != null)
                            {
                                m_ExpectedReadyTime = validatedOrder.Data.ExpectedReadyTime;
                                // The restaurant counts as online only when it is open and
                                // IsOnline is exactly true; a null IsOnline counts as offline.
                                m_IsOnline =
                                m_Cart.IsOnline = validatedOrder.Data.IsOpen && validatedOrder.Data.IsOnline ==
                                                  true;
                                if (m_ExpectedReadyTime != null)
                                {
                                    restaurantTimeNow =
                                        LocalTimeToRestaurantTime(
                                            cachedRestaurants.CurrentSelectedRestaurant.TimeZone,
                                            DateTime.Now);

                                    // "Today" is now decided from the server's expected ready
                                    // time, not from the cart's stored date.
                                    isCurrentDay = (m_ExpectedReadyTime.Value.Date == restaurantTimeNow.Date);
                                    var availableTimes = validatedOrder.Data.AvailableTimes;

                                    // When the server's order type differs from the cart's, its
                                    // times are stored and the date/time page is opened so the
                                    // user can pick again. With Always the times are stored
                                    // without navigation. With OnlyWhenOrderTypeChanges or Never
                                    // and an unchanged type, the previous m_AvailableTimes is
                                    // kept.
                                    if (m_Cart.OrderType != null && m_Cart.OrderType.Value != validatedOrder.Data.OrderType)
                                    {
                                        SetAvailableTimes(availableTimes, (bool)isCurrentDay);
                                        ChangeDateTime(null);
                                    }
                                    else if (m_AvailableTimesCheck == AvailableTimesCheckOption.Always)
                                    {
                                        SetAvailableTimes(availableTimes, (bool)isCurrentDay);
                                    }

                                    // With no known list, LoadPickupTimesAsync fetches slots
                                    // starting from availableFrom or from the start of the ready
                                    // day; it also writes the cart's pickup date and the time/day
                                    // labels.
                                    await LoadPickupTimesAsync(m_AvailableTimes, availableFrom ?? m_ExpectedReadyTime.Value.Date, (DateTime)m_ExpectedReadyTime, (bool)isCurrentDay);
                                    m_Cart.IsOrderValidated = true;
                                    IsCartValidated = true;
                                    IsDeliveryCartValidated = IsCartValidated;
                                    m_Cart.IsCatering = m_IsCatering = IsCatering(validatedOrder.Data.OrderType);
                                    m_Cart.OrderId = validatedOrder.Data.OrderId;
                                    m_Cart.OrderRSN = validatedOrder.Data.OrderRSN;

                                    m_Cart.SubTotal = validatedOrder.Data.Totals.SubTotal;
                                    m_Cart.TotalTax = validatedOrder.Data.Totals.TotalTax;
                                    m_Cart.DeliveryFee = validatedOrder.Data.Totals.DeliveryFee;
                                    // The discount is the promotion discount plus the voucher
                                    // discount, with a missing part counted as zero: 1.00 + 2.00
                                    // gives 3.00.
                                    m_Cart.Discount = (validatedOrder.Data.Totals.Discounts?.PromotionDiscount ?? decimal.Zero) + (validatedOrder.Data.Totals.Discounts?.VoucherDiscount ?? decimal.Zero);
                                    // IsCartValidated was just set to true, so this shows the
                                    // discount row whenever the combined discount is positive.
                                    if (IsCartValidated && m_Cart.Discount > decimal.Zero)
                                    {
                                        ShowDiscounts = true;
                                    }

                                    if (ShouldDeliver)
                                    {
                                        CartDeliveryFee = m_Cart.DeliveryFee;
                                        CartTotal = m_Cart.OrderTotal = validatedOrder.Data.Totals.Total;
                                        CartDiscount = m_Cart.Discount;
                                        // The displayed subtotal is worked back from the server
                                        // total: a total of 20.00, a discount of 3.00 and a fee of
                                        // 4.00 give a subtotal of 19.00. It is computed before
                                        // VerifyMinimumDeliveryOrder, which compares it against
                                        // the restaurant's minimum.
                                        CartSubTotal = m_Cart.OrderTotal + m_Cart.Discount - m_Cart.DeliveryFee;

                                        VerifyMinimumDeliveryOrder();
                                    }
                                    else
                                    {
                                        CartTotal = m_Cart.OrderTotal = validatedOrder.Data.Totals.Total;
                                        CartDiscount = m_Cart.Discount;
                                        // For pickup there is no fee: a total of 20.00 with a
                                        // discount of 3.00 shows a subtotal of 23.00.
                                        CartSubTotal = m_Cart.OrderTotal + m_Cart.Discount;
                                    }

                                    // The voucher counts as applied only when the reply lists a
                                    // voucher with the cart's code; the first match decides.
                                    if (m_Cart.DiscountItem != null &&
                                        validatedOrder.Data.Vouchers != null)
                                    {
                                        foreach (var voucherItem in validatedOrder.Data.Vouchers)
                                        {
                                            if (voucherItem.VoucherCode ==
                                                m_Cart.DiscountItem.VoucherCode)
                                            {
                                                isVoucherApplied = voucherItem.IsApplied;
                                                break;
                                            }
                                        }
                                    }

                                    // The server's order type is stored only when not continuing
                                    // to payment, so a checkout-triggered run leaves the cart's
                                    // order type as it was.
                                    if (!proceedtoPayment)
                                    {
                                        if (IsDisposed)
                                        {
                                            return true;
                                        }

                                        m_Cart.OrderType = validatedOrder.Data.OrderType;
                                    }
                                }

                                if (isValid)
                                {
                                    // Header text is built from the day label set during
                                    // LoadPickupTimesAsync. For delivery the time part is the
                                    // estimated delivery window when one is returned; otherwise a
                                    // "select time" prompt is shown.
                                    HeaderLabelDay = m_SelectedDay?.Trim();
                                    if (ShouldDeliver)
                                    {
                                        CollectionLabel = AppResources.CartPage.Heading_BeingDeliveredTo;
                                        if (ApplicationModel.Instance.DeliveryLocation != null)
                                        {
                                            SelectedLocation = ApplicationModel.Instance.DeliveryLocation;
                                        }

                                        if (validatedOrder?.Data?.EstimatedDeliveryTime != null)
                                        {
                                            m_SelectedTime = DateHelper.GetTimeLabel(validatedOrder.Data.EstimatedDeliveryTime.From, validatedOrder.Data.EstimatedDeliveryTime.To, PageType.Cart);
                                            HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime, HeaderLabelDay, m_SelectedTime) ?? "";
                                        }
                                        else
                                        {
                                            HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime_NoTimeSelected, HeaderLabelDay, AppResources.CartPage.SelectTime) ?? "";
                                        }
                                    }
                                    else
                                    {
                                        CollectionLabel = AppResources.CartPage.Heading_BeingPickedUpFrom;
                                        // For pickup, the name line shows the restaurant's city
                                        // and the second line its full address.
                                        RestaurantName = m_SelectedRestaurant.Address.City;
                                        RestaurantAddress = m_SelectedRestaurant?.FullAddressLine;
                                        HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime, HeaderLabelDay, m_SelectedTime) ?? "";
                                        IsTimeDisplayed = true;
                                    }

                                    IsHeaderDisplayed = true;
                                    RefreshCartItemTypeCounts();
                                    // The same-day limit check uses the freshly counted platters
                                    // and items; when it reports an overrun, the validated flags
                                    // are cleared again even though the server accepted the order.
                                    if (IsMaximumSameDayOrderLimitExceeded(m_IsCatering, m_SelectedRestaurant, m_RemoteOrderSettings, m_NumberOfPlatters, m_NumberOfItems, m_ExpectedReadyTime))
                                    {
                                        m_Cart.IsOrderValidated = false;
                                        IsCartValidated = false;
                                        IsDeliveryCartValidated = IsCartValidated;
                                    }
                                }
                                else
                                {
                                    SetCollectionHeader(restaurantTimeNow,
                                        validatedOrder?.Data?.EstimatedDeliveryTime?.From,
                                        validatedOrder?.Data?.EstimatedDeliveryTime?.To,
                                        validatedOrder?.Data?.ExpectedReadyTime);
                                    IsCartValidated = false;
                                    IsDeliveryCartValidated = IsCartValidated;
                                    m_Cart.IsOrderValidated = false;
                                }
                            }
                            else
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                IsDeliveryCartValidated = IsCartValidated;
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart,
                                    ApiEndpoint.ValidateOrder,
                                    validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                await PopupMessage.Error(validatedOrder.ErrorCode, (int)validatedOrder.StatusCode, PageType.Cart);
                                if (onErrorGoBack)
                                {
                                    NavigationHelper.GoBackAsync(true);
                                }
                            }
                        }
                        else
                        {
                            // Each error code below clears or sets the validated flags, rebuilds
                            // the header from whatever times the reply carries, logs the error to
                            // analytics and shows a code-specific message.
                            if (validatedOrder.ErrorCode == 24321)
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                IsDeliveryCartValidated = IsCartValidated;
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart, ApiEndpoint.ValidateOrder, validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                // Title and message come from resource strings keyed by this code;
                                // the popup is not awaited.
                                ShowCartValidationError(validatedOrder.ErrorCode.ToString(), onErrorGoBack);
                            }
                            else if (validatedOrder.ErrorCode == 24087)
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                IsDeliveryCartValidated = IsCartValidated;
                                SetCollectionHeader(restaurantTimeNow,
                                validatedOrder?.Data?.EstimatedDeliveryTime?.From,
                                validatedOrder?.Data?.EstimatedDeliveryTime?.To,
                                validatedOrder?.Data?.ExpectedReadyTime);
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart, ApiEndpoint.ValidateOrder, validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                // For this code the catering order-ahead settings supply the
                                // same-day limit shown in the message, with 0 when none is
                                // configured.
                                var currentCartModel = m_RemoteOrderSettings?.OrderAhead?.Catering;
                                int currentMaxSameDayItemLimit = currentCartModel?.MaximumSameDayItemLimit ?? 0;
                                ShowSameDayOrderLimitValidationError(validatedOrder.ErrorCode.ToString(), currentMaxSameDayItemLimit, m_SelectedRestaurant?.TelephoneNumber, onErrorGoBack);
                            }
                            else if (validatedOrder.ErrorCode == 24088)
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                IsDeliveryCartValidated = IsCartValidated;
                                SetCollectionHeader(restaurantTimeNow,
                                 validatedOrder?.Data?.EstimatedDeliveryTime?.From,
                                 validatedOrder?.Data?.EstimatedDeliveryTime?.To,
                                 validatedOrder?.Data?.ExpectedReadyTime);
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart, ApiEndpoint.ValidateOrder, validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                // Same handling as the branch above, but the limit comes from the
                                // individual order-ahead settings.
                                var currentCartModel = m_RemoteOrderSettings?.OrderAhead?.Individual;
                                int currentMaxSameDayItemLimit = currentCartModel?.MaximumSameDayItemLimit ?? 0;
                                ShowSameDayOrderLimitValidationError(validatedOrder.ErrorCode.ToString(), currentMaxSameDayItemLimit, m_SelectedRestaurant?.TelephoneNumber, onErrorGoBack);
                            }
                            else if (validatedOrder.ErrorCode == 24089)
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                // Here IsCartValidated is false while IsDeliveryCartValidated is
                                // set to true, and the reply's totals are shown with the minimum
                                // delivery order warning.
                                IsDeliveryCartValidated = true;
                                SetCollectionHeader(restaurantTimeNow,
                                 validatedOrder?.Data?.EstimatedDeliveryTime?.From,
                                 validatedOrder?.Data?.EstimatedDeliveryTime?.To,
                                 validatedOrder?.Data?.ExpectedReadyTime);
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart, ApiEndpoint.ValidateOrder, validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                DisplayMinimumDeliveryOrderMessage(validatedOrder?.Data);
                            }
                            else if (validatedOrder.ErrorCode == 24515)
                            {
                                // The busy state ends before the popup. Confirming it clears the
                                // country and location menu caches and the cart, then returns to
                                // the order landing page.
                                NotBusy();
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart,
                                    ApiEndpoint.ValidateOrder,
                                    validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                string message = ErrorMessageHelper.GetFullErrorCode(validatedOrder.ErrorCode, (int)validatedOrder.StatusCode, (int)PageType.Cart, validatedOrder.ErrorDetail);
                                await PopupMessage.ShowMessage(
                                    AppResources.ErrorMessages.General_ErrorMessage_Title,
                                    AppResources.ErrorMessages.General_ErrorCodeMessage_24515, async () =>
                                    {
                                        await CountryMenuCacheHelper.ClearCacheAsync();
                                        await LocationMenuCacheHelper.ClearAllAsync();
                                        ApplicationModel.Instance.ClearCart();

                                        NavigationHelper.GoTo(PageType.OrderLanding);
                                    }, message
                                , AppResources.CartPage.Proceed);
                            }
                            else if (validatedOrder.ErrorCode != -1)
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                SetCollectionHeader(restaurantTimeNow,
                                 validatedOrder?.Data?.EstimatedDeliveryTime?.From,
                                 validatedOrder?.Data?.EstimatedDeliveryTime?.To,
                                 validatedOrder?.Data?.ExpectedReadyTime);
                                AnalyticsServiceHelper.TrackApiError(PageType.Cart,
                                    ApiEndpoint.ValidateOrder,
                                    validatedOrder.ErrorCode, validatedOrder.StatusCode);
                                // Service-provider detail codes pick the message: an
                                // invalid-quantity popup with the restaurant's city (or name) and
                                // phone, an out-of-stock popup listing the sold-out item ids, or
                                // the minimum-delivery path.
                                if (ErrorMessageHelper.IsServiceProviderError(validatedOrder.ErrorDetail, "ORDR-3003"))
                                {
                                    ShowOrderInvalidQuantity(m_SelectedRestaurant?.Address?.City ?? m_SelectedRestaurant?.Name, m_SelectedRestaurant?.TelephoneNumber, onErrorGoBack);
                                }
                                else if (ErrorMessageHelper.IsServiceProviderError(validatedOrder.ErrorDetail, "ORDR-3008")
                                    || ErrorMessageHelper.IsServiceProviderError(validatedOrder.ErrorDetail, "ORDR-3047")
                                    || ErrorMessageHelper.IsServiceProviderError(validatedOrder.ErrorDetail, "MENU-3017"))
                                {
                                    string message = ErrorMessageHelper.GetFullErrorCode(validatedOrder.ErrorCode, (int)validatedOrder.StatusCode, (int)PageType.Cart, validatedOrder.ErrorDetail);
                                    // Sold-out item ids are read only from the first error detail
                                    // entry.
                                    var soldOutItemIds = validatedOrder.ErrorDetail?.FirstOrDefault()?.Detail?.ItemIds;
                                    var cacheCountry = await CountryMenuCacheHelper.GetDataAsync();
                                    if (CartProductItems != null)
                                    {
                                        await ShowOutOfStockMessage(message, soldOutItemIds, selectedRestaurantMenu, cacheCountry, CartProductItems.ToList());
                                    }
                                    else
                                    {
                                        await ShowOutOfStockMessage(message, soldOutItemIds, selectedRestaurantMenu, cacheCountry, null);
                                    }
                                }
                                else if (ErrorMessageHelper.IsServiceProviderError(validatedOrder.ErrorDetail, "ORDR-24089"))
                                {
                                    // Treated like the minimum-delivery code above, except that
                                    // the warning appears only when the subtotal from the reply is
                                    // below the restaurant's minimum.
                                    IsDeliveryCartValidated = true;
                                    VerifyMinimumDeliveryOrder(validatedOrder?.Data);
                                }
                                else
                                {
                                    await PopupMessage.Error(validatedOrder.ErrorCode, (int)validatedOrder.StatusCode, PageType.Cart, validatedOrder.ErrorDetail, validatedOrder.ErrorDescription);
                                }
                            }
                            else
                            {
                                m_Cart.IsOrderValidated = false;
                                IsCartValidated = false;
                                IsDeliveryCartValidated = false;
                                // Error code -1 is handled by checking the attached exception: a
                                // network failure shows the connection popup and then goes back;
                                // any other exception gets the generic error popup.
                                if (NetworkHelper.IsNetworkException(validatedOrder?.Exception))
                                {
                                    await PopupMessage.ConnectionIssueOrderCreateOrValidate().ConfigureAwait(true);
                                    NavigationHelper.GoBack(true);
                                }
                                else
                                {
                                    await PopupMessage.Error(validatedOrder.ErrorCode, (int)validatedOrder.StatusCode, PageType.Cart, validatedOrder.ErrorDetail, validatedOrder.ErrorDescription);
                                }
                            }
                        }
                    }

                    if (isValid)
                    {
                        // The voucher state is published after the branches above, so the applied
                        // flag reflects the match found in the reply.
                        if (m_Cart.DiscountItem != null)
                        {
                            m_Voucher = m_Cart.DiscountItem;
                            HasVoucher = true;
                            IsVoucherApplied = isVoucherApplied;
                        }

                        // With proceedtoPayment, a run that left the cart validated calls
                        // Checkout, which now takes its navigation branch.
                        if (proceedtoPayment && m_Cart.IsOrderValidated)
                        {
                            Checkout();
                        }
                    }
                    else if (onErrorGoBack)
                    {
                        // With no selected restaurant in the app model there is no earlier page to
                        // go back to, so the landing page opens instead.
                        if (ApplicationModel.Instance.SelectedRestaurant == null)
                        {
                            NavigationHelper.GoTo(PageType.OrderLanding);
                        }
                        else
                        {
                            NavigationHelper.GoBackAsync(true);
                        }
                    }
                }
                else
                {
                    if (onErrorGoBack)
                    {
                        NavigationHelper.GoBackAsync(true);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Each catch clears the validated flags first, so a failed run never leaves the
                // cart marked valid.
                if (m_Cart != null)
                {
                    m_Cart.IsOrderValidated = false;
                    IsCartValidated = false;
                    IsDeliveryCartValidated = IsCartValidated;
                }
                // A cancellation not requested through CancellationSource is shown as a connection
                // timeout; a requested cancellation, or one after disposal, shows nothing.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                    if (onErrorGoBack)
                    {
                        NavigationHelper.GoBackAsync(true);
                    }
                }
            }
            catch (ConnectivityException)
            {
                if (m_Cart != null)
                {
                    m_Cart.IsOrderValidated = false;
                    IsCartValidated = false;
                    IsDeliveryCartValidated = IsCartValidated;
                }
                NotBusy();
                await PopupMessage.ConnectionError();
                if (onErrorGoBack)
                {
                    NavigationHelper.GoBackAsync(true);
                }
            }
            catch (Exception ex)
            {
                if (m_Cart != null)
                {
                    m_Cart.IsOrderValidated = false;
                    IsCartValidated = false;
                    IsDeliveryCartValidated = IsCartValidated;
                }
                // Network failures are not sent to crash tracking, but they still get the generic
                // error popup.
                if (!NetworkHelper.IsNetworkException(ex))
                {
                    AppCenterHelper.TrackException(ex, PageType.Cart);
                }
                NotBusy();
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Cart);
                if (onErrorGoBack)
                {
                    NavigationHelper.GoBackAsync(true);
                }
            }

            // Reached by every path except the early returns; other pages are told the cart
            // changed, and OrderValidated is raised on the UI thread only when this run ended
            // validated.
            MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");
            IsInitialized = true;
            if (IsCartValidated)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    OnOrderValidated(EventArgs.Empty);
                });
            }

            return true;
        }


        /// <summary>
        /// When reply data is given, it first copies the server totals into the cart and the view,
        /// as the success path does. It then shows the minimum-order warning only for a restaurant
        /// that can deliver and a subtotal below its minimum: a minimum of 15.00 with a subtotal of
        /// 12.00 shows it. A null subtotal compares false and clears the warning. If the restaurant
        /// cannot deliver, the warning is left as it was.
        /// </summary>
        private void VerifyMinimumDeliveryOrder(OrderValidateV2Response data = null)
        {
            if (data != null)
            {
                m_Cart.SubTotal = data.Totals?.SubTotal ?? decimal.Zero;
                m_Cart.TotalTax = data.Totals?.TotalTax ?? decimal.Zero;
                m_Cart.DeliveryFee = data.Totals?.DeliveryFee ?? decimal.Zero;
                m_Cart.Discount = (data.Totals?.Discounts?.PromotionDiscount ?? decimal.Zero) + (data.Totals?.Discounts?.VoucherDiscount ?? decimal.Zero);

                CartDeliveryFee = m_Cart.DeliveryFee;
                CartTotal = m_Cart.OrderTotal = data.Totals?.Total ?? decimal.Zero;
                CartDiscount = m_Cart.Discount;
                CartSubTotal = m_Cart.OrderTotal + m_Cart.Discount - m_Cart.DeliveryFee;
            }

            var minimumOrderValue = m_SelectedRestaurant?.DeliveryMinOrderValue ?? decimal.Zero;
            if (m_SelectedRestaurant?.CanDeliver ?? false)
            {
                DisplayMinDeliveryOrderWarning = CartSubTotal < minimumOrderValue;
                if (DisplayMinDeliveryOrderWarning)
                {
                    MinDeliveryOrderWarningMessage = string.Format(AppResources.CartPage.DeliveryMinOrder_Warning_MustBeOver,
                FormatHelper.FormatGiftValueWithSymbol(m_SelectedRestaurant?.DeliveryMinOrderValue ?? decimal.Zero));
                }
            }
        }

        /// <summary>
        /// Takes the same optional totals copy as VerifyMinimumDeliveryOrder, but always shows the
        /// warning without comparing against the minimum, and turns on the discount row when the
        /// stored discount is positive.
        /// </summary>
        private void DisplayMinimumDeliveryOrderMessage(OrderValidateV2Response data = null)
        {
            if (data != null)
            {
                m_Cart.SubTotal = data.Totals?.SubTotal ?? decimal.Zero;
                m_Cart.TotalTax = data.Totals?.TotalTax ?? decimal.Zero;
                m_Cart.DeliveryFee = data.Totals?.DeliveryFee ?? decimal.Zero;
                m_Cart.Discount = (data.Totals?.Discounts?.PromotionDiscount ?? decimal.Zero) + (data.Totals?.Discounts?.VoucherDiscount ?? decimal.Zero);

                CartDeliveryFee = m_Cart.DeliveryFee;
                CartTotal = m_Cart.OrderTotal = data?.Totals?.Total ?? decimal.Zero;
                CartDiscount = m_Cart.Discount;
                CartSubTotal = m_Cart.OrderTotal + m_Cart.Discount - m_Cart.DeliveryFee;
            }

            if (m_Cart.Discount > decimal.Zero)
            {
                ShowDiscounts = true;
            }
            DisplayMinDeliveryOrderWarning = true;
            MinDeliveryOrderWarningMessage = string.Format(AppResources.CartPage.DeliveryMinOrder_Warning_MustBeOver,
                FormatHelper.FormatGiftValueWithSymbol(m_SelectedRestaurant?.DeliveryMinOrderValue ?? decimal.Zero));
        }

        private void SubscribeToPickupTimeChangeEvent()
        {
            // Unsubscribing first keeps at most one handler for this view model. Each pickup-time
            // change reruns the whole validation with default options, keeping whatever
            // m_AvailableTimesCheck was last set.
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "ORDER_PICKUP_TIME_CHANGED");
            MessagingCenter.Subscribe<MessageCenterData>(this, "ORDER_PICKUP_TIME_CHANGED",
                sender =>
                {
                    if (!IsDisposed)
                    {
                        this.BeginWorkAsync<bool, bool, bool, bool>(ValidateOrderAsync, false, false, false, false).ConfigureAwait(false);
                    }
                });
        }

        /// <summary>
        /// Builds the header after a failed validation from whatever times the reply carried. For
        /// delivery it shows the location and the delivery window; for pickup, the restaurant's
        /// city and address. A stored pickup date then overrides the day label, and a stored pickup
        /// time overrides the time label.
        /// </summary>
        private void SetCollectionHeader(DateTime restaurantTimeNow, DateTime? fromDateTime, DateTime? toDateTime, DateTime? expectedReadyTime)
        {
            // Without a ready time from the server, the restaurant's current time is stored, so
            // ChangeDateTime still opens at a real value.
            m_ExpectedReadyTime = expectedReadyTime != null ? expectedReadyTime : restaurantTimeNow;

            if (ShouldDeliver)
            {
                CollectionLabel = AppResources.CartPage.Heading_BeingDeliveredTo;
                if (ApplicationModel.Instance.DeliveryLocation != null)
                {
                    SelectedLocation = ApplicationModel.Instance.DeliveryLocation;
                }

                if (fromDateTime != null && toDateTime != null)
                {
                    m_SelectedDay = GetRestaurantSelectedDay((DateTime)fromDateTime);
                    HeaderLabelDay = m_SelectedDay?.Trim();
                    m_SelectedTime = DateHelper.GetTimeLabel((DateTime)fromDateTime, (DateTime)toDateTime, PageType.Cart);

                    HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime, HeaderLabelDay, m_SelectedTime) ?? "";
                }
                else
                {
                    m_SelectedTime = null;
                }
            }
            else
            {
                CollectionLabel = AppResources.CartPage.Heading_BeingPickedUpFrom;
                RestaurantName = m_SelectedRestaurant.Address.City;
                RestaurantAddress = m_SelectedRestaurant?.FullAddressLine;
            }

            if (m_Cart?.PickupDate?.Date != null)
            {
                m_SelectedDay = GetRestaurantSelectedDay(m_Cart.PickupDate.Date.Value);
                HeaderLabelDay = m_SelectedDay?.Trim();
                if (m_Cart?.PickupTime?.Time != null)
                {
                    var pickupDate = m_Cart.PickupDate.Date.Value.Add(m_Cart.PickupTime.Time.Value);
                    m_SelectedTime = GetRestaurantSelectedTime(pickupDate);
                    HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime, HeaderLabelDay, m_SelectedTime) ?? "";
                    IsTimeDisplayed = true;
                    if (m_AvailableTimes != null && m_AvailableTimes.Any())
                    {
                        // The nearest slot is set only when the stored pickup time is an exact
                        // member of the known list.
                        if (m_AvailableTimes.Contains(pickupDate))
                        {
                            NearestSelectedTime = GetNearestSelectedTime(m_AvailableTimes, pickupDate);
                        }
                    }
                }
                else if (string.IsNullOrEmpty(m_SelectedTime))
                {
                    HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime_NoTimeSelected, HeaderLabelDay, AppResources.CartPage.SelectTime) ?? "";
                    IsTimeDisplayed = false;
                }
            }
            else if (string.IsNullOrEmpty(m_SelectedTime))
            {
                m_SelectedDay = GetRestaurantSelectedDay(restaurantTimeNow.Date);
                HeaderLabelDay = m_SelectedDay?.Trim();
                HeaderLabelTime = string.Format(AppResources.CartPage.Collection_DateAndTime_NoTimeSelected, HeaderLabelDay, AppResources.CartPage.SelectTime) ?? "";
                IsTimeDisplayed = false;
            }

            IsHeaderDisplayed = true;
        }

        private void SetAvailableTimes(List<DateTime> availableTimes, bool isToday = false)
        {
            // For a day other than today, an empty list is stored as null, which makes the next
            // SetAvailableTimesCheckOption call force Always. For today the list is stored as
            // given, even when empty.
            if (!isToday)
            {
                if (availableTimes == null || !availableTimes.Any())
                {
                    m_AvailableTimes = null;
                }
                else
                {
                    m_AvailableTimes = availableTimes;
                }
            }
            else
            {
                m_AvailableTimes = availableTimes;
            }
        }

        /// <summary>
        /// Returns the requested option unless no slots are known; with m_AvailableTimes null or
        /// empty, even Never becomes Always.
        /// </summary>
        private AvailableTimesCheckOption SetAvailableTimesCheckOption(AvailableTimesCheckOption availableTimesCheckOption)
        {
            AvailableTimesCheckOption result = availableTimesCheckOption;
            if (m_AvailableTimes == null)
            {
                result = AvailableTimesCheckOption.Always;
            }
            else if (m_AvailableTimes != null && !m_AvailableTimes.Any())
            {
                result = AvailableTimesCheckOption.Always;
            }
            return result;
        }

        private string GetAvailableTimesCheckOptionLabel(AvailableTimesCheckOption option)
        {
            // Sends the enum member name as text: AvailableTimesCheckOption.Always becomes
            // "Always".
            return Enum.GetName(typeof(AvailableTimesCheckOption), option);
        }

        /// <summary>
        /// Gets a slot list from the argument or, when that is null, from the restaurant
        /// availability check, storing a successful result in m_AvailableTimes. It then updates the
        /// cart's pickup time and date and the time/day label fields. Exceptions are only logged,
        /// so the caller carries on with whatever was set.
        /// </summary>
        private async Task LoadPickupTimesAsync(List<DateTime> availableTimes, DateTime availableFrom, DateTime selectedTime, bool isToday)
        {
            try
            {
                if (availableTimes == null)
                {
                    var response =
                        await CheckRestaurantAvailableTimesWithResponseAsync(
                            m_SelectedRestaurant,
                            availableFrom,
                            PageType.Cart,
                            isCatering: m_IsCatering,
                            isOnline: m_IsOnline,
                            fulfilmentMethod: GetFulfilmentMethod(ApplicationModel.Instance.OrderFulfilmentMethod));
                    bool isSuccess = ProcessReponseErrorMessage(PageType.Cart, response);
                    if (isSuccess && response.Data != null)
                    {
                        availableTimes = m_AvailableTimes = response.Data;
                    }
                }

                if (availableTimes != null && availableTimes.Any())
                {
                    // The cart's pickup time is overwritten only when one was already stored, so a
                    // date-only cart stays date-only. The nearest slot is chosen for an exact
                    // match, or for a missing match on another day; a missing match today leaves
                    // it null.
                    if (availableTimes.Contains(selectedTime))
                    {
                        if (m_Cart?.PickupTime?.Time != null) m_Cart.PickupTime.Time = selectedTime.TimeOfDay;
                        m_SelectedTime = GetRestaurantSelectedTime(selectedTime);
                        NearestSelectedTime = GetNearestSelectedTime(availableTimes, selectedTime);
                    }
                    else
                    {
                        if (m_Cart?.PickupTime?.Time != null) m_Cart.PickupTime.Time = selectedTime.TimeOfDay;
                        m_SelectedTime = GetRestaurantSelectedTime(selectedTime);
                        if (!isToday) NearestSelectedTime = GetNearestSelectedTime(availableTimes, selectedTime);
                    }
                }
                else
                {
                    // With no slots at all, a stored pickup time is cleared while the label still
                    // shows the selected time.
                    if (m_Cart?.PickupTime?.Time != null) m_Cart.PickupTime.Time = null;
                    m_SelectedTime = GetRestaurantSelectedTime(selectedTime);
                }

                // The pickup date is always rewritten to the selected day, whichever branch ran
                // above.
                m_Cart.PickupDate = selectedTime.Date;
                m_SelectedDay = GetRestaurantSelectedDay(selectedTime.Date);
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Cart);
            }
        }

        /// <summary>
        /// Looks up the title and message resources for this code and falls back to default texts,
        /// formatting the code into the default message. As an async void method, callers continue
        /// before the popup closes; back navigation happens only after it is dismissed.
        /// </summary>
        private static async void ShowCartValidationError(string errorCode, bool backToTheCallerPage = false)
        {
            string title = ErrorMessages.ResourceManager.GetString($"Cart_Validation_Error_Title_{errorCode}");
            if (string.IsNullOrEmpty(title))
            {
                title = ErrorMessages.ResourceManager.GetString("Cart_Validation_Error_Title_Default");
            }

            string message = ErrorMessages.ResourceManager.GetString($"Cart_Validation_Error_{errorCode}");
            if (string.IsNullOrEmpty(message))
            {
                message = string.Format(ErrorMessages.ResourceManager.GetString("Cart_Validation_Error_Default"), errorCode);
            }
            TrackPopup(PromptType.EventOccurred, GeneralPromptType.Danger);
            await PopupMessage.ShowMessage(title, message, $"RC-{errorCode}");

            if (backToTheCallerPage)
            {
                NavigationHelper.GoBackAsync(true);
            }
        }

        /// <summary>
        /// Converts the cart into the validation request body: location, target pickup time,
        /// customer, fulfilment method, the voucher code if any, and one item per cart item that
        /// has a BuildId.
        /// </summary>
        OrderRequestData BuildOrderRequest(Restaurant restaurant, LocationMenuCache menu, Cart cart, string profileId,
            DateTime? pickupTime, CustomerDetails customer = null, OrderFulfilmentMethod orderFulfilmentMethod = OrderFulfilmentMethod.Standard)
        {
            var orderRequest = new OrderRequest()
            {
                LocationId = restaurant.Id,
                PickupTime = pickupTime,
                Items = new List<OrderItem>(),
                Customer = customer,
                FulfilmentMethod = orderFulfilmentMethod
            };

            if (cart.DiscountItem != null)
            {
                orderRequest.Vouchers = new List<string> { cart.DiscountItem.VoucherCode };
            }

            foreach (OrderItem orderItem in cart.CartItems
                .Where(cartItem => !string.IsNullOrEmpty(cartItem.BuildId))
                .Select(cartItem => new OrderItem()
                {
                    Id = cartItem.BuildId,
                    Quantity = cartItem.Quantity > 0 ? cartItem.Quantity ?? 0 : 1,
                    Options = cartItem.Options,
                    Combo = cartItem.Combo
                })) orderRequest.Items.Add(orderItem);

            return new OrderRequestData()
            {
                MenuId = menu.Menu.Id,
                Source = OrderSource.Mobile,
                Platform = GetOrderPlatform(),
                ProfileId = profileId,
                Order = orderRequest
            };
        }

        /// <summary>
        /// Reads the cart's stored OrderTotal, which is last set from a successful validation or
        /// minimum-order reply.
        /// </summary>
        private void GetCartBalance()
        {
            CartTotal = m_Cart.OrderTotal;
        }

        private string GetRestaurantSelectedTime(DateTime time)
        {
            // The label is delivery-style only when delivery is enabled and the app is in delivery
            // mode.
            return GetHeaderTimeLabel(time, m_RemoteOrderSettings, IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery);
        }

        private string GetRestaurantSelectedDay(DateTime date)
        {
            return GetDayHeaderLabel(date);
        }

        private static string GetHeaderTimeLabel(DateTime time, RemoteOrderSettings settings, bool isDelivery = false)
        {
            return DateHelper.GetTimeLabel(time, settings, isDelivery, PageType.Cart);
        }

        private string GetDayHeaderLabel(DateTime restaurantDate)
        {
            // Compares in the restaurant's time zone, so near midnight the "Today" label follows
            // the restaurant's day, not the device's.
            DateTime nowRestaurant =
                LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);

            return restaurantDate.Date == nowRestaurant.Date ?
                AppResources.CartPage.Today : DateHelper.GetDayLabel(restaurantDate) ?? "";
        }

        /// <summary>
        /// Picks the first slot at or after the target (the selected time, or the restaurant's
        /// current time). Given slots 11:00, 11:30 and 12:00 on the same day, a target of 11:10
        /// gives 11:30. The last element is treated as the latest slot.
        /// </summary>
        private PickupTime GetNearestSelectedTime(List<DateTime> availableTimes, DateTime? selectedRestaurantTime = null)
        {
            if (availableTimes == null || !availableTimes.Any()) return null;

            var restaurantTimeNow =
                LocalTimeToRestaurantTime(m_SelectedRestaurant.TimeZone, DateTime.Now);

            DateTime time;
            DateTime lastRestaurantTime = availableTimes.Last();
            if (selectedRestaurantTime != null)
            {
                // When no slot qualifies, FirstOrDefault returns DateTime.MinValue, whose date
                // differs from the target, so the fallback below runs. A target of 12:15 is at or
                // after the last slot's 12:00 and gets 12:00; an earlier time of day gets the
                // first slot.
                time = availableTimes.FirstOrDefault(x => x >= selectedRestaurantTime.Value);
                if (time.Date != ((DateTime)selectedRestaurantTime).Date)
                {
                    if (((DateTime)selectedRestaurantTime).TimeOfDay >= lastRestaurantTime.TimeOfDay)
                    {
                        time = lastRestaurantTime;
                    }
                    else
                    {
                        time = availableTimes.First();
                    }
                }
            }
            else
            {
                time = availableTimes.FirstOrDefault(x => x >= restaurantTimeNow);
                if (time.Date != restaurantTimeNow.Date)
                {
                    if (restaurantTimeNow.TimeOfDay >= lastRestaurantTime.TimeOfDay)
                    {
                        time = lastRestaurantTime;
                    }
                    else
                    {
                        time = availableTimes.First();
                    }
                }
            }

            // In delivery mode the label is a delivery window derived from the slot and the remote
            // settings; otherwise it is the slot's time of day.
            if (IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery)
            {
                return new PickupTime()
                {
                    Time = time,
                    TimeLabel = DeliveryHelper.GetDeliveryTimeRange(DeliveryHelper.GetDeliveryTimeFrom(time, m_RemoteOrderSettings, PageType.Cart), DeliveryHelper.GetDeliveryTimeTo(time, m_RemoteOrderSettings, PageType.Cart), false, PageType.Cart)
                };
            }

            return new PickupTime()
            {
                Time = time,
                TimeLabel = DateHelper.GetTimeLabel(time.TimeOfDay, true, false)
            };
        }

        private void Close(object obj)
        {
            NavigationHelper.GoTo(PageType.OrderLanding);
        }

        /// <summary>
        /// Asks for confirmation, then removes the row from both the display list and the cart,
        /// marks the cart unvalidated and broadcasts the change. An emptied cart is cleared and the
        /// page closes; otherwise validation reruns with isReload set.
        /// </summary>
        private async void Remove(object obj)
        {
            if(obj != null)
            { 
                var cartItem = obj as CartProductItem;
                if(cartItem != null)
                {
                    // Only a row that still matches a cart item by CartItemId is removed; stale
                    // rows are ignored.
                    var foundItem = m_Cart.CartItems.FirstOrDefault(x=>x.CartItemId == cartItem.CartItemId);
                    if(foundItem != null)
                    {
                        var result = await RemoveOrderItemAsync(cartItem.NameAndSize, cartItem.Quantity, cartItem.PromotionType);
                        if(result == PopupDialogResult.Ok)
                        {
                            var productItem = CartProductItems.FirstOrDefault(x => x.CartItemId == cartItem.CartItemId);
                            if (productItem != null)
                            { 
                                CartProductItems.Remove(productItem);
                            }
                            m_Cart.CartItems.Remove(foundItem);
                            m_Cart.IsOrderValidated = false;
                            IsCartValidated = false;
                            IsDeliveryCartValidated = IsCartValidated;
                            MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");
                            MessagingCenter.Send(new MessageCenterData {Data = foundItem}, "CART_ITEM_QUANTITY_MODIFIED");

                            if (m_Cart.CartItems.Count < 1)
                            {
                                ApplicationModel.Instance.ClearCart();
                                // Sending the pickup-time message lets other subscribers react to
                                // the now empty cart before this page closes.
                                MessagingCenter.Send(new MessageCenterData(), "ORDER_PICKUP_TIME_CHANGED");
                                Close(null);
                            }
                            else
                            {
                                // The available-times check is set before revalidation, so the
                                // reply's times replace the stored ones only when the order type
                                // changes or no times are known.
                                m_AvailableTimesCheck = SetAvailableTimesCheckOption(AvailableTimesCheckOption.OnlyWhenOrderTypeChanges);
                                this.BeginWorkAsync<bool, bool>(ValidateOrderAsync, true, false).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
        }

        private async void Customize(object obj)
        {
            var cartItem = obj as CartProductItem;
            if (cartItem != null)
            {
                var foundItem = m_Cart.CartItems.FirstOrDefault(x => x.CartItemId == cartItem.CartItemId);
                if (foundItem != null)
                {
                    // Subscribes before navigating, so the edit page's CART_ITEM_MODIFIED message
                    // is caught when it comes back to the cart.
                    SubscribeToCartEdit();
                    await NavigationHelper.GoToAsync(PageType.OrderEdit, foundItem, continueTo:PageType.Cart);
                }
            }
        }

        private void OrderMore(object obj)
        {
            Close(null);
        }

        /// <summary>
        /// Needs a stored pickup date; without one nothing happens. An unvalidated cart under the
        /// same-day limit is revalidated with proceedtoPayment true and the Never check option, and
        /// on success that run calls Checkout again. If the limit is exceeded, nothing further
        /// happens here. A validated cart goes to checkout, through login first when the user is
        /// signed out.
        /// </summary>
        private void Checkout()
        {
            if (m_Cart.PickupDate?.Date != null)
            {
                if (!m_Cart.IsOrderValidated)
                {
                    RefreshCartItemTypeCounts();
                    if (!IsMaximumSameDayOrderLimitExceeded(m_IsCatering, m_SelectedRestaurant, m_RemoteOrderSettings, m_NumberOfPlatters, m_NumberOfItems, m_Cart.PickupDate.Date))
                    {
                        m_AvailableTimesCheck = SetAvailableTimesCheckOption(AvailableTimesCheckOption.Never);
                        this.BeginWorkAsync<bool, bool, bool, bool>(ValidateOrderAsync, true, false, true, false).ConfigureAwait(false);
                    }
                }
                else
                {
                    ApplicationState appState = VerifyValidAppState();
                    ShowAuthItems = m_IsAuthenticated = appState != null;

                    if (m_IsAuthenticated)
                    {
                        NavigationHelper.GoTo(PageType.Checkout);
                    }
                    else
                    {
                        NavigationHelper.GoTo(PageType.Login, true, continueTo: PageType.Checkout);
                    }
                }
            }
        }

        private void ShowOrderNotesAsync()
        {
            // ShowOrderNotes already hides the link; the event is raised on the UI thread so the
            // view can react to the opened notes area.
            ShowOrderNotes = true;
            ShowOrderNotesLink = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                OnAddOrderNotesSelected(EventArgs.Empty);
            });
        }

        private void SubscribeToCartEdit()
        {
            // Unsubscribes first, so repeated Customize calls keep one handler. An edit marks the
            // cart unvalidated, shows the cart's stored total again, and revalidates with isReload
            // and isCustom set.
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "CART_ITEM_MODIFIED");
            MessagingCenter.Subscribe<MessageCenterData>(this, "CART_ITEM_MODIFIED",
                sender =>
                {
                    if (!IsDisposed)
                    {
                        m_Cart.IsOrderValidated = false;
                        IsCartValidated = false; 
                        IsDeliveryCartValidated = IsCartValidated;
                        GetCartBalance();
                        m_AvailableTimesCheck = SetAvailableTimesCheckOption(AvailableTimesCheckOption.OnlyWhenOrderTypeChanges);
                        this.BeginWorkAsync<bool, bool>(ValidateOrderAsync, true, true).ConfigureAwait(false);
                    }
                });
        }

        private async void ShowVoucherTermsAndConditions()
        {
            if (m_Voucher != null)
            {
                // Missing conditions are shown as an empty message rather than null.
                var message = m_Voucher.VoucherConditions ?? "";
                TrackPopup(PromptType.EventOccurred, GeneralPromptType.Neutral);
                await PopupMessage.ShowMessage(string.Empty, message, (Action)null, null, null);
            }
        }

        /// <summary>
        /// Clears the voucher from the cart and from the view, then revalidates. m_Voucher is
        /// nulled before HasVoucher flips, so the notified voucher properties read null.
        /// </summary>
        private void RemoveVoucher()
        {
            if (m_Cart != null && m_Cart.DiscountItem != null)
            {
                m_Cart.DiscountItem = null;
            }
            m_Voucher = null;
            HasVoucher = false;
            IsVoucherApplied = false;
            ValidateOrder();
        } 

        /// <summary>
        /// Chooses one of four confirmation texts by meal combo and by quantity; the OK button uses
        /// the plural wording when quantity is above 1. A single meal item uses the same message as
        /// a single regular item.
        /// </summary>
        private async Task<PopupDialogResult> RemoveOrderItemAsync(string productName, int quantity, MenuComboType menuComboType)
        {
            string okButtonText = quantity > 1 ?
                AppResources.CartPage.RemoveItems_Button_OK : AppResources.CartPage.RemoveItem_Button_OK;
            string cancelButtonText = AppResources.CartPage.RemoveItem_Button_Cancel;
            TrackPopup(PromptType.EventOccurred, GeneralPromptType.Neutral);
            if (menuComboType == MenuComboType.Meal)
            {
                if (quantity > 1)
                {
                    var popupPage =
                        new OkCancelPopupPage(
                            null,
                            AppResources.CartPage.RemoveItems_Header,
                            string.Format(AppResources.CartPage.RemoveItems_Message_MakeItAMeal,
                                quantity.ToString(),
                                productName),
                            okButtonText, cancelButtonText);
                    return await popupPage.ShowDialogAsync();
                }
                else
                {
                    var popupPage =
                        new OkCancelPopupPage(
                            null,
                            AppResources.CartPage.RemoveItem_Header,
                            string.Format(AppResources.CartPage.RemoveItem_Message,
                                productName),
                            okButtonText, cancelButtonText);
                    return await popupPage.ShowDialogAsync();
                }
            }

            if (quantity > 1)
            {
                var popupPage =
                    new OkCancelPopupPage(
                        null,
                        AppResources.CartPage.RemoveItems_Header,
                        string.Format(AppResources.CartPage.RemoveItems_Message,
                            quantity.ToString(),
                            productName),
                        okButtonText, cancelButtonText);
                return await popupPage.ShowDialogAsync();
            }
            else
            {
                var popupPage =
                    new OkCancelPopupPage(
                        null,
                        AppResources.CartPage.RemoveItem_Header,
                        string.Format(AppResources.CartPage.RemoveItem_Message,
                            productName),
                        okButtonText, cancelButtonText);
                return await popupPage.ShowDialogAsync();
            }
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            // Drops the edit and cart-modified subscriptions when the page unloads.
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "CART_ITEM_MODIFIED");
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "CART_MODIFIED");            
        }

        /// <summary>
        /// OrderNotes is not written to the cart as it changes; the view must call this to copy the
        /// notes into the cart's special instructions.
        /// </summary>
        public void UpdateOrderNotes()
        {
            m_Cart.SpecialInstruction = OrderNotes;
        }

        /// <summary>
        /// Counts units only for rows still present in the cart. The item count includes platters:
        /// 2 platter units and 3 other units give 2 platters and 5 items. The list is copied first,
        /// so collection changes during the loop cannot break enumeration.
        /// </summary>
        private void RefreshCartItemTypeCounts()
        {
            int numberOfPlatters = 0;
            int numberOfItems = 0;
            foreach (var item in CartProductItems.ToList())
            {
                var foundItem = m_Cart.CartItems.FirstOrDefault(x => x.CartItemId == item.CartItemId);
                if (foundItem != null)
                {
                    if (item.BuildType == BuildType.Platter)
                    {
                        numberOfPlatters += item.Quantity;
                    }
                    else
                    {
                        numberOfItems += item.Quantity;
                    }
                }
            }

            m_NumberOfPlatters = numberOfPlatters;
            m_NumberOfItems = numberOfItems + numberOfPlatters;

            // update cart quantities in case we need to validate the MaximumSameDayOrderLimit
            if (m_Cart != null)
            {
                m_Cart.NumberOfPlatters = m_NumberOfPlatters;
                m_Cart.NumberOfItems = m_NumberOfItems;
            }
        }

        /// <summary>
        /// Called after the view changes row quantities. It recomputes row energy, copies each
        /// quantity back into the matching cart item, recounts platters and items, and then, if any
        /// row matched, recomputes local totals and revalidates.
        /// </summary>
        public void UpdateQuantities()
        {
            var isUpdated = false;
            int numberOfItems = 0;
            int numberOfPlatters = 0;
            foreach (var item in CartProductItems.ToList())
            {
                // ItemEnergy and Energy both become per-unit energy times quantity: 300 per unit
                // at quantity 2 gives 600. The cart item keeps the per-unit value.
                item.ItemEnergy = item.ItemEnergyUnit * item.Quantity;
                item.Energy = item.ItemEnergy;
                var foundItem = m_Cart.CartItems.FirstOrDefault(x => x.CartItemId == item.CartItemId);
                if (foundItem != null)
                {
                    if (item.BuildType == BuildType.Platter)
                    {
                        numberOfPlatters += item.Quantity;
                    }
                    else
                    {
                        numberOfItems += item.Quantity;
                    }

                    foundItem.Quantity = item.Quantity;
                    foundItem.Energy = item.ItemEnergyUnit;
                    isUpdated = true;
                }
            }

            m_NumberOfPlatters = numberOfPlatters;
            m_NumberOfItems = numberOfItems + numberOfPlatters;

            // update cart quantities in case we need to validate the MaximumSameDayOrderLimit
            if (m_Cart != null)
            {
                m_Cart.NumberOfPlatters = m_NumberOfPlatters;
                m_Cart.NumberOfItems = m_NumberOfItems;
            }

            if (isUpdated)
            {
                QuantityHasChanged();
                ValidateOrder();
            }
        }

        private void QuantityHasChanged()
        {
            // Local totals use item price times quantity. For delivery the current fee is added: a
            // subtotal of 18.00 plus a fee of 4.00 gives 22.00, and a null fee gives a null total.
            if (ShouldPickup)
            {
                CartTotal = CartProductItems.Sum(x => x.ItemPrice * x.Quantity);
            }
            else
            {

                CartSubTotal = CartProductItems.Sum(x => x.ItemPrice * x.Quantity);
                CartTotal = CartSubTotal + CartDeliveryFee;
            }
            // The cart is marked unvalidated and other pages are told about the change before the
            // caller starts revalidation.
            m_Cart.IsOrderValidated = false;
            IsCartValidated = false;
            IsDeliveryCartValidated = IsCartValidated;
            MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");
            MessagingCenter.Send(new MessageCenterData(), "CART_ITEM_QUANTITY_MODIFIED");
        }
        

        /// <summary>
        /// Public entry for revalidation. It uses OnlyWhenOrderTypeChanges, or Always when no times
        /// are known, and runs with isReload true in the background without waiting.
        /// </summary>
        public void ValidateOrder()
        {
            m_AvailableTimesCheck = SetAvailableTimesCheckOption(AvailableTimesCheckOption.OnlyWhenOrderTypeChanges);
            this.BeginWorkAsync<bool, bool>(ValidateOrderAsync, true, false).ConfigureAwait(false);
        }
    }
}
