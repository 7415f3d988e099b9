/*
 * Loads vouchers from the request service page by page into Vouchers and builds the category pill
 * list from the menu and remote order settings. GetOffersAsync treats an empty voucherOffset as a
 * first-page load, which starts a fresh collection, and a non-empty one as a request for a later
 * page, which appends to it. It sets NoContentAvailable, IsDefaultOrCatering and ShowLoadMore from
 * the result, and records analytics or shows an error popup. Both methods change bound collections
 * inside Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PriroTix.UI.Core;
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
        public async Task GetOffersAsync(ApplicationState appState, Request request, string voucherOffset)
        {
            var getResult = await request.GetVouchersAsync(appState?.Token, voucherOffset, this.CancellationSource?.Token);

            // Nothing below runs, and no state changes, unless VerifyServiceResponse returns true.
            if (await VerifyServiceResponse(getResult))
            {
                if (getResult.ErrorCode == 0)
                {
                    // An empty offset means a first-page load, so vouchers from an earlier load
                    // are dropped.
                    if (string.IsNullOrEmpty(voucherOffset))
                    {
                        Vouchers = new ObservableCollection<Voucher>();
                    }

                    // Only an empty first page shows the no-content state. If Data is null,
                    // neither Count test is true, so a null Data or an empty later page falls
                    // through to the final else.
                    if (getResult.Data?.Count == 0 && string.IsNullOrEmpty(voucherOffset))
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.Offers,
                            ApiEndpoint.GetVouchers,
                            false,
                            getResult.ErrorCode,
                            getResult.StatusCode);
                        this.IsDefaultOrCatering = false;
                        this.NoContentAvailable = true;
                        this.PageBackgroundColor = Color.White;
                    }
                    else if (getResult.Data?.Count > 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.Offers,
                            ApiEndpoint.GetVouchers,
                            true,
                            getResult.ErrorCode,
                            getResult.StatusCode);
                        Device.BeginInvokeOnMainThread
                        (
                            () =>
                            {
                                this.PageBackgroundColor = PeltebexColor.WaterBlue;

                                // Store the last voucher offset from the previous GetVouchers call
                                var voucherOffsetTemp = getResult.Data?.LastOrDefault()?.VoucherOffset;
                                // With no vouchers in the page, endOfList defaults to true, which
                                // keeps ShowLoadMore off.
                                var endOfList = getResult.Data?.LastOrDefault()?.EndOfList ?? true;
                                // The page is skipped when a later page's last offset equals the
                                // offset that was requested. For example, requesting "A" and
                                // getting back a last offset of "A" adds nothing, which avoids
                                // appending the same page twice.
                                if (!(!string.IsNullOrEmpty(voucherOffset) && !string.IsNullOrEmpty(voucherOffsetTemp) && voucherOffsetTemp == voucherOffset))
                                {
                                    // Add each offer into the Vouchers observable collection
                                    foreach (var voucher in getResult.Data)
                                    {
                                        this.Vouchers.Add(voucher);
                                    }
                                }

                                // The flags come from the whole collection, not just this page, so
                                // an ignored repeat page still leaves earlier vouchers shown.
                                this.IsDefaultOrCatering = (this.Vouchers.Count > 0) ? true : false;
                                this.NoContentAvailable = (this.Vouchers.Count == 0) ? true : false;

                                // Load-more stays visible only when the service says more remain
                                // and the last offset moved. For example, requesting "" and
                                // getting back "B" with EndOfList false shows the button; getting
                                // "B" back again hides it.
                                if ((!endOfList) && !String.IsNullOrEmpty(voucherOffsetTemp) && voucherOffsetTemp != voucherOffset)
                                {
                                    this.ShowLoadMore = true;
                                }
                                else
                                {
                                    this.ShowLoadMore = false;
                                }
                            }
                        );
                    }
                    else
                    {
                        // A null Data or an empty later page hides load-more but keeps the
                        // vouchers already loaded.
                        this.ShowLoadMore = false;
                    }
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.Offers,
                        ApiEndpoint.GetVouchers,
                        getResult.ErrorCode,
                        getResult.StatusCode);
                    // For any error, clear the view and display error message
                    PopupMessage.Error(getResult.ErrorCode,
                        (int) getResult.StatusCode,
                        PageType.Offers,
                        getResult.ErrorDetail,
                        getResult.ErrorDescription);
                }

            }
        }

        public void UpdateMenuCategories(
            ApplicationSettings settings,
            string categoryId)
        {
            var settingsCategories = settings?.RemoteOrder?.Presentation?.Categories;
            // Missing settings, a missing menu or no configured categories give an empty pill list
            // instead of an error.
            if (settings == null || Menu == null || settingsCategories == null || settingsCategories.Count == 0)
            {
                this.Categories = new ObservableCollection<CategoryPill>();
                return;
            }

            // The pills are built and sorted by display name outside the UI thread, and the
            // display name comes from GetCategoryName using the configured categories.
            var pillCategories = Menu.Categories
                .Select(x => new CategoryPill()
                {
                    CategoryId = x.Id,
                    CategoryName = GetCategoryName(x.Name, x.Id, settingsCategories),
                    IsActive = x.Id == categoryId,
                })
                .OrderBy(x => x.CategoryName)
                .ToList();

            Device.BeginInvokeOnMainThread(
                () =>
                {
                    this.Categories = new ObservableCollection<CategoryPill>();

                    foreach(var pill in pillCategories)
                    {
                        // New pill objects are added to the freshly created collection, and
                        // IsActive marks the pill whose id equals categoryId.
                        this.Categories.Add(new CategoryPill()
                        {
                            CategoryId = pill.CategoryId,
                            CategoryName = pill.CategoryName,
                            IsActive = (pill.CategoryId) == categoryId, // Display active category
                        });

                        // Navigation is tracked once for each pill whose id matches, so duplicate
                        // ids would be tracked more than once.
                        if ((pill.CategoryId) == categoryId)
                        {
                            TrackCategoryNavigation(pill.CategoryId, pill.CategoryName);
                        }
                    }
                });
        }
    }
}
