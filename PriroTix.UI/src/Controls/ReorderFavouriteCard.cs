/*
 * A Xamarin.Forms card that shows a saved favourite and reorders it when tapped. The tap handler
 * needs a selected restaurant and its cached menu; if either is missing, it shows a prompt whose
 * OK button leads to restaurant selection. Otherwise it finds the menu product and build whose id
 * matches the favourite's ItemId and rebuilds the saved options against the current menu's prices
 * and nutrition. It then opens the order edit page for customised non-cookie items, or it
 * increments or adds an item in the shared cart and opens the order landing page. When no build
 * matches, it opens the Favourites page, and any exception ends in a logged error popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;
using Peltebex.Order.Models;
using Xamarin.Forms;

namespace PriroTix.UI.Controls
{
    public class ReorderFavouriteCard : BaseCropCard
    {
        #region Bindable Properties

        /// <summary>
        /// The bindable properties below default to null, fixed palette colours, false and
        /// PageType.Home, and each CLR wrapper reads or writes through GetValue and SetValue.
        /// </summary>
        public static readonly BindableProperty FavouriteNameProperty = BindableProperty.Create(nameof(FavouriteName), typeof(string), typeof(ReorderFavouriteCard), null);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(ReorderFavouriteCard), null);

        public static readonly BindableProperty DescriptionColorProperty = BindableProperty.Create(nameof(DescriptionColor), typeof(Color), typeof(ReorderFavouriteCard), PeltebexColor.Grey80);

        public static readonly BindableProperty FavouriteNameColorProperty = BindableProperty.Create(nameof(FavouriteNameColor), typeof(Color), typeof(ReorderFavouriteCard), PeltebexColor.PeltebexYellow400);

        /// <summary>
        /// Tapped reads availability from FavouriteItem.IsItemNotAvailable, not from this
        /// card-level flag.
        /// </summary>
        public static readonly BindableProperty IsItemNotAvailableProperty = BindableProperty.Create(nameof(IsItemNotAvailable), typeof(bool), typeof(ReorderFavouriteCard), false);

        public static readonly BindableProperty FavouriteItemProperty = BindableProperty.Create(nameof(FavouriteItem), typeof(FavouritesItem), typeof(ReorderFavouriteCard), null);

        /// <summary>
        /// Registered under the name of the CLR property ControlPageType. Its value decides which
        /// resource strings and which OK callbacks the missing-restaurant prompts in Tapped use.
        /// </summary>
        public static readonly BindableProperty PageTypeProperty = BindableProperty.Create("ControlPageType", typeof(PageType), typeof(ReorderFavouriteCard), PageType.Home);
        #endregion

        #region Bindable Commands
        /// <summary>
        /// The getter builds a new Command around Tapped on every read, so each binding gets its
        /// own instance.
        /// </summary>
        public ICommand TappedCommand => new Command(Tapped);
        #endregion

        #region Bindable Properties GET SET

        public string FavouriteName
        {
            get => (string)GetValue(FavouriteNameProperty);
            set => SetValue(FavouriteNameProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public Color FavouriteNameColor
        {
            get => (Color)GetValue(FavouriteNameColorProperty);
            set => SetValue(FavouriteNameColorProperty, value);
        }

        public Color DescriptionColor
        {
            get => (Color)GetValue(DescriptionColorProperty);
            set => SetValue(DescriptionColorProperty, value);
        }

        public bool IsItemNotAvailable
        {
            get => (bool)GetValue(IsItemNotAvailableProperty);
            set => SetValue(IsItemNotAvailableProperty, value);
        }

        public FavouritesItem FavouriteItem
        {
            get => (FavouritesItem)GetValue(FavouriteItemProperty);
            set => SetValue(FavouriteItemProperty, value);
        }

        public PageType ControlPageType
        {
            get => (PageType)GetValue(PageTypeProperty);
            set => SetValue(PageTypeProperty, value);
        }
        #endregion

        /// <summary>
        ///     Gets the image layout for build type.
        /// </summary>
        /// <returns>The image layout for build type.</returns>
        /// <param name="buildType">Build type.</param>
        public static ImageLayoutForCard GetImageLayoutForBuildType(BuildType buildType)
        {
            // Any build type not listed below, such as Cookies, keeps the centred full layout.
            var imageLayout = ImageLayoutForCard.CenterFull;
            switch (buildType)
            {
                // Salad, Ciabatta and Snack fall through to the horizontal crop, while Sub and
                // Salad2 get the vertical crop.
                case BuildType.Salad:
                case BuildType.Ciabatta:
                case BuildType.Snack:
                    imageLayout = ImageLayoutForCard.HorizontalCrop;
                    break;
                case BuildType.Sub:
                case BuildType.Salad2:
                    imageLayout = ImageLayoutForCard.VerticalCrop;
                    break;
            }
            return imageLayout;
        }

        /// <summary>
        /// Runs as async void from TappedCommand, so the catch block at the end is the only place
        /// its failures are handled. Each early return leaves the cart unchanged.
        /// </summary>
        private async void Tapped(object obj)
        {
            try
            {
                // First gate: with no selected restaurant nothing can be priced, so the user is
                // asked to choose one.
                var selectedRest = await RestaurantCacheHelper.GetSelectedRestaurantAsync();
                if (selectedRest == null)
                {
                    AnalyticsHelper.TrackPopup(PromptType.General, GeneralPromptType.NoCurrentRestaurant);
                    // Both branches use ChangeRestaurant as the OK action and null for cancel, so
                    // cancelling only closes the prompt. They differ only in the resource class
                    // the texts come from.
                    if (ControlPageType == PageType.Home)
                    {
                        await PopupMessage.ShowOkCancelMessageAsync(HomePage.General_ErrorMessage_Title, HomePage.SelectRestaurantMessage,
                          HomePage.Button_OK, HomePage.Button_Cancel, ChangeRestaurant, null);
                    }
                    else
                    {
                        await PopupMessage.ShowOkCancelMessageAsync(HomePage.General_ErrorMessage_Title, ErrorMessages.SelectRestaurantMessage,
                          ErrorMessages.Button_OK, ErrorMessages.Button_Cancel, ChangeRestaurant, null);
                    }
                    return;
                }

                // Read synchronously from the menu cache for the selected restaurant, and may be
                // null even when a restaurant is selected.
                var menu = LocationMenuCacheHelper.GetSelectedRestaurantData();
                MenuProduct product = null;
                MenuBuild build = null;
                // Second gate: a restaurant is selected but no menu is cached for it. The prompt
                // text is the favourites-specific variant.
                if (menu?.Menu == null)
                {
                    AnalyticsHelper.TrackPopup(PromptType.General, GeneralPromptType.NoCurrentRestaurant);
                    if (ControlPageType == PageType.Home)
                    {
                        await PopupMessage.ShowOkCancelMessageAsync(HomePage.General_ErrorMessage_Title,
                            HomePage.SelectRestaurantMessageFavourites,
                            HomePage.Button_OK, HomePage.Button_Cancel, ChangeRestaurantFromHome, null);
                    }
                    else
                    {
                        await PopupMessage.ShowOkCancelMessageAsync(ErrorMessages.General_ErrorMessage_Title,
                            ErrorMessages.SelectRestaurantMessage_Favourites,
                            ErrorMessages.Button_OK, ErrorMessages.Button_Cancel, ChangeRestaurant, null);
                    }
                    return;
                }
                // True only when FavouriteItem is non-null and its flag is false. A null
                // FavouriteItem gives false, so product stays null and the flow ends on the
                // Favourites page.
                var itemIsAvaialable = FavouriteItem?.IsItemNotAvailable == false;
                // The menu check here always passes, because a null menu already returned above.
                if (itemIsAvaialable && menu?.Menu != null)
                {
                    product = GetProduct(FavouriteItem, menu.Menu.Products);
                }
                MenuProductPriceNutrition menuPriceAndEnergy = null;
                List<OrderOption> options = null;

                if (product?.Builds != null)
                {
                    // && binds tighter than ||, so a build matches on ItemId and is either not
                    // Cookies, or is Cookies with at least one cookie option. A Cookies build with
                    // no cookie options is skipped, which leads to the Favourites page.
                    build = product.Builds.FirstOrDefault(x => x.Id == FavouriteItem.ItemId && x.BuildType != BuildType.Cookies || x.Id == FavouriteItem.ItemId && x.BuildType == BuildType.Cookies && x.Options?.Cookies?.Options?.Any() == true);
                    if (build != null)
                    {
                        // Saved options are mapped onto what this build and the current menu still
                        // offer, so price and nutrition come from current menu data.
                        // CalculateBuildPriceAndNutrition then totals them for the build.
                        options = GetFavouritesAvailableOptionsForBuildId(build, menu.Menu.Options, FavouriteItem.Options);
                        menuPriceAndEnergy = menu.Menu?.CalculateBuildPriceAndNutrition(build, options);
                    }
                }

                // Covers an unavailable item, no product with that build id, and a product without
                // a matching build.
                if (build == null)
                {
                    await NavigationHelper.GoToAsync(PageType.Favourites);
                }
                else if (FavouriteItem.Options != null && FavouriteItem.Options.Any() && FavouriteItem.ProductBuildType != BuildType.Cookies)
                {
                    //if the item is custom then launch the order edit page
                    var newCartItem = new CartItem
                    {
                        MasterProductId = product.MasterProductId,
                        BuildId = FavouriteItem.ItemId,
                        Name = product.Name,
                        Quantity = 1,
                        Energy = NutritionHelper.GetEnergyValue(menuPriceAndEnergy?.Nutrition),
                        Price = menuPriceAndEnergy?.Price ?? decimal.Zero,
                        CartItemId = Guid.NewGuid(),
                        Options = options,
                        IsSelected = true
                    };
                    // The customised item is not put in the cart here. It goes to OrderEdit with
                    // quantity 1 and the rebuilt options, and continueTo names OrderLanding as the
                    // page that follows.
                    await NavigationHelper.GoToAsync(PageType.OrderEdit, newCartItem, continueTo: PageType.OrderLanding);
                }
                else
                {
                    // ApplicationModel.Instance holds the shared cart, so changes below apply
                    // directly to the app-wide cart.
                    var cart = ApplicationModel.Instance.Cart;

                                       // A cart item counts as the same favourite when BuildId
                                       // equals ItemId and its OptionId is either null or equal to
                                       // the favourite's OptionId. Example: for ItemId 5 with
                                       // OptionId "a", items (5, null) and (5, "a") match, but (5,
                                       // "b") does not.
                                       if (cart.CartItems?.Any(x => x.BuildId == FavouriteItem.ItemId && x.OptionId == null  || x.BuildId == FavouriteItem.ItemId && x.OptionId == FavouriteItem.OptionId) == true)
                    {
                        //if present increment the item
                        var cartItem = cart.CartItems?.FirstOrDefault(x => x.BuildId == FavouriteItem.ItemId && x.OptionId == null  || x.BuildId == FavouriteItem.ItemId && x.OptionId == FavouriteItem.OptionId);
                        // Uses the same predicate as the check above, so only the first matching
                        // item is incremented.
                        if (cartItem != null)
                        {
                            // Only the quantity changes; the existing item's price and energy are
                            // left as they were.
                            cartItem.Quantity++;
                        }
                    }
                    else
                    {
                        // Reached for favourites with no saved options, or for Cookies favourites.
                        // Price and energy come from the build total computed above.
                        var newCartItem = new CartItem
                        {
                            MasterProductId = product.MasterProductId,
                            BuildId = FavouriteItem.ItemId,
                            BuildType = FavouriteItem.ProductBuildType,
                            Name = product.Name,
                            Quantity = 1,
                            Energy = NutritionHelper.GetEnergyValue(menuPriceAndEnergy?.Nutrition),
                            Price = menuPriceAndEnergy?.Price ?? decimal.Zero,
                            CartItemId = Guid.NewGuid(),
                            OptionId = FavouriteItem.OptionId
                        };

                        // These options copy only id and name from the favourite, without the
                        // per-option price and nutrition that
                        // GetFavouritesAvailableOptionsForBuildId would supply.
                        if (FavouriteItem.Options != null && FavouriteItem.Options.Any())
                        {
                            newCartItem.Options = new List<OrderOption>();
                            foreach (var o in FavouriteItem.Options)
                            {
                                newCartItem.Options.Add(new OrderOption
                                {
                                    Id = o.OptionId,
                                    OptionName = o.OptionName
                                });
                            }
                        }
                        // If CartItems is null, nothing is added, but navigation to OrderLanding
                        // still happens.
                        cart.CartItems?.Add(newCartItem);
                    }
                    // Shared by both cart branches, so the landing page opens whether an item was
                    // incremented or added.
                    await NavigationHelper.GoToAsync(PageType.OrderLanding);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are tagged with PageType.Home whatever ControlPageType is set to.
                AppCenterHelper.TrackException(ex, PageType.Home);
                await PopupMessage.Error();
            }
        }

        /// <summary>
        /// Only forwards to ChangeRestaurant. It is the OK action of the Home variant of the
        /// missing-menu prompt.
        /// </summary>
        private void ChangeRestaurantFromHome()
        {
            ChangeRestaurant();
        }

        private void ChangeRestaurant()
        {
            // Synchronous navigation, run as the OK callback of the prompts in Tapped.
            NavigationHelper.GoTo(PageType.FindPeltebexPage1);
        }

        private MenuProduct GetProduct(FavouritesItem favouritesItem, IEnumerable<MenuProduct> products)
        {
            // Returns the first product with any build whose Id equals the favourite's ItemId, or
            // null. A product whose Builds is null makes Any throw, and Tapped's catch handles
            // that.
            return products
               .FirstOrDefault(c => c.Builds.Any(x => x.Id == favouritesItem.ItemId));
        }

        private List<OrderOption> GetCustomOptionsForBread(IEnumerable<FavoriteItemOption> options, MenuBuildOption[] customOptions, Dictionary<string,MenuOption> breadMenuCustomisationOptions, string buildTypeId)
        {
            // Pairs each saved bread customisation with the build's customisation of the same id
            // and drops those the build no longer offers. Example: saved ids A and B with only A
            // in customOptions gives one OrderOption for A. Energy comes from the customisation
            // menu entry for buildTypeId; nutrition is null when that dictionary is null or empty,
            // and a missing price becomes 0.
            return options.Select(option => new { item = customOptions?.FirstOrDefault(x => x.Id == option.OptionId), option })
                .Where(a => a.item != null)
                .Select(a =>
                    new OrderOption
                    {
                        Id = a.item.Id,
                        OptionName = a.option.OptionName,
                        OptionNutrition = breadMenuCustomisationOptions == null || !breadMenuCustomisationOptions.Any()?null:new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(breadMenuCustomisationOptions.FirstOrDefault(x => x.Key == a.item.Id).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == buildTypeId)?.Nutrition)
                        },
                        Price = a.item.Price ?? 0
                    }).ToList();
        }

        /// <summary>
        /// Maps a favourite's saved options onto the options this build currently allows and fills
        /// in price and nutrition from the current menu. Saved options the build no longer offers
        /// are dropped silently.
        /// </summary>
        private List<OrderOption> GetFavouritesAvailableOptionsForBuildId(MenuBuild build, MenuOptions menuOptions, IEnumerable<FavoriteItemOption> favouritesItemOptions)
        {
            var options = new List<OrderOption>();

            // Returns an empty list, not null, so callers can pass the result on without a null
            // check.
            if (build == null || favouritesItemOptions == null)
            {
                return options;
            }

            //Check if current menu has the given breadType available
            var breadMenuOptions = menuOptions?.Bread?.IsVisible == true ? menuOptions.Bread?.Items : null;
            // A category whose menu section is missing or not visible yields null here, which
            // later makes OptionNutrition null for every option in that category.
            var breadMenuCustomisationOptions = menuOptions?.BreadCustomizations?.IsVisible == true ? menuOptions.BreadCustomizations?.Items : null;

            // Cheese, extra, sauce, seasoning, vegetable and protein follow the same visibility
            // rule as bread.
            var cheeseMenuOptions = menuOptions?.Cheese?.IsVisible == true ? menuOptions.Cheese?.Items : null;
            var extraMenuOptions = menuOptions?.Extra?.IsVisible == true ? menuOptions.Extra?.Items : null;
            var sauceMenuOptions = menuOptions?.Sauce?.IsVisible == true ? menuOptions.Sauce?.Items : null;
            var seasoningMenuOptions = menuOptions?.Seasonings?.IsVisible == true ? menuOptions.Seasonings?.Items : null;
            var vegetableMenuOptions = menuOptions?.Vegetable?.IsVisible == true ? menuOptions.Vegetable?.Items : null;
            var proteinMenuOptions = menuOptions?.Protein?.IsVisible == true ? menuOptions.Protein?.Items : null;

            //Get all favourites options available for this Menu Build
            var breadOptions = build.Options?.Bread?.Options;
            // These per-build lists decide which saved options survive; the menu lists above only
            // supply nutrition.
            var cheeseOptions = build.Options?.Cheese?.Options;
            var extraOptions = build.Options?.Extra?.Options;
            var sauceOptions = build.Options?.Sauce?.Options;
            var vegetableOptions = build.Options?.Vegetable?.Options;
            var seasoningOptions = build.Options?.Seasonings?.Options;
            var proteinOptions = build.Options?.Protein?.Options;

            //add in menu options 
            foreach (var option in favouritesItemOptions)
            {
                //check the option is available for the item
                //add Bread

                var selectedBreadOptions = breadOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // Each category is checked on its own rather than as else-if, so an id found in
                // two categories is added once for each.
                if (selectedBreadOptions != null)
                {
                    // Only bread carries nested customisations, and only when the saved option has
                    // sub-options; otherwise Options stays null.
                    options.Add(new OrderOption
                    {
                        Id = selectedBreadOptions.Id,
                        OptionName = option.OptionName,
                        Options = (option.Options != null && option.Options.Any()) ? 
                            GetCustomOptionsForBread(option.Options,selectedBreadOptions.Customizations, breadMenuCustomisationOptions, build.BuildTypeId) : null,
                        OptionNutrition = breadMenuOptions == null || !breadMenuOptions.Any() ?null:new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(breadMenuOptions.FirstOrDefault(x=> x.Key==option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedBreadOptions.Price ?? 0
                    });
                }

                //Add cheeses
                var selectedCheeseOptions = cheeseOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // For this and the other categories, a key missing from the menu dictionary gives
                // a default pair with a null Value, so a null nutrition is passed on for energy.
                if (selectedCheeseOptions != null)
                {
                    options.Add(new OrderOption
                    {
                        Id = selectedCheeseOptions.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = cheeseMenuOptions == null || !cheeseMenuOptions.Any() ? null : new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(cheeseMenuOptions.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedCheeseOptions.Price ?? 0
                    });
                }

                //Add extras
                var selectedExtraOptions = extraOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // Same pattern as cheese: a build match is required, and price falls back to 0.
                if (selectedExtraOptions != null)
                {
                    options.Add(new OrderOption
                    {
                        Id = selectedExtraOptions.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = extraMenuOptions == null || !extraMenuOptions.Any() ? null : new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(extraMenuOptions.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedExtraOptions.Price ?? 0
                    });
                }

                //Add sauces
                var selectedSauceOptions = sauceOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // The same lookup for sauces.
                if (selectedSauceOptions != null)
                {
                    options.Add(new OrderOption
                    {
                        Id = selectedSauceOptions.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = sauceMenuOptions == null || !sauceMenuOptions.Any() ? null : new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(sauceMenuOptions.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedSauceOptions.Price ?? 0
                    });
                }

                //Add vegetables
                var selectedVegetableOptions = vegetableOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // The same lookup for vegetables.
                if (selectedVegetableOptions != null)
                {
                    options.Add(new OrderOption
                    {
                        Id = selectedVegetableOptions.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = vegetableMenuOptions == null || !vegetableMenuOptions.Any() ? null : new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(vegetableMenuOptions.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedVegetableOptions.Price ?? 0
                    });
                }

                //Add seasonings
                var selectedSeasoningOptions = seasoningOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // The same lookup for seasonings.
                if (selectedSeasoningOptions != null)
                {
                    options.Add(new OrderOption
                    {
                        Id = selectedSeasoningOptions.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = seasoningMenuOptions == null || !seasoningMenuOptions.Any() ? null : new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(seasoningMenuOptions.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedSeasoningOptions.Price ?? 0
                    });
                }

                //Add proteins
                var selectedProteinOptions = proteinOptions?.FirstOrDefault(x => x.Id == option.OptionId);
                // The same lookup for proteins.
                if (selectedProteinOptions != null)
                {
                    options.Add(new OrderOption
                    {
                        Id = selectedProteinOptions.Id,
                        OptionName = option.OptionName,
                        OptionNutrition = proteinMenuOptions == null || !proteinMenuOptions.Any() ? null : new NutritionInfo
                        {
                            Energy = NutritionHelper.GetEnergyValue(proteinMenuOptions.FirstOrDefault(x => x.Key == option.OptionId).Value?.BuildTypes?.FirstOrDefault(x => x.BuildTypeId == build.BuildTypeId)?.Nutrition)
                        },
                        Price = selectedProteinOptions.Price ?? 0
                    });
                }
            }
            // Order follows the favourite's options. Within each option, matches are added as
            // bread, cheese, extra, sauce, vegetable, seasoning, then protein.
            return options;
        }
    }
}
