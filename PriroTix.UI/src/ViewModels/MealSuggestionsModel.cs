/*
 * Backs a promotional card: it holds the card's display text, colours and image, turns the chosen
 * image layout into three mutually exclusive visibility flags, and reacts to a tap by navigating
 * to a category or product. A tap first requires a selected restaurant and a location menu from
 * GetSelectedLocationMenuAsync. That method serves the cached menu when no check is due. Otherwise
 * it asks the server with the cached menu id and last-modified value, stores the result, and falls
 * back to the cache or a retry popup when the call fails. Failures are tracked and surfaced as
 * popups rather than thrown.
 */
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PromotionTypes = Peltebex.NornenorSettings.Models.PromotionTypes;

namespace PriroTix.UI.ViewModels
{
	public class MealSuggestionsModel : BaseOrderViewModel
	{
 		public string ItemId { get; set; }
		public PromotionTypes PromotionType { get; set; }
        public string Image { get; set; }
        public string ImageUrl { get; set; }
        public string HeadingText { get; set; }
        public string SummaryText { get; set; }
        public string PlaceholderImageResource { get; set; }
        /// <summary>
        /// These three flags are written only by SetImageLayouts, and their setters raise no change
        /// notification, so the ImageLayout setter announces them after recomputing.
        /// </summary>
        public bool ShowHorizontalCropLayout { get; set; } = false;
        public bool ShowVerticalCropLayout { get; set; } = false;
        public bool ShowCenterFullLayout { get; set; } = false;
        public CategoryTypes ProductCategoryType { get; set; }
        public BuildType ProductBuildType { get; set; }
        public Color HeadingColor { get; set; }
        public Color SummaryColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color ShadowColor { get; set; }
		private ImageLayoutForCard m_ImageLayout;
        public ImageLayoutForCard ImageLayout
        {
            get => m_ImageLayout;
            set
            {
                m_ImageLayout = value;

                // The flags must be recomputed before the notifications below, or bindings would
                // read the previous layout's values.
                SetImageLayouts();

                OnPropertyChanged(nameof(ImageLayout));
                OnPropertyChanged(nameof(ShowHorizontalCropLayout));
                OnPropertyChanged(nameof(ShowVerticalCropLayout));
                OnPropertyChanged(nameof(ShowCenterFullLayout));
            }
        }
        /// <summary>
        /// A new Command instance is built each time this property is read.
        /// </summary>
        public ICommand TappedCommand => new Command(Tapped);
        #region public void SetImageLayouts()

	    /// <summary>
	    /// Leaves exactly one flag true: HorizontalCrop and VerticalCrop select their own flag, and
	    /// every other value, including the enum's default, selects the centre-full layout. Calling
	    /// this directly updates the flags but notifies no bindings.
	    /// </summary>
	    public void SetImageLayouts()
	    {
            switch (ImageLayout)
            {
                case ImageLayoutForCard.HorizontalCrop:
                    ShowHorizontalCropLayout = true;
                    ShowVerticalCropLayout = false;
                    ShowCenterFullLayout = false;
                    break;
                case ImageLayoutForCard.VerticalCrop:
                    ShowHorizontalCropLayout = false;
                    ShowVerticalCropLayout = true;
                    ShowCenterFullLayout = false;
                    break;
                default:
                    ShowHorizontalCropLayout = false;
                    ShowVerticalCropLayout = false;
                    ShowCenterFullLayout = true;
                    break;
            }
        }

	    #endregion
        #region private void Tapped()

        /// <summary>
        /// Declared async void as a command handler, so every exception is caught below rather than
        /// escaping to the caller. Promotion types other than Product and Category, or an empty
        /// ItemId, make the tap do nothing.
        /// </summary>
        private async void Tapped()
        {
            try
            {
                if ((PromotionType == PromotionTypes.Product || PromotionType == PromotionTypes.Category) && !string.IsNullOrEmpty(ItemId))
                {
                    var restaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();
                    if (restaurant != null)
                    {
                        // The restaurant is checked here, and the menu lookup then reads the
                        // selected restaurant again on its own.
                        var selectedMenu = await GetSelectedLocationMenuAsync();
                        if (selectedMenu != null)
                        {
                            switch (PromotionType)
                            {
                                case PromotionTypes.Category:
                                    NavigationHelper.GoTo(PageType.Category, ItemId);
                                    break;
                                case PromotionTypes.Product:
                                    // Products are matched on MasterProductId, not on any other
                                    // id, against the promotion's ItemId.
                                    var selectedProduct = selectedMenu?.Products?.FirstOrDefault(p => p.MasterProductId == ItemId);
                                    // A product with at least one build opens the order editor and
                                    // continues to the order landing page. Otherwise the product's
                                    // first category is opened. If no product matches,
                                    // selectedProduct is null, the length test yields null, which
                                    // is not greater than 0, productCategory is null, and no
                                    // navigation happens.
                                    if (selectedProduct?.Builds?.Length > 0)
                                    {
                                        NavigationHelper.GoTo(PageType.OrderEdit, ItemId, continueTo: PageType.OrderLanding);
                                    }
                                    else
                                    {
                                        var productCategory = selectedProduct?.Categories?.FirstOrDefault();
                                        if (productCategory != null) NavigationHelper.GoTo(PageType.Category, productCategory.Id);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // A null menu is reported as the restaurant being closed, whatever the
                            // lookup's actual reason was.
                            AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.Business_Logic);
                            PopupMessage.ShowMessage(HomePage.General_ErrorMessage_Title,
                                                     HomePage.RestaurantClosed_Message);
                        }
                    }
                    else
                    {
                        AnalyticsHelper.TrackPopup(PromptType.Error, GeneralPromptType.Business_Logic);
                        // With no restaurant selected, the user is asked to choose one, and the
                        // supplied action opens the restaurant finder page.
                        var choice = await PopupMessage.ShowOkCancelMessageAsync(HomePage.General_ErrorMessage_Title,
                                                                                 HomePage.SelectRestaurantMessage,
                                                                                 HomePage.Button_OK,
                                                                                 HomePage.Button_Cancel,
                                                                                 () => NavigationHelper.GoTo(PageType.FindPeltebexPage1));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the lookup or the navigation end here and are shown as a generic
                // error on the Home page.
                AppCenterHelper.TrackException(ex, PageType.Home);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Home, null, null);
            }
        }

        #endregion
        #region public static async Task<LocationMenu> GetSelectedLocationMenuAsync()

        /// <summary>
        /// Returns the menu for the selected restaurant and the current fulfilment method, or null
        /// when none could be obtained. Popups for errors are shown here, so callers only see the
        /// null.
        /// </summary>
        public static async Task<LocationMenu> GetSelectedLocationMenuAsync()
        {
            LocationMenu menu = null;
            try
            {
                var restaurant = RestaurantCacheHelper.GetSelectedRestaurant();

                var cache = await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();

                // A cache that exists and does not need checking is returned without any network
                // call.
                if (cache == null || cache.ShouldCheck)
                {
                    var fulfilmentMethod = ApplicationModel.Instance.OrderFulfilmentMethod;
                    var request = new Request();
                    // The cached menu id and last-modified value are sent so the server can reply
                    // NotModified instead of resending the menu. With no cache, both are null.
                    var response = await request.GetOrderMenuDataAsync(restaurant.Id,
                                                                       AppSettings.LocaleConfig.DefaultLocale.Code,
                                                                       GetFulfilmentMethod(fulfilmentMethod),
                                                                       cache?.Menu?.Id,
                                                                       cache?.LastModified);

                    // The last-checked time is recorded before the response is inspected, so
                    // failed calls also postpone the next check. The server's time is preferred
                    // over the device's UTC clock.
                    LocationMenuCacheHelper.UpdateMenuLastChecked(restaurant.Id, fulfilmentMethod, response.ServerTime ?? DateTime.UtcNow);

                    // NotModified is treated as success even when ErrorCode is not zero.
                    if (response.ErrorCode == 0 || response.StatusCode == System.Net.HttpStatusCode.NotModified)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.Home, ApiEndpoint.GetLocationMenu, response.Data != null, response.ErrorCode, response.StatusCode);

                        if (response.StatusCode == System.Net.HttpStatusCode.NotModified)
                        {
                            // use the data from the cache...
                            menu = cache.Menu;
                            // The cached menu is kept, and its validity is refreshed using the
                            // server time.
                            await LocationMenuCacheHelper.ConfirmMenuStillValidAsync(restaurant.Id, fulfilmentMethod, response.ServerTime);
                        }
                        else
                        {
                            menu = response.Data;
                            // A fresh menu replaces the cache entry together with its
                            // last-modified and server time.
                            await LocationMenuCacheHelper.UpdateMenuAsync(restaurant.Id, fulfilmentMethod, menu, response.LastModified.Value, response.ServerTime);
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.Home, ApiEndpoint.GetLocationMenu, response.ErrorCode, response.StatusCode);

                        // For this error code, the popup carries the server's detail and
                        // description, and no cached menu is used.
                        if (response.ErrorCode == 24041)
                        {
                            // peltebex is closed, so set it null, and tell the UI
                            await PopupMessage.Error(response.ErrorCode, (int)response.StatusCode, PageType.Home, response.ErrorDetail, response.ErrorDescription);
                        }
                        else
                        {
                            // A missing or expired cache gives no fallback. If the response also
                            // has no data, the user may retry: the Secondary choice repeats the
                            // whole lookup, including a fresh cache read, and any other choice
                            // marks the error handled and leaves menu null.
                            if (cache?.Expired ?? true)/* handling old cached menus */
                            {
                                if (response.Data == null)
                                {
                                    var popupResult = await RetryGetMenuAsync(response.ErrorCode, response.StatusCode, PageType.Home);
                                    if (popupResult == Simplicity.UI.XF.Popup.PopupDialogResult.Secondary)
                                    {
                                        menu = await GetSelectedLocationMenuAsync();
                                    }
                                    else
                                    {
                                        response.ErrorWasHandled = true;
                                    }
                                }
                            }
                            else
                            {
                                // An unexpired cache is still served when the refresh fails.
                                menu = cache.Menu;
                            }
                            AnalyticsServiceHelper.TrackApiError(PageType.Home, ApiEndpoint.GetLocationMenu, response.ErrorCode, response.StatusCode);
                        }

                    }
                }
                else
                {
                    menu = cache.Menu;
                }
            }
            catch (OperationCanceledException)
            {
                // Timeouts, connectivity failures and other exceptions each get their own popup,
                // and none is rethrown.
                await PopupMessage.ConnectionTimeout();
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Home);
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Home, null, null);
            }
            // menu keeps any value assigned before an exception. For example, if UpdateMenuAsync
            // throws after menu is set from response.Data, the fresh menu is still returned.
            return menu;
        }

        #endregion
    }
}
