/*
 * Favourites, cart offers, menu availability checks and image lookups for the order view model,
 * with state read from singleton managers and the view model's MenuProductBuildLookUp. Saving a
 * favourite builds a FavouritesItem from a product build lookup and the current restaurant. It
 * then stamps dates and an Id on the main thread, stores the item through FavouritesManager and
 * shows a confirmation. UpdateFavourites turns the in-progress order's items into option-level
 * favourites and syncs them. The favourite lookups keep only the entry whose RestaurantId matches
 * the current menu restaurant's store number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using PriroTix.AppResources;
using PriroTix.UI.Agents;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Managers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Views.Misc;
using PriroTix.UI.Views.Order;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        #region Methods                        
        #region Favourites
        public void SaveFavourite(MenuProductBuildLookup buildLookUp)
        {
            // OptionId is not set here, so the saved Id is just the build Id. CategoryIcon stays
            // null when no category is found in the product settings.
            SaveFavourite(new FavouritesItem
            {
                RestaurantId = MenuManager.Instance.CurrentMenuRestaurant.StoreNumber,
                ItemVersion = buildLookUp.Product.DigitalMetadataResourceVersion,
                ItemType = FavouriteType.Item,
                Description = buildLookUp.Build.ItemMainName,
                CategoryName = buildLookUp.GetFirstCategoryName(),
                ProdCat = buildLookUp.Build.ProdCat,
                Type = buildLookUp.Build.GetMenuProductBuildType(),
                QuantityType = buildLookUp.Build.QuantityType,
                Price = buildLookUp.Build.Price,
                MediaType = MediaType.Thumbnail,
                CategoryId = buildLookUp.GetCategoryId(ProductSettingsManager.Instance.Settings.ProductSettings),
                ItemId = buildLookUp.Build.Id,
                ItemMainName = buildLookUp.Product.ItemMainName,
                ItemShortName = buildLookUp.Product.ItemShortName,
                ThumbnailMediaUrl = buildLookUp.GetImageUrl(),
                CategoryIcon = buildLookUp.GetCategory(ProductSettingsManager.Instance.Settings.ProductSettings)?.Icon
            });
        }

        public void SaveFavourite(FavouritesItem item)
        {
            try
			{
                // The body is queued to the UI thread and runs after this method returns, so the
                // surrounding try/catch covers only the queueing call.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Both timestamps get the same local-time instant.
                    item.DateAdded = item.DateFavourited = DateTime.Now;
                    // With ItemId "B12" and OptionId "O3" the Id is "B12_O3"; with no OptionId it
                    // is "B12".
                    item.Id = item.ItemId + (string.IsNullOrEmpty(item.OptionId) ? "" : "_" + item.OptionId);

                    FavouritesManager.Instance.AddFavourite(item);

                    // xamarin mask view bug
                    var favIcon = item.Icon ?? "FoodHeart.FavouriteFilled.svg";
                    // Uses the item's own icon when set, otherwise the filled-heart default.
                    await UserDialogs.Instance.ConfirmFavourite(Language.Copy_Item_Favorited, favIcon, ColorResources.InfoBackgroundColor, ColorResources.InfoTextColor);
                });
			}
            catch(Exception ex)
            {
                AppInsightsHelper.TrackException(ex);
            }
        }

        public void RemoveFavourite(Peltebex.Order.Models.MenuBuild build)
        {
            // The predicate compares each favourite's Item.Id with the build Id; which matching
            // entries are removed is up to the manager.
            FavouritesManager.Instance.RemoveFavourite(i => i.Item.Id == build.Id);
        }

        public void UpdateFavourites()
        {
            try
            {
                // For item "B12" with options "O1" and "O2", the OptionId is "B12", then the
                // localized hyphen text, then "O1" and "O2" joined by StringConstants.Dot.
                // DistinctBy keeps the first item for each OptionId.
                var orderOptions = OrdersManager.OrderInProgress.OrderItems.Select(o => new FavouritesItem
                {
                    ItemId = o.Id,
                    ItemMainName = o.BuildName,
                    OptionsNames = o.Options.Select(x => x.OptionName).ToList(),
                    OptionId = o.Id + I18n.GetText(I18nText.Hyphen) + string.Join(StringConstants.Dot, o.Options.Select(x => x.Id)),
                    Description = o.BuildName,
                }).DistinctBy(x => x.OptionId);
                // An order with no items skips the sync entirely.
                if (orderOptions != null && orderOptions.Any())
                {
                    FavouritesManager.Instance.SyncFavouriteOrOptions(OrdersManager.OrderInProgress, orderOptions);
                }
            }
            catch (Exception e)
            {
                AppInsightsHelper.TrackException(e);
            }
        }

        #endregion Favourites
        #region Carts
        public HashSet<OfferBuild> GetOffers(List<CartItem> cartItems)
        {
            // A null cartItems gives a null list to GetOrderPrice. Missing Amount or Quantity
            // becomes 0, and each item carries the offers already attached to its build.
            var orderItems = cartItems?.Select(cartItem =>
            {
                return new OrderItemBase
                {
                    Id = cartItem.BuildId,
                    Price = cartItem.Amount ?? 0,
                    Quantity = cartItem.Quantity ?? 0,
                    OfferBuilds = OrdersManager.Instance.GetOrderItemOffers(cartItem.BuildId)
                };
            });

            var offers = OrdersManager.Instance.GetOrderPrice(false, OrdersManager.OrderInProgress.OrderItemOffers, orderItems?.ToList())?.OfferBuilds;
            var onlyCaseOffers = offers?.Where(x => x.IsCaseOffer)?.ToHashSet();
            // Case offers win: if any offer is a case offer, only those are returned. Otherwise
            // the full set is returned, which may be null.
            return onlyCaseOffers?.Count > 0 ? onlyCaseOffers : offers;
        }

        #endregion Carts
        #region Menu
        public void CheckProductsSentOut()
        {
            // Returns early only when the order is empty and the lookup has builds. An empty order
            // with no builds still goes on to the update.
            if (!OrdersManager.OrderInProgress.OrderItems.Any() && MenuProductBuildLookUp?.Builds?.Values?.Any() == true)
            {
                return;
            }

            var sentOutSuccessfully = OrdersManager.Instance.UpdateProductsSentOut(OrdersManager.OrderInProgress.OrderItems, MenuProductBuildLookUp?.Builds?.Values, true);
            if (sentOutSuccessfully)
            {
                // Listeners are told to refresh the menu only when the update reports success.
                EventManager.Instance.UpdateMenuEvent();
            }
        }

        public void CheckProductsInventoryAvailability()
        {
            // Uses the same early-return rule as CheckProductsSentOut. No menu event follows this
            // update.
            if (!OrdersManager.OrderInProgress.OrderItems.Any() && MenuProductBuildLookUp?.Builds?.Values?.Any() == true)
            {
                return;
            }

            OrdersManager.Instance.UpdateProductsInventoryAvailability(OrdersManager.OrderInProgress.OrderItems, MenuProductBuildLookUp?.Builds?.Values);
        }

        /// <summary>
        /// Returns true only when the menu has bread options, there are custom options with default
        /// build types, every Bread build has a default with its BuildTypeId, and no Bread build
        /// has BuildQuantity above 1. Failing any stage gives false.
        /// </summary>
        private bool IsOnlyBuildRequiredMenu(Peltebex.Order.Models.Menu menu)
        {
            var allBuildBreadOptions = menu?.BuildBreadOptions?.SelectMany(x => x.Value);
            if (allBuildBreadOptions?.Any() != true)
            {
                return false;
            }

            var builds = allBuildBreadOptions.Select(c => c.CustomOptions).Where(x => x != null).SelectMany(c => c)?.ToList();
            if (builds?.Any() != true)
            {
                return false;
            }

            var defaultOptions = builds?.Where(x => x.BuildTypes?.Length > 0).SelectMany(x => x.BuildTypes)?.Where(x => x.IsDefault)?.ToList();
            if (defaultOptions?.Any() != true)
            {
                return false;
            }

            var regularBuilds = allBuildBreadOptions.SelectMany(x => x.BuildTypes).Where(x => x.BuildType == BuildType.Bread).ToList();
            if (regularBuilds?.Any() != true)
            {
                return false;
            }

            //all regular builds should have only one default option
            foreach (var build in regularBuilds)
            {
                // defaultOptions is non-empty here, so this is false only when no default shares
                // this bread build's BuildTypeId.
                if (false == defaultOptions?.Any(x => x.BuildTypeId == build.BuildTypeId))
                {
                    return false;
                }
            }

            //all regular builds should have only one build option
            var regularBuildsWithMultipleQuantity = regularBuilds?.Where(x => x.BuildQuantity > 1)?.ToList();
            if (regularBuildsWithMultipleQuantity?.Any() == true)
            {
                return false;
            }

            return true;
        }        

        public FavouritesView GetRecentFavourites()
        {
            // With no current restaurant, or no favourites entry for it, Favourites in the
            // returned view is null.
            var storeNumber = MenuManager.Instance.CurrentMenuRestaurant?.StoreNumber;
            var favourites = FavouritesManager.Instance.Favourites;
            var favouritesRestaurant = storeNumber != null ? favourites.FirstOrDefault(x => x.RestaurantId == storeNumber) : null;
            return new FavouritesView
            {
                Favourites = favouritesRestaurant?.Items?.ToList(),
                FavouritesTitle = I18n.GetText(I18nText.RecentOrdersUpdated_Text16)
            };
        }
        #endregion Menu
        #endregion Methods

        #region IsFavorite
        public bool IsFavouriteItem(string buildId)
        {
            var favourites = FavouritesManager.Instance.Favourites;
            var restaurantId = MenuManager.Instance?.CurrentMenuRestaurant?.StoreNumber;
            var favouriteItem = restaurantId != null ? favourites.FirstOrDefault(x => x.RestaurantId == restaurantId) : null;
            // Counts only item-level favourites, whose OptionId is null or equal to the build Id.
            return favouriteItem?.Items?.Any(x => x.ItemId == buildId && (x.OptionId == null || x.OptionId == buildId)) == true;
        }

        public bool IsFavouriteItemOption(string buildId, string optionId)
        {
            var favourites = FavouritesManager.Instance.Favourites;
            var restaurantId = MenuManager.Instance?.CurrentMenuRestaurant?.StoreNumber;
            var favouriteItem = restaurantId != null ? favourites.FirstOrDefault(x => x.RestaurantId == restaurantId) : null;
            // Needs an exact OptionId match. An entry whose OptionId equals the build Id counts
            // only if it has option names, which keeps item-level favourites out.
            return favouriteItem?.Items?.Any(x => x.ItemId == buildId && x.OptionId == optionId && (x.OptionsNames?.Count > 0 || x.OptionId != buildId)) == true;
        }

        #endregion IsFavorite
        #region CategoryIsFavourable
        public bool IsCategoryFavouritable(FavoriteItem item, MenuProductBuildLookup buildLookUp)
        {
            // A missing OrderFavorites setting leaves every category favouritable.
            var categoryFavourableSetting = CategorySettingsManager.Instance.Settings.OrderFavorites;
            if (categoryFavourableSetting == null)
            {
                return true;
            }

            if (buildLookUp?.Product?.Categories != null)
            {
                // The item's CategoryId must appear both in the setting list and among the
                // product's categories. A product with no category list falls through to true.
                var catSetting = categoryFavourableSetting.FirstOrDefault(c => buildLookUp?.Product?.Categories?.Any(bc => bc.Id == c.Id) == true && c.Id == item.CategoryId);
                return catSetting != null;
            }

            return true;
        }
        #endregion CategoryIsFavourable

        #region Images
        public string GetImageUrl(MenuProductBuildLookup buildLookUp, MediaType mediaType)
        {
            // Returns the first image of the requested media type, or null when there is none.
            return buildLookUp?.Product?.Images?.FirstOrDefault(p => p.MediaType == mediaType)?.MediaUrl;
        }

        #endregion Images
    }
}
