/*
 * A partial base view model for the ordering pages. It holds the cart figures that the sticky cart
 * binds to, and it fades the cart badge's background with a timer after each update. It reads the
 * selected restaurant's cached menu and turns favourites or recent orders into cart items, either
 * adding them to the live cart or handing them to the edit or reorder pages. It also builds
 * ingredient, address and price strings from menu and order models. It checks the same-day order
 * limits and shows validation popups. Most cart and settings state comes from the
 * ApplicationModel.Instance singleton rather than from fields of this class.
 */
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using Command = Xamarin.Forms.Command;
using System.Windows.Input;
using PriroTix.AppResources;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;
using Address = Peltebex.Order.Models.Address;
using RemoteOrderSettings = Peltebex.NornenorSettings.Models.RemoteOrderSettings;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        #region Private Properties
        internal LocationMenu m_LocationMenu;
        internal Peltebex.Order.Models.Menu m_CountryMenu;
        internal string m_ImageBaseUrl;
        internal bool m_ShowStickyCart;
        internal decimal m_CartTotal;
        internal decimal m_CartSubTotal;
        internal decimal m_CartDiscount;
        /// <summary>
        /// The cart quantity is kept as a string, so bindings show it as given and no number
        /// formatting is applied here.
        /// </summary>
        internal string m_CartQuantity;
        internal List<MenuCategory> m_RestaurantMenuCategories;
        internal Color m_StickyCartQuantityBackGroundColor;
        /// <summary>
        /// The starting badge colour is kept apart from the live one, because the fade animation
        /// overwrites the live colour on every timer tick.
        /// </summary>
        internal Color m_OriginalStickyCartQuantityBackGroundColor;

        
        /// <summary>
        /// These are per-group option lookups keyed by string, one dictionary for each ingredient
        /// group.
        /// </summary>
        internal Dictionary<string, MenuOption> m_BreadMenuOptions;
        internal Dictionary<string, MenuOption> m_BreadMenuCustomisationOptions;
        internal Dictionary<string, MenuOption> m_CheeseMenuOptions;
        internal Dictionary<string, MenuOption> m_ExtraMenuOptions;
        internal Dictionary<string, MenuOption> m_OtherMenuOptions;
        internal Dictionary<string, MenuOption> m_SauceMenuOptions;
        internal Dictionary<string, MenuOption> m_SeasoningMenuOptions;
        internal Dictionary<string, MenuOption> m_VegetableMenuOptions;
        internal Dictionary<string, MenuOption> m_ProteinMenuOptions;

        #endregion

        #region Commands
        /// <summary>
        /// The expression body builds a new Command each time the property is read, so every
        /// binding gets its own instance wrapping ViewCart.
        /// </summary>
        public ICommand ViewCartCommand => new Command(ViewCart);
        #endregion

        #region Private Set/Get Properties

        /// <summary>
        /// The badge background colour is bound by the view, and each write raises PropertyChanged
        /// so the fade steps become visible as they happen.
        /// </summary>
        public Color StickyCartQuantityBackGroundColor
        {
            get => m_StickyCartQuantityBackGroundColor;
            set
            {
                m_StickyCartQuantityBackGroundColor = value;
                OnPropertyChanged(nameof(StickyCartQuantityBackGroundColor));
            }
        }
        #endregion

        #region Private function

        /// <summary>
        /// This field is static, so all instances of this class share one fade index. Timers
        /// running on two instances at the same time would step the same value.
        /// </summary>
        private static int m_UpdateAnimationIndex;
        private System.Timers.Timer m_Timer;

        public void StickyCartQuantityUpdateAnimation()
        {
            // Restarts the fade from full alpha on every call. A new timer replaces the field each
            // time, and the old timer is stopped, detached and disposed first, so only one timer
            // from this instance steps the shared index.
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Elapsed -= Timer_Elapsed;
                m_Timer.Dispose();
            }
            // The index becomes the alpha part of an #AARRGGBB colour, so 255 gives "FF" and the
            // fade starts fully opaque.
            m_UpdateAnimationIndex = 255;
            // The timer fires every 2 ms and keeps firing until Timer_Elapsed stops it, because
            // System.Timers.Timer repeats by default.
            m_Timer = new System.Timers.Timer(2);

            m_Timer.Elapsed += Timer_Elapsed;
            m_Timer.Start();
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The current index is formatted as uppercase hex and used as the alpha channel over
            // white. The index stays at 37 or above, so the hex text always has two digits and the
            // colour string stays eight digits long.
            StickyCartQuantityBackGroundColor = Color.FromHex($"#{m_UpdateAnimationIndex.ToString("X")}FFFFFF");

            // Each tick draws the colour first and then decrements. Starting from 255, the ticks
            // draw FF, FE and so on down to 25 hex; the tick that draws index 37 stops the timer.
            // That makes 219 ticks, or about 438 ms at the nominal interval.
            if (m_UpdateAnimationIndex > 37)
            {
                m_UpdateAnimationIndex--;
            }
            else
            {
                m_Timer.Stop();
                m_Timer.Dispose();
            }
        }
        #endregion
        
        
        #region Constructor
        
        public BaseOrderViewModel()
        {
            // This assumes a domain named "Peltebex" is configured. If none is, FirstOrDefault
            // returns null and reading Fqdn throws inside the constructor.
            m_ImageBaseUrl = $"https://{Config.AppSettings.DomainNames.FirstOrDefault(x => x.Name == "Peltebex").Fqdn}";
            // Both the saved and the live colour start at the same value, so the badge looks the
            // same before any animation has run.
            m_OriginalStickyCartQuantityBackGroundColor = Color.FromHex("#29FFFFFF");
            m_StickyCartQuantityBackGroundColor = Color.FromHex("#29FFFFFF");
        }
        #endregion
        
        protected override void OnUnload()
        {
            base.OnUnload();
            // This removes this instance as a subscriber for CART_MODIFIED messages carrying
            // MessageCenterData, so the unloaded view model stops reacting to cart changes.
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "CART_MODIFIED");
        }

        #region Public Properties
        public bool ShowStickyCart
        {
            get
            {
                return m_ShowStickyCart;
            }
            set
            {
                m_ShowStickyCart = value;
                OnPropertyChanged(nameof(ShowStickyCart));
            }
        }

        public decimal CartTotal
        {
            get => m_CartTotal;
            set
            {
                // The two formatted totals are derived from CartTotal, so both are announced here
                // as well. Otherwise bound labels would keep showing the old amount.
                m_CartTotal = value;
                OnPropertyChanged(nameof(CartTotal));
                OnPropertyChanged(nameof(FormattedCartTotal));
                OnPropertyChanged(nameof(FormattedCartTotalPayment));
            }
        }

        public string FormattedCartTotal
        {
            get
            {
                var result = FormatHelper.FormatGiftValueWithSymbol(CartTotal);
                // The total is wrapped in the "with delivery" label only when delivery is enabled
                // and the current order is a delivery. In every other case the bare formatted
                // amount is returned.
                if (IsDeliveryEnabled && ApplicationModel.Instance.IsDelivery)
                {
                    result = string.Format(AppResources.CartPage.CartTotalWithDeliveryLabel, result);
                }
                return result;
            }
        }

        /// <summary>
        /// This is the same amount as FormattedCartTotal but always without the delivery wording.
        /// </summary>
        public string FormattedCartTotalPayment => FormatHelper.FormatGiftValueWithSymbol(CartTotal);

        public decimal CartSubTotal
        {
            get => m_CartSubTotal;
            set
            {
                m_CartSubTotal = value;
                OnPropertyChanged(nameof(CartSubTotal));
                OnPropertyChanged(nameof(FormattedCartSubTotal));
            }
        }

        public string FormattedCartSubTotal => FormatHelper.FormatGiftValueWithSymbol(CartSubTotal);

        public decimal CartDiscount
        {
            get => m_CartDiscount;
            set
            {
                m_CartDiscount = value;
                OnPropertyChanged(nameof(CartDiscount));
                OnPropertyChanged(nameof(FormattedCartDiscount));
            }
        }

        /// <summary>
        /// A minus sign is put in front of the formatted amount, so a discount of 2.50 shows as "-"
        /// followed by the formatted 2.50. A negative CartDiscount would therefore show two minus
        /// signs.
        /// </summary>
        public string FormattedCartDiscount => $"-{FormatHelper.FormatGiftValueWithSymbol(CartDiscount)}";

        public string CartQuantity
        {
            get
            {
                return m_CartQuantity;
            }
            set
            {
                m_CartQuantity = value;
                OnPropertyChanged(nameof(CartQuantity));
            }
        }

        public bool IsNavigatingToOtherPage { get; set; }

        public List<MenuCategory> RestaurantMenuCategories
        {
            get
            {
                return m_RestaurantMenuCategories;
            }
            set
            {
                m_RestaurantMenuCategories = value;
                OnPropertyChanged(nameof(RestaurantMenuCategories));
            }
        }
        #endregion

        #region Public Function

        internal string GetEstimatedDeliveryOrPickupTimeRangeInMinutes(bool isDelivery = false, PageType callerPageType = PageType.NotSpecified)
        {
            // The flag picks the delivery or the pickup helper. Missing settings are passed on as
            // null, and a missing cart counts as not catering.
            return isDelivery
                ? DeliveryHelper.GetEstimatedDeliveryTimeRangeInMinutes(ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder, ApplicationModel.Instance.Cart?.IsCatering ?? false, callerPageType)
                : PickupHelper.GetEstimatedPickupTimeInMinutes(ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder, ApplicationModel.Instance.Cart?.IsCatering ?? false, callerPageType);
        }

        public async Task<bool> HasValidMenuAsync()
        {
            // The selected restaurant is awaited first and its result is discarded, so it is in
            // place before the menu is read.
            await RestaurantCacheHelper.GetSelectedRestaurantAsync();
            
            var menu = await GetSelectedRestaurantMenu();
            
            // Without a menu for the selected restaurant the cart is emptied, so items from
            // another menu are not kept.
            if (menu == null)
            {
                ApplicationModel.Instance.ClearCart();
            }

            return menu != null;
        }

        public async Task<LocationMenuCache> GetSelectedRestaurantMenu()
        {
            var menu = await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();
            
            // LoadOptions runs even when there is no menu, in which case it receives null options.
            LoadOptions(menu?.Menu?.Options);
            
            return menu;
        }

        /// <summary>
        /// Returns true on every path, including an early exit and a caught exception, so callers
        /// cannot tell from the result whether anything was added.
        /// </summary>
        internal async Task<bool> Reorder(object obj, PageType pageType)
        {
            try
            {
                if (obj != null)
                {
                    LocationMenuCache menu = LocationMenuCacheHelper.GetSelectedRestaurantData();
                    // Without a cached menu nothing is done and true is still returned.
                    if (menu?.Menu == null) return true;
                    if (obj is FavouritesItem favouritesItem)
                    {
                        MenuProduct product = GetProduct(obj, menu.Menu.Products);
                        if (product == null) return true;
                        MenuBuild build = product.Builds?.FirstOrDefault(x => x.Id == favouritesItem.ItemId);
                        
                        // A favourite with options that is not a bread build opens the edit page
                        // with a new, selected item. It is not added to the cart, and the method
                        // returns before LoadCartData runs.
                        if (favouritesItem.Options != null && favouritesItem.Options.Any() && favouritesItem.ProductBuildType != BuildType.BreadBuild)
                        {
                            CartItem newCartItem = new CartItem
                            {
                                MasterProductId = product.MasterProductId,
                                BuildId = favouritesItem.ItemId,
                                BuildType = build?.BuildType ?? BuildType.Unknown,
                                Name = product.Name,
                                Quantity = 1,
                                Energy = Helpers.NutritionHelper.GetEnergyValue(build?.Nutrition),
                                Price = build?.Price ?? 0,
                                CartItemId = Guid.NewGuid(),
                                Options = GetFavouritesAvailableOptionsForBuildId(build, menu?.Menu?.Options, favouritesItem?.Options),
                                IsSelected = true
                            };

                            await NavigationHelper.GoToAsync(PageType.OrderEdit, newCartItem);
                            return true;
                        }
                        else
                        {
                            //Adds to Quantity if existing
                            bool doesItemExist = ApplicationModel.Instance.Cart?.CartItems?.Any(x => x.BuildId == favouritesItem.ItemId && x.Description == favouritesItem.Description) == true;
                            // A favourite already in the cart, matched by build ID and
                            // description, only has its quantity raised by one. No second line is
                            // added for it.
                            if (doesItemExist)
                            {
                                // This match uses the build ID and the description, the same as the
                                // existence check above.
                                CartItem cartItem = ApplicationModel.Instance.Cart?.CartItems?.FirstOrDefault(x => x.BuildId == favouritesItem.ItemId && x.Description == favouritesItem.Description);
                                if (cartItem != null)
                                {
                                    cartItem.Quantity = cartItem.Quantity + 1;
                                }
                            }
                            else
                            {
                                // A new line is built for a favourite that has no options, or that
                                // is a bread build. Any favourite options are copied as id and
                                // name pairs only.
                                var newCartItem = new CartItem
                                {
                                    MasterProductId = product.MasterProductId,
                                    BuildId = favouritesItem.ItemId,
                                    BuildType = build.BuildType,
                                    Name = product.Name,
                                    Quantity = 1,
                                    Energy = Helpers.NutritionHelper.GetEnergyValue(build?.Nutrition),
                                    Price = build?.Price ?? 0,
                                    CartItemId = Guid.NewGuid(),
                                    OptionId = favouritesItem.OptionId
                                };

                                if (favouritesItem.Options != null && favouritesItem.Options.Any())
                                {
                                    newCartItem.Options = new List<OrderOption>();
                                    foreach (FavoriteItemOption option in favouritesItem.Options)
                                    {
                                        newCartItem.Options.Add(new OrderOption
                                        {
                                            Id = option.OptionId,
                                            OptionName = option.OptionName
                                        });
                                    }
                                }

                                ApplicationModel.Instance.Cart?.CartItems?.Add(newCartItem);
                            }
                        }

                        // The cart figures are refreshed only on the favourite paths that change
                        // the live cart.
                        LoadCartData(pageType);
                    }
                    else if (obj is RecentOrder recentOrder)
                    {
                        // Recent orders fill a separate cart that goes to the reorder page. The
                        // live cart is not changed here.
                        Cart cart = new Cart();

                        if (recentOrder.OrderItems == null) return true;
                        // If every item is unavailable, nothing is shown and the method returns.
                        if (recentOrder.OrderItems.All(x => x.IsItemNotAvailable)) return true;
                        foreach (var recentOrderItem in recentOrder.OrderItems.Where(x => !x.IsItemNotAvailable))
                        {
                            MenuProduct product = GetProduct(recentOrderItem, menu.Menu.Products);
                            // Products no longer on the menu are skipped, so the reorder cart may
                            // hold fewer lines than the old order.
                            if (product == null) continue;
                            MenuBuild build = product.Builds?.FirstOrDefault(x => x.Id == recentOrderItem.BuildId);
                            var newCartItem = new CartItem
                            {
                                MasterProductId = product.MasterProductId,
                                BuildId = recentOrderItem.BuildId,
                                BuildType = recentOrderItem.BuildType,
                                Name = product.Name,
                                Quantity = recentOrderItem.Quantity,
                                Energy = Helpers.NutritionHelper.GetEnergyValue(build?.Nutrition),
                                Price = build?.Price ?? 0,
                                CartItemId = Guid.NewGuid(),
                                Options = GetRecentItemAvailableOptionsForBuildId(build, menu.Menu.Options, recentOrderItem.Options),
                                IsSelected = true,
                                IsTemporaryItem = true,
                                Combo = GetOrderCombos(recentOrderItem.Combo)
                            };

                            cart.CartItems.Add(newCartItem);
                        }

                        await NavigationHelper.GoToAsync(PageType.Reorder, cart);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged against the calling page and are not passed on to the
                // caller.
                AppCenterHelper.TrackException(e, pageType);
            }

            return true;
        }

        private ComboItem GetOrderCombos(OrderItemCombo combo)
        {
            // With no combo on the order item, the cart item gets no combo.
            if (combo == null) return null;
            return new ComboItem
            {
                BundledPrice = combo.BundledPrice,
                PromotionName = combo.PromotionName,
                PromotionId = combo.PromotionId,
                PromotionTypeId = combo.PromotionTypeId,
                Items = combo.Items
            };
        }
        
        internal BuildType GetBuildType(Peltebex.Order.Models.Menu menu, string buildId)
        {
            BuildType buildType = BuildType.Unknown;
            bool isBuild = false;
            // Products and their builds are scanned in order, and the first build whose ID matches
            // gives the type. The isBuild flag ends the outer loop as well as the inner one.
            foreach (MenuProduct product in menu?.Products)
            {
                foreach (MenuBuild build in product?.Builds)
                {
                    if (build.Id == buildId)
                    {
                        buildType = build.BuildType;
                        isBuild = true;
                        break;
                    }
                }

                if (isBuild)
                {
                    break;
                }
            }
            // If no build matches, Unknown is returned.
            return buildType;
        }

        /// <summary>
        /// The remote-order settings from the cached application settings; null when none are
        /// cached.
        /// </summary>
        internal Task<RemoteOrderSettings> GetRemoteOrder() => ApplicationSettingsCacheHelper.GetRemoteOrder();

        /// <summary>
        /// True when the remote-order module is switched on.
        /// </summary>
        internal bool IsRemoteOrderEnabled() => Modules?.RemoteOrder == true;

        /// <summary>
        /// Delivery when the flag is set, otherwise pickup.
        /// </summary>
        internal OrderFulfilmentMethod GetOrderFulfilmentMethod(bool isDelivery) => isDelivery ? OrderFulfilmentMethod.Delivery : OrderFulfilmentMethod.PickUp;

        /// <summary>
        /// True while the device's time of day lies between start and end; an end before the start
        /// runs past midnight.
        /// </summary>
        internal bool IsOpenOrAvailableTime(TimeSpan startTime, TimeSpan endTime)
        {
            // This uses the device's local time of day, not the restaurant's time zone.
            var now = DateTime.Now.TimeOfDay;
            // For example, start 22:00 and end 02:00: at 23:00 and at 01:00 the result is true,
            // and at 12:00 it is false. If start equals end, the first branch applies and the
            // result is always false.
            return startTime <= endTime ? now >= startTime && now < endTime : now >= startTime || now < endTime;
        }

        /// <summary>
        /// The combo's part of a cart line's price: its bundled price plus each chosen item's
        /// upcharge times its quantity, as OrderItem prices a combo.
        /// </summary>
        internal decimal GetComboPrice(ComboItem combo) => combo == null ? decimal.Zero : combo.BundledPrice + (combo.Items?.Sum(x => x.Upcharge * x.Quantity) ?? decimal.Zero);

        /// <summary>
        /// The combo's part of a cart line's energy: the energy of each chosen item.
        /// </summary>
        internal decimal GetComboEnergy(ComboItem combo) => combo?.Items?.Sum(x => x.SubtotalNutrition?.Energy ?? decimal.Zero) ?? decimal.Zero;

        /// <summary>
        /// The option names of an item, each followed by its own sub-options, joined by ", ".
        /// </summary>
        internal string GetIngredientsFromOptions(IEnumerable<OrderOption> options)
        {
            // For example, option A with sub-options B and C, followed by option D with none,
            // gives "A, B, C, D". Blank names are dropped, other names are trimmed, and null
            // options give an empty string.
            return string.Join(", ", (options ?? Enumerable.Empty<OrderOption>())
                .SelectMany(x => new[] { x.OptionName }.Concat(x.Options?.Select(o => o.OptionName) ?? Enumerable.Empty<string>()))
                .Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
        }

        /// <summary>
        /// The option names of a cart item in the menu's group order (bread first, then cheese,
        /// extras ...), joined by ", "; the item's own option names when the menu knows none of them.
        /// </summary>
        internal async Task<string> GetIngredientInfoAsync(LocationMenuCache menu, string buildId, List<OrderOption> options, PageType pageType)
        {
            // The option lookups are reloaded from this menu before names are looked up, so the
            // group order follows this restaurant's menu.
            LoadOptions(menu?.Menu?.Options);
            var names = await GetOptionIdsAsync(options, pageType, true);
            // When the lookup finds no names, the plain joined option names are used instead.
            return names.Any() ? string.Join(", ", names) : GetIngredientsFromOptions(options);
        }

        /// <summary>
        /// The option names of an ordered item in the group order of the options loaded last
        /// (LoadOptions); null when there is no product or build, or the menu knows none of them.
        /// </summary>
        internal async Task<string> GetDetailsAsync(MenuProduct product, MenuBuild build, List<HistoryOrderOption> options, PageType pageType)
        {
            // Product and build are only checked for null here. The names come from the options
            // alone.
            if (product == null || build == null) return null;
            var names = await GetOptionIdsAsync(options, pageType, true);
            return names.Any() ? string.Join(", ", names) : null;
        }

        /// <summary>
        /// The address on one line, its parts joined by ", " and empty parts left out; withTown
        /// adds the city, state and post code.
        /// </summary>
        internal string GetFullLineAddress(Address address, bool withTown)
        {
            // With a null address every part is null, and the result is an empty string.
            var parts = new List<string> { address?.Line1, address?.Line2, address?.Line3 };
            if (withTown) parts.AddRange(new[] { address?.City, address?.State, address?.PostCode });
            // For example, the parts "A", null and " B " give "A, B". Whitespace-only parts are
            // dropped just like nulls.
            return string.Join(", ", parts.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
        }

        /// <summary>
        /// The order's delivery address from the place the user picked; null for pickup or when no
        /// place is picked.
        /// </summary>
        internal Address GetDeliveryAddress(bool shouldDeliver, Simplicity.UI.XF.Helpers.LocationData location, Restaurant restaurant)
        {
            if (!shouldDeliver || location == null) return null;
            var placemark = location.Placemark;
            return new Address
            {
                Line1 = placemark?.AddressLine1 ?? location.StreetNameAndNumber ?? location.Address,
                Line2 = location.ApartmentSuiteOrFloor,
                City = placemark?.Locality,
                State = placemark?.AdminArea,
                PostCode = placemark?.PostalCode
            };
        }

        /// <summary>
        /// True when an order for the restaurant's today holds more than the same-day limit of its
        /// kind (platters for catering, all items otherwise); the limit message is then shown. A
        /// limit of 0 is no limit.
        /// </summary>
        internal bool IsMaximumSameDayOrderLimitExceeded(bool isCatering, Restaurant restaurant, RemoteOrderSettings remoteOrderSettings,
            int numberOfPlatters, int numberOfItems, DateTime? orderDate)
        {
            // The catering or the individual schedule is picked by order type. A missing schedule
            // gives a limit of 0, so the check passes.
            var schedule = isCatering ? remoteOrderSettings?.OrderAhead?.Catering : remoteOrderSettings?.OrderAhead?.Individual;
            int limit = schedule?.MaximumSameDayItemLimit ?? 0;
            if (limit <= 0 || restaurant == null || orderDate == null) return false;
            // Only orders dated on the restaurant's current day are limited. Any other date
            // returns false without a popup.
            if (orderDate.Value.Date != LocalTimeToRestaurantTime(restaurant.TimeZone, DateTime.Now).Date) return false;
            // For example, with a catering limit of 10, ordering 10 platters passes and ordering
            // 12 shows the 24087 message and returns true.
            if ((isCatering ? numberOfPlatters : numberOfItems) <= limit) return false;

            // The popup is started without being awaited, so true is returned right away.
            ShowSameDayOrderLimitValidationError(isCatering ? "24087" : "24088", limit, restaurant.TelephoneNumber);
            return true;
        }

        /// <summary>
        /// Tells the user that same-day orders of this kind (24087 catering, 24088 individual) are
        /// limited to the given number of items, with the restaurant's phone number when known.
        /// </summary>
        internal async void ShowSameDayOrderLimitValidationError(string errorCode, int maximumSameDayItemLimit, string phoneNumber, bool backToTheCallerPage = false)
        {
            // Any code other than 24087 is treated as individual.
            string orderType = errorCode == "24087" ? "Catering" : "Individual";
            string phone = string.IsNullOrEmpty(phoneNumber) ? "NoPhoneNumber" : "WithPhoneNumber";
            // The resource key is built from its parts, for example
            // Catering_OrderLimit_WithPhoneNumber_ErrorCodeMessage_24087. The limit fills
            // placeholder {0} and the phone number fills {1}.
            string message = string.Format(ErrorMessages.ResourceManager.GetString($"{orderType}_OrderLimit_{phone}_ErrorCodeMessage_{errorCode}"), maximumSameDayItemLimit, phoneNumber);
            AnalyticsHelper.TrackPopup(PromptType.EventOccurred, GeneralPromptType.Danger);
            // The method is async void, so callers do not wait for the popup. The code after this
            // line runs once ShowMessage's task completes.
            await PopupMessage.ShowMessage(ErrorMessages.OrderValidationError_Title, message, $"RC-{errorCode}");

            // Going back to the caller happens only after the popup task has finished, and the
            // navigation itself is not awaited.
            if (backToTheCallerPage)
            {
                NavigationHelper.GoBackAsync(true);
            }
        }

        /// <summary>
        /// Tells the user that the restaurant cannot make the ordered quantity (ORDR-3003), with its
        /// phone number when known.
        /// </summary>
        internal async void ShowOrderInvalidQuantity(string restaurantName, string phoneNumber, bool backToTheCallerPage = false)
        {
            string phone = string.IsNullOrEmpty(phoneNumber) ? "NoPhoneNumber" : "WithPhoneNumber";
            // The key picks the wording with or without a phone number. The restaurant name fills
            // {0} and the phone number fills {1}.
            string message = string.Format(ErrorMessages.ResourceManager.GetString($"General_ServiceProviderErrorMessage_{phone}_ORDR_3003"), restaurantName, phoneNumber);
            AnalyticsHelper.TrackPopup(PromptType.EventOccurred, GeneralPromptType.Danger);
            await PopupMessage.ShowMessage(ErrorMessages.OrderValidationError_Title, message, "ORDR-3003");

            if (backToTheCallerPage)
            {
                // As with the same-day limit message, the return to the caller page comes after
                // the popup task and is not awaited.
                NavigationHelper.GoBackAsync(true);
            }
        }
        #endregion

    }
}
