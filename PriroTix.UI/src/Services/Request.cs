/*
 * Builds one request description per call to the app's back-end services and hands it to a
 * RequestService for sending. Most public methods first call a private Set*EndPoint helper, which
 * joins a server base address from AppSettings.APIConfig with an endpoint path or filled-in
 * template. That helper then stores a fresh ApiRequestData in the shared _req field through one of
 * the EndPoint overloads. The public method passes that same _req to a RequestService GET, POST,
 * PATCH or DELETE helper and returns its task. The helpers choose the server (auth, app, profile,
 * order, config or game) and whether an auth token or an IfModifiedSince value is attached. The
 * Timeout property is copied into each request when it is built, so it must be set before the call
 * it should affect.
 */
using System;
using System.Threading.Tasks;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Models;
using Peltebex.NornenorSettings.Models;
using System.Net.Http;
using Xamarin.Essentials;
using PriroTix.UI.Helpers;
using Peltebex.Order.Models;
using PriroTix.UI.ViewModels;
using System.Collections.Generic;
using Peltebex.Game.Models;
using PriroTix.UI.Game;
using System.Threading;
using Xamarin.Forms;
using System.Linq;
using System.Globalization;
using CardBalance = PriroTix.UI.Models.CardBalance;
using Menu = Peltebex.Order.Models.Menu;

namespace PriroTix.UI.Services
{
    /// <summary>
    /// Each instance owns one RequestService and keeps the most recently built request in _req;
    /// apart from ValidatePromoCode, methods return the RequestService task without looking at the
    /// response.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Created once in the constructor and used by every network method, so all requests made
        /// through this object share it.
        /// </summary>
        private RequestService _requestService = null;

        public Request()
        {
            _requestService = new RequestService();
        }

        /// <summary>
        /// Holds the request built by the last Set*EndPoint call. Each public method overwrites it
        /// and reads it back before its first await, so the object passed to RequestService is the
        /// one that method just built.
        /// </summary>
        private ApiRequestData _req = null;

        /// <summary>
        /// Joins the auth server base with the endpoint by plain concatenation, so any separating
        /// '/' must already be in one of the two strings; the request carries no auth token.
        /// </summary>
        private void SetAuthEndPoint(string endpoint)
        {
            string uri = $"{AppSettings.APIConfig.AuthServer}{endpoint}";
            EndPoint(uri);
        }

        /// <summary>
        /// Same as the one-argument form, but the stored request also carries the given token as
        /// AuthToken.
        /// </summary>
        private void SetAuthEndPoint(string endpoint, string token)
        {
            string uri = $"{AppSettings.APIConfig.AuthServer}{endpoint}";
            EndPoint(uri, token);
        }

        /// <summary>
        /// App server request without a token; LoginAsync uses it because it has no token yet.
        /// </summary>
        private void SetAppEndPoint(string endpoint)
        {
            string uri = $"{AppSettings.APIConfig.AppServer}{endpoint}";
            EndPoint(uri);
        }

        /// <summary>
        /// App server request with an auth token; card balance, voucher, wallet and
        /// transaction-code calls go through here.
        /// </summary>
        private void SetAppEndPoint(string endpoint, string token)
        {
            string uri = $"{AppSettings.APIConfig.AppServer}{endpoint}";
            EndPoint(uri, token);
        }

        /// <summary>
        /// Every profile-server call in this class goes through this token-carrying form.
        /// </summary>
        private void SetProfileEndPoint(string endpoint, string token)
        {
            string uri = $"{AppSettings.APIConfig.ProfileServer}{endpoint}";
            EndPoint(uri, token);
        }

        /// <summary>
        /// Order server request with no token; used by the topup and select-order calls when the
        /// caller passes an empty token, and by the two address lookups at the end.
        /// </summary>
        private void SetOrderEndPoint(string endpoint)
        {
            string uri = $"{AppSettings.APIConfig.OrderServer}{endpoint}";
            EndPoint(uri);
        }

        /// <summary>
        /// Order server request with a token. GetRestaurantLocationAvailableTimes passes null here,
        /// which leaves AuthToken null just as the tokenless form does.
        /// </summary>
        private void SetOrderEndPoint(string endpoint, string token)
        {
            string uri = $"{AppSettings.APIConfig.OrderServer}{endpoint}";
            EndPoint(uri, token);
        }

        /// <summary>
        /// Adds an IfModifiedSince value on top of the token; a null lastModified is stored as
        /// null.
        /// </summary>
        private void SetOrderEndPoint(string endpoint, string token, DateTimeOffset? lastModified)
        {
            string uri = $"{AppSettings.APIConfig.OrderServer}{endpoint}";
            EndPoint(uri, token, lastModified);
        }

        /// <summary>
        /// Builds, synchronously, a tokenless order-server request that carries lastModified; the
        /// two menu download methods use it.
        /// </summary>
        private void SetOrderEndPointAsync(string endpoint, DateTimeOffset? lastModified)
        {
            string uri = $"{AppSettings.APIConfig.OrderServer}{endpoint}";
            EndPoint(uri, lastModified);
        }

        /// <summary>
        /// Config server request with both a token and an IfModifiedSince value.
        /// </summary>
        private void SetConfigEndPoint(string endpoint, string token, DateTimeOffset? lastModified)
        {
            string uri = $"{AppSettings.APIConfig.ConfigServer}{endpoint}";
            EndPoint(uri, token, lastModified);
        }

        /// <summary>
        /// Tokenless config server request with IfModifiedSince; the app-settings download goes
        /// through here.
        /// </summary>
        private void SetConfigEndPoint(string endpoint, DateTimeOffset? lastModified)
        {
            string uri = $"{AppSettings.APIConfig.ConfigServer}{endpoint}";
            EndPoint(uri, lastModified);
        }

        /// <summary>
        /// Game server request without a token.
        /// </summary>
        private void SetGameEndPoint(string endpoint)
        {
            string uri = $"{AppSettings.APIConfig.GameServer}{endpoint}";
            EndPoint(uri);
        }

        /// <summary>
        /// Game server request with a token; every game method in this class uses this form.
        /// </summary>
        private void SetGameEndPoint(string endpoint, string token)
        {
            string uri = $"{AppSettings.APIConfig.GameServer}{endpoint}";
            EndPoint(uri, token);
        }

        /// <summary>
        /// Null by default. Whatever value is here when an EndPoint overload runs is copied into
        /// that request, so later changes do not alter a request already built.
        /// </summary>
        private TimeSpan? m_Timeout = null;
        public TimeSpan? Timeout { get => m_Timeout; set => m_Timeout = value; }

        #region Request Data
        /// <summary>
        /// The four EndPoint overloads differ only in whether AuthToken and IfModifiedSince are
        /// set. Each stamps the request with the current UTC time as a Unix timestamp string and
        /// with the cached device id, read synchronously.
        /// </summary>
        private void EndPoint(string uri)
        {
            // A new object each time, so a request already handed to RequestService is not changed
            // by the next call.
            _req = new ApiRequestData()
            {
                Uri = uri,
                ClientTimeStamp = _requestService.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                DeviceId = DeviceCacheHelper.GetDeviceId_NonAsync(),
                Timeout = m_Timeout
            };
        }

        /// <summary>
        /// Token-carrying variant; IfModifiedSince is not set and keeps its default.
        /// </summary>
        private void EndPoint(string uri, string token)
        {
            _req = new ApiRequestData()
            {
                Uri = uri,
                ClientTimeStamp = _requestService.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                DeviceId = DeviceCacheHelper.GetDeviceId_NonAsync(),
                AuthToken = token,
                Timeout = m_Timeout
            };
        }

        /// <summary>
        /// Variant for conditional downloads with a token; both values are copied as given, null
        /// included.
        /// </summary>
        private void EndPoint(string uri, string token, DateTimeOffset? LastModified)
        {
            _req = new ApiRequestData()
            {
                Uri = uri,
                ClientTimeStamp = _requestService.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                DeviceId = DeviceCacheHelper.GetDeviceId_NonAsync(),
                AuthToken = token,
                IfModifiedSince = LastModified,
                Timeout = m_Timeout
            };
        }

        /// <summary>
        /// Conditional download without a token, used by the menu and app-settings fetches.
        /// </summary>
        private void EndPoint(string uri, DateTimeOffset? LastModified)
        {
            _req = new ApiRequestData()
            {
                Uri = uri,
                ClientTimeStamp = _requestService.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                DeviceId = DeviceCacheHelper.GetDeviceId_NonAsync(),
                IfModifiedSince = LastModified,
                Timeout = m_Timeout
            };
        }
        #endregion

        /// <summary>
        /// Posts to the auth server's refresh endpoint with no body; the token travels only as the
        /// request's AuthToken.
        /// </summary>
        public Task<DataResponse<OAuthTokenResponse>> RefreshTokenAsync(string token)
        {
            SetAuthEndPoint(AppSettings.APIConfig.RefreshToken, token);
            return _requestService.PostAsync2<OAuthTokenResponse>(_req);
        }

        /// <summary>
        /// Login runs on the app server without a token. The credentials body reuses the request's
        /// ClientTimeStamp, so body and request metadata carry the same value; SetAppEndPoint must
        /// run first or _req would still be the previous request.
        /// </summary>
        public Task<DataResponse<MemberLogin>> LoginAsync(string username, string password, CancellationToken? cancellationToken = null)
        {
            SetAppEndPoint(AppSettings.APIConfig.Login);

            var loginData = new EncryptedCredentials()
            {
                UserName = username,
                Password = password,
                Timestamp = _req.ClientTimeStamp
            };
            return _requestService.PostAsync2<EncryptedCredentials, MemberLogin>(_req, loginData, cancellationToken);
        }

        /// <summary>
        /// Logout is a bodiless POST to the auth server carrying the token.
        /// </summary>
        public Task<DataResponse<ServiceResponse>> LogoutAsync(string token)
        {
            SetAuthEndPoint(AppSettings.APIConfig.Logout, token);

            return _requestService.PostAsync2<ServiceResponse>(_req);
        }

        /// <summary>
        /// Reads the profile with card number from the profile server; this GetAsync2 call passes
        /// no cancellation token.
        /// </summary>
        public Task<DataResponse<MemberProfileWithCardNumber>> GetProfileAsync(string token)
        {
            SetProfileEndPoint(AppSettings.APIConfig.Profile, token);
            return _requestService.GetAsync2<MemberProfileWithCardNumber>(_req);
        }

        /// <summary>
        /// Card balance comes from the app server, not the profile server.
        /// </summary>
        public Task<DataResponse<CardBalance>> GetCardBalanceAsync(string token, CancellationToken? cancellationToken = null)
        {
            SetAppEndPoint(AppSettings.APIConfig.CardBalance, token);
            return _requestService.GetAsync2<CardBalance>(_req, cancellationToken);
        }

        /// <summary>
        /// Sends the profile as a PATCH to the same profile path that GetProfileAsync and
        /// GetBaseProfileAsync read, so the three differ only in HTTP method and response type.
        /// </summary>
        public Task<DataResponse<ServiceResponse>> UpdateBaseProfileAsync(string token, MemberProfile profile, CancellationToken? cancellationToken = null)
        {
            SetProfileEndPoint(AppSettings.APIConfig.Profile, token);
            return _requestService.PatchAsync2<MemberProfile, ServiceResponse>(_req, profile, cancellationToken);
        }

        public Task<DataResponse<MemberProfile>> GetBaseProfileAsync(string token, CancellationToken? cancellationToken = null)
        {
            SetProfileEndPoint(AppSettings.APIConfig.Profile, token);
            return _requestService.GetAsync2<MemberProfile>(_req, cancellationToken);
        }

        /// <summary>
        /// Builds the phone validation query and sends it to the order server.
        /// </summary>
        public Task<DataResponse<PhoneValidationResponse>> ValidatePhoneNumberAsync(string token, string phoneNumber, PhoneType phoneType, CancellationToken? cancellationToken = null)
        {
            string parameters = string.Empty;
            // Unknown leaves out the PhoneType key; any other value is written by its enum member
            // name through interpolation, giving "?PhoneNumber=<number>&PhoneType=<member name>".
            if (phoneType == PhoneType.Unknown)
            {
                parameters = AppSettings.APIConfig.PhoneValidate + "?PhoneNumber=" + phoneNumber;
            }
            else
            {
                parameters = $"{AppSettings.APIConfig.PhoneValidate}?PhoneNumber={phoneNumber}&PhoneType={phoneType}";
            }

            SetOrderEndPoint(parameters, token);
            return _requestService.GetAsync2<PhoneValidationResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Fetches vouchers from the app server, optionally starting from a given offset.
        /// </summary>
        public Task<DataResponse<VoucherList>> GetVouchersAsync(string token, string voucherOffset = null, CancellationToken? cancellationToken = null)
        {
            string parameters = string.Empty;
            // A null or empty offset requests the plain voucher path; otherwise the offset is
            // appended as "?voucherOffset=<value>".
            if (!string.IsNullOrEmpty(voucherOffset))
            {
                parameters = AppSettings.APIConfig.Vouchers + "?voucherOffset=" + voucherOffset;
            }
            else
            {
                parameters = AppSettings.APIConfig.Vouchers;
            }
            SetAppEndPoint(parameters, token);
            return _requestService.GetAsync2<VoucherList>(_req, cancellationToken);
        }

        /// <summary>
        /// The forgotten-password call needs no token; like login it copies ClientTimeStamp into
        /// the body, so SetAuthEndPoint must run before the body is built.
        /// </summary>
        public Task<DataResponse<OAuthTokenResponse>> ForgotPasswordAsync(string email, CancellationToken? cancellationToken = null)
        {
            SetAuthEndPoint(AppSettings.APIConfig.ForgottenPassword);

            var request = new ForgottenPasswordCredentials()
            {
                Email = email,
                Timestamp = _req.ClientTimeStamp
            };
            return _requestService.PostAsync2<ForgottenPasswordCredentials, OAuthTokenResponse>(_req, request, cancellationToken);
        }

        /// <summary>
        /// Reads the card balance with expiry summary from the app server.
        /// </summary>
        public Task<DataResponse<CardBalanceWithExpirySummary>> GetNornenorDataAsync(string token, CancellationToken? cancellationToken = null)
        {
            SetAppEndPoint(AppSettings.APIConfig.CardBalanceWithExpirySummary, token);
            return _requestService.GetAsync2<CardBalanceWithExpirySummary>(_req, cancellationToken);
        }

        /// <summary>
        /// The card summary endpoint on the app server supplies the transactions; cancellationToken
        /// has no default here, so callers must pass it, null included.
        /// </summary>
        public Task<DataResponse<CardSummary>> GetTransactionsAsync(string token, CancellationToken? cancellationToken)
        {
            SetAppEndPoint(AppSettings.APIConfig.CardSummary, token);
            return _requestService.GetAsync2<CardSummary>(_req, cancellationToken);
        }

        /// <summary>
        /// Posts the Join data to the profile server with the token; no cancellation token is
        /// passed.
        /// </summary>
        public Task<DataResponse<ServiceResponse>> CompleteRegistrationAsync(string token, Join data)
        {
            SetProfileEndPoint(AppSettings.APIConfig.Join, token);
            return _requestService.PostDataAsync<Join, ServiceResponse>(_req, data);
        }

        /// <summary>
        /// Registration runs on the auth server without a token and sends two bodies, credentials
        /// and join data, through a three-type PostAsync2 overload.
        /// </summary>
        public Task<DataResponse<MemberLogin>> RegisterAndJoinAsync(RegisterCredentials credentials, RegisterAndJoinData data, CancellationToken? cancellationToken)
        {
            SetAuthEndPoint(AppSettings.APIConfig.RegisterAndJoin);

            // Writes the fresh request timestamp into the caller's credentials object, so that
            // object is changed by this call.
            credentials.Timestamp = _req.ClientTimeStamp;

            return _requestService.PostAsync2<RegisterCredentials, RegisterAndJoinData, MemberLogin>(_req, credentials, data, cancellationToken);
        }

        /// <summary>
        /// Requests a transaction code from the app server, posting the scope as the body.
        /// </summary>
        public Task<DataResponse<TransactionCodeResponse>> GetTransactionCodeAsync(string token, TransactionCodeScope scope)
        {
            SetAppEndPoint(AppSettings.APIConfig.TransactionCode, token);
            return _requestService.PostDataAsync<TransactionCodeScope, TransactionCodeResponse>(_req, scope);
        }

        /// <summary>
        /// Password reset goes to the auth server without a token, posting passwordData as the
        /// body.
        /// </summary>
        public Task<DataResponse<ServiceResponse>> ResetPasswordAsync(ResetPasswordData passwordData, CancellationToken? cancellationToken)
        {
            SetAuthEndPoint(AppSettings.APIConfig.ResetPassword);

            return _requestService.PostAsync2<ResetPasswordData, ServiceResponse>(_req, passwordData, cancellationToken);
        }

        /// <summary>
        /// Reads gift card metadata from the app server with no cancellation token.
        /// </summary>
        public Task<DataResponse<GiftCardMetaData>> GetEGiftMetadata(string token)
        {
            SetAppEndPoint(AppSettings.APIConfig.eGiftMetadata, token);
            return _requestService.GetAsync2<GiftCardMetaData>(_req);
        }


        /// <summary>
        /// The body always lists the single channel "All", and labelCode fills the UnSubscribe
        /// template on the profile server.
        /// </summary>
        public Task<DataResponse<ServiceResponse>> UnSubscribeAsync(string token, string labelCode, string requestRSN, System.Threading.CancellationToken cancellationToken)
        {
            UnSubscribe request = new UnSubscribe
            {
                RequestRSN = requestRSN,
                Channels = new List<string> { "All" }
            };

            SetProfileEndPoint(string.Format(AppSettings.APIConfig.UnSubscribe, labelCode), token);

            return _requestService.PostDataAsync<UnSubscribe, ServiceResponse>(_req, request, cancellationToken);

        }

        /// <summary>
        /// Posts the device data to the profile server's device registration path with the token.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> RegisterPushDevice(PushRegistrationModel deviceData, string token)
        {
            SetProfileEndPoint(AppSettings.APIConfig.DeviceRegistration, token);
            return await _requestService.PostDataAsync<PushRegistrationModel, ServiceResponse>(_req, deviceData);
        }

        /// <summary>
        /// Requests a transfer token from the auth server with the given token.
        /// </summary>
        public async Task<DataResponse<HandoffTokenResponse>> GetTransferToken(string token, HandoffTokenRequest handoffData, CancellationToken? cancellationToken)
        {
            SetAuthEndPoint(AppSettings.APIConfig.TransferToken, token);
            // One of two calls here that pass a RequestRetry; this one is built from 3 and 500,
            // while ValidateOrderV2 passes only 3. How these values are used is up to
            // RequestService.
            RequestRetry retry = new RequestRetry(3, 500);
            return await _requestService.PostDataAsync<HandoffTokenRequest, HandoffTokenResponse>(_req, handoffData, cancellationToken, retry);
        }

        /// <summary>
        /// Downloads all restaurant locations, with lastModified stored as IfModifiedSince.
        /// </summary>
        public Task<DataResponse<RestaurantData>> GetRestaurantLocations(string token, DateTimeOffset? lastModified, CancellationToken? cancellationToken = null)
        {
            // The query is fixed to format=standard.
            string parameters = AppSettings.APIConfig.PeltebexOrderLocations + "?format=standard";
            SetOrderEndPoint(parameters, token, lastModified);

            return _requestService.GetAsync2<RestaurantData>(_req, cancellationToken);
        }


        /// <summary>
        /// Reads one restaurant by appending "/" and the id to the locations path, e.g. id "123"
        /// gives "&lt;locations path&gt;/123".
        /// </summary>
        public Task<DataResponse<Restaurant>> GetRestaurantById(string token, string restaurantId)
        {
            string parameters = AppSettings.APIConfig.PeltebexOrderLocations + "/" + restaurantId ;
            SetOrderEndPoint(parameters, token);

            return _requestService.GetAsync2<Restaurant>(_req);
        }


        /// <summary>
        /// The restaurant id fills the LocationStatus template before the order-server request is
        /// built.
        /// </summary>
        public async Task<DataResponse<RestaurantAvailability>> GetRestaurantAvailability(string restaurantId, string token, CancellationToken? cancellationToken = null)
        {
            string parameters = AppSettings.APIConfig.LocationStatus;
            SetOrderEndPoint(string.Format(parameters, restaurantId), token);

            return await _requestService.GetAsync2<RestaurantAvailability>(_req, cancellationToken);
        }

        /// <summary>
        /// Downloads a location menu without a token; the template receives locationId, language,
        /// fulfilmentMethod and menuId as {0} to {3} in that order, and lastModified goes into
        /// IfModifiedSince.
        /// </summary>
        public async Task<DataResponse<LocationMenu>> GetOrderMenuDataAsync(string locationId, string language, string fulfilmentMethod, string menuId, DateTimeOffset? lastModified, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPointAsync(string.Format(AppSettings.APIConfig.PeltebexOrderLocationsMenu, locationId, language, fulfilmentMethod, menuId), lastModified);

            return await _requestService.GetAsync2<LocationMenu>(_req, cancellationToken);
        }

        /// <summary>
        /// Country-level menu: language fills {0} and menuId fills {1}; no token and no location
        /// are sent.
        /// </summary>
        public async Task<DataResponse<Menu>> GetCountryMenuAsync(string language, string menuId, DateTimeOffset? lastModified, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPointAsync(string.Format(AppSettings.APIConfig.PeltebexCountryMenu, language, menuId), lastModified);

            return await _requestService.GetAsync2<Menu>(_req, cancellationToken);
        }

        /// <summary>
        /// Lists favourite orders from the order server.
        /// </summary>
        public async Task<DataResponse<FavouriteOrderDataModel>> GetFavouriteOrders(string token, string locationId, string language)
        {
            // Only language gets a value; locationId, pageNumber and pageSize are sent as empty
            // keys. For example language "en" gives
            // "?locationId=&language=en&pageNumber=&pageSize=", which then fills the
            // FavouriteOrders template.
            string parameters = string.Format("?locationId={0}&language={1}&pageNumber={2}&pageSize={3}", "", language, "", "");
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.FavouriteOrders, parameters), token);

            return await _requestService.GetAsync2<FavouriteOrderDataModel>(_req);
        }

        /// <summary>
        /// Reads recent orders, optionally for one location.
        /// </summary>
        public async Task<DataResponse<OrderHistoryDataModel>> GetRecentOrders(string token, string locationId, string language, CancellationToken? cancellationToken = null)
        {
            string parameters = string.Empty;

            // A null or empty locationId sends every key empty; otherwise only locationId is
            // filled, e.g. "abc" gives "?locationId=abc&language=&pageNumber=&pageSize=".
            if (string.IsNullOrEmpty(locationId))
            {
                parameters = string.Format("?locationId={0}&language={1}&pageNumber={2}&pageSize={3}", "", "", "", "");
            }
            else
            {
                parameters = string.Format("?locationId={0}&language={1}&pageNumber={2}&pageSize={3}", locationId, "", "", "");
            }

            SetOrderEndPoint(string.Format(AppSettings.APIConfig.RecentOrders, parameters), token);

            return await _requestService.GetAsync2<OrderHistoryDataModel>(_req, cancellationToken);
        }

        /// <summary>
        /// Reuses the RecentOrders template with a status key in front of the query.
        /// </summary>
        public async Task<DataResponse<OrderHistoryDataModel>> GetOrderHistoryByStatus(string token, string locationId, string language, string status, CancellationToken? cancellationToken = null)
        {
            // Only status carries a value, e.g. status "s" gives
            // "?status=s&locationId=&language=&pageNumber=&pageSize=".
            string parameters = string.Format("?status={0}&locationId={1}&language={2}&pageNumber={3}&pageSize={4}", status, "", "", "", "");
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.RecentOrders, parameters), token);

            return await _requestService.GetAsync2<OrderHistoryDataModel>(_req, cancellationToken);
        }


        /// <summary>
        /// Validates an order. Only the optional query keys that were supplied are added, and
        /// orderData is posted with a retry setting and an optional tracking id.
        /// </summary>
        public async Task<DataResponse<OrderValidateV2Response>> ValidateOrderV2(string token, OrderRequestData orderData, bool? isOnline = null, string availableTimesCheck = null, DateTime? availableStartTime = null, string orderType = null, CancellationToken? cancellationToken = null, string xTrackingId = null)
        {
            // The query starts as a lone "?", and each present option appends "key=value&".
            string parameters = "?";
            if (isOnline.HasValue)
            {
                // A bool interpolates as "True" or "False", so the server receives capitalised
                // values.
                parameters += $"isOnline={isOnline}&";
            }
            if (!string.IsNullOrEmpty(orderType))
            {
                // orderType is lowercased, e.g. "Pickup" becomes "pickup".
                parameters += "orderType=" + orderType.ToLower() + "&";
            }
            if (!string.IsNullOrEmpty(availableTimesCheck))
            {
                parameters += "availableTimesCheck=" + availableTimesCheck + "&";
            }
            if (availableStartTime.HasValue)
            {
                // The "s" format gives the sortable form yyyy-MM-ddTHH:mm:ss with no offset, and
                // adds no trailing '&', so this key must stay last.
                parameters += $"availableStartTime={availableStartTime.Value:s}";
            }

            // Length 1 means no option was set, so the template gets an empty string and no bare
            // "?" is sent.
            if (parameters.Length == 1)
            {
                SetOrderEndPoint(string.Format(AppSettings.APIConfig.ValidateOrderV2, string.Empty), token);
            }
            else
            {
                // Drops the trailing '&' left by the last option. Example: isOnline true and
                // orderType "Pickup" build "?isOnline=True&orderType=pickup&", which becomes
                // "?isOnline=True&orderType=pickup"; with availableStartTime present the string
                // already ends without '&'.
                if (parameters.EndsWith("&"))
                {
                    parameters = parameters.Substring(0, parameters.Length - 1);
                }

                SetOrderEndPoint(string.Format(AppSettings.APIConfig.ValidateOrderV2, parameters), token);
            }
            // Retry built from 3 alone; GetTransferToken holds the other retry use.
            var retry = new RequestRetry(3);

            return await _requestService.PostDataAsync<OrderRequestData, OrderValidateV2Response>(_req, orderData, cancellationToken, retry, xTrackingId);
        }

        /// <summary>
        /// Creates the order by posting orderData to the CreateOrder path with the token.
        /// </summary>
        public async Task<DataResponse<OrderResponseData>> CreateOrder(string token, OrderRequestData orderData, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPoint(AppSettings.APIConfig.CreateOrder, token);

            return await _requestService.PostDataAsync<OrderRequestData, OrderResponseData>(_req, orderData, cancellationToken);
        }

        /// <summary>
        /// orderRsn fills the ConfirmOrder template; ConfirmTopupOrder uses the same template.
        /// </summary>
        public async Task<DataResponse<OrderConfirmResponseData>> ConfirmOrder(string token, string orderRsn, ConfirmOrderRequestData orderData, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.ConfirmOrder, orderRsn), token);

            return await _requestService.PostDataAsync<ConfirmOrderRequestData, OrderConfirmResponseData>(_req, orderData, cancellationToken);
        }

        /// <summary>
        /// Completion and cancellation are bodiless POSTs identified only by orderRsn in the path,
        /// with no cancellation token.
        /// </summary>
        public async Task<DataResponse<OrderCompleteResponseData>> CompleteOrder(string token, string orderRsn)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.CompleteOrder, orderRsn), token);

            return await _requestService.PostAsync2<OrderCompleteResponseData>(_req);
        }

        public async Task<DataResponse<ServiceResponse>> CancelOrder(string token, string orderRsn)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.CancelOrder, orderRsn), token);

            return await _requestService.PostAsync2<ServiceResponse>(_req);
        }

        /// <summary>
        /// orderRsn fills AddFavouriteOrder and favouriteData is posted; the response is a
        /// FavouriteOrderDataModel.
        /// </summary>
        public async Task<DataResponse<FavouriteOrderDataModel>> SaveFavouriteOrder(string token, string orderRsn, FavoriteOrderRequestData favouriteData)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.AddFavouriteOrder, orderRsn), token);

            return await _requestService.PostDataAsync<FavoriteOrderRequestData, FavouriteOrderDataModel>(_req, favouriteData);
        }

        /// <summary>
        /// The three topup methods and SelectOrder accept a missing token: a null or empty token
        /// selects the tokenless order endpoint, and any other value is attached.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> ValidateTopupOrder(TopupOrderRequest orderData, string token = "", CancellationToken? cancellationToken = null)
        {
            if (string.IsNullOrEmpty(token))
            {
                SetOrderEndPoint(AppSettings.APIConfig.ValidateTopupOrder);
            }
            else
            {
                SetOrderEndPoint(AppSettings.APIConfig.ValidateTopupOrder, token);
            }

            return await _requestService.PostDataAsync<TopupOrderRequest, ServiceResponse>(_req, orderData, cancellationToken);
        }

        /// <summary>
        /// Creates the topup order; token handling is as in ValidateTopupOrder.
        /// </summary>
        public async Task<DataResponse<TopupOrderCreateResponse>> CreateTopupOrder(TopupOrderRequest orderData, string token = "", CancellationToken? cancellationToken = null)
        {
            if (string.IsNullOrEmpty(token))
            {
                SetOrderEndPoint(AppSettings.APIConfig.TopupOrder);
            }
            else
            {
                SetOrderEndPoint(AppSettings.APIConfig.TopupOrder, token);
            }

            return await _requestService.PostDataAsync<TopupOrderRequest, TopupOrderCreateResponse>(_req, orderData, cancellationToken);
        }

        /// <summary>
        /// Confirms a topup through the same ConfirmOrder template as ConfirmOrder, with a
        /// topup-specific body and response type.
        /// </summary>
        public async Task<DataResponse<TopupOrderCompleteResponse>> ConfirmTopupOrder(string orderRsn, TopupOrderCompleteRequest orderData, string token = "", CancellationToken? cancellationToken = null)
        {
            if (string.IsNullOrEmpty(token))
            {
                SetOrderEndPoint(string.Format(AppSettings.APIConfig.ConfirmOrder, orderRsn));
            }
            else
            {
                SetOrderEndPoint(string.Format(AppSettings.APIConfig.ConfirmOrder, orderRsn), token);
            }

            return await _requestService.PostDataAsync<TopupOrderCompleteRequest, TopupOrderCompleteResponse>(_req, orderData, cancellationToken);
        }

        /// <summary>
        /// Reads an order by orderRsn with GET; token has no default here but may still be empty.
        /// </summary>
        public async Task<DataResponse<SelectOrderResponse>> SelectOrder(string orderRsn, string token, CancellationToken? cancellationToken)
        {
            if (string.IsNullOrEmpty(token))
            {
                SetOrderEndPoint(string.Format(AppSettings.APIConfig.SelectOrder, orderRsn));
            }
            else
            {
                SetOrderEndPoint(string.Format(AppSettings.APIConfig.SelectOrder, orderRsn), token);
            }

            return await _requestService.GetAsync2<SelectOrderResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Finds restaurants near a point, 10 results unless numberOfResults says otherwise.
        /// </summary>
        public async Task<DataResponse<RestaurantData>> GetRestaurantLocationsByGeoSearch(string token, double? latitude = null, double? longitude = null, int numberOfResults = 10, CancellationToken? cancellationToken = null)
        {
            // InvariantCulture keeps '.' as the decimal separator whatever the device culture, and
            // missing coordinates become 0. For example 51.5, -0.12 and 10 give
            // "?latitude=51.5&longitude=-0.12&NumberOfResults=10"; under a culture using ',' the
            // latitude would otherwise be written "51,5".
            string parameters = string.Format(CultureInfo.InvariantCulture, "?latitude={0}&longitude={1}&NumberOfResults={2}", latitude ?? 0.0, longitude ?? 0.0, numberOfResults);

            SetOrderEndPoint(string.Format(AppSettings.APIConfig.LocationByGeoSearch, parameters), token);

            return await _requestService.GetAsync2<RestaurantData>(_req, cancellationToken);
        }

        /// <summary>
        /// Finds restaurants for a voucher; the code and result count go into the query as given.
        /// </summary>
        public async Task<DataResponse<RestaurantData>> GetRestaurantLocationsByVoucher(string token, string voucherCode, int numberOfResults = 10, CancellationToken? cancellationToken = null)
        {
            string parameters = string.Format("?VoucherCode={0}&NumberOfResults={1}", voucherCode, numberOfResults);

            SetOrderEndPoint(string.Format(AppSettings.APIConfig.LocationByVoucher, parameters), token);

            return await _requestService.GetAsync2<RestaurantData>(_req, cancellationToken);
        }

        /// <summary>
        /// Reads menu favourites for one location with lastModified as IfModifiedSince; a null
        /// locationId gives "?locationId=".
        /// </summary>
        public async Task<DataResponse<MenuFavouriteData>> GetMenuFavourites(string token, string locationId, DateTimeOffset? lastModified, CancellationToken? cancellationToken = null)
        {
            string parameters = string.Format("?locationId={0}", locationId);

            SetOrderEndPoint(string.Format(AppSettings.APIConfig.MenuFavourites, parameters), token, lastModified);

            return await _requestService.GetAsync2<MenuFavouriteData>(_req, cancellationToken);
        }

        /// <summary>
        /// itemId fills the AddMenuFavourites template and data is posted as the body.
        /// </summary>
        public async Task<DataResponse<MenuFavouriteData>> AddMenuFavourites(string token, string itemId, MenuFavouriteItemRequestData data, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.AddMenuFavourites, itemId), token);

            return await _requestService.PostDataAsync<MenuFavouriteItemRequestData, MenuFavouriteData>(_req, data, cancellationToken);
        }

        /// <summary>
        /// Removes a menu favourite with an HTTP DELETE, the only DELETE in this class.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> RemoveMenuFavourites(string token, string favouriteId, CancellationToken? cancellationToken = null)
        {
            // Uri.EscapeUriString percent-encodes characters such as spaces but leaves reserved
            // ones like '/' and '?' unchanged.
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.RemoveMenuFavourites, Uri.EscapeUriString(favouriteId)), token);

            return await _requestService.DeleteAsync<ServiceResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Reads available ordering times for a restaurant. The request never carries a token, and
        /// the HTTP method depends on orderData: with it the data is POSTed, without it a GET is
        /// sent.
        /// </summary>
        public async Task<DataResponse<LocationAvailableTimesResponse>> GetRestaurantLocationAvailableTimes(string restaurantId, DateTime? startTime = null, string orderType = null, bool? isOnline = null, string fulfilmentMethod = null, OrderRequestData orderData = null, CancellationToken? cancellationToken = null)
        {
            // Same query-building scheme as ValidateOrderV2, but here every present option,
            // startTime included, ends with '&'.
            string parameters = "?";
            if (isOnline.HasValue)
            {
                parameters += $"isOnline={isOnline}&";
            }
            if (!string.IsNullOrEmpty(orderType))
            {
                parameters += "orderType=" + orderType.ToLower() + "&";
            }
            if (!string.IsNullOrEmpty(fulfilmentMethod))
            {
                // fulfilmentMethod is lowercased the same way as orderType.
                parameters += "fulfilmentMethod=" + fulfilmentMethod.ToLower() + "&";
            }
            if (startTime.HasValue)
            {
                parameters += $"startTime={startTime.Value:s}&";
            }
            if (orderData != null)
            {
                // Supplying orderData also adds LocationStatusCheck, which interpolates as "True".
                parameters += $"LocationStatusCheck={true}&";
            }

            if (parameters.Length == 1)
            {
                // With no query the template gets the restaurant id and an empty query. With a
                // query, the id fills {0} and the query fills {1}.
                SetOrderEndPoint(string.Format(AppSettings.APIConfig.LocationAvailableTimes, restaurantId, string.Empty), null);
            }
            else
            {
                // Always true once any option was added, since each ends with '&'. Example:
                // orderType "Delivery" plus orderData builds
                // "?orderType=delivery&LocationStatusCheck=True".
                if (parameters.EndsWith("&"))
                {
                    parameters = parameters.Substring(0, parameters.Length - 1);
                }

                SetOrderEndPoint(string.Format(AppSettings.APIConfig.LocationAvailableTimes, restaurantId, parameters), null);
            }
            // Both branches use the same query; only the presence of a body differs.
            if (orderData != null)
            {
                return await _requestService.PostDataAsync<OrderRequestData, LocationAvailableTimesResponse>(_req, orderData, cancellationToken);
            }
            return await _requestService.GetAsync2<LocationAvailableTimesResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Resends a receipt with a bodiless POST keyed by orderRsn.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> ResendReceipt(string token, string orderRsn, CancellationToken? cancellationToken)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.ResendReceipt, orderRsn), token);
            return await _requestService.PostAsync2<ServiceResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Saves a custom order item as a favourite; "/add/" plus orderRsn fills the
        /// FavouriteOrders template, the same one GetFavouriteOrders fills with its query.
        /// </summary>
        public async Task<DataResponse<OrderRequestData>> AddFavouriteOrder(string token, string orderRsn, CustomOrderItem data)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.FavouriteOrders, "/add/" + orderRsn), token);
            // Clears BuildId on the caller's object before it is sent, so the caller sees the
            // change too.
            data.BuildId = null;
            return await _requestService.PostDataAsync<CustomOrderItem, OrderRequestData>(_req, data);
        }

        /// <summary>
        /// Reads an order's status by orderRsn with GET.
        /// </summary>
        public async Task<DataResponse<SelectOrderStatusResponse>> GetOrderStatus(string token, string orderRsn, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.OrderStatus, orderRsn), token);

            return await _requestService.GetAsync2<SelectOrderStatusResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Account deletion is a bodiless POST to the profile server; string.Format receives no
        /// arguments for the template.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> DeleteAccount(string token, CancellationToken? cancellationToken)
        {
            SetProfileEndPoint(string.Format(AppSettings.APIConfig.DeleteAccount), token);
            return await _requestService.PostAsync2<ServiceResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Posts combo request data; storeId, productId and fulfilmentMethod fill {0}, {1} and {2}
        /// of OrderCombos.
        /// </summary>
        public async Task<DataResponse<List<MenuComboPromotion>>> GetCombos(string token, string storeId, string productId, string fulfilmentMethod, ComboRequestData data, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.OrderCombos, storeId, productId, fulfilmentMethod), token);

            return await _requestService.PostDataAsync<ComboRequestData, List<MenuComboPromotion>>(_req, data, cancellationToken);
        }

        /// <summary>
        /// Fetches the next combo choice; storeId, productId, comboId, choiceNumber and
        /// fulfilmentMethod fill {0} to {4} of OrderComboChoices in that order.
        /// </summary>
        public async Task<DataResponse<MenuComboChoice>> GetComboNextStep(string token, string storeId, string productId, string comboId, string choiceNumber, string fulfilmentMethod, ComboChoiceRequestData data, CancellationToken? cancellationToken = null)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.OrderComboChoices, storeId, productId, comboId, choiceNumber, fulfilmentMethod), token);

            return await _requestService.PostDataAsync<ComboChoiceRequestData, MenuComboChoice>(_req, data, cancellationToken);
        }

        /// <summary>
        /// Downloads app settings from the config server without a token.
        /// </summary>
        public async Task<DataResponse<Peltebex.NornenorSettings.Models.ApplicationSettingsResponse>> GetNornenorAppSettings(DateTimeOffset? lastModified)
        {
            // Device.RuntimePlatform, the Xamarin.Forms platform name such as "iOS" or "Android",
            // fills the template, so each platform asks for its own settings; lastModified goes
            // into IfModifiedSince.
            SetConfigEndPoint(string.Format(AppSettings.APIConfig.AppSettings, Device.RuntimePlatform), lastModified);

            return await _requestService.GetAsync2<ApplicationSettingsResponse>(_req);
        }

        /// <summary>
        /// Lists saved wallet cards from the app server.
        /// </summary>
        public async Task<DataResponse<WalletResponseData>> GetSavedWalletCards(string token, CancellationToken? cancellationToken)
        {
            SetAppEndPoint(AppSettings.APIConfig.WalletCards, token);
            return await _requestService.GetAsync2<WalletResponseData>(_req, cancellationToken);
        }

        /// <summary>
        /// Removing a card and setting the default card both post the same WalletRequestData type,
        /// to different app server paths.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> RemoveCardFromWallet(string token, WalletRequestData data, CancellationToken? cancellationToken)
        {
            SetAppEndPoint(AppSettings.APIConfig.RemoveWalletCard, token);
            return await _requestService.PostDataAsync<WalletRequestData, ServiceResponse>(_req, data, cancellationToken);
        }

        public async Task<DataResponse<ServiceResponse>> SetDefaultWalletCard(string token, WalletRequestData data, CancellationToken? cancellationToken)
        {
            SetAppEndPoint(AppSettings.APIConfig.DefaultWalletCard, token);
            return await _requestService.PostDataAsync<WalletRequestData, ServiceResponse>(_req, data, cancellationToken);
        }

        /// <summary>
        /// Reports a lost or stolen card to the app server.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> ReportLostOrStolenCard(string token, LostOrStolenCardRequestData lostOrStolenRequestData, CancellationToken? cancellationToken)
        {
            SetAppEndPoint(AppSettings.APIConfig.CardLostOrStolen, token);
            return await _requestService.PostDataAsync<LostOrStolenCardRequestData, ServiceResponse>(_req, lostOrStolenRequestData, cancellationToken);
        }

        /// <summary>
        /// Posts the card merge data to the app server's MergeCard path.
        /// </summary>
        public async Task<DataResponse<ServiceResponse>> MergeNornenor(string token, MergeCardData mergeCardData, CancellationToken? cancellationToken)
        {
            SetAppEndPoint(AppSettings.APIConfig.MergeCard, token);
            return await _requestService.PostDataAsync<MergeCardData, ServiceResponse>(_req, mergeCardData, cancellationToken);
        }

        /// <summary>
        /// Answers locally without a network call by matching the code against a fixed list built
        /// inside the task.
        /// </summary>
        public Task<DataResponse<PromoCodeValidationResult>> ValidatePromoCode(string token, string promocode)
        {
            // Task.Run runs the lookup on the thread pool and returns it as a task, like the other
            // methods.
            return Task.Run(() =>
            {
                DataResponse<PromoCodeValidationResult> response = new DataResponse<PromoCodeValidationResult>();
               
                // The list is rebuilt on every call.
                List<PromoCode> peltebexPromoCode = new List<PromoCode>{
                    new PromoCode
                    {
                        Code = "Less10",
                        DiscountPercentage = 0.10M,
                        ValidFrom = new DateTime(2020,05,01)
                    },
                    new PromoCode
                    {
                        Code = "Less25",
                        DiscountPercentage = 0.25M,
                        ValidFrom = new DateTime(2020,05,01)
                    },
                    new PromoCode
                    {
                        Code = "Less50",
                        DiscountPercentage = 0.50M,
                        ValidFrom = new DateTime(2020,05,01)
                    }
                };

                // Matching uses ==, an ordinal case-sensitive comparison, so "Less25" matches but
                // "less25" does not.
                bool exists = peltebexPromoCode?.Any(x => x.Code == promocode) ?? false;
                decimal percentage;
                if (exists)
                {
                    // For a match the percentage comes from the first entry with that code, e.g.
                    // "Less25" gives 0.25.
                    percentage = peltebexPromoCode?
                        .FirstOrDefault(x => x.Code == promocode)
                        ?.DiscountPercentage ?? default(decimal);
                    
                    response.Data = new PromoCodeValidationResult() 
                    {
                        Percentage = percentage
                    }; 
                }
                // For an unknown code Data is never assigned, so the response carries whatever
                // DataResponse sets by default.
                return response;
            });
        }

        /// <summary>
        /// pageNumber and pageSize fill {0} and {1} of SearchTokens on the game server.
        /// </summary>
        public async Task<DataResponse<SearchTokensDataResponse>> SearchTokens(int pageNumber, int pageSize, string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.SearchTokens, pageNumber, pageSize), token);

            return await _requestService.GetAsync2<SearchTokensDataResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Claiming by code and claiming by id are bodiless POSTs that differ only in template and
        /// argument.
        /// </summary>
        public async Task<DataResponse<GameTokenClaimResponse>> ClaimTokenByCode(string code, string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.ClaimTokenByCode, code), token);

            return await _requestService.PostAsync2<GameTokenClaimResponse>(_req, cancellationToken);
        }

        public async Task<DataResponse<GameTokenClaimResponse>> ClaimTokenById(string tokenId, string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.ClaimTokenById, tokenId), token);

            return await _requestService.PostAsync2<GameTokenClaimResponse>(_req, cancellationToken);
        }

        /// <summary>
        /// Starts a game for a given game token; CompleteGameByToken below finishes one with the
        /// same pattern.
        /// </summary>
        public async Task<DataResponse<InPlayGameToken>> PlayGameByToken(string gameToken, string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.PlayGameByToken, gameToken), token);

            return await _requestService.PostAsync2<InPlayGameToken>(_req, cancellationToken);
        }

        public async Task<DataResponse<CompletedGameToken>> CompleteGameByToken(string gameToken, string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.CompleteGameByToken, gameToken), token);

            return await _requestService.PostAsync2<CompletedGameToken>(_req, cancellationToken);
        }

        /// <summary>
        /// Starts a game without a game token; the template gets no format arguments.
        /// </summary>
        public async Task<DataResponse<InPlayGameToken>> PlayGame(string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.PlayGame), token);

            return await _requestService.PostAsync2<InPlayGameToken>(_req, cancellationToken);
        }

        /// <summary>
        /// Lists available game tokens with GET.
        /// </summary>
        public async Task<DataResponse<AvailableGameTokens>> GetAvailableTokens(string token, CancellationToken? cancellationToken = null)
        {
            SetGameEndPoint(string.Format(AppSettings.APIConfig.GetAvailableTokens), token);

            return await _requestService.GetAsync2<AvailableGameTokens>(_req, cancellationToken);
        }

        /// <summary>
        /// Address search goes to the order server without an auth token; sessionToken fills {0}
        /// and address fills {1}.
        /// </summary>
        public async Task<GoogleAddressSearchResponse> GoogleAddressSearchAsync(string address, string sessionToken)
        {
            SetOrderEndPoint(string.Format(AppSettings.APIConfig.GoogleAddressSearch, sessionToken, address));

            // GetJsonAsync returns the deserialised type itself rather than a DataResponse
            // wrapper, unlike the methods above.
            return await _requestService.GetJsonAsync<GoogleAddressSearchResponse>(_req);
        }

        /// <summary>
        /// Place details lookup: sessionToken fills {0} and placeId fills {1}, again tokenless and
        /// returning the bare result type.
        /// </summary>
        public async Task<GooglePlaceDetailsResult> GooglePlacesDetailsAsync(string placeId, string sessionToken)
        {
             SetOrderEndPoint(string.Format(AppSettings.APIConfig.GoogleAddressDetails, sessionToken, placeId));

            return await _requestService.GetJsonAsync<GooglePlaceDetailsResult>(_req);
        }
    }
}
