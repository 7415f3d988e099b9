/*
 * Handles the order category screen's commands and keeps the shared cart in step with the item
 * tiles shown on it. The add handlers for non-buildable and catering items look for a matching
 * cart line, then update its quantity, remove it at zero, or create a new line, and finally
 * refresh the cart display and animate the sticky cart. A messaging-center subscription works the
 * other way, copying cart quantity changes back onto the visible tiles on the main thread.
 * Deleting a favourite first asks for confirmation, then runs a background remove call that
 * reloads favourites and broadcasts the new list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Simplicity.Internationalization;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;
using AppSettings = Peltebex.NornenorSettings.Models.ApplicationSettings;
using SSModels = Peltebex.NornenorSettings.Models;
using System.Net;

namespace PriroTix.UI.ViewModels
{
	public partial class OrderCategoryViewModel : BaseOrderViewModel
	{
		private void AddNonBuildableItemToOrder(object obj)
		{
			try
			{
				if (obj != null)
				{
					Cart cart = GetCartData();

					if (obj is NonBuildableItem item)
					{
						// If the tile has no OptionId, any cart line for the same product matches
						// whatever its option is; otherwise product and option must both match.
						// For example, tile P1 with no option matches a cart line P1 with option
						// A.
						if (cart.CartItems?.Any(x => (x.MasterProductId == item.ProductId && String.IsNullOrEmpty(item.OptionId))
							|| (x.MasterProductId == item.ProductId && x.OptionId == item.OptionId)) ?? false)
						{
							// This uses the same predicate as the Any check above, so a line is
							// found here.
							CartItem itemToUpdate = cart.CartItems?.FirstOrDefault(x => (x.MasterProductId == item.ProductId && String.IsNullOrEmpty(item.OptionId))
								|| (x.MasterProductId == item.ProductId && x.OptionId == item.OptionId));

							// A quantity of zero or less removes the line rather than storing that
							// quantity.
							if (item.Quantity > 0)
							{
								itemToUpdate.Quantity = item.Quantity;
							}
							else
							{
								cart.CartItems.Remove(itemToUpdate);
							}
						}
						else
						{
							// A new line is created only for a positive quantity, so a zero on an
							// unmatched tile adds nothing.
							if (item.Quantity > 0)
							{
								CartItem cartItem = new CartItem
								{
									MasterProductId = item.ProductId,
									BuildId = item.BuildId,
									Name = item.ProductName,
									Quantity = item.Quantity,
									Energy = item.LowestEnergyValue,
									Price = item.LowestPriceValue,
									CartItemId = Guid.NewGuid(),
									OptionId = item.OptionId
								};

								// Options are copied only when the tile has an option id and a
								// non-empty list; each option's energy comes from the build type
								// whose id matches the tile's BuildTypeId.
								if (!String.IsNullOrEmpty(item.OptionId) && item.Options != null)
								{
									if (item.Options.Count > 0)
									{
										cartItem.Options = item.Options.Select(x => new OrderOption
										{
											Id = x.Id,
											OptionName = x.Name,
											Price = x.Price ?? 0,
											OptionNutrition = new NutritionInfo
											{
												Energy = x.BuildTypes.FirstOrDefault(y => y.BuildTypeId == item.BuildTypeId).Nutrition.EnergyKj
											}
										}).ToList();
									}
								}

								cart.CartItems.Add(cartItem);
							}
						}

						// The tile's button is refreshed whether its line was updated, removed or
						// added.
						item.UpdateButton();
					}

					// The cart refresh and animation run for any non-null argument, even one that
					// is not a NonBuildableItem.
					LoadCartData(PageType.Category);
					StickyCartQuantityUpdateAnimation();
				}
			}
			catch (Exception ex)
			{
				// Failures are logged against the category page and not rethrown, so the command
				// never throws to the UI.
				AppCenterHelper.TrackException(ex, PageType.Category);
			}
		}

		private Cart GetCartData()
		{
			// This is the cart on the app-wide ApplicationModel instance, so changes made here are
			// seen by every screen that reads it.
			return ApplicationModel.Instance.Cart;
		}

		private void AddCateringToOrder(object obj)
		{
			try
			{
				if (obj != null)
				{
					Cart cart = GetCartData();

					if (obj is CateringItem item)
					{
						// Catering lines are matched on product id alone; options play no part.
						if (cart.CartItems?.Any(x => x.MasterProductId == item.ProductId) ?? false)
						{
							CartItem itemToUpdate = cart.CartItems?.FirstOrDefault(x => x.MasterProductId == item.ProductId);

							if (item.Quantity > 0)
							{
								itemToUpdate.Quantity = item.Quantity;
							}
							else
							{
								cart.CartItems.Remove(itemToUpdate);
							}
						}
						else
						{
							if (item.Quantity > 0)
							{
								// Catering lines always carry the fixed SixInchForCatering build
								// type and the IsCatering flag, and they have no OptionId.
								CartItem cartItem = new CartItem
								{
									MasterProductId = item.ProductId,
									BuildId = item.BuildId,
									Name = item.ProductName,
									Quantity = item.Quantity,
									Energy = item.LowestEnergyValue,
									Price = item.LowestPriceValue,
									CartItemId = Guid.NewGuid(),
									BuildType = BuildType.SixInchForCatering,
									IsCatering = true
								};

								cart.CartItems.Add(cartItem);
							}
						}

						item.UpdateButton();
					}

					LoadCartData(PageType.Category);
					StickyCartQuantityUpdateAnimation();
				}
			}
			catch (Exception)
			{
			}
		}

		private void DeleteFavourite(string favoriteId)
		{
			AnalyticsHelper.TrackPopup(PromptType.PopupMessage, GeneralPromptType.RemoveFavouritesPopup);
			// The delete runs only from the confirm callback; cancel has a null callback and does
			// nothing.
			PopupMessage.ShowOkCancelMessageAsync(CategoriesPage.RemoveFavourite, CategoriesPage.RemoveFavouriteMessage, CategoriesPage.Remove,
				CategoriesPage.Cancel, () => DeleteFavouriteItemConfirmed(favoriteId), null);
		}

		private void DeleteFavouriteItemConfirmed(string favoriteId)
		{
			// The task is not awaited, so the popup callback returns at once while BeginWorkAsync
			// runs the delete.
			BeginWorkAsync(DeleteFavouriteAsync, favoriteId).ConfigureAwait(false);
		}

		public async Task<bool> DeleteFavouriteAsync(string favoriteId)
		{
			Request request = new Request();
			try
			{
				// With no valid app state nothing is sent and the method still returns true.
				var appState = VerifyValidAppState();

				if (appState != null)
				{
					var result = await request.RemoveMenuFavourites(appState.Token, favoriteId, CancellationSource.Token);

					// Success needs both HTTP 200 and error code 0; any other pair takes the error
					// path.
					if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
					{
						AnalyticsServiceHelper.TrackApiCall(PageType.Category, ApiEndpoint.DeleteFavoriteMenu, dataReturned: false, errorCode: result.ErrorCode,
							statusCode: result.StatusCode);

						var restaurantData = await RestaurantCacheHelper.GetDataAsync();
						var settings = await ApplicationSettingsCacheHelper.GetAppSettingsAsync();
						// The restaurant id is null when no restaurant is cached or selected.
						var favourites = await LoadDataForFavouritesAsync(settings, appState, request, restaurantData?.CurrentSelectedRestaurant?.Id);

						if (favourites != null)
						{
							// Subscribers to FAVORITES_MODIFIED receive the reloaded list, but
							// only when the reload returned one.
							MessagingCenter.Send(new MessageCenterData { Data = favourites }, "FAVORITES_MODIFIED");
						}
					}
					else
					{
						AnalyticsServiceHelper.TrackApiError(PageType.Category, ApiEndpoint.DeleteFavoriteMenu, result.ErrorCode, result.StatusCode);

						await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.Category, result.ErrorDetail, result.ErrorDescription);
					}
				}
			}
			catch (OperationCanceledException)
			{
				// The timeout popup appears only when the cancellation did not come from this view
				// model, meaning it is not disposed and its own source was not cancelled.
				if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
				{
					NotBusy();
					await PopupMessage.ConnectionTimeout();
				}
			}
			catch (ConnectivityException)
			{
				PopupMessage.ConnectionError();
			}
			catch (Exception ex)
			{
				AppCenterHelper.TrackException(ex, PageType.Category);
				await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Category);
			}

			// Every path returns true, so the result does not signal success.
			return true;
		}

		private void ReorderItems(object obj)
		{
			if (obj != null)
			{
				if (obj is RecentOrder item)
				{
					// A RecentOrder is reordered only when its button is shown; any other non-null
					// object goes straight to Reorder.
					if (item.ShowReorderButton)
						BeginWorkAsync(Reorder, item, PageType.Category).ConfigureAwait(false);
				}
				else
				{
					BeginWorkAsync(Reorder, obj, PageType.Category).ConfigureAwait(false);
				}
			}
		}

		private void SubscribeToCartItemQuantityChanges()
		{
			// Unsubscribing first keeps repeated calls from stacking duplicate handlers.
			MessagingCenter.Unsubscribe<MessageCenterData>(this, "CART_ITEM_QUANTITY_MODIFIED");
			MessagingCenter.Subscribe<MessageCenterData>(this, "CART_ITEM_QUANTITY_MODIFIED", (sender) =>
			{
				if (!IsDisposed)
				{
					// A CartItem payload is handled as one line to reset; any other payload
					// triggers a full resync from the cart.
					if (sender.Data is CartItem cartItem)
					{
						UpdateItemQuantities(cartItem);
					}
					else
					{
						UpdateItemQuantities(null);
					}
				}
			});
		}

		private void UpdateItemQuantities(CartItem cartItem)
		{
			// Tile quantities are changed on the main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				var cart = GetCartData();

				// Only one branch runs, checked in this order: catering, then sides, then
				// non-buildable.
				if (IsCatering)
				{
					if (cart?.CartItems != null)
					{
						if (cartItem != null)
						{
							CateringItem itemToUpdate = Catering?.FirstOrDefault(x => x.ProductId == cartItem.MasterProductId);
							if (itemToUpdate != null)
							{
								// When a specific cart line is given, the matching tile is reset
								// to zero rather than set to the cart's quantity.
								itemToUpdate.Quantity = 0;
							}
						}
						else
						{
							// If the cart is empty, the method returns without touching any tile,
							// so tiles keep their current quantities.
							if (!cart.CartItems.Any()) return;

							foreach (var item in cart.CartItems)
							{
								var itemToUpdate = Catering?.FirstOrDefault(x => x.ProductId == item.MasterProductId);
								if (itemToUpdate != null && (itemToUpdate.Quantity != item.Quantity))
								{
									// A null cart quantity is shown as 0.
									itemToUpdate.Quantity = item.Quantity ?? 0;
								}
							}
						}
					}
				}
				else if (IsSides)
				{
					if (cart?.CartItems != null)
					{
						if (cartItem != null)
						{
							NonBuildableItem itemToUpdate = Sides?.FirstOrDefault(x => x.ProductId == cartItem.MasterProductId);
							if (itemToUpdate != null)
							{
								itemToUpdate.Quantity = 0;
							}
						}
						else
						{
							if (!cart.CartItems.Any()) return;

							foreach (var item in cart.CartItems)
							{
								if (item.Options != null && item.Options.Any())
								{
									// A side with options is matched by its first option's id
									// against the tile's OptionId; for example, cart line P2 with
									// options O1 and O2 updates tile P2/O1.
									string optionItemId = item.Options.FirstOrDefault()?.Id;
									if (!String.IsNullOrEmpty(optionItemId))
									{
										var itemToUpdate = Sides?.FirstOrDefault(x => x.ProductId == item.MasterProductId && x.OptionId == optionItemId);
										if (itemToUpdate != null && (itemToUpdate.Quantity != item.Quantity))
										{
											itemToUpdate.Quantity = item.Quantity ?? 0;
										}
									}
								}
								else
								{
									// Lines without options match the first tile with the same
									// product id.
									var itemToUpdate = Sides?.FirstOrDefault(x => x.ProductId == item.MasterProductId);
									if (itemToUpdate != null && (itemToUpdate.Quantity != item.Quantity))
									{
										itemToUpdate.Quantity = item.Quantity ?? 0;
									}
								}
							}
						}
					}
				}
				else if (IsNonBuildableCategory)
				{
					if (cart?.CartItems != null)
					{
						if (cartItem != null)
						{
							// Non-buildable tiles follow the same rules as catering, matched on
							// product id only.
							NonBuildableItem itemToUpdate = NonBuildableItems?.FirstOrDefault(x => x.ProductId == cartItem.MasterProductId);
							if (itemToUpdate != null)
							{
								itemToUpdate.Quantity = 0;
							}
						}
						else
						{
							if (!cart.CartItems.Any()) return;

							foreach (var item in cart.CartItems)
							{
								var itemToUpdate = NonBuildableItems?.FirstOrDefault(x => x.ProductId == item.MasterProductId);
								if (itemToUpdate != null && (itemToUpdate.Quantity != item.Quantity))
								{
									itemToUpdate.Quantity = item.Quantity ?? 0;
								}
							}
						}
					}
				}
			});
		}

		private void OrderNow()
		{
			NavigationHelper.GoTo(PageType.OrderLanding);
		}

		private void LoadMore()
		{
			if (IsOffers)
			{
				// More items are loaded only on the offers view; in any other view this does
				// nothing.
				BeginWorkAsync(LoadMoreOffersAsync).ConfigureAwait(false);
			}
		}
	}
}
