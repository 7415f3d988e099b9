/*
 * Customises one menu product and writes it to the cart. Each constructor picks the product and
 * its build from the menu cached for the selected restaurant. PopulateBuildData then refills one
 * observable collection per option group, and SelectOptionItem enforces each group's maximum.
 * Every change goes through UpdatePriceAndEnergy, which asks the menu for the unit price and
 * energy. ValidateAll checks each group's minimum and records failures in m_FailedRules, which the
 * twelve *MustBeSelected* properties read. AddToCart and SelectCombo both run it and then use
 * FillCartItem, the first to update the cart and the second to hand an unsaved item to the combo
 * page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Customises one product before it goes in the cart: the build (size), the options of each
    /// group (bread, cheese, vegetables, sauces, seasonings, extras) within the menu's minimum and
    /// maximum per group, and the quantity. The price and energy follow the choices.
    /// </summary>
    public class OrderCustomisationViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Share of the combo view (in percent) that must have been on screen for it to count as
        /// seen.
        /// </summary>
        private const int ComboViewThreshold = 50;

        /// <summary>
        /// The six groups handled here. m_Options gets one key per entry, so the group properties
        /// and m_Options[group] lookups work only for these types. An option of any other type is
        /// ignored by SelectOptionItem.
        /// </summary>
        private static readonly ModifierGroupType[] Groups =
        {
            ModifierGroupType.Bread, ModifierGroupType.Cheese, ModifierGroupType.Extra,
            ModifierGroupType.Vegetable, ModifierGroupType.Sauce, ModifierGroupType.Seasoning
        };

        /// <summary>
        /// Where AddToCart navigates after a normal add; when null it goes back instead.
        /// SelectCombo passes it on as continueTo.
        /// </summary>
        private readonly PageType? m_TargetPage;
        /// <summary>
        /// Null for a new product. When set, the screen is editing this item, and IsTemporaryItem
        /// marks it as a reorder item that never enters the app cart here.
        /// </summary>
        private readonly CartItem m_CartItem;
        /// <summary>
        /// Read synchronously in the constructor. While it or its Menu is null, no options are
        /// found and the price is not recalculated.
        /// </summary>
        private readonly LocationMenuCache m_Menu;
        private readonly MenuProduct m_Product;
        /// <summary>
        /// Each collection is cleared and refilled rather than replaced, so views bound to
        /// BreadOptions and the rest keep the same instance across build changes.
        /// </summary>
        private readonly Dictionary<ModifierGroupType, ObservableCollection<BuildOption>> m_Options =
            Groups.ToDictionary(x => x, x => new ObservableCollection<BuildOption>());
        /// <summary>
        /// The (group, rule) pairs that failed the last check. Being a set, a pair is held once
        /// however often it fails.
        /// </summary>
        private readonly HashSet<(ModifierGroupType, BuildOptionsValidationType)> m_FailedRules =
            new HashSet<(ModifierGroupType, BuildOptionsValidationType)>();
        private MenuBuild m_Build;
        private int m_Quantity = 1;
        private bool m_ComboViewHasBeenSeen;
        /// <summary>
        /// Starts empty, so IsComboAvailable is false until LoadCombosAsync delivers a list.
        /// </summary>
        private List<MenuComboPromotion> m_Combos = new List<MenuComboPromotion>();

        /// <summary>
        /// Raised by ValidateAll whenever at least one group fails.
        /// </summary>
        public event EventHandler OrderCustomisationFailed;
        /// <summary>
        /// Raised only when a tap in SelectOptionItem leaves a cheese option selected, not when one
        /// is cleared.
        /// </summary>
        public event EventHandler CheeseOptionSelected;

        /// <summary>
        /// Customise a product from the menu, starting from its lowest priced build and the
        /// build's default options.
        /// </summary>
        public OrderCustomisationViewModel(string masterProductId, PageType? targetPage)
        {
            m_TargetPage = targetPage;
            m_Menu = LocationMenuCacheHelper.GetSelectedRestaurantData();
            // A null product id skips the lookup; with no product, m_Build is null and every group
            // stays empty.
            m_Product = masterProductId != null ? m_Menu?.Menu?.FindProduct(masterProductId) : null;
            // Falls back to the first build when the product has no lowest-priced build to give.
            m_Build = m_Product?.Build(BuildSpecifier.LowestPrice) ?? m_Product?.Builds?.FirstOrDefault();
            // No option is selected yet, so the collected id list is empty and every group starts
            // with the build's defaults.
            PopulateBuildData();
            // Combos load in the background; the constructor returns before they arrive, and
            // Combos changes later.
            BeginWorkAsync(LoadCombosAsync).ConfigureAwait(false);
        }

        /// <summary>
        /// Edit a cart item (or a favourite or recent item on its way to the cart) with its build,
        /// options and quantity already chosen.
        /// </summary>
        public OrderCustomisationViewModel(CartItem cartItem, PageType? targetPage)
        {
            m_TargetPage = targetPage;
            m_CartItem = cartItem;
            m_Menu = LocationMenuCacheHelper.GetSelectedRestaurantData();
            m_Product = cartItem?.MasterProductId != null ? m_Menu?.Menu?.FindProduct(cartItem.MasterProductId) : null;
            // Falls back to the first build when the item's build is no longer on the menu.
            m_Build = m_Product?.Builds?.FirstOrDefault(x => x.Id == cartItem?.BuildId) ?? m_Product?.Builds?.FirstOrDefault();
            // Sets the field directly; the price is refreshed by PopulateBuildData on the next
            // line.
            m_Quantity = cartItem?.Quantity ?? 1;
            // A cart item with no options, or an empty list, gets the build's defaults instead,
            // because PopulateBuildData treats an empty list as "nothing chosen".
            PopulateBuildData(cartItem?.Options?.Select(x => x.Id).ToList());
            BeginWorkAsync(LoadCombosAsync).ConfigureAwait(false);
        }

        #region Commands

        public ICommand SelectOptionItemCommand => new Command<BuildOption>(SelectOptionItem);
        public ICommand ToggleBuildCommand => new Command(ToggleBuild);
        /// <summary>
        /// No upper limit here, and the setter does not clamp.
        /// </summary>
        public ICommand IncreaseQuantityCommand => new Command(() => Quantity++);
        /// <summary>
        /// Never goes below one: at 1 it computes Math.Max(1, 0), which is 1.
        /// </summary>
        public ICommand DecreaseQuantityCommand => new Command(() => Quantity = Math.Max(1, Quantity - 1));
        public ICommand AddToCartCommand => new Command(AddToCart);
        public ICommand SelectComboCommand => new Command<MenuComboPromotion>(SelectCombo);
        public ICommand CloseCommand => new Command(async () => await BackPreviousPageAsync());

        #endregion

        #region Properties

        public string Name => m_Product?.Name;
        public string Description => m_Product?.Description;
        public string ImageUrl => m_Product?.Images?.FirstOrDefault()?.ImageUrl ?? m_Product?.ImageUrl;
        public MenuBuild Build => m_Build;
        public string BuildName => m_Build?.BuildName;
        /// <summary>
        /// False when the product or its builds are null, since a null length compared with 1 is
        /// false.
        /// </summary>
        public bool HasMultipleBuilds => m_Product?.Builds?.Length > 1;
        /// <summary>The size toggle's texts: the names of the product's first and second builds.</summary>
        public string FirstBuildName => m_Product?.Builds?.FirstOrDefault()?.BuildName;
        /// <summary>
        /// Null when the product has a single build.
        /// </summary>
        public string SecondBuildName => m_Product?.Builds?.Skip(1).FirstOrDefault()?.BuildName;
        public bool IsEditing => m_CartItem != null;

        public ObservableCollection<BuildOption> BreadOptions => m_Options[ModifierGroupType.Bread];
        public ObservableCollection<BuildOption> CheeseOptions => m_Options[ModifierGroupType.Cheese];
        public ObservableCollection<BuildOption> ExtraOptions => m_Options[ModifierGroupType.Extra];
        public ObservableCollection<BuildOption> VegetableOptions => m_Options[ModifierGroupType.Vegetable];
        public ObservableCollection<BuildOption> SauceOptions => m_Options[ModifierGroupType.Sauce];
        public ObservableCollection<BuildOption> SeasoningOptions => m_Options[ModifierGroupType.Seasoning];

        public bool HasBreadOptions => BreadOptions.Any();
        public bool HasCheeseOptions => CheeseOptions.Any();
        public bool HasExtraOptions => ExtraOptions.Any();
        public bool HasVegetableOptions => VegetableOptions.Any();
        public bool HasSauceOptions => SauceOptions.Any();
        public bool HasSeasoningOptions => SeasoningOptions.Any();

        /// <summary>
        /// Also true when the build offers no cheese at all.
        /// </summary>
        public bool NoCheeseSelected => !CheeseOptions.Any(x => x.IsSelected);

        /// <summary>
        /// These flags only change when m_FailedRules does, and bindings refresh only when
        /// RaiseValidationChanged raises their names.
        /// </summary>
        public bool BreadOptionsMustBeSelectedOnlyOne => Failed(ModifierGroupType.Bread, BuildOptionsValidationType.RequiredOnlyOne);
        public bool BreadOptionsMustBeSelectedAtLeastOne => Failed(ModifierGroupType.Bread, BuildOptionsValidationType.RequiredAtLeastOne);
        public bool CheeseOptionsMustBeSelectedOnlyOne => Failed(ModifierGroupType.Cheese, BuildOptionsValidationType.RequiredOnlyOne);
        public bool CheeseOptionsMustBeSelectedAtLeastOne => Failed(ModifierGroupType.Cheese, BuildOptionsValidationType.RequiredAtLeastOne);
        public bool ExtraOptionsMustBeSelectedOnlyOne => Failed(ModifierGroupType.Extra, BuildOptionsValidationType.RequiredOnlyOne);
        public bool ExtraOptionsMustBeSelectedAtLeastOne => Failed(ModifierGroupType.Extra, BuildOptionsValidationType.RequiredAtLeastOne);
        public bool VegetableOptionsMustBeSelectedOnlyOne => Failed(ModifierGroupType.Vegetable, BuildOptionsValidationType.RequiredOnlyOne);
        public bool VegetableOptionsMustBeSelectedAtLeastOne => Failed(ModifierGroupType.Vegetable, BuildOptionsValidationType.RequiredAtLeastOne);
        public bool SauceOptionsMustBeSelectedOnlyOne => Failed(ModifierGroupType.Sauce, BuildOptionsValidationType.RequiredOnlyOne);
        public bool SauceOptionsMustBeSelectedAtLeastOne => Failed(ModifierGroupType.Sauce, BuildOptionsValidationType.RequiredAtLeastOne);
        public bool SeasoningOptionsMustBeSelectedOnlyOne => Failed(ModifierGroupType.Seasoning, BuildOptionsValidationType.RequiredOnlyOne);
        public bool SeasoningOptionsMustBeSelectedAtLeastOne => Failed(ModifierGroupType.Seasoning, BuildOptionsValidationType.RequiredAtLeastOne);

        /// <summary>
        /// Not clamped here; only DecreaseQuantityCommand keeps it at one or above.
        /// </summary>
        public int Quantity
        {
            get => m_Quantity;
            set
            {
                m_Quantity = value;
                OnPropertyChanged(nameof(Quantity));
                // TotalPrice and FormattedPrice depend on Quantity, so the price notifications are
                // raised again.
                UpdatePriceAndEnergy();
            }
        }

        /// <summary>
        /// Price of one item: the build with the chosen options.
        /// </summary>
        public decimal UnitPrice { get; private set; }
        /// <summary>
        /// Set only by UpdatePriceAndEnergy and stays 0 until a build and menu are present.
        /// </summary>
        public decimal UnitEnergy { get; private set; }
        /// <summary>
        /// For example, a unit price of 4.50 and a quantity of 3 give 13.50.
        /// </summary>
        public decimal TotalPrice => UnitPrice * Quantity;
        public string FormattedPrice => FormatHelper.FormatGiftValueWithSymbol(TotalPrice);
        public string FormattedEnergy => FormatHelper.FormatEnergyWithSymbol(UnitEnergy);

        public ColumnDefinitionCollection OptionColumnDefinitions =>
            new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(ImageOptionWidth) } };
        public Aspect ImageOptionAspect => Aspect.AspectFit;
        public double ImageOptionWidth => IsSmallDevice ? 64 : 76;

        public List<MenuComboPromotion> Combos
        {
            get => m_Combos;
            // Set on the main thread by LoadCombosAsync, because it raises change notifications
            // for bound views.
            private set
            {
                m_Combos = value;
                OnPropertyChanged(nameof(Combos));
                OnPropertyChanged(nameof(IsComboAvailable));
            }
        }

        public bool IsComboAvailable => m_Combos?.Any() == true;
        /// <summary>
        /// Exposes the constant so the page can apply the same threshold.
        /// </summary>
        public int PercentageComboViewThreshold => ComboViewThreshold;

        /// <summary>
        /// Set once by the page when enough of the combo view has been scrolled into sight.
        /// </summary>
        public bool ComboViewHasBeenSeen
        {
            get => m_ComboViewHasBeenSeen;
            set
            {
                m_ComboViewHasBeenSeen = value;
                OnPropertyChanged(nameof(ComboViewHasBeenSeen));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the option groups for the current build. Options chosen before stay chosen when
        /// the new build offers them; otherwise the build's defaults are chosen.
        /// </summary>
        public void PopulateBuildData() =>
            PopulateBuildData(m_Options.Values.SelectMany(x => x).Where(x => x.IsSelected).Select(x => x.Id).ToList());

        /// <summary>
        /// Rebuilds every group from the current build, keeping the ids in selectedIds selected
        /// where the build still offers them.
        /// </summary>
        private void PopulateBuildData(List<string> selectedIds)
        {
            // Old failures refer to the previous contents, so they are dropped before the groups
            // are rebuilt.
            m_FailedRules.Clear();
            foreach (var group in Groups)
            {
                var options = m_Options[group];
                options.Clear();
                var optionGroup = GetGroup(group);
                // Only standard and bread option groups carry options; any other group type yields
                // none.
                var buildOptions = (optionGroup as MenuBuildStandardOptionGroup)?.Options ?? (optionGroup as MenuBuildBreadOptionGroup)?.Options;
                var groupOptions = new List<BuildOption>();
                foreach (var buildOption in buildOptions ?? new MenuBuildOption[0])
                {
                    // An option the menu does not know is skipped, so it is never shown or priced.
                    var menuOption = m_Menu?.Menu?.FindOption(buildOption.Id);
                    if (menuOption == null)
                        continue;

                    // The id list spans all groups, so once it holds any id, defaults are ignored
                    // everywhere. For example, moving from a build with bread A and sauce S to one
                    // offering bread A and default sauce T selects A and leaves the sauce group
                    // empty. PriceLabelExtended is empty for a null or zero price.
                    groupOptions.Add(new BuildOption
                    {
                        Id = buildOption.Id,
                        Name = menuOption.Name,
                        ModifierGroupType = group,
                        ImageUrl = GetProductOptionsImageUrl(m_Build.BuildType, menuOption),
                        Price = buildOption.Price,
                        PriceLabelExtended = buildOption.Price > 0 ? FormatHelper.FormatGiftValueWithSymbol(buildOption.Price.Value) : string.Empty,
                        SortOrder = menuOption.SortOrder,
                        IsDefault = buildOption.IsDefault ?? false,
                        IsSelected = selectedIds?.Any() == true ? selectedIds.Contains(buildOption.Id) : buildOption.IsDefault ?? false,
                        IsVisible = true,
                    });
                }

                // Options are added in menu sort order, each already coloured for its selected
                // state.
                foreach (var option in groupOptions.OrderBy(x => x.SortOrder))
                {
                    SetOptionColours(option);
                    options.Add(option);
                }
            }

            // The Has* flags and NoCheeseSelected read the collections, which changed without
            // notifying these names.
            foreach (var name in new[] { nameof(HasBreadOptions), nameof(HasCheeseOptions), nameof(HasExtraOptions), nameof(HasVegetableOptions),
                                         nameof(HasSauceOptions), nameof(HasSeasoningOptions), nameof(NoCheeseSelected) })
                OnPropertyChanged(name);
            // Flags were cleared above, so views must hear that every warning is now off.
            RaiseValidationChanged();
            UpdatePriceAndEnergy();
        }

        /// <summary>
        /// Clears every cheese selection without raising CheeseOptionSelected or touching the
        /// failure flags.
        /// </summary>
        public void UnSelectAllCheeseOptions()
        {
            foreach (var option in CheeseOptions.Where(x => x.IsSelected))
            {
                option.IsSelected = false;
                SetOptionColours(option);
            }

            OnPropertyChanged(nameof(NoCheeseSelected));
            UpdatePriceAndEnergy();
        }

        /// <summary>
        /// A group that allows one option swaps the choice; other groups toggle the option, up to
        /// the group's maximum.
        /// </summary>
        private void SelectOptionItem(BuildOption option)
        {
            // Placeholder items and options of a group outside m_Options are ignored.
            if (option == null || option.IsDummyItem || !m_Options.TryGetValue(option.ModifierGroupType, out var options))
                return;

            // Null when the build has no such group or sets no maximum, and then no limit is
            // applied.
            var maximum = GetGroup(option.ModifierGroupType)?.MaximumQuantity;
            if (option.IsSelected)
            {
                // A group that needs exactly one option cannot be emptied by tapping its selected
                // option again.
                if (maximum == 1 && GetRule(option.ModifierGroupType) == BuildOptionsValidationType.RequiredOnlyOne)
                    return;
                option.IsSelected = false;
            }
            else if (maximum == 1)
            {
                // A single-choice group swaps: whatever was selected is cleared before the tapped
                // option is set.
                foreach (var other in options.Where(x => x.IsSelected))
                {
                    other.IsSelected = false;
                    SetOptionColours(other);
                }
                option.IsSelected = true;
            }
            else if (maximum.HasValue && options.Count(x => x.IsSelected) >= maximum.Value)
            {
                // A full group ignores further taps; with a maximum of 3 and three selected, a
                // fourth tap changes nothing.
                return;
            }
            else
            {
                option.IsSelected = true;
            }

            // Colours follow IsSelected in every branch that reaches here.
            SetOptionColours(option);

            if (option.ModifierGroupType == ModifierGroupType.Cheese)
            {
                OnPropertyChanged(nameof(NoCheeseSelected));
                if (option.IsSelected)
                    CheeseOptionSelected?.Invoke(this, EventArgs.Empty);
            }

            // A group that was flagged is checked again as soon as it changes.
            if (m_FailedRules.RemoveWhere(x => x.Item1 == option.ModifierGroupType) > 0)
            {
                // Validate adds the pair back only if the group still fails, so the warning
                // disappears once the group is satisfied.
                Validate(option.ModifierGroupType);
                RaiseValidationChanged();
            }

            // Runs after the selection change so the price includes the tapped option.
            UpdatePriceAndEnergy();
        }

        private void ToggleBuild()
        {
            // With fewer than two builds there is nothing to switch to.
            var builds = m_Product?.Builds;
            if (builds == null || builds.Length < 2)
                return;

            // Cycles through the builds: with two builds and the current one at index 1, (1 + 1) %
            // 2 gives 0. A build not found gives index -1, which moves to the first build.
            m_Build = builds[(Array.IndexOf(builds, m_Build) + 1) % builds.Length];
            OnPropertyChanged(nameof(Build));
            OnPropertyChanged(nameof(BuildName));
            // The public overload carries the current selections over to the new build.
            PopulateBuildData();
        }

        private void AddToCart()
        {
            // ValidateAll also raises OrderCustomisationFailed, so the page can show the first
            // failing group.
            if (m_Build == null || !ValidateAll())
                return;

            var cart = ApplicationModel.Instance.Cart;
            // A reorder item is edited on its own and sent back to the reorder page; any other
            // item already in the cart is updated in place, and a new one is added.
            var isReorderItem = m_CartItem?.IsTemporaryItem == true;
            // When no cart item has m_CartItem's id, for example a new product or an item removed
            // meanwhile, a new item is created below.
            var cartItem = isReorderItem ? m_CartItem : cart.CartItems.FirstOrDefault(x => x.CartItemId == m_CartItem?.CartItemId);
            if (cartItem == null)
            {
                // A fresh id keeps this item apart from every other line in the cart.
                cartItem = new CartItem { CartItemId = Guid.NewGuid(), IsSelected = true };
                cart.CartItems.Add(cartItem);
            }

            FillCartItem(cartItem);

            if (isReorderItem)
            {
                // The reorder item is sent in a cart of its own and is not added to the app cart.
                var reorderCart = new Cart();
                reorderCart.CartItems.Add(cartItem);
                MessagingCenter.Send(new MessageCenterData { Data = reorderCart }, "REORDER_ITEM_MODIFIED");
                // Navigation is not awaited; AddToCart returns straight away.
                BackPreviousPageAsync().ConfigureAwait(false);
                return;
            }

            MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");
            // Refreshes the cart data shown for this page after the change.
            LoadCartData(PageType.OrderEdit);

            if (m_TargetPage.HasValue)
                NavigationHelper.GoTo(m_TargetPage.Value);
            else
                BackPreviousPageAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Writes the chosen build, options, quantity, price and energy onto a cart item.
        /// </summary>
        private void FillCartItem(CartItem cartItem)
        {
            // All selected options across the groups; these feed the description and the order
            // options.
            var selected = m_Options.Values.SelectMany(x => x).Where(x => x.IsSelected).ToList();
            cartItem.MasterProductId = m_Product.MasterProductId;
            cartItem.BuildId = m_Build.Id;
            cartItem.BuildType = m_Build.BuildType;
            cartItem.Name = m_Product.Name;
            // For example, selected options named "White" and "Cheddar" give "White, Cheddar".
            cartItem.Description = string.Join(", ", selected.Select(x => x.Name));
            cartItem.CategoryId = m_Product.Categories?.FirstOrDefault()?.Id;
            cartItem.Quantity = Quantity;
            // The price of one item; the quantity is stored separately.
            cartItem.Price = UnitPrice;
            cartItem.Energy = UnitEnergy;
            cartItem.MenuId = m_Menu?.Menu?.Id;
            // Options with no price are stored at zero.
            cartItem.Options = selected.Select(x => new OrderOption { Id = x.Id, OptionName = x.Name, Price = x.Price ?? 0, UnitPrice = x.Price ?? 0 }).ToList();
        }

        /// <summary>
        /// Opens the meal deal for the product as customised here, so the chosen options are kept.
        /// </summary>
        private void SelectCombo(MenuComboPromotion combo)
        {
            // The same checks as AddToCart, so an incomplete product cannot start a meal deal.
            if (combo == null || m_Build == null || !ValidateAll())
                return;

            // Keeps the edited item's id, so ComboViewModel finds the cart line by CartItemId and
            // updates it instead of adding another.
            var cartItem = new CartItem { CartItemId = m_CartItem?.CartItemId ?? Guid.NewGuid(), IsSelected = true };
            FillCartItem(cartItem);
            // ComboViewModel's cart-item constructor reads PromotionId and BundledPrice from this
            // combo.
            cartItem.Combo = new ComboItem
            {
                PromotionId = combo.MasterPromotionId,
                PromotionName = combo.MasterPromotionName,
                PromotionTypeId = combo.PromotionTypeId,
                DisplayName = combo.DisplayName,
                Description = combo.Description,
                Images = combo.Images,
                BundledPrice = combo.MinimumPrice ?? 0,
            };
            // The item is not in the cart yet; the combo page adds it, or updates the existing
            // line, when the meal deal is finished.
            NavigationHelper.GoTo(PageType.Combo, cartItem, continueTo: m_TargetPage);
        }

        /// <summary>
        /// Loads the combos the current product can be part of at the selected restaurant.
        /// </summary>
        private async Task<bool> LoadCombosAsync()
        {
            // Returns true with Combos left empty when combos are off or there is nothing to look
            // up.
            if (!IsComboEnabled || m_Product == null || m_Menu?.Menu == null)
                return true;

            try
            {
                var request = new Request();
                // Uses the build chosen at construction; ToggleBuild does not load combos again.
                var response = await request.GetCombos(VerifyValidAppState()?.Token, m_Menu.Menu.LocationId, m_Build?.Id,
                    GetFulfilmentMethod(ApplicationModel.Instance.Cart.FulfilmentMethod), new ComboRequestData { MenuId = m_Menu.Menu.Id },
                    CancellationSource?.Token);

                // Only a zero error code with data replaces Combos; any other response leaves the
                // list unchanged.
                if (response?.ErrorCode == 0 && response.Data != null)
                {
                    Device.BeginInvokeOnMainThread(() => Combos = response.Data);
                }
            }
            catch (OperationCanceledException)
            {
                // Leaving the page cancels the load.
            }
            catch (ConnectivityException)
            {
                // Combos are optional; the product can still be added without them.
            }
            catch (Exception ex)
            {
                // Other failures are tracked, and the page carries on without combos.
                AppCenterHelper.TrackException(ex, PageType.OrderEdit);
            }

            // Returns true on every path, including cancellation and errors.
            return true;
        }

        private void UpdatePriceAndEnergy()
        {
            // Without a build or menu the last values are kept, but the notifications below still
            // fire.
            if (m_Build != null && m_Menu?.Menu != null)
            {
                var selected = m_Options.Values.SelectMany(x => x).Where(x => x.IsSelected).Select(x => x.Id).ToList();
                // The menu prices the build together with the selected option ids.
                var priceAndNutrition = m_Menu.Menu.CalculateBuildPriceAndNutrition(m_Build, selected);
                UnitPrice = priceAndNutrition.Price;
                UnitEnergy = NutritionHelper.GetEnergyValue(priceAndNutrition.Nutrition);
            }

            // Every price and energy property derives from UnitPrice, UnitEnergy or Quantity, so
            // all are raised together.
            OnPropertyChanged(nameof(UnitPrice));
            OnPropertyChanged(nameof(UnitEnergy));
            OnPropertyChanged(nameof(TotalPrice));
            OnPropertyChanged(nameof(FormattedPrice));
            OnPropertyChanged(nameof(FormattedEnergy));
        }

        /// <summary>
        /// Returns null when there is no build, or when the build lacks the group.
        /// </summary>
        private MenuBuildOptionGroup GetGroup(ModifierGroupType group)
        {
            var options = m_Build?.Options;
            switch (group)
            {
                case ModifierGroupType.Bread: return options?.Bread;
                case ModifierGroupType.Cheese: return options?.Cheese;
                case ModifierGroupType.Extra: return options?.Extra;
                case ModifierGroupType.Vegetable: return options?.Vegetable;
                case ModifierGroupType.Sauce: return options?.Sauce;
                // The Seasoning type maps to the build's Seasonings group.
                case ModifierGroupType.Seasoning: return options?.Seasonings;
                default: return null;
            }
        }

        /// <summary>
        /// A group with a minimum and maximum of one needs exactly one option; a group with a
        /// minimum needs at least that many.
        /// </summary>
        private BuildOptionsValidationType GetRule(ModifierGroupType group)
        {
            // For example, a minimum of 1 and a maximum of 1 give RequiredOnlyOne; a minimum of 1
            // and a maximum of 3, or a minimum of 2, give RequiredAtLeastOne; a minimum of 0 or
            // none gives NotRequired.
            var optionGroup = GetGroup(group);
            if (optionGroup?.MinimumQuantity == 1 && optionGroup.MaximumQuantity == 1)
                return BuildOptionsValidationType.RequiredOnlyOne;
            if (optionGroup?.MinimumQuantity > 0)
                return BuildOptionsValidationType.RequiredAtLeastOne;
            return BuildOptionsValidationType.NotRequired;
        }

        private void Validate(ModifierGroupType group)
        {
            // A group the build offers no options in cannot be satisfied, so it is not checked.
            var count = m_Options[group].Count(x => x.IsSelected);
            var rule = GetRule(group);
            if (!m_Options[group].Any())
                return;
            // A NotRequired group never fails. For example, a RequiredAtLeastOne group with a
            // minimum of 2 and one option selected is flagged.
            if ((rule == BuildOptionsValidationType.RequiredOnlyOne && count != 1) ||
                (rule == BuildOptionsValidationType.RequiredAtLeastOne && count < GetGroup(group).MinimumQuantity))
            {
                m_FailedRules.Add((group, rule));
            }
        }

        /// <summary>
        /// Checks every group; the page scrolls to the first one that fails.
        /// </summary>
        private bool ValidateAll()
        {
            // Clearing first means a group fixed since the last check is no longer flagged.
            m_FailedRules.Clear();
            foreach (var group in Groups)
                Validate(group);
            RaiseValidationChanged();

            if (m_FailedRules.Any())
                OrderCustomisationFailed?.Invoke(this, EventArgs.Empty);

            return !m_FailedRules.Any();
        }

        private bool Failed(ModifierGroupType group, BuildOptionsValidationType rule) => m_FailedRules.Contains((group, rule));

        private void RaiseValidationChanged()
        {
            // These names are joined into the twelve flag property names, so renaming a flag
            // property stops its notification without any error.
            foreach (var name in new[] { "Bread", "Cheese", "Extra", "Vegetable", "Sauce", "Seasoning" })
            {
                OnPropertyChanged(name + "OptionsMustBeSelectedOnlyOne");
                OnPropertyChanged(name + "OptionsMustBeSelectedAtLeastOne");
            }
        }

        /// <summary>
        /// Selected options get a green border and fill; unselected ones get a grey border and a
        /// transparent fill.
        /// </summary>
        private static void SetOptionColours(BuildOption option)
        {
            option.BorderColor = option.IsSelected ? PeltebexColor.PeltebexGreen : PeltebexColor.Grey30;
            option.BackgroundColor = option.IsSelected ? PeltebexColor.PeltebexGreen400 : Color.Transparent;
        }

        #endregion
    }
}
