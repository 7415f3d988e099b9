using Simplicity.UI.XF;
using Simplicity.UI.XF.Controls;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Resources;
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
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PriroTix.UI.ViewModels
{
    public partial class OrderCategoryViewModel : BaseOrderViewModel
    {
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
            // This is a depth-first walk: each child is added before its own descendants. For
            // example, Sides with child Cookies that has child SubCookies yields [Cookies,
            // SubCookies]. The starting category itself is not included.
            var result = new List<MenuCategory>();
            if (category?.Categories?.Any() == true)
            {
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
            var category = menu?.Menu?.Categories.FirstOrDefault(c => c.Id == categoryId);
            // The chosen top-level category is included along with all of its nested side
            // categories, so products filed directly under it are found too.
            List<MenuCategory> categories = new List<MenuCategory> { category };
            categories.AddRange(GetSideCategories(category));

            var sideCategoryIds = categories.Select(s => s.Id);
            // A product is included if any of its categories is in the side tree. Its display
            // category is then taken only from its first category, so it can be null when that
            // first category lies outside the tree.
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
        /// load product items in this particular category
        /// </summary>
        /// <param name="category"></param>
        /// <param name="categorySettings"></param>
        /// <param name="menu"></param>
        /// <param name="settingsCategories"></param>
        /// <returns></returns>
        private async Task LoadProductsForCategory(string category, CategorySettings categorySettings, LocationMenuCache menu, List<CategorySettings> settingsCategories)
        {
            // An Id from the settings takes priority over the raw category string. An empty
            // result, or a cancelled load, leaves Products unchanged.
            var categoryId = categorySettings?.Id ?? category;

            if (string.IsNullOrEmpty(categoryId) || CancellationSource.IsCancellationRequested)
                return;

            // Extracted this method to get the cart based on the restaurant menu type
            var cart = GetCartData();

            System.Collections.Generic.IEnumerable<Peltebex.Order.Models.MenuProductCategoryLookup> menuProducts = null;
            if (IsSides)
            {
                menuProducts = FindSideProducts(menu, categoryId);
            }
            else
            {
                menuProducts = menu?.Menu?.FindProductsByCategory(categoryId);
            }

            // The first load waits 1000 ms and later loads wait 300 ms. This happens before the
            // collection is replaced, so a category change during the wait can still be overtaken
            // by this earlier load.
            if (m_IsFirstLoad)
            {
                m_IsFirstLoad = false;

                // this delay helps to improve the load and navigation when navigating from the dashboard to the menu consecutively
                // bug fix: #47
                await Task.Delay(1000);
            }
            else
            {
                await Task.Delay(300);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // The list is always replaced with a new collection on the UI thread. Favourites
                // and Recent end up with an empty product list here because their items are loaded
                // elsewhere.
                this.Products = new ObservableCollection<ProductItem>();

                switch (categorySettings?.CategoryType)
                {
                    case CategoryTypes.Favourites:
                    case CategoryTypes.Recent:
                        break;
                    case CategoryTypes.Sides:
                    case CategoryTypes.Snacks:
                    case CategoryTypes.Drinks:
                    case CategoryTypes.Chips:
                    case CategoryTypes.Toasties:
                    case CategoryTypes.Combos:
                    case CategoryTypes.CateringAddons:
                    default:
                        // This guards categories that have no products. The item below uses
                        // categorySettings.Id, so it expects settings to be present for any
                        // category that has products.
                        if (menuProducts?.Any() == true) //fix for the crash when trying to open products in categories without products
                        {
                            foreach (var productItem in menuProducts)
                            {
                                var item = new ProductItem
                                {
                                    CategoryTypes = this.CategoryType,
                                    IncludeOffers = false,
                                    Image = productItem.Product.Images.FirstOrDefault(p => p.MediaType == MediaType.SquarePreview)?.ImageUrl ?? "whocares",
                                    ProductId = productItem.Product?.Id,
                                    MenuCategoryId = categorySettings.Id,
                                    Price = productItem.Product?.Price?.ToString("f2"),
                                    ProductName = productItem.Product?.Name,
                                    IsCatering = false,
                                };
                                this.Products.Add(item);
                            }
                        }

                        break;
                }
                RaisePropertyChanged(nameof(Products));
            });
        }

        /// <summary>
        /// Wraps and bowls use a 135x180 image, and everything else uses 128x96.
        /// </summary>
        private int GetItemImageWidth(MenuBuild build)
        {
            int imageWidth = 128;

            if (build.BuildType == BuildType.Wrap ||
                build.BuildType == BuildType.BurritoBowl ||
                build.BuildType == BuildType.Bowl)
            {
                imageWidth = 135;
            }

            return imageWidth;
        }


        private int GetItemImageHeight(MenuBuild build)
        {
            int imageHeight = 96;

            if (build.BuildType == BuildType.Wrap ||
                build.BuildType == BuildType.BurritoBowl ||
                build.BuildType == BuildType.Bowl)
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
            MediaType mediaType = MediaType.SquarePreview;

            string imageUrl = null;

            // Once the load is cancelled, null is returned, meaning no image.
            if (this.CancellationSource?.IsCancellationRequested == true)
                return imageUrl;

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
                // Menu image paths are relative and are joined onto m_ImageBaseUrl. An empty path
                // gives null, not the bare base URL.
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

            // The build type takes priority. The category type is only used when the build type
            // matched none of the cases.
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
            // The fixed pills come first, in the order Favourites, Offers (only with the Voucher
            // module) and Recent, and only when appState is present. Menu categories follow them,
            // sorted by SortOrder.
            List<CategoryPill> pillCategories = new List<CategoryPill>();

            // Add Favourites & Offers & Recent
            if (appState != null)
            {
                pillCategories.Add(new CategoryPill()
                {
                    CategoryId = "Favourites",
                    CategoryName = AppResources.CategoriesPage.Favourites,
                    IsActive = "Favourites" == categoryId
                });
                if (Modules.Voucher)
                {
                    pillCategories.Add(new CategoryPill()
                    {
                        CategoryId = "Offers",
                        CategoryName = AppResources.CategoriesPage.Offers,
                        IsActive = "Offers" == categoryId
                    });
                }
                pillCategories.Add(new CategoryPill()
                {
                    CategoryId = "Recent",
                    CategoryName = AppResources.CategoriesPage.Recent,
                    IsActive = "Recent" == categoryId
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
            // AddRange throws on null, so this expects the menu and its categories to be present.
            pillCategories.AddRange(menuCategories);

            Device.BeginInvokeOnMainThread(() =>
            {
                this.Categories = new ObservableCollection<CategoryPill>();
                foreach (var category in pillCategories)
                {
                    // Copies of the pills are added so that IsActive is worked out again against
                    // categoryId on the UI thread. Analytics fires once, for the matching pill
                    // only.
                    this.Categories.Add(new CategoryPill() 
                    { 
                        CategoryId = category.CategoryId,
                        CategoryName = category.CategoryName,
                        IsActive = category.CategoryId == categoryId,
                    });

                    if (category.CategoryId == categoryId)
                    {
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
            // SettingsCategories must not be null. An override name is used only when the setting
            // is both visible and marked to override. Otherwise the menu name is used.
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
                    // The previous load is cancelled before a new source is created, so older
                    // loads check a token that has already been cancelled and stop.
                    if (this.CancellationSource.Token.CanBeCanceled)
                    {
                        this.CancellationSource.Cancel();
                    }
                }

                this.CancellationSource = new CancellationTokenSource();

 
                // load/refresh products for this category
                if (obj is string category &&
                    !string.IsNullOrEmpty(category))
                {
                    // Choosing the same category again does nothing, but the previous source has
                    // still been cancelled and replaced above.
                    if (m_CurrentCategoryId != category) 
                    {
                        m_CurrentCategoryId = category;
                        CategoryChanged?.Invoke(this, category);
                        LoadCatagory(category);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed so that tapping a pill never crashes the
                // page.
                AppCenterHelper.TrackException(ex, PageType.Category);
            }
        }

        /// <summary>
        /// loads categories whenever loaded
        /// </summary>
        /// <param name="categoryId"></param>
        private void LoadCatagory(string categoryId)
        {
            // run the page loading in the background
            this.BeginWorkAsync(this.LoadDataAsync, categoryId).ConfigureAwait(false);
        }

        public void GoBack()
        {
            // This tells listeners that the cart may have changed before leaving the page.
            if (ShowStickyCart)
            {
                MessagingCenter.Send(new MessageCenterData(), "CART_MODIFIED");
            }
            // A pending game offer claim is cleared and sends the user to a new HomePage root
            // instead of going back.
            if (ApplicationModel.Instance.GameOfferClaimInProgress)
            {
                ApplicationModel.Instance.GameOfferClaimInProgress = false;
                NavigationHelper.GoToRootPage(new HomePage());
            }
            else
            {
                NavigationHelper.GoBack(true);
            }
        }

        private async Task GetOffers(ApplicationState appState, Request request, string voucherOffset = null)
        {
            if (appState != null && appState.RestaurantModel != null &&
            request != null && await GetToken(appState))
            {
                const string filter = "$select=id,title,description&"
                + "$filter=contains(mobilestoreindex,'1') and offertype eq 1&"
                + "$orderby=createddate desc";
                var offers = await RemoteCommandHelper.GetOfferV2List(request,
                appState.RestaurantModel.Number.Substring(2), filter, System.Threading.CancellationToken.None, null, voucherOffset).ConfigureAwait(true);
                if (offers != null && offers.IsSucceed && offers.Result != null)
                {
                    var count = offers.Result.OfferCount;
                    AdjustOffersCount(count);
                }

            }
        }

        private void VoucherTapped(object obj)
        {
            if (obj != null)
            {
                NavigationHelper.GoTo(PageType.NornenorMemberOffer, obj);
            }
        }

        private async Task GetRecentOrders(ApplicationState appState, Request request, ApplicationSettings settings, LocationMenuCache menu, string categoryId, string restaurantId)
        {
            if (appState != null && appState.RestaurantModel != null &&
            request != null)
            {
                // Recent orders are fetched for restaurantId. The same id is used as the key in
                // each order's MenuEntries below.
                var recentOrders = await RemoteCommandHelper.GetLastCustomerOrder(request,
                restaurantId, false, false).ConfigureAwait(true);
                if (recentOrders != null && recentOrders.IsSucceed && recentOrders.Result != null && recentOrders.Result.Any())
                {
                    // Orders with no entries on their first restaurant menu are handed off
                    // separately, but they are not removed from the list. They are also left out
                    // of buildableOrders and oneClickOrderProducts, so they never show as recent
                    // items.
                    var notAvailableItems = recentOrders.Result.Where(ord => ord.RestaurantMenus?.FirstOrDefault()?.MenuEntries == null).ToList();
                    if (notAvailableItems.Any())
                    {
                        await LoadNotAvailableItems(appState, notAvailableItems);
                    }
                    var buildableOrders = recentOrders.Result.Where(ord => ord.RestaurantMenus?.FirstOrDefault()?.MenuEntries != null && ord.BuildCode != null).ToList();
                    var oneClickOrderProducts = recentOrders.Result.Where(ord => ord.RestaurantMenus?.FirstOrDefault()?.MenuEntries != null && ord.BuildCode == null).ToList();
                    var offersProducts = new List<CustomerOrder>();
                    var offersBuildableProducts = new List<CustomerOrder>();
                    if (offers != null)
                    {
                        if (offers.IsSucceed && offers.Result != null)
                        {
                            if (offers.Result.GameOffers != null && offers.Result.GameOffers.Any())
                            {
                                var gameOffers = offers.Result.GameOffers;
                                // Game-offer matches are pulled out of each list before the lists
                                // are combined. This lets offer items come first in the display
                                // order while never appearing twice.
                                offersBuildableProducts = buildableOrders.Where(ord => gameOffers.Any(offer => ord.CatalogItemId == offer.CatalogItemId)).ToList();
                                buildableOrders = buildableOrders.Where(ord => !gameOffers.Any(offer => ord.CatalogItemId == offer.CatalogItemId)).ToList();

                                offersProducts = oneClickOrderProducts.Where(ord => gameOffers.Any(offer => ord.CatalogItemId == offer.CatalogItemId)).ToList();
                                oneClickOrderProducts = oneClickOrderProducts.Where(ord => !gameOffers.Any(offer => ord.CatalogItemId == offer.CatalogItemId)).ToList();
                            }
                        }
                        else
                        {
                            // A failed offers result refreshes the token and leaves every order in
                            // the non-offer lists.
                            await RefreshToken(appState);
                        }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        RecentOrders = new ObservableCollection<RecentOrderItem>();

                        //Fetch Recent Orders
                        System.Collections.Generic.List<CustomerOrder> orders = new System.Collections.Generic.List<CustomerOrder>();
                        // The order of these AddRange calls sets the display order: offer builds,
                        // then offer one-click items, then ordinary builds, then ordinary
                        // one-click items. The Id values handed out below follow this order,
                        // starting at 1.
                        if (offersBuildableProducts != null && offersBuildableProducts.Any())
                        {
                            orders.AddRange(offersBuildableProducts);
                        }
                        if (offersProducts != null && offersProducts.Any())
                        {
                            orders.AddRange(offersProducts);
                        }
                        if (buildableOrders != null && buildableOrders.Any())
                        {
                            orders.AddRange(buildableOrders);
                        }
                        if (oneClickOrderProducts != null && oneClickOrderProducts.Any())
                        {
                            orders.AddRange(oneClickOrderProducts);
                        }
                        if ((menu != null && menu.Menu != null))
                        {
                            int index = 1;
                            foreach (var order in orders)
                            {
                                double productDefaultPrice = 0;
                                bool isMenuItemAvailable = true;
                                RestaurantMenuData menuRestaurantProduct = null;
                                var restaurantMenus = order.RestaurantMenus;
                                // Orders without restaurant menus are skipped without using up an
                                // index number.
                                if (restaurantMenus == null) continue;
                                // Only the first restaurant menu is checked. The break stops the
                                // loop after one TryGetValue, whether or not restaurantId was
                                // found.
                                foreach (var restaurantMenu in restaurantMenus)
                                {
                                    restaurantMenu.MenuEntries.TryGetValue(restaurantId, out menuRestaurantProduct);
                                    break;
                                }
                                Peltebex.Order.Models.MenuProduct product = null;
                                Peltebex.Order.Models.MenuBuild productBuild = null;
                                if (menuRestaurantProduct != null)
                                {
                                    //lookup product from catalog item id and size code
                                    if (string.IsNullOrEmpty(order.BuildCode))
                                        product = menu.Menu?.Products?.FirstOrDefault(p => p.Id == menuRestaurantProduct.ProductId);
                                    else product = menu.Menu?.Products?.FirstOrDefault(p => p.Id == menuRestaurantProduct.ProductId && p.Size.Code == menuRestaurantProduct.ProductSizeCode);

                                    // When the product is missing, the price comes from the
                                    // browser product's PriceForUK. If there is no browser product
                                    // either, the price is 0, and the item is marked unavailable
                                    // so that its name is blanked.
                                    if (product == null)
                                    {
                                        // This product probably got deleted from the Menu
                                        // We will get product from Product Browser for Product Price Mismatch
                                        var selectedProduct = menu.BrowserProducts.FirstOrDefault(item => item.ProductBrowserId == order.CatalogItemId);
                                        productDefaultPrice = selectedProduct != null ? selectedProduct.PriceForUK : 0;
                                        isMenuItemAvailable = false;
                                    }
                                    //lookup build from catalog item id and size code - build code
                                    if (product != null && !string.IsNullOrEmpty(order.BuildCode))
                                    {
                                        productBuild = menu.Menu.Builds.FirstOrDefault(b => b.ProductId == product.Id && b.BuildCode == order.BuildCode);
                                        if (productBuild == null)
                                        {
                                            // This build probably got deleted from the Menu
                                            // We will get product from Product Browser for Build Price Mismatch
                                            var selectedProduct = menu.BrowserProducts.FirstOrDefault(item => item.ProductBrowserId == order.CatalogItemId);
                                            productDefaultPrice = selectedProduct != null ? selectedProduct.PriceForUK : 0;
                                            isMenuItemAvailable = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // product have no entries in menu 
                                    // our menu for Product Browser has null entries as we are not sending restaurant number
                                    // getting product from Product Browser for Product Price Mismatch
                                    product = this.GetProductsForArea().FirstOrDefault(p => p.ProductBrowserId == order.CatalogItemId);
                                    isMenuItemAvailable = false;
                                }

                                if (order.BuildCode == null)
                                {
                                    RecentOrderItem recentOrderItem = new RecentOrderItem()
                                    {
                                        Id = index,
                                        ProductCategoryId = order.MenuCategoryId,
                                        ProductCategoryType = settings.RemoteOrder?.Presentation?.Categories.FirstOrDefault(x => x.Id == order.MenuCategoryId)?.CategoryType ?? CategoryTypes.None,
                                        ProductCatalogId = order.CatalogItemId,
                                        ProductName = ((isMenuItemAvailable)?(product?.Name):String.Empty) ?? $"product{index.ToString()}",
                                        Quantity = "1",
                                        ProductPricePerQuantity = product != null ? product.Price : productDefaultPrice,
                                        BuildType = BuildType.None,
                                        OrderCategoryId = categoryId,
                                    };

                                    SetRecentImageProperties(recentOrderItem, product, null, isMenuItemAvailable);

                                    RecentOrders.Add(recentOrderItem);
                                    index++;
                                }
                                else
                                {
                                    var options = productBuild?.Options?.Protein;
                                    Peltebex.Order.Models.MenuOption menuOption = null;
                                    if (options != null && options.Count > 0)
                                    {
                                        // A protein option is used only when it matches the first
                                        // protein's PropertyCode and is also Selected. It feeds
                                        // the Sauces image lookup below.
                                        menuOption = options.FirstOrDefault(item => item.ProductId == order.Sandwich?.Proteins?.FirstOrDefault()?.PropertyCode && item.Selected == true);
                                    }

                                    RecentOrderItem recentOrderItem = new RecentOrderItem()
                                    {
                                        Id = index,
                                        ProductCategoryId = order.MenuCategoryId,
                                        ProductCategoryType = settings.RemoteOrder?.Presentation?.Categories.FirstOrDefault(x => x.Id == order.MenuCategoryId)?.CategoryType ?? CategoryTypes.None,
                                        ProductCatalogId = order.CatalogItemId,
                                        ProductName = ((isMenuItemAvailable) ? (product?.Name) : String.Empty) ?? $"product{index.ToString()}",
                                        Quantity = "1",
                                        ProductPricePerQuantity = productBuild != null ? (double)productBuild.Price : productDefaultPrice,
                                        BuildType = productBuild?.BuildType ?? BuildType.None,
                                        OrderCategoryId = categoryId,
                                    };
                                    SetRecentImageProperties(recentOrderItem, product, productBuild, isMenuItemAvailable, settings, productBuild?.BuildType, order.MenuCategoryId, menuOption);

                                    RecentOrders.Add(recentOrderItem);
                                    index++;
                                }
                            }
                            
                        }

                        // To avoid showing Recent tab if no recent orders are available
                        if (RecentOrders == null || RecentOrders.Count == 0)
                        {
                            IsRecentTabVisible = false;
                        }

                        RaisePropertyChanged(nameof(RecentOrders));
                    });

                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // To avoid showing Recent tab if no recent orders are available
                        IsRecentTabVisible = false;
                    });
                }

            }
        }
        private void SetRecentImageProperties(RecentOrderItem recentOrderItem, MenuProduct product, MenuBuild productBuild, bool isMenuItemAvailable = true, ApplicationSettings settings = null, BuildType? buildType = null, String categoryId = null, MenuOption option = null)
        {
            Peltebex.Order.Models.MediaType mediaType;
            String resource = null;
            // With no build, the type is None, so the default branch picks the media type and no
            // placeholder is set here.
            switch (productBuild?.BuildType ?? BuildType.None)
            {
                case BuildType.SubFootlong:
                case BuildType.Breakfast:
                case BuildType.SubSixInchBuildable:
                case BuildType.SubFootlongBuildable:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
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
                    // Sides, sauces and wrap sides write to PlaceholderImageResource, while every
                    // other branch writes to ProductPlaceholderImageResource.
                    recentOrderItem.ProductPlaceholderImageResource = resource;
                    break;
                case BuildType.Side:
                case BuildType.Sauces:
                case BuildType.WrapSides:
                    mediaType = Peltebex.Order.Models.MediaType.OptionsBackgroundPreview;
                    if (recentOrderItem.ProductCategoryType == CategoryTypes.Chips)
                    {
                        resource = m_ResourceAssemblyName + @".Media.Menu.PlaceholderImages.Chips.png, " + m_ResourceAssemblyName;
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
            // For an unavailable item, no image URL is set. A placeholder is chosen by build and
            // category only when there is no product at all, so an item found in the area list
            // keeps whatever was set above.
            if (!isMenuItemAvailable)
            {
                if (product == null)
                    SetRecentItemImagePlaceholderProperties(settings, recentOrderItem, buildType, categoryId);
                return;
            }
            else if (product?.Images != null)
            {
                var image = product.Images.FirstOrDefault(img => img.MediaType == mediaType);
                if (!string.IsNullOrEmpty(image?.ImageUrl))
                {
                    recentOrderItem.ProductImageUrl = m_ImageBaseUrl + image.ImageUrl;
                }
                // For sauces, the selected option's image is used in place of the product image.
                // If the option has no URL, the item falls back to the placeholder resource.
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
        private RecentOrderItem SetRecentItemImagePlaceholderProperties(ApplicationSettings settings, RecentOrderItem recentOrderItem, BuildType? buildType, String categoryId)
        {
            var Categories = settings?.RemoteOrder?.Presentation?.Categories;
            var category = Categories != null ? Categories.FirstOrDefault(x => x.Id == categoryId) : null;
            var categoryType = category?.CategoryType ?? CategoryTypes.None;
            // Sauces has no case here, so sauce items that are missing from the menu get no
            // placeholder from this method.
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
                    // Unlike the caller, this method branches on the category type stored on the
                    // item, not on the categoryType it looked up from settings. That lookup is
                    // only used for breakfast subs.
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
