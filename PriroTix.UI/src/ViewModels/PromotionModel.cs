/*
 * Backs one tappable promotion card: it holds the card's display data, computes its margin and
 * card size lazily, and turns a tap into navigation. The tap command passes the tapped
 * PromotionModel to NavigatePromotionItemTap, which branches on PromotionType. Category and
 * product promotions need a selected restaurant and cached menu data. Product promotions then
 * resolve a product and build through GetProduct and BuildHasOptions, and either open the editor
 * or add the item straight to the shared cart in ApplicationModel.Instance. Promotion types with
 * no branch do nothing. Failures are logged through AppCenterHelper and shown as an error popup.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using PromotionTypes = Peltebex.NornenorSettings.Models.PromotionTypes;

namespace PriroTix.UI.ViewModels
{
    public class PromotionModel : ExtendedBindableObject
    {
        /// <summary>
        /// The command receives the tapped item as its parameter and navigates for that item, which
        /// need not be this instance.
        /// </summary>
        public ICommand PromotionItemTappedCommand => new Command(PromotionItemTapped);

        public PromotionTypes PromotionType { get; set; }

        public string ItemId { get; set; }

        public string ImageUrl { get; set; }

        public string PlaceholderImageResource { get; set; }

        /// <summary>
        /// This value is passed as-is to GetCarouselMargin and stays -1 unless the creator sets a
        /// position.
        /// </summary>
        public int ItemIndex { get; set; } = -1;

        public bool IsLastItem { get; set; } = false;

        private Thickness? m_CarouselItemMargin { get; set; }

        public Thickness CarouselItemMargin
        {
            get
            {
                // The margin is computed once, so ItemIndex and IsLastItem must be set before the
                // first read; later changes are ignored.
                if (!m_CarouselItemMargin.HasValue)
                {
                    m_CarouselItemMargin = HomePageViewModel.GetCarouselMargin(ItemIndex, IsLastItem);
                }

                return m_CarouselItemMargin.Value;
            }
        }

        private Size? m_CardSize { get; set; }

        public Size CardSize
        {
            get
            {
                // The size is taken from the display width at first read and cached for the life
                // of the instance, so a later change in display width does not resize the card.
                if (!m_CardSize.HasValue)
                {
                    m_CardSize = CalculatePromotionCardSize();
                }

                return m_CardSize.Value;
            }
        }

        public PromotionTargetTypes PromotionTargetType { get; set; }

        /// <summary>
        /// TargetUrl, TitleText and TargetSupportsSso are read only for External promotions whose
        /// target type is Advertisement.
        /// </summary>
        public string TargetUrl { get; set; }

        public bool TargetSupportsSso { get; set; }

        public string TitleText { get; set; }

        #region PRIVATE_MEMBERS

        private Size CalculatePromotionCardSize()
        {
            Size sz;
            double width, height;

            // The display width is converted to device pixels, then the first carousel item's left
            // margin and a 30-unit peek are subtracted. The width is capped at 360 and the height
            // is three quarters of the width. For example, a width of 400 with a left margin of 20
            // gives 350 by 262.5, while a width of 500 gives 450, which is capped to 360 by 270.
            var deviceWidth = ConversionHelper.PixelsToDevicePixels((int)DeviceDisplay.MainDisplayInfo.Width);

            // Calculate available width in pixels.
            width = deviceWidth - HomePageViewModel.GetCarouselMargin(0, false).Left - 30; //30 here is used to have peeking element.

            // We don't want to go wider than the max card width
            if (width > 360)
            {
                width = 360;
            }

            height = (width / 4) * 3;
            sz = new Size(width, height);

            return sz;
        }

        private void PromotionItemTapped(object obj)
        {
            // A null parameter, or one that is not a PromotionModel, is ignored without any
            // feedback.
            if (obj != null)
            {
                var item = obj as PromotionModel;
                if (item != null)
                {
                    NavigatePromotionItemTap(item);
                }
            }
        }

        /// <summary>
        /// The method is async void, so callers cannot await it; the try/catch here is the only
        /// place that handles exceptions from the cache lookups and navigation.
        /// </summary>
        private async void NavigatePromotionItemTap(PromotionModel promotionItem)
        {
            try
            {
                // If the promotion is to a category or a product
                if (promotionItem.PromotionType == PromotionTypes.Category || promotionItem.PromotionType == PromotionTypes.Product)
                {
                    // Both category and product promotions require a selected restaurant. Without
                    // one, the user gets an OK/Cancel prompt that is given ChangeRestaurant as its
                    // callback.
                    var restaurant = await RestaurantCacheHelper.GetSelectedRestaurantAsync();

                    if (restaurant != null)
                    {
                        var menu = await LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();
                        MenuProduct product = null;
                        MenuBuild build = null;

                        // There must be a menu
                        if (menu != null)
                        {
                            if (promotionItem.PromotionType == PromotionTypes.Category)
                            {
                                // A category promotion needs only the menu to exist; ItemId is
                                // passed as the category identifier and is not checked against the
                                // menu.
                                await NavigationHelper.GoToAsync(PageType.Category, promotionItem.ItemId);
                            }
                            else
                            {
                                if (menu?.Menu != null)
                                {
                                    // ItemId may match either a build id or a master product id,
                                    // as resolved in GetProduct.
                                    product = GetProduct(promotionItem, menu.Menu.Products);
                                }

                                if (product != null)
                                {
                                    //Get build, default, or first build
                                    if (product?.Builds != null)
                                    {
                                        // The build whose Id equals ItemId is preferred; otherwise
                                        // the build with the lowest BuildTypeId is used.
                                        build = product.Builds.FirstOrDefault(x => x.Id == promotionItem.ItemId);

                                        if (build == null)
                                            build = product.Builds.OrderBy(x => x.BuildTypeId).FirstOrDefault();
                                    }

                                    // send to the flow landing if there is no builds (this shouldn't happen)
                                    if (build == null)
                                        await NavigationHelper.GoToAsync(PageType.OrderLanding);
                                    else if (build.Options != null && BuildHasOptions(build)) //make sure to check options are populated as well
                                    {
                                        // A build with any option category goes to the editor,
                                        // which returns to OrderLanding. Only builds with no
                                        // options are added to the cart directly.
                                        await NavigationHelper.GoToAsync(PageType.OrderEdit, product.MasterProductId, null, null, null, PageType.OrderLanding);
                                    }
                                    else if (build != null)
                                    {
                                        var cart = ApplicationModel.Instance.Cart;

                                        // Cart lines are matched by MasterProductId against the
                                        // product's MasterProductId, so repeated taps add to the quantity
                                        // of one line instead of adding duplicates.
                                        if (cart.CartItems?.Any(x => x.MasterProductId == product.MasterProductId) == true)
                                        {
                                            var cartItem = cart.CartItems?.FirstOrDefault(x => x.MasterProductId == product.MasterProductId);
                                            if (cartItem != null)
                                                cartItem.Quantity = cartItem.Quantity + 1;
                                        }
                                        else
                                        {
                                            // The new line takes the chosen build's id and price,
                                            // with Price falling back to 0 when the build has
                                            // none. A fresh CartItemId gives each line its own
                                            // identity.
                                            var newCartItem = new CartItem
                                            {
                                                MasterProductId = product.MasterProductId,
                                                BuildId = build.Id,
                                                Name = product.Name,
                                                Quantity = 1,
                                                Energy = NutritionHelper.GetEnergyValue(build?.Nutrition),
                                                Price = build?.Price ?? 0,
                                                CartItemId = Guid.NewGuid()
                                            };

                                            // When CartItems is null nothing is added, but
                                            // navigation to OrderLanding still follows.
                                            cart.CartItems?.Add(newCartItem);
                                        }

                                        await NavigationHelper.GoToAsync(PageType.OrderLanding);
                                    }
                                }
                                else
                                {
                                    // This branch runs when no product in the menu matched ItemId.
                                    AnalyticsHelper.TrackPopup(PromptType.Message, GeneralPromptType.Error_Message);

                                    Core.PopupMessage.ShowMessage(AppResources.HomePage.General_ErrorMessage_Title, AppResources.HomePage.ItemNotAvailableMessage);
                                }
                            }
                        }
                        else
                        {
                            // This branch runs when a restaurant is selected but its menu data is
                            // missing.
                            AnalyticsHelper.TrackPopup(PromptType.Message, GeneralPromptType.Error_Message);

                            Core.PopupMessage.ShowMessage(AppResources.HomePage.General_ErrorMessage_Title, AppResources.HomePage.RestaurantClosed_NoMenu);
                        }
                    }
                    else
                    {
                        AnalyticsHelper.TrackPopup(PromptType.Message, GeneralPromptType.Error_Message);

                        // Show message asking use to select a new restaurant
                        await Core.PopupMessage.ShowOkCancelMessageAsync(AppResources.HomePage.General_ErrorMessage_Title, AppResources.HomePage.SelectRestaurantMessage,
                                                                         AppResources.HomePage.Button_OK, AppResources.HomePage.Button_Cancel, ChangeRestaurant);
                    }
                }
                else if (promotionItem.PromotionType == PromotionTypes.External)
                {
                    // Only Advertisement targets navigate; other external target types, or an
                    // empty TargetUrl, leave the tap without effect.
                    if (promotionItem.PromotionTargetType == PromotionTargetTypes.Advertisement)
                    {
                        if (!string.IsNullOrEmpty(TargetUrl))
                        {
                            await NavigationHelper.GoToAsync(PageType.Advertisement, promotionItem.TitleText, promotionItem.TargetUrl, promotionItem.TargetSupportsSso);
                        }
                    }
                }
                else if (promotionItem.PromotionType == PromotionTypes.Merchandise)
                {
                    await NavigationHelper.GoToAsync(PageType.Merchandise);
                }
                else if (promotionItem.PromotionType == PromotionTypes.Game)
                {
                    // A Game promotion does nothing while the game is inactive.
                    if (ApplicationModel.Instance.GameIsActive)
                    {
                        await NavigationHelper.GoToAsync(PageType.Game);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the flow is logged against the Home page and shown as a generic
                // error popup.
                AppCenterHelper.TrackException(ex, PageType.Home);
                await Core.PopupMessage.Error(int.MinValue, int.MinValue, PageType.Home, null, null);
            }
        }

        private void ChangeRestaurant()
        {
            // This is passed as the prompt callback when no restaurant is selected.
            NavigationHelper.GoTo(PageType.FindPeltebexPage1);
        }

        private MenuProduct GetProduct(PromotionModel promotionItem, System.Collections.Generic.IEnumerable<MenuProduct> products)
        {
            // Returns the first product, in enumeration order, that has a build whose Id equals
            // ItemId or whose MasterProductId equals ItemId. The build check runs first for each
            // product, and null is returned when nothing matches.
            foreach (var m in products)
            {
                var _builds = false;
                _builds = m.Builds.Any(x => x.Id == promotionItem.ItemId);

                if (!_builds)
                {
                    _builds = m.MasterProductId == promotionItem.ItemId;
                }

                if (_builds)
                {
                    return m;
                }
            }

            return null;
        }

        private Models.Cart GetCartData()
        {
            return ApplicationModel.Instance.Cart;
        }

        /// <summary>
        /// Returns false for a null build or null Options. Only null checks are made, so a build
        /// counts as having options when at least one of the eight option categories is non-null,
        /// whatever that category contains.
        /// </summary>
        private bool BuildHasOptions(MenuBuild build)
        {
            if (build != null)
            {
                if (build.Options != null)
                {
                    // needs at least 1 different option
                    if (build.Options.Bread != null || build.Options.Cheese != null || build.Options.Extra != null || build.Options.Protein != null || build.Options.Sauce != null || build.Options.Seasonings != null || build.Options.Vegetable != null || build.Options.Other != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
