// Stands in for the Peltebex order servers: restaurants' hours and pick-up times, the menu's
// option rules and prices, orders validated and priced from the menu, payments with the card's
// credits, top-ups, and the payment gateway's paid state (set only by a test's own call).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Peltebex.NornenorSettings.Models;
using Peltebex.Order.Models;
using Simplicity.Internationalization;

namespace PeltebexApi
{
    public class OrderRecord
    {
        public Guid Rsn { get; set; }
        public string OrderId { get; set; }
        public string OrderNumber { get; set; }
        public OrderType Type { get; set; }
        public string ProfileId { get; set; }
        public string CardNumber { get; set; }
        public OrderRequestData Request { get; set; }
        public decimal TopupAmount { get; set; }
        public decimal RewardSpent { get; set; }
        public Totals Totals { get; set; }
        public ConfirmOrderRequestData Payments { get; set; } = new ConfirmOrderRequestData { Payments = new List<ConfirmOrderPayment>() };
        public bool Confirmed { get; set; }
        public bool Paid { get; set; }
        public bool Cancelled { get; set; }
        public DateTime CreatedOn { get; set; } = DateTime.UtcNow;
        public DateTime? PaidOn { get; set; }
    }

    public partial class Store
    {
        private int m_NextOrderNumber = 1;

        public Dictionary<Guid, OrderRecord> Orders { get; } = new Dictionary<Guid, OrderRecord>();

        #region Restaurants

        public LocationSummary FindRestaurant(string id)
        {
            return Data.Restaurants.FirstOrDefault(r => r.Id == id) ?? throw new ApiError(404, 24040, "Restaurant not found.", "LOCA-3000");
        }

        /// <summary>
        /// The restaurant's wall-clock time now.
        /// </summary>
        public static DateTime LocalNow(LocationSummary restaurant)
        {
            return TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, Zone(restaurant)).DateTime;
        }

        /// <summary>
        /// Whether the restaurant (or its delivery) is open at a time on its own clock.
        /// </summary>
        public static bool IsOpenAt(LocationSummary restaurant, DateTime localTime, bool delivery)
        {
            return Windows(restaurant, localTime.Date, delivery).Any(w => localTime.TimeOfDay >= w.Open && localTime.TimeOfDay <= w.Close);
        }

        /// <summary>
        /// Pick-up (or delivery) slots on the given day, every slot length, from the lead time on.
        /// </summary>
        public List<DateTime> AvailableTimes(LocationSummary restaurant, DateTime? start, bool delivery)
        {
            var schedule = Data.AppSettings.AppSettings.RemoteOrder?.OrderAhead?.Individual;
            var lead = TimeSpan.FromMinutes(schedule?.MinimumLeadTime?.Value ?? 15);
            var slot = TimeSpan.FromMinutes(15);
            var earliest = LocalNow(restaurant).Add(lead);
            var from = start.HasValue && start.Value > earliest ? start.Value : earliest;
            var day = start?.Date ?? earliest.Date;
            var times = new List<DateTime>();

            foreach (var window in Windows(restaurant, day, delivery))
            {
                for (var time = day + window.Open; time <= day + window.Close; time += slot)
                {
                    if (time >= from)
                    {
                        times.Add(time);
                    }
                }
            }

            return times;
        }

        private static IEnumerable<(TimeSpan Open, TimeSpan Close)> Windows(LocationSummary restaurant, DateTime day, bool delivery)
        {
            var zone = Zone(restaurant);
            var noon = new DateTimeOffset(day.AddHours(12), zone.GetUtcOffset(day.AddHours(12)));
            var hours = restaurant.GetOperatingHours(noon, delivery ? OrderFulfilmentMethod.Delivery : OrderFulfilmentMethod.Pickup) ?? new List<OperatingHour>();
            return hours.Where(h => h.Open.HasValue).Select(h => (h.Open.Value, h.Close ?? new TimeSpan(23, 59, 59)));
        }

        private static TimeZoneInfo Zone(LocationSummary restaurant)
        {
            return TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone(restaurant.TimeZone);
        }

        #endregion

        #region Pricing

        /// <summary>
        /// Checks an order against the restaurant and the menu (items on the menu and in stock,
        /// the option rules of each build, opening hours) and prices it: each
        /// item and its options at menu prices and energy, meal deals at their bundled price plus
        /// upcharges, vouchers off, the delivery fee on.
        /// </summary>
        public (Totals Totals, List<OrderVoucherApplied> Vouchers, LocationSummary Restaurant) PriceOrder(OrderRequestData data)
        {
            var order = data?.Order;
            if (order?.Items == null || order.Items.Count == 0)
            {
                throw new ApiError(400, 24321, "The order has no items.", "ORDR-3000");
            }

            var restaurant = FindRestaurant(order.LocationId);
            var delivery = order.FulfilmentMethod == OrderFulfilmentMethod.Delivery;
            if (delivery && !(restaurant.Features.HasDirectDelivery || restaurant.Features.HasFranchiseeSelfDelivery))
            {
                throw new ApiError(400, 24042, "The restaurant does not deliver.", "DDEL-3000");
            }
            var when = order.PickupTime ?? LocalNow(restaurant);
            if (!IsOpenAt(restaurant, when, delivery))
            {
                throw new ApiError(400, 24041, "The restaurant is closed at the time asked for.");
            }

            var menu = Data.Menu;
            var kcal = Data.AppSettings.AppSettings.RemoteOrder?.NutritionEnergyUnits == EnergyUnits.Calories;
            var outOfStock = new List<string>();
            decimal subTotal = 0;

            foreach (var item in order.Items)
            {
                var lookup = menu.FindProductBuild(item.Id) ?? throw new ApiError(400, 24321, "An item is not on the menu.", "MENU-3017", new List<string> { item.Id });
                var options = item.GetFlattenedOptionsList();
                outOfStock.AddRange(new[] { lookup.Product.MasterProductId, item.Id }.Concat(options.Select(o => o.Id)).Where(OutOfStock.Contains));
                CheckOptionRules(lookup.Build, options);

                var built = menu.CalculateBuildPriceAndNutrition(lookup.Build, options);
                var unit = built.Price;
                if (item.Combo != null)
                {
                    var combo = Data.Combos.FirstOrDefault(c => c.Promotion.MasterPromotionId == item.Combo.PromotionId && c.Builds.Contains(item.Id))
                        ?? throw new ApiError(400, 24321, "The meal deal is not offered with this item.", "ORDR-3000");
                    unit += combo.BundledPrice;
                    foreach (var comboItem in item.Combo.Items ?? new List<OrderItem>())
                    {
                        var choice = combo.Choices.SelectMany(c => c.ChoiceGroups).SelectMany(g => g.Items).FirstOrDefault(i => i.ChoiceItemId == comboItem.Id)
                            ?? throw new ApiError(400, 24321, "A meal deal choice is not offered.", "ORDR-3000");
                        if (OutOfStock.Contains(choice.ChoiceItemId)) outOfStock.Add(choice.ChoiceItemId);
                        comboItem.Upcharge = choice.Upcharge ?? 0;
                        comboItem.ProductName = choice.DisplayName;
                        unit += comboItem.Upcharge * Math.Max(comboItem.Quantity, 1);
                    }
                    item.Combo.BundledPrice = combo.BundledPrice;
                }

                var quantity = Math.Max(item.Quantity, 1);
                item.ProductName = lookup.Product.Name;
                item.BuildTypeId = lookup.Build.BuildTypeId;
                item.CategoryId = lookup.Product.Categories?.FirstOrDefault()?.Id;
                item.UnitPrice = item.UnitSubtotal = unit;
                item.Price = item.Subtotal = unit * quantity;
                item.UnitSubtotalNutrition = new NutritionInfo { Energy = kcal ? built.Nutrition.EnergyKcal : built.Nutrition.EnergyKj };
                item.SubtotalNutrition = new NutritionInfo { Energy = item.UnitSubtotalNutrition.Energy * quantity };
                item.Options = item.Options ?? new List<OrderOption>();
                foreach (var option in options)
                {
                    var menuOption = menu.FindOption(option.Id);
                    option.OptionName = menuOption?.Name;
                    option.UnitPrice = option.Price = menuOption?.Price ?? 0;
                }
                subTotal += item.Subtotal;
            }

            if (outOfStock.Count > 0)
            {
                throw new ApiError(400, 24080, "Some items are out of stock.", "ORDR-3008", outOfStock.Distinct().ToList());
            }

            var vouchers = new List<OrderVoucherApplied>();
            decimal discount = 0;
            foreach (var code in order.Vouchers ?? new List<string>())
            {
                var voucher = Data.Vouchers.FirstOrDefault(v => (string)v["VoucherCode"] == code);
                vouchers.Add(new OrderVoucherApplied { VoucherCode = code, IsApplied = voucher != null });
                discount += (decimal?)voucher?["Discount"] ?? 0;
            }

            var totals = new Totals { SubTotal = subTotal };
            totals.Discounts.VoucherDiscount = Math.Min(discount, subTotal);
            totals.DeliveryFee = delivery ? (restaurant.Features.HasFranchiseeSelfDelivery ? restaurant.DeliveryFees.SelfDeliveryFee : restaurant.DeliveryFees.WhiteLabelDeliveryFee) : 0;
            totals.Total = subTotal - totals.Discounts.VoucherDiscount + totals.DeliveryFee;
            totals.TotalTax = Math.Round(totals.Total / 11, 2);
            return (totals, vouchers, restaurant);
        }

        /// <summary>
        /// A delivery under the minimum order value is refused with 24089; the refusal carries the
        /// answer given (the validation's Data), so the app still shows the order's totals.
        /// </summary>
        public void CheckDeliveryMinimum(OrderRequestData data, Totals totals, object answer = null)
        {
            if (data.Order.FulfilmentMethod == OrderFulfilmentMethod.Delivery && totals.SubTotal < (Data.AppSettings.AppSettings.RemoteOrder?.Delivery?.MinimumOrderValue ?? 0))
            {
                throw new ApiError(400, 24089, "The order is under the restaurant's minimum for delivery.") { Answer = answer };
            }
        }

        /// <summary>
        /// A delivery's estimated window: the order's time plus the delivery settings' minimum and
        /// maximum estimated lead times.
        /// </summary>
        public EstimatedTime EstimateDelivery(DateTime orderTime)
        {
            var settings = Data.AppSettings.AppSettings.RemoteOrder?.Delivery;
            return new EstimatedTime { From = orderTime + Lead(settings?.MinimumEstimatedDeliveryLeadTime), To = orderTime + Lead(settings?.MaximumEstimatedDeliveryLeadTime) };
        }

        private static TimeSpan Lead(RemoteOrderScheduleInterval lead)
        {
            switch (lead?.Interval)
            {
                case null: return TimeSpan.Zero;
                case RemoteOrderInterval.Hours: return TimeSpan.FromHours(lead.Value);
                case RemoteOrderInterval.Days: return TimeSpan.FromDays(lead.Value);
                default: return TimeSpan.FromMinutes(lead.Value);
            }
        }

        /// <summary>
        /// Each chosen option must belong to one of the build's option groups, and each group's
        /// count must lie within its minimum and maximum.
        /// </summary>
        private static void CheckOptionRules(MenuBuild build, List<OrderOption> chosen)
        {
            var groups = new List<IMenuBuildOptionGroup>();
            var o = build.Options;
            if (o != null)
            {
                groups.AddRange(new IMenuBuildOptionGroup[] { o.Bread, o.Cheese, o.Egg, o.Extra, o.Protein, o.Sauce, o.Seasonings, o.Vegetable, o.Cookies }.Where(g => g != null));
                groups.AddRange(o.Other ?? new MenuBuildOtherOptionGroup[0]);
            }

            var known = new HashSet<string>(groups.SelectMany(g => g.Options ?? new IMenuBuildOption[0]).OfType<MenuBuildOption>()
                .SelectMany(b => new[] { b }.Concat((b as MenuBuildBreadOption)?.Customizations ?? new MenuBuildOption[0])).Select(b => b.Id));
            var unknown = chosen.Select(c => c.Id).Where(id => !known.Contains(id)).ToList();
            if (unknown.Count > 0)
            {
                throw new ApiError(400, 24321, "An option is not offered with this item.", "ORDR-3000", unknown);
            }

            foreach (var group in groups)
            {
                var ids = new HashSet<string>((group.Options ?? new IMenuBuildOption[0]).OfType<MenuBuildOption>().Select(b => b.Id));
                var count = chosen.Count(c => ids.Contains(c.Id));
                var limits = (MenuBuildOptionGroup)group;
                if (count < (limits.MinimumQuantity ?? 0) || count > (limits.MaximumQuantity ?? int.MaxValue))
                {
                    throw new ApiError(400, 24321, "The options chosen do not fit the item's rules.", "ORDR-3000");
                }
            }
        }

        #endregion

        #region Orders

        public OrderRecord CreateOrder(Account account, OrderRequestData data)
        {
            var priced = PriceOrder(data);
            CheckDeliveryMinimum(data, priced.Totals);
            data.ProfileId = account?.ProfileId;
            data.Order.ExpectedReadyTime = data.Order.PickupTime ?? LocalNow(priced.Restaurant).AddMinutes(15);
            var record = NewOrder(OrderType.ProductOrder, account, priced.Totals);
            record.Request = data;
            data.Rsn = record.Rsn.ToString();
            data.Id = record.OrderId;
            data.OrderNumber = record.OrderNumber;
            return record;
        }

        /// <summary>
        /// Records how the order is paid. The payments must add up to the total, and credits can
        /// only come from the member's own card. Without a card payment the order is paid now;
        /// with one it waits for the payment gateway.
        /// </summary>
        public void ConfirmOrder(Account account, OrderRecord record, List<ConfirmOrderPayment> payments)
        {
            if (record.Paid || record.Cancelled)
            {
                throw new ApiError(400, 24082, "This order cannot be paid again.", "ORDR-3024");
            }

            payments = payments ?? new List<ConfirmOrderPayment>();
            var card = CardOf(account);
            var reward = payments.Where(p => p.Type == ConfirmOrderPaymentType.NornenorCredits).Sum(p => p.Value ?? 0);
            var gift = payments.Where(p => p.Type == ConfirmOrderPaymentType.NornenorGift).Sum(p => p.Value ?? 0);
            if (Math.Abs(payments.Sum(p => p.Value ?? 0) - record.Totals.Total) > 0.005m)
            {
                throw new ApiError(400, 24083, "The payments do not add up to the order total.", "ORDR-3025");
            }
            if ((reward > 0 || gift > 0) && (card == null || card.CardStatus != "Active" || reward > card.Reward || gift > card.Gift || record.Type == OrderType.TopUpOrder))
            {
                throw new ApiError(400, 24084, "The card balance is not enough for this payment.", "ORDR-3026");
            }

            record.Payments = new ConfirmOrderRequestData { Payments = payments };
            record.Confirmed = true;
            if (!payments.Any(p => p.Type == ConfirmOrderPaymentType.CreditCard))
            {
                MarkPaid(record);
            }
        }

        /// <summary>
        /// The order is paid: credits come off the card, a top-up goes on, and the card records it.
        /// </summary>
        public void MarkPaid(OrderRecord record)
        {
            if (record.Paid)
            {
                return;
            }

            record.Paid = true;
            record.PaidOn = DateTime.UtcNow;
            Cards.TryGetValue(record.CardNumber ?? string.Empty, out var card);
            if (record.Type == OrderType.TopUpOrder)
            {
                card.Gift += record.TopupAmount;
                AddTransaction(card, "TopUp", "Gift Dollars", record.TopupAmount, 0, 0);
                return;
            }

            var restaurant = FindRestaurant(record.Request.Order.LocationId);
            var payments = record.Payments.Payments;
            var reward = payments.Where(p => p.Type == ConfirmOrderPaymentType.NornenorCredits).Sum(p => p.Value ?? 0);
            var gift = payments.Where(p => p.Type == ConfirmOrderPaymentType.NornenorGift).Sum(p => p.Value ?? 0);
            if (card != null)
            {
                card.Reward -= reward;
                card.Gift -= gift;
                if (reward > 0) AddTransaction(card, "Redemption", "Reward Dollars", 0, -reward, 0, null, restaurant.Id, restaurant.Address?.Line1);
                if (gift > 0) AddTransaction(card, "Redemption", "Gift Dollars", -gift, 0, 0, null, restaurant.Id, restaurant.Address?.Line1);
                AddTransaction(card, "Sale", "Sale", 0, 0, record.Totals.Total, null, restaurant.Id, restaurant.Address?.Line1);
            }
            // Totals.RewardValue is what the order earns; the seed names no earn rate, so it earns none.
            record.RewardSpent = reward;
            record.Totals.GiftValue = gift;
        }

        public OrderRecord FindOrder(string rsn, Account account)
        {
            if (!Guid.TryParse(rsn, out var id) || !Orders.TryGetValue(id, out var record) ||
                (record.ProfileId != null && record.ProfileId != account?.ProfileId && account != null))
            {
                throw new ApiError(404, 24090, "Order not found.", "ORDR-3004");
            }
            return record;
        }

        /// <summary>
        /// A paid product order whose ready time has passed counts as delivered; a cancelled one
        /// as cancelled; any other is still under way.
        /// </summary>
        public VirtualOrderStatus StatusOf(OrderRecord record)
        {
            if (record.Cancelled) return VirtualOrderStatus.Cancelled;
            if (record.Paid && record.Type == OrderType.ProductOrder &&
                record.Request.Order.ExpectedReadyTime < LocalNow(FindRestaurant(record.Request.Order.LocationId)))
            {
                return VirtualOrderStatus.Delivered;
            }
            return VirtualOrderStatus.Unknown;
        }

        #endregion

        #region Top-ups

        /// <summary>
        /// A top-up of an active card by an amount within the program's limits, which must not
        /// take the card past its maximum balance.
        /// </summary>
        public (Card Card, decimal Amount) ValidateTopup(JObject request)
        {
            var gift = Data.AppSettings.AppSettings.Loyalty.Gift;
            var cardNumber = (string)request.SelectToken("Order.CardNumber");
            if (string.IsNullOrEmpty(cardNumber) || !Cards.TryGetValue(cardNumber, out var card) || card.CardStatus != "Active")
            {
                throw new ApiError(400, 24011, "This card number is not valid.");
            }
            if (!decimal.TryParse((string)request.SelectToken("Order.Amount"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var amount) ||
                amount < gift.MinAmountPerTopup || amount > gift.MaxAmountPerTopup)
            {
                throw new ApiError(400, 26022, $"A top-up must be between {gift.MinAmountPerTopup:0.00} and {gift.MaxAmountPerTopup:0.00}.");
            }
            if (card.Gift + amount > gift.MaxAmountPerCard)
            {
                throw new ApiError(400, 26023, $"A card can hold at most {gift.MaxAmountPerCard:0.00}.");
            }
            return (card, amount);
        }

        public OrderRecord CreateTopup(Account account, JObject request)
        {
            var (card, amount) = ValidateTopup(request);
            var record = NewOrder(OrderType.TopUpOrder, account, new Totals { SubTotal = amount, Total = amount });
            record.CardNumber = card.CardNumber;
            record.TopupAmount = amount;
            return record;
        }

        #endregion

        private OrderRecord NewOrder(OrderType type, Account account, Totals totals)
        {
            var record = new OrderRecord
            {
                Rsn = Guid.NewGuid(),
                Type = type,
                ProfileId = account?.ProfileId,
                CardNumber = account?.CardNumber,
                Totals = totals,
                OrderNumber = (m_NextOrderNumber++).ToString("D5")
            };
            record.OrderId = "ORD-" + record.OrderNumber;
            Orders[record.Rsn] = record;
            return record;
        }
    }
}
