// Stands in for the Peltebex servers the app calls (the Auth, App, Profile, Order and Config
// bases of config.xml) and for the payment gateway's page. One origin, one base path per base:
//   /auth/  /app/  /profile/  /order/  /config/        (the app's routes, below)
//   /payment/{rsn}                                     (the payment gateway's page)
//   /web/...                                           (the web sites the web views open)
// Listens on 127.0.0.1:5080 unless --urls (or ASPNETCORE_URLS) says otherwise; --Seed=path reads
// another seed file, --TokenLifetimeMinutes=n sets how long a sign-in token lasts.
//
// What goes over the wire is what the app's RequestService sends and reads:
//   request headers  Authorization: Bearer {token}, ClientTimeStamp, DeviceId, If-Modified-Since, X-Tracking-Id
//   response body    { "ErrorCode", "ErrorDescription", "ErrorDetail": [{ "code", "message", "retry", "detail": { "Message", "ItemIds" } }],
//                      "server_time", "Data" }, with Last-Modified on cached lists and 304 when not modified.
// The place search and details answer the place service's own JSON (no envelope), as the app reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peltebex.Order.Models;
using PeltebexApi;
using Simplicity.Internationalization.Telephony;

await PeltebexServer.Create(args).RunAsync();

namespace PeltebexApi
{
    public static class PeltebexServer
    {
        /// <summary>
        /// Builds the server with its state; tests run it in-process and reach the state through
        /// app.Services.GetRequiredService&lt;Store&gt;().
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }

            // A missing or unparsable TokenLifetimeMinutes gives 7 * 24 * 60 = 10080 minutes, one
            // week; any parsed number is used as it is, zero or negative included.
            var lifetime = TimeSpan.FromMinutes(int.TryParse(builder.Configuration["TokenLifetimeMinutes"], out var minutes) ? minutes : 7 * 24 * 60);
            var store = new Store(Seed.Load(builder.Configuration["Seed"]), lifetime);
            builder.Services.AddSingleton(store);

            var app = builder.Build();
            MapConfig(app, store);
            MapAuth(app, store);
            MapApp(app, store);
            MapProfile(app, store);
            MapOrder(app, store);
            MapOrders(app, store);
            MapGateway(app, store);
            return app;
        }

        #region Config and Auth

        static void MapConfig(WebApplication app, Store store)
        {
            app.MapGet("/config/appsettings/{platform}", (HttpContext h, string platform) => Api.Run(h, store, false, c =>
            {
                if (c.NotModifiedSince(store.AppSettingsModified)) return Api.NotModified();
                var settings = store.Data.AppSettings;
                settings.ServerDate = DateTime.UtcNow;
                // Links in the settings name this server as "{origin}".
                return Api.Ok(JToken.Parse(JsonConvert.SerializeObject(settings).Replace("{origin}", c.Origin)), store.AppSettingsModified);
            }));
        }

        static void MapAuth(WebApplication app, Store store)
        {
            app.MapPost("/app/login", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                // A wrong e-mail or password answers 401 with ErrorCode 0, unlike the 23003 that
                // Api.Run gives for a bad token.
                var account = store.Login((string)c.Json["UserName"], (string)c.Json["Password"]) ?? throw new ApiError(401, 0, "The e-mail address or password is not correct.");
                return MemberLogin(store, account);
            }));
            app.MapPost("/auth/register-and-join", (HttpContext h) => Api.Run(h, store, false, c =>
                MemberLogin(store, store.Register((string)c.Json["Email"], (string)c.Json["Password"], c.Json))));
            app.MapPost("/auth/token/refresh", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                // The old token stays good until it expires: calls already under way still carry it.
                var session = store.IssueToken(c.Account);
                return new { session.Token, TokenExpiry = session.ExpiresUtc, TokenType = "Bearer", ProfileID = c.Account.ProfileId };
            }));
            app.MapPost("/auth/logout", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                // Logout needs no valid token: whatever the Authorization header carried, or null,
                // goes to Revoke.
                store.Revoke(c.Token);
                return null;
            }));
            app.MapPost("/auth/password/forgotten", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                var rsn = store.RequestPasswordReset((string)c.Json["Email"]);
                if (rsn != null)
                {
                    // The mail the real service sends, written to the output instead.
                    Console.WriteLine($"Mail to {c.Json["Email"]}: reset your password at {c.Origin}/ul/reset-password?rr={rsn}");
                }
                return null;
            }));
            app.MapPost("/auth/password/reset", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                store.ResetPassword((string)c.Json["RequestRSN"], (string)c.Json["NewPassword"]);
                return null;
            }));
            app.MapPost("/auth/password/change", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                store.ChangePassword(c.Account, (string)c.Json["Password"], (string)c.Json["NewPassword"]);
                return null;
            }));
            app.MapPost("/auth/transfer-token", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                // The caller must send the Sha256Hex of the seeded trust id, not the id itself.
                if ((string)c.Json["TrustID"] != Store.Sha256Hex(store.Data.TransferTokenTrustId))
                {
                    throw new ApiError(400, 27060, "The trust id is not known.");
                }
                var token = Store.NewToken();
                store.TransferTokens[token] = c.Account.ProfileId;
                return new { TokenExpiry = DateTime.UtcNow.AddMinutes(5), TransferToken = token };
            }));
        }

        /// <summary>
        /// The sign-in answer: token, profile (with RegistrationComplete) and card.
        /// </summary>
        static object MemberLogin(Store store, Account account)
        {
            var session = store.IssueToken(account);
            var profile = JObject.FromObject(account.Profile);
            profile["RegistrationComplete"] = account.RegistrationComplete;
            // One token serves as both sign-in and refresh token, with one expiry; a member
            // without a card gets an empty Card object rather than null.
            return new
            {
                session.Token,
                TokenExpiry = session.ExpiresUtc,
                TokenType = "Bearer",
                RefreshToken = session.Token,
                RefreshTokenExpiry = session.ExpiresUtc,
                Profile = profile,
                Card = CardBalance(store, store.CardOf(account)) ?? new JObject()
            };
        }

        #endregion

        #region App: card, vouchers, wallet

        static void MapApp(WebApplication app, Store store)
        {
            app.MapGet("/app/card/balance", (HttpContext h) => Api.Run(h, store, true, c => CardBalance(store, MemberCard(store, c.Account))));
            app.MapGet("/app/card/balance-expiry", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var card = MemberCard(store, c.Account);
                var balance = CardBalance(store, card);
                balance["RewardGiftDollarsExpirySummary"] = JToken.FromObject(ExpirySummary(store, card));
                return balance;
            }));
            app.MapGet("/app/card/summary", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var card = MemberCard(store, c.Account);
                return new
                {
                    CardDetails = CardDetails(card, c.Account),
                    RewardGiftDollarsExpirySummary = ExpirySummary(store, card),
                    TransactionHistoryLast = new { Transactions = card.Transactions }
                };
            }));
            app.MapGet("/app/card/details", (HttpContext h) => Api.Run(h, store, true, c => CardDetails(MemberCard(store, c.Account), c.Account)));
            app.MapPost("/app/card/transaction-code", (HttpContext h) => Api.Run(h, store, true, c =>
                new { TransactionCode = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000, 1000000).ToString(), ValidTo = DateTime.UtcNow.AddMinutes(10) }));
            app.MapPost("/app/card/lost-or-stolen", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                store.ReportLostOrStolen(c.Account, (string)c.Json["CardNumber"]);
                return null;
            }));
            app.MapPost("/app/card/merge", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                store.MergeCard(c.Account, (string)c.Json["CardNumber"], (string)c.Json["AccessCode"]);
                return null;
            }));

            // Vouchers come a page at a time; the last of a page carries the offset of the next
            // page and whether the list ends there.
            const int pageSize = 2;
            // With five vouchers and voucherOffset=2, the page is vouchers 2 and 3, and the last
            // gets VoucherOffset "4" and EndOfList false; offset 4 gives voucher 4 alone, with "5"
            // and true. A missing or non-numeric offset parses to 0.
            app.MapGet("/app/vouchers", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                int.TryParse(c.Query("voucherOffset"), out var offset);
                var page = store.Data.Vouchers.Skip(offset).Take(pageSize).Select(v => (JObject)v.DeepClone()).ToList();
                foreach (var voucher in page)
                {
                    voucher.Remove("Discount");
                }
                if (page.Count > 0)
                {
                    page.Last()["VoucherOffset"] = (offset + page.Count).ToString();
                    page.Last()["EndOfList"] = offset + page.Count >= store.Data.Vouchers.Count;
                }
                return page;
            }));
            app.MapGet("/app/egift/metadata", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var gift = store.Data.AppSettings.AppSettings.Loyalty.Gift;
                return new
                {
                    GiftCards = new
                    {
                        Cards = gift.GiftCards.Select(g => new { g.CardTemplate, g.Description, ImageUrl = g.ImageURL.Replace("{origin}", c.Origin), g.MaximumQuantityPerOrder }),
                        Promocodes = new object[0]
                    },
                    gift.MaxAmountPerCard,
                    gift.MinAmountPerCard,
                    gift.MaxAmountPerTopup,
                    gift.MinAmountPerTopup
                };
            }));

            app.MapGet("/app/wallet", (HttpContext h) => Api.Run(h, store, true, c => new { Items = c.Account.WalletCards }));
            app.MapPost("/app/wallet/default", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var card = WalletCard(c);
                // By reference equality, the found card becomes default and every other saved card
                // stops being one.
                c.Account.WalletCards.ForEach(w => w["IsDefault"] = w == card);
                return null;
            }));
            app.MapPost("/app/wallet/remove", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                c.Account.WalletCards.Remove(WalletCard(c));
                return null;
            }));
        }

        static JObject WalletCard(Call c)
        {
            return c.Account.WalletCards.FirstOrDefault(w => (string)w["PaymentId"] == (string)c.Json["PaymentId"])
                ?? throw new ApiError(404, 27061, "This saved card was not found.");
        }

        static Card MemberCard(Store store, Account account)
        {
            return store.CardOf(account) ?? throw new ApiError(404, 24011, "The member has no card.");
        }

        static JObject CardBalance(Store store, Card card)
        {
            if (card == null) return null;
            var loyalty = store.Data.AppSettings.AppSettings.Loyalty;
            // The reward's Balance and BalanceAvailable are the same figure, and RFM_Segment is
            // fixed at Standard.
            return JObject.FromObject(new
            {
                Balances = new
                {
                    Gift = new { Balance = card.Gift, loyalty.Gift.Currency },
                    Reward = new { Balance = card.Reward, BalanceAvailable = card.Reward, loyalty.Reward.Currency, loyalty.Reward.RedemptionThreshold }
                },
                card.CardNumber,
                card.CardStatus,
                RFM_Segment = "Standard",
                card.JoinDate
            });
        }

        static object CardDetails(Card card, Account account)
        {
            return new
            {
                card.CardNumber,
                card.CardStatus,
                GiftDollars = card.Gift,
                RewardDollars = card.Reward,
                Invalid_Email = false,
                RFM_Segment = "Standard",
                account.RegistrationComplete
            };
        }

        /// <summary>
        /// Gift dollars last the gift program's expiry period, reward dollars the reward
        /// program's, both counted from now.
        /// </summary>
        static object ExpirySummary(Store store, Card card)
        {
            var loyalty = store.Data.AppSettings.AppSettings.Loyalty;
            // Both dates count from today: on 15 March with a 12-month gift period, gift dollars
            // show March of next year. A balance of zero or less gives null rather than a list.
            var gift = DateTime.Today.AddMonths(loyalty.Gift.ExpiryPeriodInMonths);
            var reward = DateTime.Today.AddMonths(loyalty.Reward.ExpiryPeriodInMonths);
            return new
            {
                GiftDollarExpires = card.Gift > 0 ? new[] { new { ExpiryMonth = gift.Month, ExpiryYear = gift.Year, GiftDollar = card.Gift } } : null,
                RewardDollarExpires = card.Reward > 0 ? new[] { new { ExpiryMonth = reward.Month, ExpiryYear = reward.Year, RewardDollar = card.Reward } } : null
            };
        }

        #endregion

        #region Profile

        static void MapProfile(WebApplication app, Store store)
        {
            app.MapGet("/profile/member", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var profile = JObject.FromObject(c.Account.Profile);
                profile["CardNumber"] = c.Account.CardNumber;
                return profile;
            }));
            app.MapMethods("/profile/member", new[] { "PATCH" }, (HttpContext h) => Api.Run(h, store, true, c =>
            {
                store.PatchProfile(c.Account, c.Json);
                return null;
            }));
            app.MapPost("/profile/join", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                store.Join(c.Account, c.Json);
                return null;
            }));
            app.MapPost("/profile/devices", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var registration = c.Json;
                registration["ProfileID"] = c.Account.ProfileId;
                store.DeviceRegistrations.Add(registration);
                var devices = c.Account.Profile.Devices;
                // Keeps one device per id: an entry whose DeviceId equals the request's DeviceID
                // is dropped before the new one is added.
                devices.RemoveAll(d => (string)d["DeviceId"] == (string)registration["DeviceID"]);
                devices.Add(new JObject { ["Type"] = registration["Platform"], ["DeviceId"] = registration["DeviceID"] });
                return null;
            }));
            app.MapPost("/profile/unsubscribe/{label}", (HttpContext h, string label) => Api.Run(h, store, false, c =>
            {
                if (string.IsNullOrEmpty((string)c.Json["RequestRSN"]))
                {
                    throw new ApiError(400, 28043, "The unsubscribe request is not valid.");
                }
                var record = c.Json;
                record["LabelCode"] = label;
                record["ProfileID"] = c.Account?.ProfileId;
                store.Unsubscribes.Add(record);
                return null;
            }));
            app.MapPost("/profile/delete", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                store.DeleteAccount(c.Account);
                return null;
            }));
        }

        #endregion

        #region Order: restaurants, menu, phone, places

        static void MapOrder(WebApplication app, Store store)
        {
            app.MapGet("/order/locations", (HttpContext h) => Api.Run(h, store, false, c =>
                c.NotModifiedSince(store.LocationsModified) ? Api.NotModified() : Api.Ok(new { Locations = store.Data.Restaurants }, store.LocationsModified)));
            app.MapGet("/order/locations/{id}", (HttpContext h, string id) => Api.Run(h, store, false, c => store.FindRestaurant(id)));
            app.MapGet("/order/locations/{id}/status", (HttpContext h, string id) => Api.Run(h, store, false, c =>
            {
                var restaurant = store.FindRestaurant(id);
                return new { IsOpen = Store.IsOpenAt(restaurant, Store.LocalNow(restaurant), false), IsOnline = true };
            }));
            app.MapGet("/order/locations/{id}/menu", (HttpContext h, string id) => Api.Run(h, store, false, c =>
            {
                store.FindRestaurant(id);
                // A 304 needs both a recent enough If-Modified-Since and the seeded menu's id in
                // menuId; the path's id goes only to FindRestaurant and into LocationId.
                if (c.NotModifiedSince(store.MenuModified) && c.Query("menuId") == store.Data.Menu.Id) return Api.NotModified();
                var menu = JObject.FromObject(store.Data.Menu, Api.Serializer);
                menu["LocationId"] = id;
                return Api.Ok(menu, store.MenuModified);
            }));
            app.MapGet("/order/menu", (HttpContext h) => Api.Run(h, store, false, c =>
                c.NotModifiedSince(store.MenuModified) && c.Query("menuId") == store.Data.Menu.Id ? Api.NotModified() : Api.Ok(store.Data.Menu, store.MenuModified)));

            app.MapGet("/order/locations/{id}/available-times", (HttpContext h, string id) => AvailableTimes(h, store, id));
            app.MapPost("/order/locations/{id}/available-times", (HttpContext h, string id) => AvailableTimes(h, store, id));

            app.MapGet("/order/phone/validate", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                // The app puts the number in the query unescaped, so a leading "+" arrives as a space.
                var raw = c.Query("PhoneNumber")?.Trim() ?? string.Empty;
                // For PhoneNumber=+15 the query value is " 15": raw becomes "15" after trimming,
                // and the leading space on the untrimmed value puts the "+" back, giving "+15".
                var number = new PhoneNumber(CountryPhoneInfo.FromCountryCode(store.Data.CountryCode), (c.Query("PhoneNumber")?.StartsWith(" ") ?? false) ? "+" + raw : raw);
                var valid = number.Category != PhoneNumberCategory.Unknown && !string.IsNullOrEmpty(number.LocalNumber);
                if (valid && string.Equals(c.Query("PhoneType"), "Mobile", StringComparison.OrdinalIgnoreCase) && number.SupportsIsMobileNumber())
                {
                    valid = number.IsMobileNumber();
                }
                return new { IsPhoneNumberValid = valid };
            }));

            app.MapPost("/order/locations/{store}/products/{build}/combos", (HttpContext h, string build) => Api.Run(h, store, false, c =>
                store.Data.Combos.Where(x => x.Builds.Contains(build)).Select(x => x.Promotion).ToList()));
            app.MapPost("/order/locations/{store}/products/{build}/combos/{combo}/choices/{choice}", (HttpContext h, string build, string combo, int choice) => Api.Run(h, store, false, c =>
            {
                var deal = store.Data.Combos.FirstOrDefault(x => x.Promotion.MasterPromotionId == combo && x.Builds.Contains(build))
                    ?? throw new ApiError(404, 24321, "This meal deal is not offered with the item.", "MENU-3017", new List<string> { build });
                var step = deal.Choices.FirstOrDefault(x => x.ChoiceOrder == choice);
                // InStock is written onto the seeded choice items each time a step is fetched; a
                // choice number with no step answers null Data.
                foreach (var item in step?.ChoiceGroups.SelectMany(g => g.Items) ?? Enumerable.Empty<MenuComboChoiceItem>())
                {
                    item.InStock = !store.OutOfStock.Contains(item.ChoiceItemId);
                }
                return step;
            }));

            app.MapGet("/order/places/autocomplete", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                var input = c.Query("input")?.Trim() ?? string.Empty;
                // Matching is a case-insensitive substring search; empty input matches nothing and
                // answers ZERO_RESULTS, and offset is where the match starts.
                var predictions = store.Data.Addresses
                    .Where(a => input.Length > 0 && a.Description.IndexOf(input, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Select(a => new
                    {
                        id = a.PlaceId,
                        description = a.Description,
                        place_id = a.PlaceId,
                        reference = a.PlaceId,
                        matched_substrings = new[] { new { length = input.Length, offset = a.Description.IndexOf(input, StringComparison.OrdinalIgnoreCase) } },
                        structured_formatting = new { main_text = a.MainText, secondary_text = a.SecondaryText },
                        types = new[] { "street_address" }
                    }).ToList();
                return Api.Raw(new { predictions, status = predictions.Count > 0 ? "OK" : "ZERO_RESULTS" });
            }));
            app.MapGet("/order/places/details", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                var a = store.Data.Addresses.FirstOrDefault(x => x.PlaceId == c.Query("placeid"));
                if (a == null) return Api.Raw(new { status = "NOT_FOUND" }, 404);
                object Part(string longName, string shortName, string type) => new { long_name = longName, short_name = shortName, types = new[] { type } };
                return Api.Raw(new
                {
                    html_attributions = new object[0],
                    result = new
                    {
                        geometry = new { location = new { lat = a.Latitude, lng = a.Longitude } },
                        address_components = new[]
                        {
                            Part(a.StreetNumber, a.StreetNumber, "street_number"), Part(a.Route, a.Route, "route"),
                            Part(a.Locality, a.Locality, "locality"), Part(a.State, a.State, "administrative_area_level_1"),
                            Part(a.CountryName, a.Country, "country"), Part(a.PostCode, a.PostCode, "postal_code")
                        }
                    },
                    status = "OK"
                });
            }));
        }


        /// <summary>
        /// Pick-up (or delivery) times for a day from the restaurant's hours; with an order in the
        /// body the order is checked as well.
        /// </summary>
        static Task AvailableTimes(HttpContext h, Store store, string id) => Api.Run(h, store, false, c =>
        {
            var restaurant = store.FindRestaurant(id);
            var delivery = string.Equals(c.Query("fulfilmentMethod"), "delivery", StringComparison.OrdinalIgnoreCase);
            DateTime? start = DateTime.TryParse(c.Query("startTime"), out var s) ? s : (DateTime?)null;
            // The cart the app may send (builds and quantities only, no options or restaurant) is
            // for the status check; the order itself is priced and checked by ValidateOrderV2.
            return new
            {
                IsOnline = true,
                IsOpen = Store.IsOpenAt(restaurant, Store.LocalNow(restaurant), delivery),
                OrderType = OrderCategory.Order,
                AvailableTimes = store.AvailableTimes(restaurant, start, delivery)
            };
        });
        #endregion

        #region Order: orders, top-ups, favourites

        static void MapOrders(WebApplication app, Store store)
        {
            app.MapPost("/order/orders/validate", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                var data = c.Read<OrderRequestData>();
                var priced = store.PriceOrder(data);
                DateTime? start = DateTime.TryParse(c.Query("availableStartTime"), out var s) ? s : (DateTime?)null;
                var delivery = data.Order.FulfilmentMethod == OrderFulfilmentMethod.Delivery;
                // Without a chosen pick-up time the order is ready fifteen minutes after the
                // restaurant's local now; times are listed only when availableTimesCheck has a
                // value.
                var answer = new OrderValidateV2Response
                {
                    ExpectedReadyTime = data.Order.PickupTime ?? Store.LocalNow(priced.Restaurant).AddMinutes(15),
                    EstimatedDeliveryTime = delivery ? store.EstimateDelivery(data.Order.PickupTime ?? Store.LocalNow(priced.Restaurant)) : null,
                    OrderType = OrderCategory.Order,
                    Vouchers = priced.Vouchers,
                    Totals = priced.Totals,
                    IsOpen = Store.IsOpenAt(priced.Restaurant, Store.LocalNow(priced.Restaurant), delivery),
                    IsOnline = true,
                    AvailableTimes = string.IsNullOrEmpty(c.Query("availableTimesCheck")) ? null : store.AvailableTimes(priced.Restaurant, start, delivery)
                };
                store.CheckDeliveryMinimum(data, priced.Totals, answer);
                return answer;
            }));
            app.MapPost("/order/orders", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                var record = store.CreateOrder(c.Account, c.Read<OrderRequestData>());
                return new OrderResponseData { OrderId = record.OrderId, OrderRSN = record.Rsn.ToString(), Totals = record.Totals };
            }));
            app.MapPost("/order/orders/{rsn}/confirm", (HttpContext h, string rsn) => Api.Run(h, store, false, c =>
            {
                var record = store.FindOrder(rsn, c.Account);
                store.ConfirmOrder(c.Account, record, c.Read<ConfirmOrderRequestData>()?.Payments);
                return new { URL = $"{c.Origin}/payment/{record.Rsn}", ValidTo = DateTime.UtcNow.AddMinutes(15) };
            }));
            app.MapPost("/order/orders/{rsn}/complete", (HttpContext h, string rsn) => Api.Run(h, store, true, c =>
            {
                var record = store.FindOrder(rsn, c.Account);
                return new OrderCompleteResponseData { OrderId = record.OrderId, OrderRSN = record.Rsn.ToString(), Totals = record.Totals, ExpectedReadyTime = record.Request?.Order.ExpectedReadyTime ?? record.CreatedOn };
            }));
            app.MapPost("/order/orders/{rsn}/cancel", (HttpContext h, string rsn) => Api.Run(h, store, true, c =>
            {
                var record = store.FindOrder(rsn, c.Account);
                if (record.Paid) throw new ApiError(400, 24085, "A paid order cannot be cancelled.", "ORDR-3049");
                record.Cancelled = true;
                return null;
            }));
            app.MapGet("/order/orders/{rsn}", (HttpContext h, string rsn) => Api.Run(h, store, false, c => SelectOrder(store, store.FindOrder(rsn, c.Account))));
            app.MapGet("/order/orders/{rsn}/status", (HttpContext h, string rsn) => Api.Run(h, store, true, c =>
            {
                var record = store.FindOrder(rsn, c.Account);
                return new SelectOrderStatusResponse { OrderRSN = record.Rsn, OrderStatus = store.StatusOf(record) };
            }));
            app.MapPost("/order/orders/{rsn}/resend-receipt", (HttpContext h, string rsn) => Api.Run(h, store, true, c =>
            {
                var record = store.FindOrder(rsn, c.Account);
                // Another member's order or an unpaid one answers the same 404 as an unknown one;
                // the receipt is only recorded in ReceiptsSent.
                if (record.ProfileId != c.Account.ProfileId || !record.Paid) throw new ApiError(404, 24090, "Order not found.", "ORDR-3004");
                store.ReceiptsSent.Add(new JObject { ["OrderRSN"] = record.Rsn, ["Email"] = c.Account.Email, ["SentOn"] = DateTime.UtcNow });
                return null;
            }));
            app.MapGet("/order/orders/recent", (HttpContext h) => Api.Run(h, store, true, c =>
            {
                var status = c.Query("status");
                var items = store.Orders.Values
                    .Where(o => o.ProfileId == c.Account.ProfileId && o.Type == OrderType.ProductOrder && (o.Paid || o.Cancelled))
                    .Where(o => string.IsNullOrEmpty(c.Query("locationId")) || o.Request.Order.LocationId == c.Query("locationId"))
                    .Where(o => string.IsNullOrEmpty(status) || string.Equals(status, HistoryStatus(store, o), StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(o => o.CreatedOn)
                    .Select(o => HistoryOrder(store, o)).ToList();
                return new { PageNumber = 1, PageStart = 1, PageEnd = items.Count, PageRowCount = items.Count, TotalPages = 1, TotalRows = items.Count, Items = items };
            }));

            app.MapPost("/order/topup/validate", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                store.ValidateTopup(c.Json);
                return null;
            }));
            app.MapPost("/order/topup", (HttpContext h) => Api.Run(h, store, false, c =>
            {
                var record = store.CreateTopup(c.Account, c.Json);
                return new { ConfirmationCode = record.OrderNumber, OrderRSN = record.Rsn.ToString(), Totals = new { record.Totals.SubTotal, TotalTax = 0m, Discounts = new { PromotionDiscount = 0m, VoucherDiscount = 0m }, DeliveryFee = 0m, record.Totals.Total } };
            }));

            app.MapGet("/order/favourites", (HttpContext h) => Api.Run(h, store, true, c =>
                c.NotModifiedSince(c.Account.FavouritesModified) ? Api.NotModified() : Api.Ok(Favourites(store, c.Account), c.Account.FavouritesModified)));
            app.MapPost("/order/favourites/{build}", (HttpContext h, string build) => Api.Run(h, store, true, c =>
            {
                var lookup = store.Data.Menu.FindProductBuild(build) ?? throw new ApiError(400, 24321, "The item is not on the menu.", "MENU-3017", new List<string> { build });
                JArray Options(JToken options) => new JArray((options ?? new JArray()).Where(o => o.Type == JTokenType.Object).Select(o => new JObject
                {
                    ["OptionId"] = o["OptionId"],
                    ["OptionName"] = store.Data.Menu.FindOption((string)o["OptionId"] ?? string.Empty)?.Name,
                    ["Options"] = Options(o["Options"])
                }));
                c.Account.Favourites.Add(new JObject
                {
                    ["ProfileId"] = c.Account.ProfileId,
                    ["FavoriteId"] = Guid.NewGuid().ToString(),
                    ["Name"] = (string)c.Json["Name"] ?? lookup.Product.Name,
                    ["ItemId"] = build,
                    ["ItemName"] = lookup.Product.Name,
                    ["BuildTypeId"] = lookup.Build.BuildTypeId,
                    ["CategoryId"] = lookup.Product.Categories?.FirstOrDefault()?.Id,
                    ["Options"] = Options(c.Json["Options"])
                });
                // The new stamp makes the next favourites GET answer in full; this answer itself
                // carries no Last-Modified.
                c.Account.FavouritesModified = DateTimeOffset.UtcNow;
                return Favourites(store, c.Account);
            }));
            app.MapDelete("/order/favourites/{id}", (HttpContext h, string id) => Api.Run(h, store, true, c =>
            {
                if (c.Account.Favourites.RemoveAll(f => (string)f["FavoriteId"] == id) == 0) throw new ApiError(404, 24091, "Favourite not found.");
                c.Account.FavouritesModified = DateTimeOffset.UtcNow;
                return null;
            }));
        }

        /// <summary>
        /// The member's favourites, each marked available when it and its options are in stock.
        /// </summary>
        static object Favourites(Store store, Account account)
        {
            void Mark(JToken options)
            {
                foreach (var option in options?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    option["IsAvailable"] = !store.OutOfStock.Contains((string)option["OptionId"]);
                    Mark(option["Options"]);
                }
            }

            foreach (var favourite in account.Favourites)
            {
                var lookup = store.Data.Menu.FindProductBuild((string)favourite["ItemId"]);
                favourite["IsAvailable"] = lookup != null && !store.OutOfStock.Contains(lookup.Product.MasterProductId) && !store.OutOfStock.Contains(lookup.Build.Id);
                Mark(favourite["Options"]);
            }
            return new { Items = account.Favourites };
        }

        static string HistoryStatus(Store store, OrderRecord record)
        {
            var status = store.StatusOf(record);
            // Cancelled stays Cancelled, Delivered shows as Completed, and every other status as
            // Upcoming.
            return status == VirtualOrderStatus.Cancelled ? "Cancelled" : status == VirtualOrderStatus.Delivered ? "Completed" : "Upcoming";
        }

        static JObject HistoryOrder(Store store, OrderRecord record)
        {
            var order = JObject.FromObject(record.Request, Api.Serializer);
            foreach (var item in order.SelectTokens("Order.Items[*]").Concat(order.SelectTokens("Order.Items[*].Combo.Items[*]")).OfType<JObject>())
            {
                item["IsAvailable"] = !store.OutOfStock.Contains((string)item["Id"]);
                // The ordered build's product, as the order servers list it, so the app can find it on today's menu.
                item["MasterProductId"] = store.Data.Menu.FindProductBuild((string)item["Id"])?.Product.MasterProductId;
                foreach (var option in item["Options"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    option["IsAvailable"] = !store.OutOfStock.Contains((string)option["Id"]);
                }
            }
            order["Totals"] = JObject.FromObject(record.Totals, Api.Serializer);
            order["PaymentDetails"] = JObject.FromObject(record.Payments, Api.Serializer);
            order["OrderStatus"] = HistoryStatus(store, record);
            return order;
        }

        static SelectOrderResponse SelectOrder(Store store, OrderRecord record)
        {
            // An order without a card number looks up the empty key, leaving card null and both
            // balances 0.
            store.Cards.TryGetValue(record.CardNumber ?? string.Empty, out var card);
            var topup = record.Type == OrderType.TopUpOrder;
            // Deltas stay 0 until the order is paid; then a top-up adds its amount to gift dollars
            // and a product order subtracts its gift value and the reward spent.
            return new SelectOrderResponse
            {
                OrderType = record.Type,
                OrderRSN = record.Rsn,
                OrderNumber = record.OrderNumber,
                OrderReference = record.OrderId,
                ProductOrder = topup ? null : record.Request,
                TopupOrder = topup ? new TopUpOrderRequestData { ProfileId = record.ProfileId, Order = new TopUpOrder { CardNumber = record.CardNumber, Amount = record.TopupAmount } } : null,
                PaymentDetails = record.Payments,
                Totals = record.Totals,
                OrderStatus = store.StatusOf(record),
                LocationID = record.Request?.Order.LocationId,
                StoreID = record.Request?.Order.LocationId,
                CardNumber = record.CardNumber,
                RewardBalance = card?.Reward ?? 0,
                GiftBalance = card?.Gift ?? 0,
                RewardDelta = record.Paid ? -record.RewardSpent : 0,
                GiftDelta = record.Paid ? (topup ? record.TopupAmount : -(record.Totals.GiftValue ?? 0)) : 0,
                CreatedOn = record.CreatedOn,
                PaymentLog = new PaymentLog
                {
                    Amount = record.Totals.Total,
                    Currency = store.Data.AppSettings.AppSettings.Loyalty.Gift.Currency,
                    PaymentSuccess = record.Paid,
                    TransactionDate = record.CreatedOn,
                    PaymentDate = record.PaidOn,
                    ResponseText = record.Paid ? "Approved" : "Not paid"
                }
            };
        }

        #endregion

        #region Payment gateway and web pages

        static void MapGateway(WebApplication app, Store store)
        {
            // The billing service's page: it takes no payment itself, so it answers with the
            // order's state and sends the web view back to the app's return address.
            app.MapGet("/payment/{rsn}", (HttpContext h, string rsn) =>
            {
                lock (store.Sync)
                {
                    var record = Guid.TryParse(rsn, out var id) && store.Orders.TryGetValue(id, out var o) ? o : null;
                    // A non-GUID rsn, an unknown order or one not yet confirmed answers 404.
                    if (record == null || !record.Confirmed) return Results.NotFound();
                    var origin = $"{h.Request.Scheme}://{h.Request.Host}";
                    // An unpaid top-up goes to /web/top-up?paymentstatus=U9, and a paid product
                    // order goes to /web/order/confirmation-app with its rsn.
                    return Results.Redirect(record.Type == OrderType.TopUpOrder
                        ? $"{origin}/web/top-up" + (record.Paid ? string.Empty : "?paymentstatus=U9")
                        : record.Paid ? $"{origin}/web/order/confirmation-app?rsn={record.Rsn}" : $"{origin}/web/order/confirm-app?paymentstatus=U9");
                }
            });

            app.MapGet("/web/{**page}", (HttpContext h, string page) =>
            {
                string who = null;
                lock (store.Sync)
                {
                    if (h.Request.Query.TryGetValue("token", out var token) && store.TransferTokens.TryGetValue(token, out var profileId))
                    {
                        who = store.FindAccount(profileId)?.Email;
                    }
                }
                var title = WebUtility.HtmlEncode(page);
                var body = who == null ? string.Empty : $"<p>Signed in as {WebUtility.HtmlEncode(who)}</p>";
                return Results.Content($"<html><head><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>", "text/html");
            });
        }

        #endregion
    }
}
