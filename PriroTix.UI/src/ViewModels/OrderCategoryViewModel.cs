/*
 * Drives the ordering page for one category: a row of pills at the top and, below it, the content
 * of the chosen pill. The constructor, and each change of pill, call LoadCategory, which runs
 * LoadDataAsync in the background. LoadDataAsync reads settings, the restaurant menu and the app
 * state, builds the pills and sets CategoryType. It then loads either the member's favourites,
 * offers or recent orders, or the menu products of the category. Bound collections and flags are
 * set in main-thread callbacks, while the current category id and the shared cancellation source
 * decide how a running load behaves. The image helpers turn a product's build type and category
 * type into image URLs or embedded placeholder resources.
 */
using Simplicity.UI.XF;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PriroTix.UI.ViewModels
{
    public partial class OrderCategoryViewModel : BaseOrderViewModel
    {
        #region Fields

        /// <summary>
        /// Ids of the three member pills shown before the menu categories; LoadDataAsync maps them
        /// to a CategoryType before any settings entry is consulted.
        /// </summary>
        private const string FavouritesCategoryId = "Favourites";
        private const string OffersCategoryId = "Offers";
        private const string RecentCategoryId = "Recent";

        /// <summary>
        /// Id of the category on show; IsOffers reads it, and CategorySelected compares against it
        /// so that choosing the same pill again does not reload.
        /// </summary>
        private string m_CurrentCategoryId;
        /// <summary>
        /// Only the first LoadDataAsync waits 1000 ms before loading content; every later load
        /// waits 300 ms.
        /// </summary>
        private bool m_IsFirstLoad = true;
        private ObservableCollection<CategoryPill> m_Categories = new ObservableCollection<CategoryPill>();
        private ObservableCollection<ProductItem> m_Products = new ObservableCollection<ProductItem>();
        private ObservableCollection<ProductItemPair> m_ProductPairs = new ObservableCollection<ProductItemPair>();
        private ObservableCollection<CateringItem> m_Catering = new ObservableCollection<CateringItem>();
        private ObservableCollection<NonBuildableItem> m_Sides = new ObservableCollection<NonBuildableItem>();
        private ObservableCollection<NonBuildableItem> m_NonBuildableItems = new ObservableCollection<NonBuildableItem>();
        private ObservableCollection<SideGroup> m_GroupedSides = new ObservableCollection<SideGroup>();
        private ObservableCollection<RecentOrder> m_RecentOrders = new ObservableCollection<RecentOrder>();
        private ObservableCollection<Voucher> m_Vouchers = new ObservableCollection<Voucher>();
        private ObservableCollection<FavouritesItem> m_Favourites = new ObservableCollection<FavouritesItem>();
        private CategoryTypes m_CategoryType;
        private bool m_IsNonBuildableCategory;
        private bool m_IsDefaultOrCatering = true;
        private bool m_NoContentAvailable;
        private bool m_ShowLoadMore;
        private Color m_PageBackgroundColor = Color.White;

        #endregion

        /// <summary>
        /// Opens the menu on one category: a menu category, or the member's Favourites, Offers or
        /// Recent orders.
        /// </summary>
        public OrderCategoryViewModel(string categoryId)
        {
            // Stored before LoadCategory runs, because IsOffers compares against this id once the
            // load sets CategoryType.
            m_CurrentCategoryId = categoryId;
            SubscribeToCartItemQuantityChanges();
            // The load runs in the background, so the constructor returns before any collection is
            // filled.
            LoadCategory(categoryId);
        }

        /// <summary>
        /// Raised with the new category id when another pill is chosen.
        /// </summary>
        public event EventHandler<string> CategoryChanged;

        #region Commands

        /// <summary>
        /// Each command property builds a new Command on every read, so each access returns a
        /// distinct instance.
        /// </summary>
        public ICommand CategorySelectedCommand => new Command(CategorySelected);
        public ICommand ProductSelectedCommand => new Command(ProductSelected);
        public ICommand VoucherTappedCommand => new Command(VoucherTapped);
        public ICommand AddNonBuildableItemToOrderCommand => new Command(AddNonBuildableItemToOrder);
        public ICommand AddCateringToOrderCommand => new Command(AddCateringToOrder);
        /// <summary>
        /// The only typed command; its parameter reaches DeleteFavourite as a string.
        /// </summary>
        public ICommand DeleteFavouriteCommand => new Command<string>(DeleteFavourite);
        public ICommand ReorderItemsCommand => new Command(ReorderItems);
        public ICommand OrderNowCommand => new Command(OrderNow);
        public ICommand LoadMoreCommand => new Command(LoadMore);
        public ICommand BackCommand => new Command(GoBack);

        #endregion

        #region Properties

        /// <summary>
        /// The selected restaurant's menu, read by <see cref="UpdateMenuCategories"/>.
        /// </summary>
        public LocationMenu Menu { get; private set; }

        /// <summary>
        /// Each setter swaps in a whole collection and raises one property change; adding to the
        /// existing collection raises collection events instead.
        /// </summary>
        public ObservableCollection<CategoryPill> Categories { get => m_Categories; set { m_Categories = value; OnPropertyChanged(nameof(Categories)); } }
        public ObservableCollection<ProductItem> Products { get => m_Products; set { m_Products = value; OnPropertyChanged(nameof(Products)); } }
        public ObservableCollection<ProductItemPair> ProductPairs { get => m_ProductPairs; set { m_ProductPairs = value; OnPropertyChanged(nameof(ProductPairs)); } }
        public ObservableCollection<CateringItem> Catering { get => m_Catering; set { m_Catering = value; OnPropertyChanged(nameof(Catering)); } }
        public ObservableCollection<NonBuildableItem> Sides { get => m_Sides; set { m_Sides = value; OnPropertyChanged(nameof(Sides)); } }
        public ObservableCollection<NonBuildableItem> NonBuildableItems { get => m_NonBuildableItems; set { m_NonBuildableItems = value; OnPropertyChanged(nameof(NonBuildableItems)); } }
        public ObservableCollection<SideGroup> GroupedSides { get => m_GroupedSides; set { m_GroupedSides = value; OnPropertyChanged(nameof(GroupedSides)); } }
        public ObservableCollection<RecentOrder> RecentOrders { get => m_RecentOrders; set { m_RecentOrders = value; OnPropertyChanged(nameof(RecentOrders)); } }
        public ObservableCollection<Voucher> Vouchers { get => m_Vouchers; set { m_Vouchers = value; OnPropertyChanged(nameof(Vouchers)); } }
        public ObservableCollection<FavouritesItem> Favourites { get => m_Favourites; set { m_Favourites = value; OnPropertyChanged(nameof(Favourites)); } }

        /// <summary>
        /// The settings type of the shown category; Favourites, Offers and Recent are the member's
        /// own lists.
        /// </summary>
        public CategoryTypes CategoryType
        {
            get => m_CategoryType;
            set
            {
                // The Is… flags below are computed from CategoryType and have no fields of their
                // own, so each is announced here or bound views would keep their old values.
                m_CategoryType = value;
                OnPropertyChanged(nameof(CategoryType));
                OnPropertyChanged(nameof(IsCatering));
                OnPropertyChanged(nameof(IsSides));
                OnPropertyChanged(nameof(IsOffers));
                OnPropertyChanged(nameof(IsFavourites));
                OnPropertyChanged(nameof(IsRecent));
                OnPropertyChanged(nameof(IsBuildableCategory));
            }
        }

        /// <summary>
        /// Declared with new, so it hides a base member of the same name.
        /// </summary>
        public new bool IsCatering => CategoryType == CategoryTypes.Catering;
        public bool IsSides => CategoryType == CategoryTypes.Sides;
        /// <summary>
        /// Offers has no type of its own in settings and is mapped to Unknown, so the id check
        /// stops any other Unknown category from showing as offers.
        /// </summary>
        public bool IsOffers => CategoryType == CategoryTypes.Unknown && m_CurrentCategoryId == OffersCategoryId;
        public bool IsFavourites => CategoryType == CategoryTypes.Favourites;
        public bool IsRecent => CategoryType == CategoryTypes.Recent;

        /// <summary>
        /// A category whose products have no options to choose is listed with quantity buttons
        /// instead of opening the customisation page.
        /// </summary>
        public bool IsNonBuildableCategory
        {
            get => m_IsNonBuildableCategory;
            set
            {
                // IsBuildableCategory also depends on this flag, so its change is raised as well.
                m_IsNonBuildableCategory = value;
                OnPropertyChanged(nameof(IsNonBuildableCategory));
                OnPropertyChanged(nameof(IsBuildableCategory));
            }
        }

        /// <summary>
        /// True only for a plain menu category; for example, Catering or the Recent pill gives
        /// false, as does a menu category whose products all lack options.
        /// </summary>
        public bool IsBuildableCategory => !IsNonBuildableCategory && !IsCatering && !IsSides && !IsOffers && !IsFavourites && !IsRecent;
        public bool IsDefaultOrCatering { get => m_IsDefaultOrCatering; set { m_IsDefaultOrCatering = value; OnPropertyChanged(nameof(IsDefaultOrCatering)); } }
        public bool NoContentAvailable { get => m_NoContentAvailable; set { m_NoContentAvailable = value; OnPropertyChanged(nameof(NoContentAvailable)); } }
        public bool ShowLoadMore { get => m_ShowLoadMore; set { m_ShowLoadMore = value; OnPropertyChanged(nameof(ShowLoadMore)); } }
        public Color PageBackgroundColor { get => m_PageBackgroundColor; set { m_PageBackgroundColor = value; OnPropertyChanged(nameof(PageBackgroundColor)); } }

        #endregion

        #region Loading

        /// <summary>
        /// Loads the pills and then the chosen category: the member's favourites, offers or recent
        /// orders, or the menu products of the category.
        /// </summary>
        private async Task<bool> LoadDataAsync(string categoryId)
        {
            try
            {
                // The app state may be null; the pill builder then leaves out the three member
                // pills.
                var appState = VerifyValidAppState();
                // One request object is shared by whichever loader runs below.
                var request = new Request();
                var settings = await ApplicationSettingsCacheHelper.GetAppSettingsAsync();
                var menu = await GetSelectedRestaurantMenu();
                // The null-conditional reads leave restaurantId null when no restaurant is cached.
                var restaurantId = (await RestaurantCacheHelper.GetDataAsync())?.CurrentSelectedRestaurant?.Id;
                // Missing settings fall back to an empty list, so the lookup below and
                // GetCategoryName work without null checks.
                var settingsCategories = settings?.RemoteOrder?.Presentation?.Categories ?? new List<CategorySettings>();
                var categorySettings = settingsCategories.FirstOrDefault(x => x.Id == categoryId);

                // Null when the menu could not be read.
                Menu = menu?.Menu;
                // The sticky cart (the page refreshes it again as it reappears).
                if (menu != null)
                    Device.BeginInvokeOnMainThread(() => LoadCartData(PageType.Category));
                // Pills are built for every kind of category before the delay; their collection is
                // filled later on the UI thread.
                LoadPillNestCategories(categoryId, menu, settingsCategories, appState);

                // Example: "Favourites" gives Favourites and "Offers" gives Unknown (see
                // IsOffers). A menu id takes the type from its settings entry, or None when it has
                // no entry.
                CategoryType = categoryId == FavouritesCategoryId ? CategoryTypes.Favourites
                    : categoryId == RecentCategoryId ? CategoryTypes.Recent
                    : categoryId == OffersCategoryId ? CategoryTypes.Unknown
                    : categorySettings?.CategoryType ?? CategoryTypes.None;
                // The menu's products set it again below; a member's list hides the last one's.
                IsNonBuildableCategory = false;

                // The first load waits a little longer so the navigation from the dashboard can
                // finish before the list is built.
                await Task.Delay(m_IsFirstLoad ? 1000 : 300);
                // Cleared after the first delay, so every later load of this page instance uses
                // the shorter wait.
                m_IsFirstLoad = false;
                // Checks whichever source the property holds after the delay, not a source
                // captured when this load began.
                if (CancellationSource.IsCancellationRequested)
                    return true;

                // Exactly one branch loads content: the member's lists go through base-class
                // helpers, and everything else goes through the menu.
                if (IsFavourites)
                {
                    // The returned list is not used here; the helper fills Favourites itself.
                    await LoadDataForFavouritesAsync(settings, appState, request, restaurantId);
                }
                else if (IsOffers)
                {
                    // A null offset asks for the first page; LoadMoreOffersAsync passes the last
                    // voucher's offset instead.
                    await GetOffersAsync(appState, request, null);
                }
                else if (IsRecent)
                {
                    // Recent orders are the only branch given the menu as well as the settings and
                    // the restaurant id.
                    await GetRecentOrderAsync(appState, request, settings, menu, restaurantId);
                }
                else
                {
                    // Sides gather products from the category and all of its nested subcategories,
                    // while other categories use the menu's own lookup. A missing menu or lookup
                    // gives an empty array.
                    var menuProducts = (IsSides ? FindSideProducts(menu, categoryId) : menu?.Menu?.FindProductsByCategory(categoryId))
                                       ?? new MenuProductCategoryLookup[0];

                    // These assignments run later on the UI thread, possibly after this method has
                    // returned, so exceptions thrown inside them are not caught by the handlers
                    // below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Example: a category of two drinks whose first builds carry no option
                        // groups gives true, and the page shows quantity buttons. An empty
                        // category gives false, and Sides and Catering always give false. A
                        // product with no builds counts as having no options.
                        IsNonBuildableCategory = !IsSides && !IsCatering && menuProducts.Any() &&
                                                 menuProducts.All(x => !BuildHasOptions(x.Product?.Builds?.FirstOrDefault()));
                        UpdateMenuProducts(menuProducts, GetCartData(), settingsCategories, categorySettings, menu);
                        // An empty lookup switches the page to its no-content state.
                        NoContentAvailable = !menuProducts.Any();
                    });
                }
            }
            catch (OperationCanceledException)
            {
                // Choosing another category cancels this load.
            }
            catch (ConnectivityException)
            {
                // The popup's task is discarded, so the load ends without waiting for the user.
                _ = PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Every other failure is reported and swallowed, so the method returns true on
                // every path.
                AppCenterHelper.TrackException(ex, PageType.Category);
            }

            return true;
        }

        /// <summary>
        /// Loads the member's favourites for the selected restaurant and returns them.
        /// </summary>
        private async Task<List<FavouritesItem>> LoadDataForFavouritesAsync(ApplicationSettings settings, ApplicationState appState, Request request, string restaurantId)
        {
            // The helper may return null; the bound collection then gets an empty list, but the
            // caller receives the null.
            var favourites = await GetFavourites(settings, appState, request, restaurantId, PageType.Category);
            Device.BeginInvokeOnMainThread(() =>
            {
                Favourites = new ObservableCollection<FavouritesItem>(favourites ?? new List<FavouritesItem>());
                // Reads the collection just assigned, so it must come after that assignment.
                NoContentAvailable = !Favourites.Any();
            });
            return favourites;
        }

        /// <summary>
        /// Loads the next page of offers after the last one shown.
        /// </summary>
        private async Task<bool> LoadMoreOffersAsync()
        {
            // Offset of the last voucher shown; with no vouchers it is null, which is the same as
            // the first-page call in LoadDataAsync.
            await GetOffersAsync(VerifyValidAppState(), new Request(), Vouchers?.LastOrDefault()?.VoucherOffset);
            return true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Helper method to get all sides recursively, since Sides Categories can 
        /// be nested in each other multiple levels deep
        /// <para>
        /// Example for Aus - Sides:
        /// </para>
        /// <para>
        /// Sides -&gt; Sides_Category_Cookies -&gt; Sides_Category_Subcategory_Cookies 
        /// </para>
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        private List<MenuCategory> GetSideCategories(MenuCategory category)
        {
            // Collects descendants only, depth first, without the category passed in; a null
            // category or one without children gives an empty list.
            var result = new List<MenuCategory>();
            if (category?.Categories?.Any() == true)
            {
                // Example: Sides with children Cookies (holding SubCookies) and Chips yields
                // Cookies, SubCookies, Chips in that order.
                foreach (var currentCategory in category?.Categories.ToList())
                {
                    result.Add(currentCategory);
                    if (currentCategory?.Categories?.Any() == true)
                    {
                        result.AddRange(GetSideCategories(currentCategory));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Since we have menu categeories in Menu.Categories[].Categories[], 
        /// we need to find products for category like in Menu.Products[].Categories[].Products[]
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        public MenuProductCategoryLookup[] FindSideProducts(LocationMenuCache menu, string categoryId)
        {
            var result = new List<MenuProductCategoryLookup>();
            // Only top-level menu categories are searched for the id; the found category heads the
            // list, so its own products count along with those of its descendants.
            var category = menu?.Menu?.Categories.FirstOrDefault(c => c.Id == categoryId);
            List<MenuCategory> categories = new List<MenuCategory> { category };
            categories.AddRange(GetSideCategories(category));

            // A lazy query, so it is enumerated again for each category test of each product.
            var sideCategoryIds = categories.Select(s => s.Id);
            // A product is included when any one of its categories is in the set.
            var products = menu?.Menu?.Products.Where(p => p.Categories.Any(c => sideCategoryIds.Contains(c.Id))).ToList();
            foreach (var product in products)
            {
                //It can be several sauce products
                //So set up category by product category
                var productCategory = categories.FirstOrDefault(s => s.Id == product.Categories?.FirstOrDefault()?.Id);

                result.Add(new MenuProductCategoryLookup(product, null, productCategory));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Wraps and bowls use a 135x180 image, and everything else, or no build, uses 128x96.
        /// </summary>
        private int GetItemImageWidth(MenuBuild build)
        {
            int imageWidth = 128;

            if (build?.BuildType == BuildType.Wrap ||
                build?.BuildType == BuildType.BurritoBowl ||
                build?.BuildType == BuildType.Bowl)
            {
                imageWidth = 135;
            }

            return imageWidth;
        }


        private int GetItemImageHeight(MenuBuild build)
        {
            // Paired with GetItemImageWidth: the same three build types switch the height to 180.
            int imageHeight = 96;

            if (build?.BuildType == BuildType.Wrap ||
                build?.BuildType == BuildType.BurritoBowl ||
                build?.BuildType == BuildType.Bowl)
            {
                imageHeight = 180;
            }

            return imageHeight;
        }


        /// <summary>
        /// To get product image url to be used for the product item
        /// </summary>
        /// <param name="productBuildType"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        private string GetProductImageUrl(BuildType productBuildType, MenuProduct product)
        {
            // Overwritten on every path of the switch below.
            MediaType mediaType = MediaType.SquarePreview;

            string imageUrl = null;

            // A cancelled load gets no URL, the same result as a product without a matching image.
            if (this.CancellationSource?.IsCancellationRequested == true)
                return imageUrl;

            // Subs and breakfast use the options background, while every other build type, None
            // included, uses the category main background; for example, a Salad looks for
            // CategoryMainBackground.
            switch (productBuildType)
            {
                case BuildType.SubFootlong:
                case BuildType.Breakfast:
                case BuildType.SubSixInchBuildable:
                case BuildType.SubFootlongBuildable:
                    mediaType = MediaType.OptionsBackground;
                    break;
                default:
                    mediaType = MediaType.CategoryMainBackground;
                    break;
            }

            var image = product?.Images?.FirstOrDefault(p => p.MediaType == mediaType)?.ImageUrl;
            if (!string.IsNullOrEmpty(image))
            {
                // The stored path is appended directly to the base URL; no separator is added
                // here.
                imageUrl = m_ImageBaseUrl + image;
            }

            return imageUrl;
        }

        private string GetImagePlaceholderResource(CategoryTypes categoryType, BuildType productBuildType)
        {
            string placeholderResource = null;

            string fileName = null;

            switch (productBuildType)
            {
                case BuildType.SubFootlong:
                case BuildType.Breakfast:
                case BuildType.SubSixInchBuildable:
                case BuildType.SubFootlongBuildable:
                    fileName = "Sub6Inch";
                    break;
                case BuildType.Salad:
                case BuildType.SaladBuildable:
                case BuildType.SaladPredefined:
                    fileName = "Salad";
                    break;
                case BuildType.Wrap:
                case BuildType.BurritoBowl:
                case BuildType.Bowl:
                    fileName = "Wrap";
                    break;
                case BuildType.KidsPak:
                    fileName = "KidsPak";
                    break;
                case BuildType.Catering:
                    fileName = "Catering";
                    break;
                default:
                    break;
            }

            // Consulted only when the build type gave no file, so a Wrap build in the Salads
            // category still gets "Wrap".
            if (fileName == null)
            {
                switch (categoryType)
                {
                    case CategoryTypes.Footlongs:
                        fileName = "Sub6Inch";
                        break;
                    case CategoryTypes.Salads:
                        fileName = "Salad";
                        break;
                    case CategoryTypes.Wraps:
                        fileName = "Wrap";
                        break;
                    case CategoryTypes.Sides:
                    // CareCategoryId shares the Sides placeholder.
                    case CategoryTypes.CareCategoryId:
                        fileName = "Sides";
                        break;
                    case CategoryTypes.KidsPaks:
                        fileName = "KidsPak";
                        break;
                    case CategoryTypes.Chips:
                        fileName = "Chips";
                        break;
                    case CategoryTypes.Snacks:
                        fileName = "Snacks";
                        break;
                    case CategoryTypes.Drinks:
                        fileName = "Drink";
                        break;
                    case CategoryTypes.Toasties:
                        fileName = "Toasties";
                        break;
                    case CategoryTypes.Catering:
                        fileName = "Catering";
                        break;
                    default:
                        break;
                }
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                placeholderResource = "resource://" +
                    m_ResourceAssemblyName + $".Media.Menu.PlaceholderImages.{fileName}.png?assembly=" + m_ResourceAssemblyName;
            }
            return placeholderResource;
        }

        /// <summary>
        /// True when any of the eight option groups is present. A null build or null Options gives
        /// false, which LoadDataAsync reads as a product with nothing to choose.
        /// </summary>
        private bool BuildHasOptions(MenuBuild build)
        {
            return (build != null && build.Options != null &&
                (build.Options.Bread != null || build.Options.Cheese != null ||
                build.Options.Extra != null || build.Options.Protein != null ||
                build.Options.Sauce != null || build.Options.Seasonings != null ||
                build.Options.Vegetable != null ||
                build.Options.Other != null));
        }

        /// <summary>
        /// loads the pill nest categories - categories on the top of the page
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="menu"></param>
        /// <param name="settingsCategories"></param>
        /// <param name="appState"></param>
        private void LoadPillNestCategories(string categoryId, LocationMenuCache menu, List<CategorySettings> settingsCategories, ApplicationState appState)
        {
            // Order in the row: Favourites, Offers, Recent, then the menu categories by SortOrder.
            List<CategoryPill> pillCategories = new List<CategoryPill>();

            // Add Favourites & Offers & Recent
            if (appState != null)
            {
                // Reached only with an app state; without one, the row holds the menu categories
                // alone.
                pillCategories.Add(new CategoryPill()
                {
                    CategoryId = FavouritesCategoryId,
                    CategoryName = AppResources.CategoriesPage.Favourites,
                    IsActive = FavouritesCategoryId == categoryId
                });
                // The Offers pill also needs the voucher module to be switched on.
                if (Modules.Voucher)
                {
                    pillCategories.Add(new CategoryPill()
                    {
                        CategoryId = OffersCategoryId,
                        CategoryName = AppResources.CategoriesPage.Offers,
                        IsActive = OffersCategoryId == categoryId
                    });
                }
                pillCategories.Add(new CategoryPill()
                {
                    CategoryId = RecentCategoryId,
                    CategoryName = AppResources.CategoriesPage.Recent,
                    IsActive = RecentCategoryId == categoryId
                });
            }

            // Add categories from menu service
            var menuCategories = menu?.Menu?.Categories
                ?.OrderBy(x => x.SortOrder)
                .Select(x => new CategoryPill()
                {
                    CategoryId = x.Id,
                    CategoryName = GetCategoryName(x.Name, x.Id, settingsCategories),
                    IsActive = x.Id == categoryId
                });
            // Menu pills take their names from GetCategoryName, so a settings override replaces
            // the menu's name.
            pillCategories.AddRange(menuCategories);

            Device.BeginInvokeOnMainThread(() =>
            {
                // A new collection replaces the bound one, and each pill is then copied in with
                // IsActive recomputed, so the views get instances created on the UI thread.
                this.Categories = new ObservableCollection<CategoryPill>();
                foreach (var category in pillCategories)
                {
                    this.Categories.Add(new CategoryPill() 
                    { 
                        CategoryId = category.CategoryId,
                        CategoryName = category.CategoryName,
                        IsActive = category.CategoryId == categoryId,
                    });

                    if (category.CategoryId == categoryId)
                    {
                        // Analytics record the navigation once, for the pill whose id matches; a
                        // member pill such as Recent is tracked too when the app state put it in
                        // the row.
                        TrackCategoryNavigation(category.CategoryId, category.CategoryName);
                    }
                }
            });
        }

        private void TrackCategoryNavigation(string categoryId, string categoryName)
        {
            //Track current category
            AnalyticsServiceHelper.TrackCategoryNavigation(PageType.Category, categoryId, categoryName);
        }

        /// <summary>
        /// gets name for a category based on settings or default
        /// </summary>
        /// <param name="nameFromMenu"></param>
        /// <param name="categoryId"></param>
        /// <param name="SettingsCategories"></param>
        /// <returns></returns>
        private string GetCategoryName(string nameFromMenu, string categoryId, List<CategorySettings> SettingsCategories)
        {
            string result = string.Empty;
            // Example: a settings entry that is visible, with OverrideCategoryName set and Name
            // "Hot Subs", shows "Hot Subs". A visible entry without the override, a hidden entry,
            // or no entry shows the menu's name.
            CategorySettings categorySettings = SettingsCategories.FirstOrDefault(x => x.Id == categoryId);
            if (categorySettings != null)
            {
                if (categorySettings.IsVisible && categorySettings.OverrideCategoryName)
                {
                    result = categorySettings.Name;
                }
                else
                {
                    result = nameFromMenu;
                }
            }
            else
            {
                result = nameFromMenu;
            }

            return result;
        }

        /// <summary>
        /// navigation on product clicked
        /// </summary>
        /// <param name="obj"></param>
        private void ProductSelected(object obj)
        {
            // The bound parameter's string form is taken as the product id for the edit page.
            if (obj != null)
            {
                // go to product options page
                string productId = obj.ToString();
                NavigationHelper.GoTo(PageType.OrderEdit, productId);
            }
        }

        private void CategorySelected(object obj)
        {
            try
            {
                // cancel any ongoing background requests
                if (this.CancellationSource != null)
                {
                    // Cancels the running load's source before a new one is made.
                    if (this.CancellationSource.Token.CanBeCanceled)
                    {
                        this.CancellationSource.Cancel();
                    }
                }

                // The new source is in place before LoadCategory, so the coming load reads an
                // uncancelled token.
                this.CancellationSource = new CancellationTokenSource();

 
                // load/refresh products for this category
                if (obj is string category &&
                    !string.IsNullOrEmpty(category))
                {
                    // Choosing the pill already on show does not reload.
                    if (m_CurrentCategoryId != category) 
                    {
                        // Updated before the event and the load, since IsOffers compares against
                        // it during the load.
                        m_CurrentCategoryId = category;
                        CategoryChanged?.Invoke(this, category);
                        LoadCategory(category);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported and swallowed, so a failed tap leaves the page as it is.
                AppCenterHelper.TrackException(ex, PageType.Category);
            }
        }

        /// <summary>
        /// loads categories whenever loaded
        /// </summary>
        /// <param name="categoryId"></param>
        private void LoadCategory(string categoryId)
        {
            // run the page loading in the background
            this.BeginWorkAsync(this.LoadDataAsync, categoryId).ConfigureAwait(false);
        }

        public void GoBack()
        {
            // While the sticky cart is shown, a "CART_MODIFIED" message goes out through
            // MessagingCenter before the page is left.
            if (ShowStickyCart)
            {
                MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");
            }
            // During a game offer claim, the flag is cleared and the home page becomes the new
            // root instead of the usual pop.
            if (ApplicationModel.Instance.GameOfferClaimInProgress)
            {
                ApplicationModel.Instance.GameOfferClaimInProgress = false;
                NavigationHelper.GoToRootPage(new Views.HomePage());
            }
            else
            {
                NavigationHelper.GoBack(true);
            }
        }

        private void VoucherTapped(object obj)
        {
            if (obj != null)
            {
                // The tapped object itself is the navigation parameter for the member offer page.
                NavigationHelper.GoTo(PageType.NornenorMemberOffer, obj);
            }
        }

        private void SetRecentImageProperties(RecentOrderItem recentOrderItem, MenuProduct product, MenuBuild productBuild, bool isMenuItemAvailable = true, ApplicationSettings settings = null, BuildType? buildType = null, String categoryId = null, MenuOption option = null)
        {
            Peltebex.Order.Models.MediaType mediaType;
            String resource = null;
            // A null build counts as None and takes the default branch, which sets no placeholder.
            switch (productBuild?.BuildType ?? BuildType.None)
            {
                case BuildType.SubFootlong:
                case BuildType.Breakfast:
                case BuildType.SubSixInchBuildable:
                case BuildType.SubFootlongBuildable:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    // Breakfast subs are told apart by the item's own category type, not by the
                    // build type.
                    if (recentOrderItem.ProductCategoryType == CategoryTypes.Breakfast)
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.SubFootlong_Breakfast.png, " + m_ResourceAssemblyName;
                        recentOrderItem.ProductPlaceholderImageResource = resource;
                    }
                    else
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.SubFootlong.png, " + m_ResourceAssemblyName;
                        recentOrderItem.ProductPlaceholderImageResource = resource;
                    }
                    break;
                case BuildType.KidsPak:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.KidsPak.png, " + m_ResourceAssemblyName;
                    recentOrderItem.ProductPlaceholderImageResource = resource;
                    break;
                case BuildType.Salad:
                case BuildType.SaladBuildable:
                case BuildType.SaladPredefined:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Salad.png, " + m_ResourceAssemblyName;
                    recentOrderItem.ProductPlaceholderImageResource = resource;
                    break;
                case BuildType.Wrap:
                case BuildType.BurritoBowl:
                case BuildType.Bowl:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Wrap.png, " + m_ResourceAssemblyName;
                    recentOrderItem.ProductPlaceholderImageResource = resource;
                    break;
                case BuildType.Catering:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Catering.png, " + m_ResourceAssemblyName;
                    recentOrderItem.ProductPlaceholderImageResource = resource;
                    break;
                case BuildType.Side:
                case BuildType.Sauces:
                case BuildType.WrapSides:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    if (recentOrderItem.ProductCategoryType == CategoryTypes.Chips)
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Chips.png, " + m_ResourceAssemblyName;
                        // Side-type builds write PlaceholderImageResource, whereas the other
                        // branches write ProductPlaceholderImageResource.
                        recentOrderItem.PlaceholderImageResource = resource;
                    }
                    else if (recentOrderItem.ProductCategoryType == CategoryTypes.Drinks)
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Drink.png, " + m_ResourceAssemblyName;
                        recentOrderItem.PlaceholderImageResource = resource;
                    }
                    else if (recentOrderItem.ProductCategoryType == CategoryTypes.Snacks)
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Snacks.png, " + m_ResourceAssemblyName;
                        recentOrderItem.PlaceholderImageResource = resource;
                    }
                    else if (recentOrderItem.ProductCategoryType == CategoryTypes.Toasties)
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Toasties.png, " + m_ResourceAssemblyName;
                        recentOrderItem.PlaceholderImageResource = resource;
                    }
                    else
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Sides.png, " + m_ResourceAssemblyName;
                        recentOrderItem.PlaceholderImageResource = resource;
                    }
                    break;
                default:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    break;
            }
            // An unavailable item gets no image URL; the settings-based placeholder below is
            // applied only when its product is also missing.
            if (!isMenuItemAvailable)
            {
                if (product == null)
                    SetRecentItemImagePlaceholderProperties(settings, recentOrderItem, buildType, categoryId);
                return;
            }
            else if (product?.Images != null)
            {
                // Example: a product with an OptionsBackgroundPreview image gets the base URL plus
                // that path; without one, ProductImageUrl is left untouched.
                var image = product.Images.FirstOrDefault(img => img.MediaType == mediaType);
                if (!string.IsNullOrEmpty(image?.ImageUrl))
                {
                    recentOrderItem.ProductImageUrl = m_ImageBaseUrl + image.ImageUrl;
                }
                // buildType is the caller's value, separate from productBuild. For sauces, the
                // chosen option's image replaces the product image, and without one the
                // placeholder picked above is used. That placeholder stays null when productBuild
                // took the default branch.
                if (buildType == BuildType.Sauces)
                {
                    if (option != null)
                    {
                        string url = GetProductOptionsImageUrl(buildType.Value, option);
                        if (string.IsNullOrEmpty(url))
                            recentOrderItem.ProductPlaceholderImageResource = resource;
                        else recentOrderItem.ProductImageUrl = GetProductOptionsImageUrl(buildType.Value, option);
                    }
                    else recentOrderItem.ProductPlaceholderImageResource = resource;
                }
            }
        }
        /// <summary>
        /// Picks a placeholder from the caller's build type. The breakfast check uses the category
        /// type found in settings by categoryId, while the side check uses the item's own category
        /// type. Build types with no case, Sauces and null among them, leave the item unchanged,
        /// and the same item is returned.
        /// </summary>
        private RecentOrderItem SetRecentItemImagePlaceholderProperties(ApplicationSettings settings, RecentOrderItem recentOrderItem, BuildType? buildType, String categoryId)
        {
            var Categories = settings?.RemoteOrder?.Presentation?.Categories;
            var category = Categories != null ? Categories.FirstOrDefault(x => x.Id == categoryId) : null;
            // With no settings or no matching entry the type is None, so a sub build takes the
            // plain sub placeholder.
            var categoryType = category?.CategoryType ?? CategoryTypes.None;
            switch (buildType)
            {
                case BuildType.SubFootlong:
                case BuildType.Breakfast:
                case BuildType.SubSixInchBuildable:
                case BuildType.SubFootlongBuildable:
                    if (categoryType == CategoryTypes.Breakfast)
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.SubFootlong_Breakfast.png, " + m_ResourceAssemblyName;
                    }
                    else
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.SubFootlong.png, " + m_ResourceAssemblyName;
                    }
                    break;
                case BuildType.KidsPak:
                    recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.KidsPak.png, " + m_ResourceAssemblyName;
                    break;
                case BuildType.Salad:
                case BuildType.SaladBuildable:
                case BuildType.SaladPredefined:
                    recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Salad.png, " + m_ResourceAssemblyName;
                    break;
                case BuildType.Wrap:
                case BuildType.BurritoBowl:
                case BuildType.Bowl:
                    recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Wrap.png, " + m_ResourceAssemblyName;
                    break;
                case BuildType.Catering:
                    recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Catering.png, " + m_ResourceAssemblyName;
                    break;
                case BuildType.WrapSides:
                case BuildType.Side:
                    if (recentOrderItem.ProductCategoryType == CategoryTypes.Chips)
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Chips.png, " + m_ResourceAssemblyName;
                    }
                    else if (recentOrderItem.ProductCategoryType == CategoryTypes.Drinks)
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Drink.png, " + m_ResourceAssemblyName;
                    }
                    else if (recentOrderItem.ProductCategoryType == CategoryTypes.Snacks)
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Snacks.png, " + m_ResourceAssemblyName;
                    }
                    else if (recentOrderItem.ProductCategoryType == CategoryTypes.Toasties)
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Toasties.png, " + m_ResourceAssemblyName;
                    }
                    else
                    {
                        recentOrderItem.ProductPlaceholderImageResource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Sides.png, " + m_ResourceAssemblyName;
                    }
                    break;
                default:
                    break;
            }
            return recentOrderItem;
        }

        #endregion
    }


}
