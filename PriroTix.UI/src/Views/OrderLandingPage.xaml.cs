/*
 * Code-behind for the ordering landing page, which builds a grid of tiles from the application
 * settings and the current menu. The view model raises events when a selected restaurant's menu
 * has downloaded or no menu is available. The first of these events triggers a single tile build.
 * That build picks the layout whose time window contains the current time. It adds the favourites,
 * offers and recent-orders tiles, then category tiles from the restaurant menu, the country menu
 * or the configured default categories, in that order of preference. Tile colours fall back from
 * per-category values to configured defaults and then to transparent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FFImageLoading;
using Simplicity.UI.XF.Layouts;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Controls;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderLandingPage : BasePage
    {
        /// <summary>
        /// Created in the constructor and also set as the BindingContext, so the XAML bindings and
        /// this code share one instance.
        /// </summary>
        private readonly OrderLandingViewModel m_ViewModel;
        /// <summary>
        /// Set after the first tile build and not cleared afterwards, so AddTiles runs at most once
        /// per page instance even if both view-model events fire.
        /// </summary>
        private bool m_TileLayoutComplete;
        private string m_DomainForImages;
        private readonly double m_PaddingLeft;
        private readonly double m_PaddingTop;
        private bool m_InitUnselectedRestaurant;

        #region Constructor

        public OrderLandingPage()
        {
            m_TileLayoutComplete = false;
            // The image domain is read once, when the page is built, from the entry named
            // "Peltebex".
            m_DomainForImages = Core.Config.AppSettings.DomainNames.FirstOrDefault(x => x.Name == "Peltebex").Fqdn;

            InitializeComponent();

            // Paddings are read after InitializeComponent, because the XAML-defined layout must
            // exist before they can be measured.
            m_PaddingLeft = GetPaddingLeft();
            m_PaddingTop = GetPaddingTop();
            // The same view model instance is kept in the field and used for binding, so commands
            // run from code and from the UI act on the same state.
            BindingContext = m_ViewModel = new OrderLandingViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
           
            // Removing each handler before adding it keeps exactly one subscription even if the
            // handler was already attached, so a tile build or cart reload is never triggered
            // twice by one event.
            m_ViewModel.SelectedRestaurantMenuDownloaded -= ViewModelOnSelectedRestaurantMenuDownloaded;
            m_ViewModel.SelectedRestaurantMenuDownloaded += ViewModelOnSelectedRestaurantMenuDownloaded;
     
            m_ViewModel.MenuUnavailable -= ViewModelOnMenuUnavailable;
            m_ViewModel.MenuUnavailable += ViewModelOnMenuUnavailable;

            // Starts false so that leaving the page before any navigation request runs the view
            // model's Disappearing logic in OnDisappearing.
            m_ViewModel.IsNavigatingToOtherPage = false;
   
            // Layout button for selecting a store.
            PickupLocationLayout.SizeChanged -= PickupLocationLayoutOnSizeChanged;
            // Resizing the store-picker layout raises PickupLocationLayoutOnSizeChanged each time
            // its size changes.
            PickupLocationLayout.SizeChanged += PickupLocationLayoutOnSizeChanged;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Keeps the tab bar in sync, starts the view model's timers and checks, and refreshes the
        /// header height and cart each time the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            // Activates the second tab only when it is not already active, so returning to this
            // page does not reset an active tab again.
            if (!ApplicationModel.Instance.TabBarViewModel.TabBarMenuItem2.IsActive)
            {
                ApplicationModel.Instance.TabBarViewModel.SetOption2ActiveOnMenu();
            }

            // Both commands run before base.OnAppearing, so their work starts before any appearing
            // handlers run.
            m_ViewModel.StartUserActivityTimerCommand.Execute(null);
            m_ViewModel.CheckMealTimeAndAppDateCommand.Execute(null);


            base.OnAppearing();

            // The header height is recomputed on each appearance because the header can change
            // size between visits.
            m_ViewModel.HeaderHeight = GetHeaderHeight();        
            m_ViewModel.LoadCartData(PageType.OrderLanding);

            // The second location line is refreshed only when a restaurant name is set, so an
            // empty or null selection leaves it unchanged.
            if (!string.IsNullOrEmpty(m_ViewModel.SelectedRestaurant))
            {
                m_ViewModel.SetLocationInfoLine2();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // When the page is being covered by a page this one navigated to, the view model's
            // Disappearing is skipped, so its state survives the return trip.
            if (!m_ViewModel.IsNavigatingToOtherPage)
                m_ViewModel.Disappearing();
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Runs when no menu could be obtained; tiles are still built, because AddTiles then falls
        /// back to the country menu or to the default category tiles.
        /// </summary>
        private void ViewModelOnMenuUnavailable(object sender, EventArgs e)
        {
            if (!m_TileLayoutComplete)
            {
                AddTiles();
                m_TileLayoutComplete = true;
            } 

            // Clears the navigation flag so a later departure from the page runs the Disappearing
            // logic again.
            m_ViewModel.IsNavigatingToOtherPage = false;
        }

        /// <summary>
        /// Detaches itself on the first call, so one subscription handles exactly one popup
        /// dismissal.
        /// </summary>
        private void ViewModelOnPopupDismissed(object sender, EventArgs e)
        {

            m_ViewModel.PopupDismissed -= ViewModelOnPopupDismissed;

            if (m_InitUnselectedRestaurant)
            {
                m_InitUnselectedRestaurant = false;
            }
        }

        /// <summary>
        /// Runs when the selected restaurant's menu is available. It builds the tiles once,
        /// refreshes the header height and reloads the cart for that restaurant.
        /// </summary>
        private void ViewModelOnSelectedRestaurantMenuDownloaded(object sender, EventArgs e)
        {
            if (!m_TileLayoutComplete)
            {
                AddTiles();
                m_TileLayoutComplete = true;
            }

            // Recomputed here as well as in OnAppearing, since the menu arriving can change the
            // header contents.
            m_ViewModel.HeaderHeight = GetHeaderHeight();

            if (m_ViewModel.CurrentRestaurant != null)
            {
                // The cart reload is posted to the UI thread because this event may be raised from
                // a background download.
                Device.InvokeOnMainThreadAsync(() =>
                {
                    m_ViewModel.LoadCartData(PageType.OrderLanding);
                });
            }
        }

        #endregion

        #region Views

        /// <summary>
        /// Chooses the active layout by time of day, adds the account tiles and then the category
        /// tiles, all while layout is suspended.
        /// </summary>
        private void AddTiles()
        {
            var appSettings = m_ViewModel.GetApplicationSettings();
            
            // Both values are taken from local time; today is midnight of the current date and is
            // the base for every window.
            var today = DateTime.Now.Date;
            var now = DateTime.Now;
            LayoutSettings tileLayout = null;

            // Suspending layout lets all the tiles be added in one pass; the finally block resumes
            // it even if building a tile throws.
            TileLayout.SuspendLayout();

            try
            {
                // Existing children are removed first, so a rebuild never leaves duplicate tiles.
                TileLayout.Children.Clear();

                foreach (var layout in appSettings.RemoteOrder.Presentation.Layouts)
                {
                    // Each layout's StartTime and EndTime are offsets from midnight, and the first
                    // layout whose window contains now wins.
                    var start = today.Add(layout.StartTime);
                    DateTime end;

                    // this is a special case for offering early desserts - future versions should not have this one-off
                    if (layout.EndTime < layout.StartTime)
                    {
                        // take current time into consideration; if it's past noon, we're obviously talking about today
                        // if it's before noon, we're talking about yesterday's desserts
                        if (now.Hour > 12)
                        {
                            // Example: a window from 22:00 to 02:00 checked at 23:30 (hour 23)
                            // becomes today 22:00 to tomorrow 02:00, so the layout is chosen.
                            end = today.AddDays(1).Add(layout.EndTime);
                        }
                        else
                        {
                            // Example: the same 22:00 to 02:00 window checked at 01:00 becomes
                            // yesterday 22:00 to today 02:00. Hour 12 also lands here, so at 12:30
                            // the end of 02:00 has passed and the layout is skipped.
                            start = today.AddDays(-1).Add(layout.StartTime);
                            end = today.Add(layout.EndTime);
                        }
                    }
                    else
                    {
                        end = today.Add(layout.EndTime);
                    }

                    // Both bounds are inclusive; a plain window of 11:00 to 14:00 matches exactly
                    // at 11:00 and at 14:00.
                    if (now < start || now > end)
                    {
                        continue;
                    }

                    tileLayout = layout;
                    break;
                }

                // With no matching layout an empty one is used, so no account tiles are added and
                // category tiles fall back to defaults where a tile is not required.
                if (tileLayout == null)
                {
                    tileLayout = new LayoutSettings { Tiles = new List<TileLayoutSettings>() };
                }

                // The fixed account tiles are added in the order the layout lists them; other tile
                // types are ignored here and handled by the category methods below.
                foreach (var tile in tileLayout.Tiles)
                {
                    switch (tile.TileType)
                    {
                        case TileTypes.Favourites:
                            CreateFavoritesTile(tile);
                            break;
                        case TileTypes.Offers:
                            CreateOffersTile(tile);
                            break;
                        case TileTypes.RecentOrders:
                            CreateRecentOrdersTile(tile);
                            break;
                    }
                }

                // Check for available menu
                var menu = m_ViewModel.GetCountryMenu(); 

                // A selected restaurant's menu takes priority. The country menu is used only if it
                // has at least one category, and the configured defaults are used otherwise.
                if (m_ViewModel.IsRestaurantSelected() && m_ViewModel.RestaurantMenuCategories != null)
                {
                    // If a restaurant is selected then use the restaurant's menu.
                    AddTilesForLocationMenu(appSettings, tileLayout, m_ViewModel.RestaurantMenuCategories);
                }
                else if (menu?.Categories != null && menu.Categories.Any())
                {
                    AddTilesForCountryMenu(appSettings, tileLayout, menu.Categories);
                }
                else
                {
                    AddDefaultTiles(appSettings, tileLayout);
                }
            }
            finally
            {
                // Resumes layout in every case, so the grid never stays suspended after an error.
                TileLayout.ResumeLayout();
            }
        }

        /// <summary>
        /// Shows only configured categories that are both default and visible and that have a slot
        /// in the chosen layout.
        /// </summary>
        private void AddDefaultTiles(ApplicationSettings appSettings, LayoutSettings tileLayout)
        {
         
                bool isVisibleOrDefault;
                foreach (var categorySettings in appSettings.RemoteOrder.Presentation.Categories)
                {
                    // Ids are matched with Equals, so matching is exact and case-sensitive for
                    // string ids.
                    var tile = tileLayout.Tiles.FirstOrDefault(t => categorySettings.Id.Equals(t.Id)); 
                    if (tile != null)
                    {
                        isVisibleOrDefault = categorySettings.IsDefault && categorySettings.IsVisible;
                        PrepareCategoryTile(null, categorySettings, tile, appSettings, isVisibleOrDefault);
                    }
                }
        }

        /// <summary>
        /// Builds tiles for country-menu categories in menu order, limited to categories that have
        /// both a slot in the layout and an entry in the presentation settings.
        /// </summary>
        private void AddTilesForCountryMenu(ApplicationSettings appSettings, LayoutSettings tileLayout, MenuCategory[] menuCategories)
        {
            var isVisibleOrDefault = false;
            foreach (var countryCategory in menuCategories)
            {
                // Check if the category is available for the device.
                var tile = tileLayout.Tiles.FirstOrDefault(t => countryCategory.Id.Equals(t.Id));
                // Categories without a layout slot are not shown for this device.
                if (tile == null) continue;

                // Check if the category supports online orders or is the access point for menu items eg. "Made To Order Fruit" for Korea.
                var categorySettings = appSettings.RemoteOrder.Presentation.Categories.FirstOrDefault(x => x.Id == countryCategory.Id);
                // Categories with no presentation settings are skipped, so the settings act as an
                // allow-list for the country menu.
                if (categorySettings == null) continue;

                // Both flags must be true, so a visible category that is not marked default is not
                // shown from the country menu.
                isVisibleOrDefault = categorySettings.IsDefault && categorySettings.IsVisible;
                PrepareCategoryTile(countryCategory, categorySettings, tile, appSettings, isVisibleOrDefault);
            }
        }

        /// <summary>
        /// Builds tiles for each category of the selected restaurant's menu; unlike the country
        /// path, a category without a layout slot or settings is still shown.
        /// </summary>
        private void AddTilesForLocationMenu(ApplicationSettings appSettings, LayoutSettings tileLayout, List<MenuCategory> menuCategories)
        {
            foreach (var menuCategory in menuCategories)
            {
                // Categories with a null or empty id are skipped, because the id is the key for
                // slot, settings and tile lookups.
                if (string.IsNullOrEmpty(menuCategory.Id)) continue;

                var tile = tileLayout.Tiles.FirstOrDefault(t => menuCategory.Id.Equals(t.Id));
                // The null-conditional call leaves categorySettings null when the presentation has
                // no category list.
                var categorySettings = appSettings.RemoteOrder.Presentation.Categories?.FirstOrDefault(c => menuCategory.Id.Equals(c.Id));

                if (categorySettings != null)
                {
                    // Here only visibility matters; the IsDefault flag used by the other two paths
                    // is ignored.
                    PrepareCategoryTile(menuCategory, categorySettings, tile, appSettings, categorySettings.IsVisible);
                }
                else
                {
                    // Creates a default category settings.
                    categorySettings = new CategorySettings
                    {
                        Id = menuCategory.Id,
                        IsDefault = false,
                        IsVisible = true,
                        OverrideCategoryName = false,
                        CategoryType = CategoryTypes.None,
                        Name = menuCategory.Name,
                    };

                    // The generated settings are visible with CategoryType None, so the tile gets
                    // the default colours and no placeholder image.
                    PrepareCategoryTile(menuCategory, categorySettings, tile, appSettings, categorySettings.IsVisible);
                }
            }
        }

        /// <summary>
        /// Shows the tile only when the flag is true. It builds a category from the settings when
        /// no menu category is given, which is the case for AddDefaultTiles.
        /// </summary>
        private void PrepareCategoryTile(MenuCategory category, CategorySettings categorySettings, TileLayoutSettings tileLayout, ApplicationSettings appSettings, bool isVisibleOrDefault = true)
        {
            var cat = category;

            if (isVisibleOrDefault)
            {
                // The built category takes its id, name and image URL from the settings, so the
                // tile can still be keyed and named.
                if (cat == null)
                {
                    // Creates a default menu category.
                    cat = new MenuCategory
                    {
                        Id = categorySettings.Id,
                        Name = categorySettings.Name,
                        ImageUrl = categorySettings.ImageUrl
                    };
                }
                CreateCategoryTile(cat, tileLayout, appSettings, categorySettings);
            }
        }

        /// <summary>
        /// The recent-orders tile is added only for a logged-in user, with fixed ARGB colours.
        /// </summary>
        private void CreateRecentOrdersTile(TileLayoutSettings tile)
        {
            if (m_ViewModel.IsLoggedIn())
            {
                // The constants are cast through int with unchecked and back to uint, so each
                // keeps its exact bit pattern.
                var backgroundColor = unchecked((int)0xFFDD3705);
                var shadowColor = unchecked((int)0xCC990900);
                var TextColor = unchecked((int)0xFFFFFFFF);

                var tilePresentation = new TilePresentation
                {
                    Name = AppResources.OrderLandingPage.TileRecentOrders,
                    BackgroundColor = (uint)backgroundColor,
                    ShadowColor = (uint)shadowColor,
                    TextColor = (uint)TextColor,
                };

                AddTile(tile, tilePresentation, "Recent");
            }
        }

        private void CreateOffersTile(TileLayoutSettings tile)
        {
            // Offers need both a logged-in user and the voucher module to be enabled.
            if (m_ViewModel.IsLoggedIn() && m_ViewModel.Modules.Voucher)
        {
                var backgroundColor = unchecked((int)0xFF00A7E9);
                var shadowColor = unchecked((int)0xCC0057A9);
                var TextColor = unchecked((int)0xFFFFFFFF);

                var tilePresentation = new TilePresentation
                {
                    Name = AppResources.OrderLandingPage.TileOffers,
                    BackgroundColor = (uint)backgroundColor,
                    ShadowColor = (uint)shadowColor,
                    TextColor = (uint)TextColor,
                };

                AddTile(tile, tilePresentation, "Offers");
            }
        }

        /// <summary>
        /// The favourites tile is likewise shown only to logged-in users.
        /// </summary>
        private void CreateFavoritesTile(TileLayoutSettings tile)
        { 
            if (m_ViewModel.IsLoggedIn())
            {
                var backgroundColor = unchecked((int)0xFF4C006A);
                var shadowColor = unchecked((int)0xCC120023);
                var TextColor = unchecked((int)0xFFFFFFFF);

                var tilePresentation = new TilePresentation
                {
                    Name = AppResources.OrderLandingPage.TileFavourites,
                    BackgroundColor = (uint)backgroundColor,
                    ShadowColor = (uint)shadowColor,
                    TextColor = (uint)TextColor,
                };

                AddTile(tile, tilePresentation, "Favourites");
            }
        }

        /// <summary>
        /// Returns the numeric ARGB value of Color.Transparent by parsing its hex string. It
        /// returns 0 if the parse fails or the round trip does not give back the same colour.
        /// </summary>
        private uint GetTransparentColor()
        {
            uint transparent = 0;      // fallback to transparent                        
            try
            {
                var colorArgb = Color.Transparent;
                // The leading "#" is removed because int.Parse with AllowHexSpecifier accepts only
                // hex digits.
                var colorInt = (uint)int.Parse(colorArgb.ToHex().Replace("#", ""), NumberStyles.AllowHexSpecifier);
                if (Xamarin.Forms.Color.FromUint(colorInt) == Color.Transparent)
                {
                    transparent = colorInt;
                }
            }
            catch { }

            return transparent;
        }

        /// <summary>
        /// The three setters differ only in which configured default colour they pass to
        /// SetTileColor; the null-conditional chain yields null if any settings level is absent.
        /// </summary>
        private uint SetBackgroundColor(uint? backgroundColor)
        {
            return SetTileColor(backgroundColor, ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.BackgroundColor);
        }

        private uint SetShadowColor(uint? shadowColor)
        {
            return SetTileColor(shadowColor, ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.ShadowColor);
        }

        private uint SetTextColor(uint? TextColor)
        {
            return SetTileColor(TextColor, ApplicationModel.Instance.ApplicationSettings?.AppSettings?.RemoteOrder?.Presentation?.DefaultColors?.TextColor);
        }

        /// <summary>
        /// Resolves a colour in three steps: a usable preferred colour, then the configured
        /// default, then transparent.
        /// </summary>
        private uint SetTileColor(uint? preferedColor, int? defaultColor)
        {
            // A preferred value that is null, 0 or equal to Color.Transparent counts as unset. For
            // example, a preferred 0 with a default set returns that default, cast from int to
            // uint.
            if (!preferedColor.HasValue || preferedColor.Value == 0 || Color.FromUint(preferedColor.Value) == Color.Transparent)
            {
                if (defaultColor.HasValue)
                {
                    return (uint)defaultColor.Value;
                }
                else
                {
                    return GetTransparentColor();
                }
            }
            else
            {
                return preferedColor.Value;
            }
        }

        /// <summary>
        /// Builds the presentation for one category tile: its name, colours, image shape,
        /// placeholder and image URL. It then adds the tile keyed by the category id.
        /// </summary>
        private void CreateCategoryTile(MenuCategory category, TileLayoutSettings tile, ApplicationSettings appSettings, CategorySettings categorySettings)
        { 
            if (string.IsNullOrEmpty(category.Id)) return;
            TilePresentation tilePresentation = null;
            var name = string.Empty;

            if (category != null && categorySettings != null)
            {
                // With both objects present, the settings name replaces the menu name only when
                // OverrideCategoryName is set.
                name = categorySettings.OverrideCategoryName ? categorySettings.Name : category.Name;
            }
            else if (category != null && !string.IsNullOrEmpty(category.Name))
            {
                name = category.Name;
            }
            else if (categorySettings != null)
            {
                name = categorySettings.Name;
            }

            // When settings exist, each colour goes through the preferred, default, transparent
            // fallback.
            if (categorySettings != null)
            {
                tilePresentation = new TilePresentation {
                    Name = name,
                    ImageUrl = categorySettings.ImageUrl,  
                    BackgroundColor = SetBackgroundColor((uint?)categorySettings?.Presentation?.BackgroundColor),
                    ShadowColor = SetShadowColor((uint?)categorySettings?.Presentation?.ShadowColor),
                    TextColor = SetTextColor((uint?)categorySettings?.Presentation?.TextColor),
                    CategoryType = categorySettings.CategoryType,         
                };

                if (tile != null)
                {
                    // ColumnSpan is checked first, so a slot spanning two columns and two rows
                    // uses the 1x2 image shape.
                    if (tile.ColumnSpan == 2)
                    {
                        tilePresentation.TileLayout = ImageLayoutType.CategoryTile_1x2;
                    }
                    else if (tile.RowSpan == 2)
                    {
                        tilePresentation.TileLayout = ImageLayoutType.CategoryTile_2x1;
                    }
                    else
                    {
                        tilePresentation.TileLayout = ImageLayoutType.CategoryTile_1x1;
                    }
                }
                else
                {
                    // A category without a layout slot, possible on the restaurant-menu path, is
                    // drawn as 1x1.
                    tilePresentation.TileLayout = ImageLayoutType.CategoryTile_1x1;
                }

                // Placeholder images are embedded resources named by assembly and path. The
                // Breakfast and Subs types choose between a wide image for 1x2 tiles and a
                // vertical image otherwise.
                switch (categorySettings.CategoryType)
                {
                    case CategoryTypes.Breakfast:
                        if(tilePresentation.TileLayout == ImageLayoutType.CategoryTile_1x2)
                        {
                            tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.SubFootlong_Breakfast.png, " + $"{m_ResourceAssemblyName}";
                        }
                        else
                        {
                            tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.SubFootlong_Breakfast_Vertical.png, " + $"{m_ResourceAssemblyName}";
                        }
                        break;

                    case CategoryTypes.Catering:
                        tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.Catering.png, " + $"{m_ResourceAssemblyName}";
                        break;

                    case CategoryTypes.Combos:
                        tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.KidsPak_Tile.png, " + $"{m_ResourceAssemblyName}";
                        break;

                    case CategoryTypes.Salads:
                        tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.Salad.png, " + $"{m_ResourceAssemblyName}";
                        break;

                    case CategoryTypes.Sides:
                        tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.Sides.png, " + $"{m_ResourceAssemblyName}";
                        break;

                    case CategoryTypes.Subs:                        
                        if(tilePresentation.TileLayout == ImageLayoutType.CategoryTile_1x2)
                        {
                            tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.SubFootlong.png, " + $"{m_ResourceAssemblyName}";
                        }
                        else
                        {
                            tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.SubFootlong_Vertical.png, " + $"{m_ResourceAssemblyName}";
                        }
                        break;

                    case CategoryTypes.Wraps:
                        tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.Wrap.png, " + $"{m_ResourceAssemblyName}";
                        break;

                    case CategoryTypes.Drinks:
                        tilePresentation.PlaceholderImageResource = $"{m_ResourceAssemblyName}" + ".Media.Menu.PlaceholderImages.Drink.png, " + $"{m_ResourceAssemblyName}";
                        break;
                    // Types with no case, including None, get no placeholder.
                    default:
                        break;
                }
                   
                    // Any ImageUrl taken from the settings above is replaced by a URL derived from
                    // the menu category's images for this tile shape, or by an empty string if
                    // none matches.
                    tilePresentation.ImageUrl = GetCategoryImageUrl(category, tilePresentation.TileLayout);                
            }
            else if(appSettings.RemoteOrder.Presentation?.DefaultColors != null)
            {
                // Without category settings, the tile uses the configured default colours
                // directly, with no fallback to transparent.
                tilePresentation = new TilePresentation {
                    Name = name,
                    ImageUrl = GetCategoryImageUrl(category, tilePresentation.TileLayout),
                    BackgroundColor = (uint)appSettings.RemoteOrder.Presentation?.DefaultColors?.BackgroundColor,
                    ShadowColor = (uint)appSettings.RemoteOrder.Presentation?.DefaultColors?.ShadowColor,
                    TextColor = (uint)appSettings.RemoteOrder.Presentation?.DefaultColors?.TextColor,
                };
            }

            // No tile is added when neither settings nor default colours exist.
            if (tilePresentation != null)
            AddTile(tile, tilePresentation, category.Id);
        }

        /// <summary>
        /// Maps the tile shape to a thumbnail media type and returns the first matching image as an
        /// absolute https URL, or an empty string.
        /// </summary>
        private string GetCategoryImageUrl(MenuCategory category, ImageLayoutType tileLayout)
        {
            string imageUrl = string.Empty;
            MediaType tileType = MediaType.None;

            // With no images, or with a shape that has no case, the result stays empty.
            if (category?.Images != null)
            {
                switch (tileLayout)
                {
                    case ImageLayoutType.CategoryTile_1x1:
                        tileType = MediaType.ThumbnailTile_1x1;
                        break;
                    case ImageLayoutType.CategoryTile_1x2:
                        tileType = MediaType.ThumbnailTile_1x2;
                        break;
                    case ImageLayoutType.CategoryTile_2x1:
                        tileType = MediaType.ThumbnailTile_2x1;
                        break;
                }

                if (tileType != MediaType.None)
                {
                    // Find best fit image                        
                    foreach (var image in category.Images)
                    {
                        if (image.MediaType == tileType && !string.IsNullOrEmpty(image.ImageUrl))
                        {
                            imageUrl = $"https://{m_DomainForImages}{image.ImageUrl}";
                            break;
                        }
                    }
                }
            }

            // Returns an empty string when nothing matches, so callers never get null.
            return imageUrl;
        }
        #endregion
    }
}
