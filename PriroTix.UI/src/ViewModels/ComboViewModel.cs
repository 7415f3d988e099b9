using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading.Forms;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Turns a product into a meal deal: one step of the combo wizard at a time (GetComboNextStep),
    /// one choice per step, and at the last step the product goes in the cart with its combo. A
    /// combo already in the cart is edited with its earlier choices picked.
    /// </summary>
    public class ComboViewModel : BaseComboViewModel
    {
        private readonly string m_BuildId;
        private readonly string m_ComboId;
        private readonly decimal? m_MinimumPrice;
        private readonly PageType? m_TargetPage;
        private readonly CartItem m_CartItem;
        private readonly string m_ImageBaseUrl = $"https://{Config.AppSettings.DomainNames.FirstOrDefault(x => x.Name == "Peltebex")?.Fqdn}";
        private LocationMenuCache m_Menu;
        private MenuComboPromotion m_Promotion;

        public event EventHandler OrderComboFailed;

        /// <summary>
        /// A new meal deal for the build.
        /// </summary>
        public ComboViewModel(string buildId, string comboId, decimal? minimumPrice, PageType? targetPage)
        {
            m_BuildId = buildId;
            m_ComboId = comboId;
            m_MinimumPrice = minimumPrice;
            m_TargetPage = targetPage;
            BeginWorkAsync(LoadAsync).ConfigureAwait(false);
        }

        /// <summary>
        /// The meal deal of a cart item: its combo's choices start picked, and finishing updates that
        /// item (or adds it when it is not in the cart yet).
        /// </summary>
        public ComboViewModel(CartItem cartItem, PageType? targetPage)
        {
            m_CartItem = cartItem;
            m_BuildId = cartItem?.BuildId;
            m_ComboId = cartItem?.Combo?.PromotionId;
            m_MinimumPrice = cartItem?.Combo?.BundledPrice;
            m_TargetPage = targetPage;
            BeginWorkAsync(LoadAsync).ConfigureAwait(false);
        }

        #region Commands

        public ICommand SelectOptionItemCommand => new Command<ComboChoiceItem>(SelectOptionItem);
        public ICommand NextCommand => new Command(async () => await NextAsync());
        public ICommand PreviousCommand => new Command(async () => await PreviousAsync());
        public ICommand CancelCommand => new Command(async () => await BackPreviousPageAsync());

        #endregion

        #region Properties

        /// <summary>
        /// The groups of the current step, each with its choices.
        /// </summary>
        public ObservableCollection<ComboChoiceItems> ComboChoices { get; } = new ObservableCollection<ComboChoiceItems>();

        public string ImageUrl => GetImageUrl(m_Promotion?.Images);
        public ColumnDefinitionCollection OptionColumnDefinitions =>
            new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(ImageOptionWidth) } };
        public Aspect ImageOptionAspect => Aspect.AspectFit;
        public double ImageOptionWidth => IsSmallDevice ? 64 : 76;

        #endregion

        #region Methods

        /// <summary>
        /// Shows the groups and choices of the current step, with the choices made so far picked.
        /// </summary>
        public void PopulateComboChoiceData()
        {
            var step = CurrentStep;
            if (step == null)
                return;

            var chosen = GetComboChoicesByStep(step)?.Select(x => x.Id).ToList() ?? new List<string>();
            ComboChoices.Clear();
            int groupOrder = 0;
            foreach (var group in step.ChoiceGroups ?? new List<MenuComboChoiceGroup>())
            {
                groupOrder++;
                var options = new ObservableCollection<ComboChoiceItem>();
                foreach (var item in (group.Items ?? new List<MenuComboChoiceItem>()).OrderBy(x => x.SortOrder))
                {
                    var option = new ComboChoiceItem
                    {
                        ChoiceId = step.ChoiceId,
                        ChoiceGroupId = group.ChoiceGroupId,
                        ChoiceItemId = item.ChoiceItemId,
                        DisplayName = item.DisplayName,
                        Description = item.Description,
                        ImageUrl = GetImageUrl(item.Images),
                        Price = item.Price,
                        Upcharge = item.Upcharge,
                        Energy = NutritionHelper.GetEnergyValue(item.Nutrition),
                        SortOrder = item.SortOrder ?? 0,
                        InStock = item.InStock,
                        IsVisible = true,
                        IsSelected = chosen.Contains(item.ChoiceItemId),
                        ChoiceGroupOrder = groupOrder
                    };
                    SetChoiceColours(option);
                    options.Add(option);
                }

                ComboChoices.Add(new ComboChoiceItems { ComboOptionsHeader = GetGroupHeader(group), ComboOptions = options });
            }

            IsLastStep = m_Promotion != null && step.ChoiceOrder >= m_Promotion.RemainingChoices;
            NextText = IsLastStep ? CategoriesPage.AddToOrder : AppResources.ChangeOrderDateTimePage.Button_Next;
        }

        /// <summary>
        /// Loads the restaurant's menu, the combo's own details and the first step.
        /// </summary>
        private async Task<bool> LoadAsync()
        {
            m_Menu = await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();
            var locationId = m_Menu?.Menu?.LocationId;
            var token = VerifyValidAppState()?.Token;

            var combos = await new Request().GetCombos(token, locationId, m_BuildId,
                Enum.GetName(typeof(OrderFulfilmentMethod), ApplicationModel.Instance.OrderFulfilmentMethod),
                new ComboRequestData { MenuId = m_Menu?.Menu?.Id }, CancellationSource?.Token);
            m_Promotion = combos?.Data?.FirstOrDefault(x => x.MasterPromotionId == m_ComboId);

            Title = PageHeader = ComboChoicesHeader = m_Promotion?.DisplayName;
            ComboChoicesDescription = m_Promotion?.Description;
            CancelText = CategoriesPage.Cancel;
            OnPropertyChanged(nameof(ImageUrl));

            await LoadStepAsync(FirstStepNumber);
            return true;
        }

        /// <summary>
        /// Fetches a step with the choices made so far and shows it; false when there is no such step
        /// or it could not be loaded (GetNextStep has told the user why).
        /// </summary>
        private async Task<bool> LoadStepAsync(string choiceNumber)
        {
            var step = await GetNextStep(VerifyValidAppState()?.Token, m_Menu?.Menu?.LocationId, m_BuildId, m_ComboId, choiceNumber,
                SetComboChoiceRequestData(m_Menu?.Menu?.Id));
            if (step == null)
                return false;

            CurrentStep = step;

            // Editing a cart item: its earlier choice in this step is picked again.
            var earlier = step.ChoiceGroups?.SelectMany(g => (g.Items ?? new List<MenuComboChoiceItem>()).Select(i => (g, i)))
                .FirstOrDefault(x => m_CartItem?.Combo?.Items?.Any(c => c.Id == x.i.ChoiceItemId) == true);
            if (earlier?.g != null && GetComboChoicesByStep(step)?.Any() != true)
            {
                SetSelectedComboChoiceGroup(earlier.Value.g);
                AddComboChoice(earlier.Value.i.ChoiceItemId, 1, true, step.ChoiceGroups.IndexOf(earlier.Value.g) + 1, earlier.Value.g);
            }

            Device.BeginInvokeOnMainThread(PopulateComboChoiceData);
            return true;
        }

        /// <summary>
        /// One choice per step: picking a choice drops the step's other choice.
        /// </summary>
        private void SelectOptionItem(ComboChoiceItem option)
        {
            if (option == null || option.IsDummyItem || !option.InStock || option.IsSelected || CurrentStep == null)
                return;

            foreach (var other in ComboChoices.SelectMany(x => x.ComboOptions).Where(x => x.IsSelected))
            {
                other.IsSelected = false;
                RemoveComboChoice(other.ChoiceItemId, other.ChoiceGroupOrder);
                SetChoiceColours(other);
            }

            var group = SetSelectedComboChoiceGroup(CurrentStep.ChoiceGroups?.FirstOrDefault(x => x.ChoiceGroupId == option.ChoiceGroupId));
            AddComboChoice(option.ChoiceItemId, 1, true, option.ChoiceGroupOrder, group);
            option.IsSelected = true;
            SetChoiceColours(option);

            foreach (var choices in ComboChoices)
                choices.ComboOptionsMustBeSelectedOnlyOne = false;
        }

        /// <summary>
        /// A step needs its choice; the next step follows, and after the last one the meal goes in
        /// the cart.
        /// </summary>
        private async Task NextAsync()
        {
            if (CurrentStep == null || IsBusy)
                return;

            if (GetComboChoicesByStep(CurrentStep)?.Any() != true)
            {
                foreach (var choices in ComboChoices)
                    choices.ComboOptionsMustBeSelectedOnlyOne = true;
                OrderComboFailed?.Invoke(this, EventArgs.Empty);
                return;
            }

            IsBusy = true;
            try
            {
                if (IsLastStep || !await LoadStepAsync((CurrentStep.ChoiceOrder + 1).ToString()) && m_Promotion == null)
                    AddComboToCart();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task PreviousAsync()
        {
            var previous = GoToPreviousStep();
            if (previous == null)
            {
                await BackPreviousPageAsync();
                return;
            }

            CurrentStep = previous;
            PopulateComboChoiceData();
        }

        /// <summary>
        /// Puts the build in the cart (with its default options when it is new) with the combo of the
        /// choices made, priced as the order prices it: the bundled price plus each choice's upcharge.
        /// </summary>
        private void AddComboToCart()
        {
            var lookup = m_Menu?.Menu?.FindProductBuild(m_BuildId);
            var cart = ApplicationModel.Instance.Cart;
            if (lookup == null || cart == null)
                return;

            var items = (GetComboChoices() ?? new List<ComboOptionItem>()).Select(x =>
            {
                var choice = GetChoiceItems().FirstOrDefault(c => c.ChoiceItemId == x.Id);
                var quantity = Math.Max(x.Quantity, 1);
                var upcharge = choice?.Upcharge ?? decimal.Zero;
                return new OrderItem
                {
                    Id = x.BuildId ?? x.Id,
                    ProductName = choice?.DisplayName,
                    Quantity = quantity,
                    Upcharge = upcharge,
                    UnitPrice = upcharge,
                    Price = upcharge * quantity,
                    SubtotalNutrition = new NutritionInfo { Energy = NutritionHelper.GetEnergyValue(choice?.Nutrition) * quantity }
                };
            }).ToList();

            var combo = new ComboItem
            {
                PromotionId = m_ComboId,
                PromotionName = m_Promotion?.MasterPromotionName,
                PromotionTypeId = m_Promotion?.PromotionTypeId,
                BundledPrice = m_MinimumPrice ?? m_Promotion?.MinimumPrice ?? decimal.Zero,
                DisplayName = m_Promotion?.DisplayName,
                Description = m_Promotion?.Description,
                Images = m_Promotion?.Images,
                MinNutrition = m_Promotion?.MinNutrition,
                MaxNutrition = m_Promotion?.MaxNutrition,
                Items = items
            };

            var cartItem = cart.CartItems.FirstOrDefault(x => m_CartItem != null && x.CartItemId == m_CartItem.CartItemId);
            if (cartItem != null && m_CartItem != cartItem)
            {
                // A cart item customised again on its way here keeps its new options.
                cartItem.Options = m_CartItem.Options;
                cartItem.Quantity = m_CartItem.Quantity;
            }
            else if (cartItem == null)
            {
                cartItem = m_CartItem ?? new CartItem
                {
                    CartItemId = Guid.NewGuid(),
                    IsSelected = true,
                    Quantity = 1,
                    Options = lookup.Build.DefaultOptions.Select(x => new OrderOption
                    {
                        Id = x.Id,
                        OptionName = m_Menu.Menu.FindOption(x.Id)?.Name,
                        Price = x.Price ?? decimal.Zero,
                        UnitPrice = x.Price ?? decimal.Zero
                    }).ToList()
                };
                cart.CartItems.Add(cartItem);
            }

            var build = m_Menu.Menu.CalculateBuildPriceAndNutrition(lookup.Build.Id, cartItem.Options);
            cartItem.MasterProductId = lookup.Product.MasterProductId;
            cartItem.BuildId = lookup.Build.Id;
            cartItem.BuildType = lookup.Build.BuildType;
            cartItem.Name = lookup.Product.Name;
            cartItem.CategoryId = lookup.Product.Categories?.FirstOrDefault()?.Id;
            cartItem.MenuId = m_Menu.Menu.Id;
            cartItem.Combo = combo;
            cartItem.Price = (build?.Price ?? decimal.Zero) + combo.BundledPrice + items.Sum(x => x.Price);
            cartItem.Energy = NutritionHelper.GetEnergyValue(build?.Nutrition) + items.Sum(x => x.SubtotalNutrition.Energy);
            cartItem.IsTemporaryItem = false;

            MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");

            if (m_TargetPage.HasValue)
                NavigationHelper.GoTo(m_TargetPage.Value);
            else
                NavigationHelper.ReturnFromCombo();
        }

        /// <summary>
        /// A group's heading is the menu category of its first choice, else the combo's name.
        /// </summary>
        private string GetGroupHeader(MenuComboChoiceGroup group)
        {
            var menu = m_Menu?.Menu;
            var categoryId = menu?.FindProductBuild(group.Items?.FirstOrDefault()?.ChoiceItemId)?.Product?.Categories?.FirstOrDefault()?.Id;
            return menu?.Categories?.FirstOrDefault(x => x.Id == categoryId)?.Name ?? m_Promotion?.DisplayName ?? group.ChoiceGroupId;
        }

        private string GetImageUrl(List<MenuImage> images)
        {
            var url = images?.FirstOrDefault()?.ImageUrl;
            return string.IsNullOrEmpty(url) ? null : m_ImageBaseUrl + url;
        }

        private static void SetChoiceColours(ComboChoiceItem option)
        {
            option.BorderColor = option.IsSelected ? PeltebexColor.PeltebexGreen : PeltebexColor.Grey30;
            option.BackgroundColor = option.IsSelected ? PeltebexColor.PeltebexGreen400 : Color.Transparent;
        }

        #endregion
    }
}
