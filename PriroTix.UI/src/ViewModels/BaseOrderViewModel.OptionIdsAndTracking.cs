/*
 * Turns an order's selected options into a sorted list of option ids or display names, and decides
 * whether delivery tracking is shown for history and confirmation orders. GetOptionIdsAsync
 * matches each option against the per-group menu lookups that LoadOptions assigns, so a group
 * whose lookup is null or empty contributes nothing. The tracking checks find the order's
 * restaurant and express both its current time and the order's expected ready time as offsets in
 * the restaurant's IANA time zone before comparing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Simplicity.Internationalization;
using Peltebex.Order.Models;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.ViewModels
{
    public partial class BaseOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Runs on a background task: each option is tested against every group lookup by key, and
        /// each match becomes an OrderedOption carrying the group's rank and a 1-based position
        /// within that group; the list is then sorted by rank, then position. An option found in
        /// several groups appears once per group. Example: Cheese c1, Bread b1, Cheese c2 gives b1
        /// (0,1), c1 (2,1), c2 (2,2), returned as b1, c1, c2.
        /// </summary>
        public Task<List<string>> GetOptionIdsAsync(IReadOnlyCollection<OrderOption> options, PageType pageType, bool populateNames = false)
        {
            // The counters are fresh on each call and captured by the lambda; each is bumped only
            // when its group gets a match, so Order follows input order within a group.
            int indexBread = 0;
            int indexBreadCustomisation = 0;
            int indexCheese = 0;
            int indexExtra = 0;
            int indexVegetable = 0;
            int indexSauce = 0;
            int indexSeasoning = 0;
            int indexProtein = 0;
            int indexUnknown = 0;

            return Task.Run(() =>
            {
                List<string> ids = new List<string>();

                // Null or empty input yields an empty list without touching the lookups.
                if (options == null)
                    return ids;
                if (!options.Any())
                    return ids;

                List<OrderedOption> items = new List<OrderedOption>();

                // If a lookup entry throws, for example a null Name on Trim, the exception is
                // reported with pageType and the items collected so far are still sorted and
                // returned, so the result may be partial.
                try
                {
                    foreach (OrderOption option in options)
                    {
                        if (m_BreadMenuOptions != null && m_BreadMenuOptions.Any())
                        {
                            // Keys are compared with option ids; First repeats the same search to
                            // fetch the matching entry's name.
                            if (m_BreadMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                     {
                                         Id = option.Id,
                                         ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Bread),
                                        Order = indexBread + 1,
                                         Name = m_BreadMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                     });
                                indexBread++;

                                // Only the first nested option of a matched bread option is
                                // checked as a customisation.
                                if (m_BreadMenuCustomisationOptions != null && m_BreadMenuCustomisationOptions.Any())
                                {
                                    OrderOption customOption = option.Options?.FirstOrDefault();

                                    // continue moves to the next option, so the cheese-to-other
                                    // checks below are skipped for a bread option that has no
                                    // nested option while the customisation lookup is loaded.
                                    if (customOption == null)
                                        continue;

                                    if (m_BreadMenuCustomisationOptions.Any(x => x.Key == customOption.Id))
                                    {
                                        items.Add(new OrderedOption
                                        {
                                            Id = customOption.Id,
                                            ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.BreadCustomization),
                                            Order = indexBreadCustomisation + 1,
                                            Name = m_BreadMenuCustomisationOptions.First(x => x.Key == customOption.Id).Value.Name.Trim()
                                        });
                                        indexBreadCustomisation++;
                                    }
                                }
                            }
                        }

                        if (m_CheeseMenuOptions != null && m_CheeseMenuOptions.Any())
                        {
                            if (m_CheeseMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Cheese),
                                    Order = indexCheese + 1,
                                    Name = m_CheeseMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexCheese++;
                            }
                        }

                        if (m_ExtraMenuOptions != null && m_ExtraMenuOptions.Any())
                        {
                            if (m_ExtraMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Extra),
                                    Order = indexExtra + 1,
                                    Name = m_ExtraMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexExtra++;
                            }
                        }

                        if (m_VegetableMenuOptions != null && m_VegetableMenuOptions.Any())
                        {
                            if (m_VegetableMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Vegetable),
                                    Order = indexVegetable + 1,
                                    Name = m_VegetableMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexVegetable++;
                            }
                        }

                        if (m_SauceMenuOptions != null && m_SauceMenuOptions.Any())
                        {
                            if (m_SauceMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Sauce),
                                    Order = indexSauce + 1,
                                    Name = m_SauceMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexSauce++;
                            }
                        }

                        if (m_SeasoningMenuOptions != null && m_SeasoningMenuOptions.Any())
                        {
                            if (m_SeasoningMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Seasoning),
                                    Order = indexSeasoning + 1,
                                    Name = m_SeasoningMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexSeasoning++;
                            }
                        }

                        if (m_ProteinMenuOptions != null && m_ProteinMenuOptions.Any())
                        {
                            if (m_ProteinMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Protein),
                                    Order = indexProtein + 1,
                                    Name = m_ProteinMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexProtein++;
                            }
                        }

                        // Options found only in the Other lookup rank as Unknown and so sort last.
                        if (m_OtherMenuOptions != null && m_OtherMenuOptions.Any())
                        {
                            if (m_OtherMenuOptions.Any(x => x.Key == option.Id))
                            {
                                items.Add(new OrderedOption
                                {
                                    Id = option.Id,
                                    ModifierGroupTypeOrder = GetModifierGroupTypeOrder(ModifierGroupType.Unknown),
                                    Order = indexUnknown + 1,
                                    Name = m_OtherMenuOptions.First(x => x.Key == option.Id).Value.Name.Trim()
                                });
                                indexUnknown++;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackException(ex, pageType);
                }

                // Both branches sort the same way; populateNames only picks whether the trimmed
                // menu name or the id is projected.
                if (populateNames)
                    ids = items.OrderBy(x => x.ModifierGroupTypeOrder).ThenBy(x => x.Order).Select(item => item.Name).ToList();
                else
                    ids = items.OrderBy(x => x.ModifierGroupTypeOrder).ThenBy(x => x.Order).Select(item => item.Id).ToList();

                return ids;
            });
        }

        /// <summary>
        /// An entry's array index is its sort rank: Bread is 0, BreadCustomization 1, and Unknown
        /// 8.
        /// </summary>
        private static readonly ModifierGroupType[] m_ModifierGroupTypeOrder =
        {
            ModifierGroupType.Bread, ModifierGroupType.BreadCustomization, ModifierGroupType.Cheese, ModifierGroupType.Extra,
            ModifierGroupType.Vegetable, ModifierGroupType.Sauce, ModifierGroupType.Seasoning, ModifierGroupType.Protein, ModifierGroupType.Unknown
        };

        /// <summary>
        /// The place of an option group in a build's option list: bread, its customisations,
        /// cheese, extras, vegetables, sauces, seasonings, protein, and unknown options last.
        /// </summary>
        private static int GetModifierGroupTypeOrder(ModifierGroupType groupType)
        {
            // A group type absent from the array gets -1, which would sort ahead of Bread.
            return Array.IndexOf(m_ModifierGroupTypeOrder, groupType);
        }

        /// <summary>
        /// Each group lookup is kept only when the group exists and IsVisible is true; otherwise it
        /// is set to null, so hidden groups never match in GetOptionIdsAsync. A null menuOptions
        /// clears every group.
        /// </summary>
        public void LoadOptions(MenuOptions menuOptions)
        {
            m_BreadMenuOptions = menuOptions?.Bread?.IsVisible == true ? menuOptions.Bread?.Items : null;
            m_BreadMenuCustomisationOptions = menuOptions?.BreadCustomizations?.IsVisible == true ? menuOptions.BreadCustomizations?.Items : null;
            m_CheeseMenuOptions = menuOptions?.Cheese?.IsVisible == true ? menuOptions.Cheese?.Items : null;
            m_ExtraMenuOptions = menuOptions?.Extra?.IsVisible == true ? menuOptions.Extra?.Items : null;
            m_SauceMenuOptions = menuOptions?.Sauce?.IsVisible == true ? menuOptions.Sauce?.Items : null;
            m_SeasoningMenuOptions = menuOptions?.Seasonings?.IsVisible == true ? menuOptions.Seasonings?.Items : null;
            m_VegetableMenuOptions = menuOptions?.Vegetable?.IsVisible == true ? menuOptions.Vegetable?.Items : null;
            m_ProteinMenuOptions = menuOptions?.Protein?.IsVisible == true ? menuOptions.Protein?.Items : null;
            m_OtherMenuOptions = menuOptions?.Other?.IsVisible == true ? menuOptions.Other?.Items : null;
        }

        /// <summary>
        /// True only for delivery orders whose restaurant current time is no more than 24 hours
        /// past the expected ready time. Example: ready 10:00, now 09:59 next day gives true, 10:01
        /// gives false. A missing restaurant or ready time gives false; the result is never null.
        /// </summary>
        public bool? ShowOrderHistoryTracking(OrderRequest<HistoryOrderItem, HistoryOrderOption> order, IReadOnlyCollection<LocationSummary> restaurants)
        {
            return order != null &&
                   order.DeliveryMethod == OrderDeliveryMethod.Delivery &&
                   IsLessThan24Hours(GetRestaurantTimeOffset(GetRestaurant(restaurants, order?.LocationId), DateTime.Now), GetExpectedReadyTimeOffset(GetRestaurant(restaurants, order?.LocationId), order?.ExpectedReadyTime));
        }

        /// <summary>
        /// True for delivery orders that are not future orders. When the restaurant or ready time
        /// is missing, IsFutureOrder returns false, so tracking is shown.
        /// </summary>
        public bool? ShowOrderConfirmationTracking(OrderRequest<OrderItem, OrderOption> order, IReadOnlyCollection<LocationSummary> restaurants)
        {
            return order != null &&
                   order.DeliveryMethod == OrderDeliveryMethod.Delivery &&
                   !IsFutureOrder(GetRestaurantTimeOffset(GetRestaurant(restaurants, order?.LocationId), DateTime.Now), GetExpectedReadyTimeOffset(GetRestaurant(restaurants, order?.LocationId), order?.ExpectedReadyTime));
        }

        private LocationSummary GetRestaurant(IReadOnlyCollection<LocationSummary> restaurants, string locationId)
        {
            // Returns the first restaurant with a matching Id, or null when the list is null or
            // has no match.
            return restaurants?.FirstOrDefault(x => x.Id == locationId);
        }

        private DateTimeOffset? GetRestaurantTimeOffset(LocationSummary restaurant, DateTime now)
        {
            if (restaurant == null)
                return null;

            // The device's current time is passed with the restaurant's time zone to
            // LocalTimeToRestaurantTime, and that result is then stamped with the restaurant's
            // offset.
            DateTime time = LocalTimeToRestaurantTime(restaurant.TimeZone, now);

            return GetRestaurantDateTimeOffset(time, restaurant.TimeZone);
        }

        private DateTimeOffset? GetExpectedReadyTimeOffset(LocationSummary restaurant, DateTime? expectedReadyTime)
        {
            if (restaurant == null || !expectedReadyTime.HasValue)
                return null;

            // The ready time is taken as the restaurant's wall-clock time and given the
            // restaurant's offset; its clock value is not shifted.
            return GetRestaurantDateTimeOffset(expectedReadyTime.Value, restaurant.TimeZone);
        }

        private DateTimeOffset GetRestaurantDateTimeOffset(DateTime expectedReadyTime, string timeZone)
        {
            // Rebuilding from components drops fractions of a second and sets Kind to Unspecified.
            // A Utc or Local Kind whose offset differs from the zone's would make the
            // DateTimeOffset constructor throw.
            DateTime dateTime = new DateTime(expectedReadyTime.Year, expectedReadyTime.Month, expectedReadyTime.Day, expectedReadyTime.Hour, expectedReadyTime.Minute, expectedReadyTime.Second);
            TimeZoneInfo timeZoneInfo = TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone(timeZone);
            // GetUtcOffset reads the Unspecified value as a time in that zone, so daylight saving
            // at that moment is included.
            return new DateTimeOffset(dateTime, timeZoneInfo.GetUtcOffset(dateTime));
        }

        private bool IsFutureOrder(DateTimeOffset? restaurantTimeNow, DateTimeOffset? expectedReadyTime)
        {
            bool isFutureOrder = false;

            if (expectedReadyTime != null && restaurantTimeNow != null)
            {
                TimeSpan difference = expectedReadyTime.Value - restaurantTimeNow.Value;

                // A future order needs both a different calendar date and a lead of at least 4
                // hours. Example: now 22:00, ready 01:00 next day is only 3 hours ahead, so false;
                // ready 08:00 next day is 10 hours ahead, so true. A ready time in the past is
                // never future.
                if (expectedReadyTime.Value.Date != restaurantTimeNow.Value.Date && difference.TotalHours >= 4)
                {
                    isFutureOrder = true;
                }
            }

            return isFutureOrder;
        }

        private bool IsLessThan24Hours(DateTimeOffset? restaurantTimeNow, DateTimeOffset? expectedReadyTime)
        {
            bool isLessThan24Hours = false;

            if (expectedReadyTime != null && restaurantTimeNow != null)
            {
                // DateTimeOffset comparison uses the UTC instants, so differing offsets do not
                // skew it; the test also holds for any ready time still ahead.
                if (restaurantTimeNow <= expectedReadyTime.Value.AddHours(24))
                {
                    isLessThan24Hours = true;
                }
            }

            return isLessThan24Hours;
        }
    }
}
