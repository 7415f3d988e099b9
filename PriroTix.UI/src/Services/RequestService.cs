using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriroTix.UI.Helpers;
using Xamarin.Essentials;

namespace PriroTix.UI.Services
{
    /// <summary>
    /// Sends one ApiRequestData as an HTTP request and reads the answer into a DataResponse.
    /// Headers: "Authorization: Bearer {AuthToken}" (when a token is given), "ClientTimeStamp",
    /// "DeviceId", "If-Modified-Since" (when given) and "X-Tracking-Id" (when given); bodies are
    /// JSON. An answer's body is the DataResponse itself (ErrorCode, ErrorDescription,
    /// ErrorDetail, server_time, Data); StatusCode and LastModified come from the HTTP answer,
    /// and an answer other than 2xx that names no ErrorCode gets its HTTP status as ErrorCode.
    /// No internet access, or a request that cannot reach the server, throws
    /// ConnectivityException; a timeout or a cancellation throws OperationCanceledException.
    /// </summary>
    public class RequestService
    {
        private const string JsonMediaType = "application/json";

        private static readonly DateTime m_UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static readonly Lazy<HttpClient> m_HttpClient = new Lazy<HttpClient>(CreateHttpClient);

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public long GetUnixTimestamp(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - m_UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// An HttpClient over the platform's handler (INetworkService).
        /// </summary>
        public static HttpClient CreateHttpClient()
        {
            return new HttpClient(NetworkHelper.CreateHttpMessageHandler());
        }

        #region Verbs

        public Task<DataResponse<TResult>> GetAsync2<TResult>(ApiRequestData request, CancellationToken? cancellationToken = null)
        {
            return SendAsync<TResult>(HttpMethod.Get, request, null, cancellationToken, null, null);
        }

        public Task<DataResponse<TResult>> PostAsync2<TResult>(ApiRequestData request, CancellationToken? cancellationToken = null)
        {
            return SendAsync<TResult>(HttpMethod.Post, request, null, cancellationToken, null, null);
        }

        public Task<DataResponse<TResult>> PostAsync2<TBody, TResult>(ApiRequestData request, TBody body, CancellationToken? cancellationToken = null)
        {
            return SendAsync<TResult>(HttpMethod.Post, request, JsonConvert.SerializeObject(body), cancellationToken, null, null);
        }

        /// <summary>
        /// Sends both bodies as one JSON object holding the members of each.
        /// </summary>
        public Task<DataResponse<TResult>> PostAsync2<TBody1, TBody2, TResult>(ApiRequestData request, TBody1 body1, TBody2 body2, CancellationToken? cancellationToken = null)
        {
            var json = JObject.FromObject(body1);
            json.Merge(JObject.FromObject(body2));

            return SendAsync<TResult>(HttpMethod.Post, request, json.ToString(Formatting.None), cancellationToken, null, null);
        }

        public Task<DataResponse<TResult>> PatchAsync2<TBody, TResult>(ApiRequestData request, TBody body, CancellationToken? cancellationToken = null)
        {
            return SendAsync<TResult>(new HttpMethod("PATCH"), request, JsonConvert.SerializeObject(body), cancellationToken, null, null);
        }

        public Task<DataResponse<TResult>> PostDataAsync<TBody, TResult>(ApiRequestData request, TBody body, CancellationToken? cancellationToken = null, RequestRetry retry = null, string xTrackingId = null)
        {
            return SendAsync<TResult>(HttpMethod.Post, request, JsonConvert.SerializeObject(body), cancellationToken, retry, xTrackingId);
        }

        public Task<DataResponse<TResult>> DeleteAsync<TResult>(ApiRequestData request, CancellationToken? cancellationToken = null)
        {
            return SendAsync<TResult>(HttpMethod.Delete, request, null, cancellationToken, null, null);
        }

        /// <summary>
        /// GET whose body is the result itself (not a DataResponse); the HTTP status, ErrorCode
        /// and LastModified are set on it as on a DataResponse.
        /// </summary>
        public async Task<TResult> GetJsonAsync<TResult>(ApiRequestData request) where TResult : class, IGenericServiceResponse, new()
        {
            using (var response = await SendWithRetryAsync(HttpMethod.Get, request, null, null, null, null))
            {
                var body = await response.Content.ReadAsStringAsync();
                var result = (string.IsNullOrEmpty(body) ? null : JsonConvert.DeserializeObject<TResult>(body)) ?? new TResult();

                result.StatusCode = response.StatusCode;
                result.LastModified = response.Content.Headers.LastModified;
                result.ErrorCode = response.IsSuccessStatusCode ? 0 : (int)response.StatusCode;

                return result;
            }
        }

        #endregion

        private async Task<DataResponse<TResult>> SendAsync<TResult>(HttpMethod method, ApiRequestData request, string json, CancellationToken? cancellationToken, RequestRetry retry, string xTrackingId)
        {
            using (var response = await SendWithRetryAsync(method, request, json, cancellationToken, retry, xTrackingId))
            {
                return await ReadResponseAsync<TResult>(response);
            }
        }

        /// <summary>
        /// Sends the request, and again (retry.Retries times at most) while it fails for want of
        /// a network or its answer asks for a retry.
        /// </summary>
        private async Task<HttpResponseMessage> SendWithRetryAsync(HttpMethod method, ApiRequestData request, string json, CancellationToken? cancellationToken, RequestRetry retry, string xTrackingId)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                throw new ConnectivityException();
            }

            var token = cancellationToken ?? CancellationToken.None;
            var attempt = 0;

            while (true)
            {
                var lastAttempt = attempt >= (retry?.Retries ?? 0);
                HttpResponseMessage response;

                try
                {
                    response = await SendOnceAsync(method, request, json, token, xTrackingId);
                }
                catch (Exception ex) when (!(ex is OperationCanceledException) && NetworkHelper.IsNetworkException(ex))
                {
                    if (lastAttempt)
                    {
                        throw new ConnectivityException(ex);
                    }

                    response = null;
                }

                if (response != null)
                {
                    if (lastAttempt || response.IsSuccessStatusCode || !(await ReadResponseAsync<object>(response)).ShouldRetry)
                    {
                        return response;
                    }

                    response.Dispose();
                }

                attempt++;
                await Task.Delay(retry.DelayInMilliseconds, token);
            }
        }

        private async Task<HttpResponseMessage> SendOnceAsync(HttpMethod method, ApiRequestData request, string json, CancellationToken cancellationToken, string xTrackingId)
        {
            using (var message = new HttpRequestMessage(method, request.Uri))
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                if (!string.IsNullOrEmpty(request.AuthToken))
                {
                    message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", request.AuthToken);
                }

                message.Headers.TryAddWithoutValidation("ClientTimeStamp", request.ClientTimeStamp);
                message.Headers.TryAddWithoutValidation("DeviceId", request.DeviceId);
                message.Headers.IfModifiedSince = request.IfModifiedSince;

                if (!string.IsNullOrEmpty(xTrackingId))
                {
                    message.Headers.TryAddWithoutValidation("X-Tracking-Id", xTrackingId);
                }

                message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMediaType));

                if (json != null)
                {
                    message.Content = new StringContent(json, Encoding.UTF8, JsonMediaType);
                }

                if (request.Timeout.HasValue)
                {
                    timeout.CancelAfter(request.Timeout.Value);
                }

                var response = await m_HttpClient.Value.SendAsync(message, timeout.Token);
                await response.Content.LoadIntoBufferAsync();

                return response;
            }
        }

        private static async Task<DataResponse<TResult>> ReadResponseAsync<TResult>(HttpResponseMessage response)
        {
            var body = await response.Content.ReadAsStringAsync();
            DataResponse<TResult> result = null;

            if (!string.IsNullOrWhiteSpace(body))
            {
                try
                {
                    result = JsonConvert.DeserializeObject<DataResponse<TResult>>(body);
                }
                catch (JsonException) when (!response.IsSuccessStatusCode)
                {
                    // An error page that is not JSON: the status below is all there is.
                }
            }

            result = result ?? new DataResponse<TResult>();
            result.StatusCode = response.StatusCode;
            result.LastModified = response.Content.Headers.LastModified;
            result.ShouldRetry = result.ErrorDetail?.Any(error => error.Retry) ?? false;

            if (!response.IsSuccessStatusCode && result.ErrorCode == 0)
            {
                result.ErrorCode = (int)response.StatusCode;
            }

            return result;
        }
    }
}
