/*
 * Loads recent orders for one restaurant and turns each into a RecentOrder of display-ready
 * RecentOrderItem entries, matching items against the given location menu for product, build,
 * presentation colours and availability. Unavailable items take their images from the Category
 * menu cache instead. Orders are gathered in a local list, then appended to RecentOrders on the
 * main thread. A non-zero error code shows an error popup and navigates back, and a false
 * VerifyServiceResponse result does nothing further here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;
namespace PriroTix.UI.ViewModels
{
	public partial class OrderCategoryViewModel : BaseOrderViewModel
	{
		public async Task GetRecentOrderAsync(ApplicationState appState, Request request, ApplicationSettings settings,
			LocationMenuCache menu, string restaurantId)
		{
			try
			{
				var response = await request.GetRecentOrders(appState?.Token, restaurantId,
						AppSettings.LocaleConfig.DefaultLocale.Code, CancellationSource?.Token)
					;

				var verified = await VerifyServiceResponse(response);

				if (verified)
				{
					if (response.ErrorCode == 0) // Success
					{
						AnalyticsServiceHelper.TrackApiCall(PageType.Recent, ApiEndpoint.GetOrderByLocation,
							response.Data?.Items?.Count > 0, response.ErrorCode, response.StatusCode);

						// RecentOrders is emptied before any parsing, so earlier orders vanish
						// even if every order below fails.
						RecentOrders = new ObservableCollection<RecentOrder>();

						List<RecentOrder> ordersToAdd = new List<RecentOrder>();

						var orderMenu = await GetMenuCacheAsync(PageType.Category);

						if (response.Data?.Items != null)
						{
							foreach (var item in response.Data.Items)
							{
								// Each order is parsed in its own try, so an exception, such as
								// one from a null item.Order in the inner loop, drops only that
								// order.
								try
								{
									// Gift-card payments are added back onto the total, and
									// missing totals or payments count as zero. For example, a
									// total of 8.00 with a 2.00 gift-card payment shows 10.00.
									var completeOrder = new RecentOrder()
									{
										OrderDateTime =
											item.Order?.ExpectedReadyTime?.ToString(Format.DateLong_FormatString) ??
											CategoriesPage.OrderDateUnavailable,
										Total = (item.Totals?.Total ?? decimal.Zero) +
												(item.PaymentDetails?.Payments?.Where(x => x.Type == ConfirmOrderPaymentType.Giftcard)
													.Sum(x => x.Value) ?? decimal.Zero)
									};

									foreach (var i in item.Order.Items)
									{
										var productPriceNutrition = i.CalculatePriceAndNutrition();
										var price = productPriceNutrition.TotalPrice;
										var energy = productPriceNutrition.TotalNutrition.Energy;

										var orderItem = new RecentOrderItem();

										var buildId = i.Id;
										// The match compares the string form of MasterProductId
										// with the item's id. With no match, product and build
										// stay null, so Name falls back to the item's ProductName.
										var product = menu.Menu?.Products?.FirstOrDefault(x => x.MasterProductId.ToString() == i.MasterProductId);
										var build = product?.Builds?.FirstOrDefault(x => x.Id == buildId);

										// Presentation is matched by category type first, then by
										// the combo's modifier group. If neither matches,
										// CategoryType becomes None.
										var presentationSettings = settings.RemoteOrder.Presentation.Categories
											.FirstOrDefault(x => x.Type == i.ProductCategory)
										                   ?? settings.RemoteOrder.Presentation.Categories
											                   .FirstOrDefault(x => x.ModifierGroupId == i.Combo?.ModifierGroupId);

										var presentation = presentationSettings?.Presentation;

										var optionsString = await GetDetailsAsync(product, build, i.Options, PageType.Recent);
										// If GetDetailsAsync returns null or empty text, the
										// description is built from the raw options.
										var productOptions = string.IsNullOrEmpty(optionsString)
											? GetIngredientsFromOptions(i.Options)
											: optionsString;

										orderItem.ProductId = product?.MasterProductId;
										orderItem.Name = product?.Name ?? i.ProductName;
										orderItem.BuildId = build?.Id;
										orderItem.BuildType = GetBuildType(menu.Menu, build?.Id);
										orderItem.ProductDetail = productOptions;
										orderItem.Quantity = i.Quantity;
										orderItem.Price = price;
										orderItem.Energy = energy;
										orderItem.ProductBackgroundColor = SetBackgroundColor(presentation?.BackgroundColor);
										orderItem.ProductShadowColor = SetShadowColor(presentation?.ShadowColor);
										orderItem.ProductCategoryType = presentationSettings?.CategoryType ?? CategoryTypes.None;
										orderItem.ProductBuildType = build?.BuildType ?? i.BuildType;
										orderItem.Options = i.Options;
										orderItem.Combo = (OrderItemCombo) i.Combo;

										orderItem.SetAvailability(i, menu);

										if (orderItem.IsAvailable)
										{
											// For Modified builds, the image uses the menu option
											// that matches the first chosen option id.
											if (i.BuildType == BuildType.Modified)
											{
												string firstOptionId = i.Options?.FirstOrDefault()?.Id;

												var endOption = menu?.Menu?.FindOption(firstOptionId);

												SetRecentImageProperties(orderItem, product, build, true, null, i.BuildType, option: endOption);
											}
											else
											{
												SetRecentImageProperties(orderItem, product, build, true, null, null, option: null);
											}

											completeOrder.OrderItems.Add(orderItem);
										}
										else
										{
											// Unavailable items are looked up by item id in the
											// Category menu cache and are still added to the
											// order.
											var notFoundProduct = orderMenu?.FindProductBuild(i.Id)?.Product;
											var notFoundBuild = notFoundProduct?.Builds?.FirstOrDefault(x => x.Id == buildId);

											SetRecentImageProperties(orderItem, notFoundProduct, notFoundBuild, i.IsAvailable, settings, i.BuildType, i.CategoryId, option: null);

											completeOrder.OrderItems.Add(orderItem);
										}
									}

									ordersToAdd.Add(completeOrder);
								}
								catch (Exception ex)
								{
								}
							}
						}

						// The null check recreates the collection if RecentOrders is null by the
						// time the main thread runs this.
						Device.BeginInvokeOnMainThread(() =>
						{
							foreach (var orderToAdd in ordersToAdd)
							{
								if (RecentOrders == null)
									RecentOrders = new ObservableCollection<RecentOrder>();
								RecentOrders.Add(orderToAdd);
							}
						});
					}
					else
					{
						// Busy state is cleared before the popup, and the popup is awaited before
						// navigating back.
						NotBusy();

						AnalyticsServiceHelper.TrackApiError(PageType.Recent, ApiEndpoint.GetOrderByLocation,
							response.ErrorCode, response.StatusCode);

						// Show error
						await PopupMessage.Error(response.ErrorCode, (int) response.StatusCode, PageType.Recent,
							response.ErrorDetail, response.ErrorDescription);

						// Go back
						await BackPreviousPageAsync();
					}
				}
			}
			catch (OperationCanceledException)
			{
				// Navigating away from the page does this, no need to handle it here
			}
			catch (ConnectivityException)
			{
				// No need to handle this exception here, as it has already been handled elsewhere
			}
			catch (Exception ex)
			{
				// Network failures are not tracked. Other exceptions are tracked under the
				// Category page type.
				if (!NetworkHelper.IsNetworkException(ex))
				{
					AppCenterHelper.TrackException(ex, PageType.Category);
				}
			}
		}
	}
}
