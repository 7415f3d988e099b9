/*
 * Builds a selectable list of rows from a past cart so the user can add those items to the current
 * cart again. The constructor starts LoadReorderDataAsync, which fetches the selected restaurant
 * menu, prices each cart item and its combo parts from that menu, and fills CartProductItems on
 * the main thread with every row selected. The selection, quantity and toggle handlers keep
 * CartTotal equal to the summed Price of the selected rows, and UpdateQuantities writes row values
 * back into m_Cart. Customizing a row opens the edit page after subscribing to
 * REORDER_ITEM_MODIFIED; that message merges the edited items into m_Cart's list and refreshes the
 * rows in place. ProceedToAddToOrder copies the selected rows into the application cart as
 * per-unit items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class ReorderViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Set from the source cart's OrderTotal and later replaced by the sum of selected rows;
        /// CartTotalText treats null as zero.
        /// </summary>
        private decimal? m_CartTotal;
        private string m_RestaurantAddress;
        private bool m_ShowAuthItems;
        private bool m_ShowUnAuthItems;
        /// <summary>
        /// Loaded on each load with cart items; a null result ends the load before any rows are
        /// built or refreshed.
        /// </summary>
        private Peltebex.NornenorSettings.Models.RemoteOrderSettings m_RemoteOrderSettings;
        /// <summary>
        /// One row per cart item, each followed by one row per combo part; combo-part rows carry
        /// freshly generated ids that match no cart item.
        /// </summary>
        private ObservableCollection<CartProductItem> m_CartProductItems = new ObservableCollection<CartProductItem>();
        private string m_ToggleSelectionText;
        /// <summary>
        /// The cart being reordered, stored on each load; Customize, MapCustomToLocalData and
        /// UpdateQuantities look items up in it by CartItemId.
        /// </summary>
        private Cart m_Cart;

        /// <summary>
        /// Each read of a command property creates a new Command instance around the same handler.
        /// </summary>
        public ICommand CloseCommand => new Command(Close);

        public ICommand ToggleItemsSelectionCommand => new Command(ToggleItemsSelection);

        public ICommand CustomizeCommand => new Command(Customize);

        public ICommand ToggleItemSelectionCommand => new Command(ToggleItemSelection);

        public ICommand ProceedToAddToOrderCommand => new Command(ProceedToAddToOrder);

        public decimal? CartTotal
        {
            get => m_CartTotal;
            set
            {
                m_CartTotal = value;
                OnPropertyChanged(nameof(CartTotal));
                // CartTotalText is derived from CartTotal, so it is raised here too, or bound text
                // would keep the old amount.
                OnPropertyChanged(nameof(CartTotalText));
            }
        }

        public string CartTotalText => FormatHelper.FormatGiftValueWithSymbol(CartTotal ?? 0);

        public string RestaurantAddress
        {
            get => m_RestaurantAddress;
            set
            {
                m_RestaurantAddress = value;
                OnPropertyChanged(nameof(RestaurantAddress));
            }
        }

        public bool ShowAuthItems
        {
            get => m_ShowAuthItems;
            set
            {
                m_ShowAuthItems = value;
                OnPropertyChanged(nameof(ShowAuthItems));
                // Keeps the two flags opposite: setting ShowAuthItems to true clears
                // ShowUnAuthItems, and setting it to false sets it.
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

        public ObservableCollection<CartProductItem> CartProductItems
        {
            get => m_CartProductItems;
            set
            {
                m_CartProductItems = value;
                OnPropertyChanged(nameof(CartProductItems));
            }
        }

        public string ToggleSelectionText
        {
            get => m_ToggleSelectionText;
            set
            {
                m_ToggleSelectionText = value;
                OnPropertyChanged(nameof(ToggleSelectionText));
            }
        }

        public ReorderViewModel(Cart cart)
        {
            GetCartBalance();
            // The toggle text starts as SelectAll, so the ToggleItemsSelection call at the end of
            // the first load selects every row and flips the text to DeselectAll.
            ToggleSelectionText = ReorderPage.SelectAll;
            // The load is started without being awaited and with isReload false, so the
            // constructor returns before the menu is fetched or any row exists.
            BeginWorkAsync(LoadReorderDataAsync, cart, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Offers quantities 1 to 10 and appends the current quantity when it is above that range
        /// so it stays selectable; for 12 the list is 1..10 then 12, for 7 it is just 1..10.
        /// </summary>
        private ObservableCollection<int> GetQuantitySpinnerItems(int selectedQuantity)
        {
            var result = new ObservableCollection<int>();
            for (int i = 1; i < 11; i++)
            {
                result.Add(i);
            }

            if (selectedQuantity > 10)
            {
                result.Add(selectedQuantity);
            }

            return result;
        }

        /// <summary>
        /// Always returns true, including when the cart has no items, when the menu or remote
        /// settings are missing, and when an exception is caught and reported. With isReload false
        /// it rebuilds every row; with isReload true it refreshes the existing rows in place and
        /// keeps their quantities and selection.
        /// </summary>
        private async Task<bool> LoadReorderDataAsync(Cart cart, bool isReload = false)
        {
            try
            {
                var state = VerifyValidAppState();
                // A non-null app state shows the signed-in item set; null shows the other set.
                ShowAuthItems = state != null;

                if (cart != null)
                {
                    m_Cart = cart;
                    if (cart.CartItems.Count > 0)
                    {
                         var menu = await GetSelectedRestaurantMenu();

                        if (menu == null)
                        {
                            // Without a menu the load ends quietly and leaves any existing rows as
                            // they are.
                            return true;
                        }

                        m_RemoteOrderSettings = await GetRemoteOrder();

                        if (m_RemoteOrderSettings == null)
                        {
                            return true;
                        }

                        if (isReload)
                        {
                            // Rows added for meal-deal parts carry new ids that match no cart
                            // item, so cartItem is null for them and they keep their values.
                            foreach (var item in CartProductItems)
                            {
                                var cartItem = cart.CartItems.FirstOrDefault(x => x.CartItemId == item.CartItemId);
                                if (cartItem == null)
                                    continue;
                                // Ingredients are recomputed from the edited cart item's build and
                                // options.
                                item.Ingredients = await GetIngredientInfoAsync(menu, cartItem?.BuildId, cartItem?.Options, PageType.Reorder);
                                var menuPrice = menu.Menu?.CalculateBuildPriceAndNutrition(item.BuildId, item.Options);

                                // The cart item's stored price wins; the menu-computed price is
                                // used only when the cart item has none, then zero. With quantity
                                // 2 and a unit price of 5.25 the row price becomes 10.50.
                                item.ItemPrice = cartItem?.Price ?? menuPrice?.Price ?? decimal.Zero;
                                item.Price = (item.Quantity * item.ItemPrice);

                                item.ItemEnergyUnit = cartItem?.Energy ?? decimal.Zero;
                                item.ItemEnergy = item.ItemEnergyUnit * item.Quantity;
                                // Displayed energy is rounded up: 2 × 130.2 = 260.4 becomes 261.
                                item.Energy = Math.Ceiling(item.ItemEnergy);

                                item.Options = cartItem?.Options;
                                item.BuildId = cartItem?.BuildId;
                                item.BuildType = GetBuildType(menu?.Menu, item.BuildId);
                            }

                            // Only selected rows count toward the total after the refresh.
                            CartTotal = CartProductItems.Where(x => x.IsSelected).Sum(x => x.Price);
                        }
                        else
                        {
                            // The rebuild is posted to the main thread because it changes the
                            // bound collection. The outer method returns before it runs, so
                            // failures inside are caught and reported by the inner handler, not
                            // the outer one.
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                CartProductItems.Clear();

                                foreach (var cartItem in cart.CartItems)
                                {
                                    var menuPrice =
                                        menu.Menu?.CalculateBuildPriceAndNutrition(cartItem.BuildId, cartItem.Options);
                                    var buildEnergy = NutritionHelper.GetEnergyValue(menuPrice?.Nutrition);
                                       
                                    // When options are absent or empty, energy comes from the
                                    // build's own nutrition instead of the value computed together
                                    // with the price; when options exist, the computed value is
                                    // kept.
                                    if (cartItem.Options != null && !cartItem.Options.Any())
                                    {
                                        var build = menu.Menu?.FindProductBuild(cartItem.BuildId);
                                        buildEnergy = NutritionHelper.GetEnergyValue(build?.Build?.Nutrition);
                                    }
                                    else
                                    {
                                        if (cartItem.Options == null)
                                        {
                                            var build = menu.Menu?.FindProductBuild(cartItem.BuildId);
                                            buildEnergy = NutritionHelper.GetEnergyValue(build?.Build?.Nutrition);
                                        }
                                    }

                                    // A missing menu price yields zero and a missing quantity
                                    // counts as 1; quantity 3 at a base price of 4.50 gives a row
                                    // price of 13.50.
                                    var basePrice = menuPrice?.Price ?? decimal.Zero;
                                    var itemQuantity = cartItem.Quantity ?? 1;
                                    var cartProductItem = new CartProductItem
                                    {
                                        CartItemId = cartItem.CartItemId,
                                        ProductId = cartItem.MasterProductId,
                                        BuildId = cartItem.BuildId,
                                        BuildType = GetBuildType(menu.Menu, cartItem.BuildId),
                                        Name = cartItem.Name,
                                        Ingredients = await GetIngredientInfoAsync(menu, cartItem.BuildId, cartItem.Options, PageType.Reorder),
                                        QuantitySpinnerItems = GetQuantitySpinnerItems(cartItem.Quantity ?? 1),
                                        Quantity = itemQuantity,
                                        ItemPrice = basePrice,
                                        Price = itemQuantity * basePrice,
                                        ItemEnergy = buildEnergy,
                                        Energy = Math.Ceiling(buildEnergy * (cartItem.Quantity ?? 1)),
                                        ItemEnergyUnit = buildEnergy,
                                        Options = cartItem.Options
                                    };

                                    CartProductItems.Add(cartProductItem);

                                    // Combo parts are appended right after their parent row, so
                                    // the list follows the cart order with each combo expanded
                                    // beneath its item.
                                    var comboItems = GetCombosAsSeparateItems(cartItem.Combo, menu.Menu);

                                    if (comboItems != null && comboItems.Any())
                                    {
                                        foreach (var item in comboItems)
                                        {
                                            CartProductItems.Add(item: item);
                                        }
                                    }
                                }

                                // Called once the list is complete so the selection sweep and
                                // UpdateQuantities cover every row, combo parts included.
                                ToggleItemsSelection();
                                }
                                catch (Exception ex)
                                {
                                    AppCenterHelper.TrackException(ex, PageType.Reorder);
                                    await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Reorder, null, null);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Reorder);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Reorder, null, null);
            }

            return true;
        }

        /// <summary>
        /// Returns null rather than an empty list when the combo has no items. Each part becomes an
        /// independent row priced from the menu, with a new Guid as its id, its product id and name
        /// resolved through the menu, and its ingredients taken from its own options. With a null
        /// menu the price is zero and the stored product name is used.
        /// </summary>
        public List<CartProductItem> GetCombosAsSeparateItems(OrderItemCombo itemCombo, LocationMenu menu)
        {
            if (itemCombo?.Items == null || !itemCombo.Items.Any())
                return null;

            var comboItems = new List<CartProductItem>();

            foreach (var item in itemCombo.Items)
            {
                var price = menu?.CalculateBuildPriceAndNutrition(item.Id, item.Options);
                var buildEnergy = NutritionHelper.GetEnergyValue(price?.Nutrition);
                var basePrice = price?.Price ?? decimal.Zero;
                var itemQuantity = item.Quantity;
                var cartItem = new CartProductItem
                {
                    CartItemId = Guid.NewGuid(),
                    ProductId = menu?.FindProductBuild(item.Id)?.Product?.MasterProductId,
                    BuildId = item.Id,
                    BuildType = GetBuildType(menu, item.Id),
                    Name = GetProductName(buildId: item.Id, fallbackName: item.ProductName, menu: menu),
                    Ingredients = GetIngredientsFromOptions(item.Options),
                    QuantitySpinnerItems = GetQuantitySpinnerItems(item.Quantity),
                    Quantity = itemQuantity,
                    ItemPrice = basePrice,
                    Price = itemQuantity * basePrice,
                    ItemEnergy = buildEnergy,
                    Energy = Math.Ceiling(buildEnergy * itemQuantity),
                    ItemEnergyUnit = buildEnergy,
                    Options = item.Options
                };

                comboItems.Add(item: cartItem);
            }

            return comboItems;
        }

        /// <summary>
        /// Gets the product name from menu or falls back to provided name
        /// </summary>
        private string GetProductName(string buildId, string fallbackName, LocationMenu menu)
        {
            // Searches the products for the first one owning a build with this id; if none
            // matches, or that product has no name, the supplied fallback name is returned.
            var product = menu?.Products?.FirstOrDefault(p => 
                p?.Builds != null && p.Builds.FirstOrDefault(b => b.Id == buildId) != null);
            return product?.Name ?? fallbackName;
        }

        private void GetCartBalance()
        {
            CartTotal = GetTotal();
        }

        /// <summary>
        /// Returns the source cart's OrderTotal, or zero while no cart has been stored.
        /// </summary>
        public decimal GetTotal()
        {
            var total = default(decimal);

            if (m_Cart != null)
            {
                total = m_Cart.OrderTotal;
            }

            return total;
        }

        /// <summary>
        /// Acts on the button text, not on the rows: if it reads DeselectAll every row is cleared,
        /// otherwise every row is selected, and the text flips to match. UpdateQuantities then
        /// recomputes the row totals and CartTotal.
        /// </summary>
        private void ToggleItemsSelection()
        {
            if (ToggleSelectionText == ReorderPage.DeselectAll)
            {
                foreach (var cartItem in CartProductItems)
                {
                    cartItem.IsSelected = false;
                }

                ToggleSelectionText = ReorderPage.SelectAll;
            }
            else
            {
                foreach (var cartItem in CartProductItems)
                {
                    cartItem.IsSelected = true;
                }

                ToggleSelectionText = ReorderPage.DeselectAll;
            }

            UpdateQuantities();
        }

        private void Close(object obj)
        {
            NavigationHelper.GoBackAsync(true);
        }

        /// <summary>
        /// Only rows whose id exists in m_Cart can be customized; combo-part rows carry generated
        /// ids, so for them nothing happens. The edit subscription is registered before navigating
        /// so the edit page's message is received.
        /// </summary>
        private async void Customize(object obj)
        {
            if (obj is CartProductItem cartItem)
            {
                var cart = m_Cart?.CartItems.FirstOrDefault(x => x.CartItemId == cartItem.CartItemId);

                if (cart != null)
                {
                    SubscribeToCartEdit();

                    await NavigationHelper.GoToAsync(PageType.OrderEdit, cart);
                }
            }
        }

        /// <summary>
        /// Recomputes the total from the rows currently marked selected; with none selected the
        /// total is zero.
        /// </summary>
        private void ToggleItemSelection()
        {
            CartTotal = CartProductItems.Where(x => x.IsSelected).Sum(x => x.Price);
        }

        /// <summary>
        /// Each selected row becomes a new cart item whose energy and price are turned back into
        /// per-unit values by dividing by quantity: a row price of 13.50 at quantity 3 is stored as
        /// 4.50. Combo-part rows are added as standalone items. CART_MODIFIED is sent only after
        /// all items are added, then the page closes.
        /// </summary>
        private void ProceedToAddToOrder()
        {
            if (m_Cart == null)
                return;

            var currentCart = ApplicationModel.Instance.Cart;

            foreach (var item in CartProductItems.Where(x => x.IsSelected))
            {
                var reorderCartItem = new CartItem
                {
                    MasterProductId = item.ProductId,
                    BuildId = item.BuildId,
                    BuildType = item.BuildType,
                    Name = item.Name,
                    Quantity = item.Quantity,
                    Energy = item.ItemEnergy / item.Quantity,
                    Price = item.Price / item.Quantity,
                    CartItemId = item.CartItemId,
                    Options = item.Options
                };

                // Nothing is added if the application cart or its item list is null, but the
                // message and the navigation still follow.
                currentCart?.CartItems?.Add(reorderCartItem);
            }

            MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");

            NavigationHelper.GoBackAsync(true);
        }

        private void SubscribeToCartEdit()
        {
            // Unsubscribing first keeps a single handler when Customize runs more than once.
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "REORDER_ITEM_MODIFIED");
            MessagingCenter.Subscribe<MessageCenterData>(this, "REORDER_ITEM_MODIFIED",
                sender =>
                {
                    // Messages that arrive after disposal are ignored.
                    if (IsDisposed)
                        return;

                    if (!(sender.Data is Cart customData))
                        return;

                    // CartTotal is first reset from the source cart, then the reload recomputes it
                    // from the selected rows.
                    GetCartBalance();
                    var localData = MapCustomToLocalData(customData);
                    // The reload refreshes the rows in place rather than rebuilding the list.
                    BeginWorkAsync(LoadReorderDataAsync, localData, true).ConfigureAwait(false);
                });
        }

        /// <summary>
        /// Returns m_Cart's items in their order, each replaced by the edited item with the same
        /// CartItemId when one exists; edited items with no match in m_Cart are dropped. With no
        /// stored cart items it returns an empty Cart.
        /// </summary>
        private Cart MapCustomToLocalData(Cart customData)
        {
            return m_Cart?.CartItems == null
                ? new Cart()
                : new Cart
                {
                    CartItems = m_Cart.CartItems.Select(item =>
                    {
                        var updateItem = customData.CartItems.FirstOrDefault(x => x.CartItemId == item.CartItemId);

                        if (updateItem != null &&
                            item.CartItemId == updateItem.CartItemId)
                        {
                            item = updateItem;
                        }

                        return item;
                    }).ToList()
                };
        }

        private async Task<decimal> GetPrice(LocationMenuCache menu, string buildId,
            IReadOnlyCollection<OrderOption> options)
        {
            decimal price = 0;
            var buildProduct =
                menu.Menu?.Products?.FirstOrDefault(p => p?.Builds?.FirstOrDefault(b => b.Id == buildId) != null);

            var build = buildProduct?.Builds?.FirstOrDefault(b => b.Id == buildId);

            if (build == null) return price;

            price += build.Price ?? 0;

            // options
            if (options != null && options.Any())
            {
                var tmpPrice = price;
                price = tmpPrice + await GetOptionPricesAsync(menu, options);
            }

            return price;
        }

        private async Task<decimal> GetOptionPricesAsync(LocationMenuCache menu, IReadOnlyCollection<OrderOption> options)
        {
            decimal price = 0;
            try
            {
                var optionIds = await GetOptionIdsAsync(options, PageType.Reorder, false);
                var optionPrices = menu?.Menu?.Options?.AsDictionary?.Where(x => optionIds.Contains(x.Key))
                    .OrderBy(x => x.Value.SortOrder).Select(x => x.Value.Price).ToList();

                if (optionPrices != null) price += optionPrices.Sum(op => op.GetValueOrDefault());
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Reorder);
            }

            return price;
        }

        private async Task<LocationMenuCache> GetSelectedRestaurantMenu()
        {
            var menu = await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();
            // LoadOptions receives the menu's option set, or null when the menu is missing, before
            // the menu is handed back to the load.
            LoadOptions(menu?.Menu?.Options);
            return menu;
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            // Drops the edit subscription so edits sent after the page unloads no longer reload
            // it.
            MessagingCenter.Unsubscribe<MessageCenterData>(this, "REORDER_ITEM_MODIFIED");
        }

        /// <summary>
        /// Recomputes each row's energy and price from its unit values and quantity, then copies
        /// the quantity, unit price and unit energy into the matching item of m_Cart. The flag is
        /// set whenever any row matches a cart item, whether or not it is selected; in that case
        /// CartTotal becomes the sum of the selected rows. When no row matches, CartTotal is reset
        /// to zero only if no row is selected, and is otherwise left unchanged.
        /// </summary>
        public void UpdateQuantities()
        {
            bool hasSelectedItems = false;

            foreach (var item in CartProductItems)
            {
                item.ItemEnergy = item.ItemEnergyUnit * item.Quantity;
                item.Energy = item.ItemEnergy;
                item.Price = item.Quantity * item.ItemPrice;

                // m_Cart must already be set; combo-part rows find no match and are skipped after
                // their own totals are updated.
                var cartItem = m_Cart.CartItems.FirstOrDefault(x => x.CartItemId == item.CartItemId);

                if (cartItem == null)
                    continue;

                cartItem.Quantity = item.Quantity;
                cartItem.Energy = item.ItemEnergyUnit;
                cartItem.Price = item.ItemPrice;
                hasSelectedItems = true;
            }

            if (hasSelectedItems)
            {
                CartTotal = CartProductItems.Where(x => x.IsSelected).Sum(x => x.Price);
                return;
            }

            if (!CartProductItems.Where(x => x.IsSelected).Any())
            {
                var resetCartTotal = default(decimal);
                CartTotal = resetCartTotal;
            }
        }
    }
}
