// Stands in for the Peltebex servers: the envelope every answer of the stand-in goes in (as the
// app's RequestService reads it) and what a route sees of a call (its token's member, JSON body
// and query).
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PeltebexApi
{
    /// <summary>
    /// One call as a route sees it: the member its token names, its JSON body and its query.
    /// </summary>
    public class Call
    {
        public HttpContext Http { get; set; }
        public string Token { get; set; }
        public Account Account { get; set; }
        public string Body { get; set; }
        public JObject Json => Body.Length > 0 ? JObject.Parse(Body) : new JObject();
        public string Origin => $"{Http.Request.Scheme}://{Http.Request.Host}";

        public T Read<T>() => Body.Length > 0 ? JsonConvert.DeserializeObject<T>(Body) : default(T);

        public string Query(string name) => Http.Request.Query.TryGetValue(name, out var value) ? value.ToString() : null;

        /// <summary>
        /// True when the caller's If-Modified-Since is at or after the resource's last change (to the second).
        /// </summary>
        public bool NotModifiedSince(DateTimeOffset modified)
        {
            var since = Http.Request.GetTypedHeaders().IfModifiedSince;
            return since.HasValue && since.Value >= modified.AddTicks(-(modified.Ticks % TimeSpan.TicksPerSecond));
        }
    }

    /// <summary>
    /// The envelope every answer goes in.
    /// </summary>
    public static class Api
    {
        public static readonly JsonSerializer Serializer = JsonSerializer.CreateDefault();

        /// <summary>
        /// Runs a route under the store's lock. A required token that is missing, unknown or
        /// expired answers 401 with ErrorCode 23003; an ApiError answers its status and codes;
        /// whatever else the route returns is the answer's Data.
        /// </summary>
        public static async Task Run(HttpContext http, Store store, bool authorised, Func<Call, object> route)
        {
            await Answer(http, store, authorised, route, await new StreamReader(http.Request.Body).ReadToEndAsync()).ExecuteAsync(http);
        }

        static IResult Answer(HttpContext http, Store store, bool authorised, Func<Call, object> route, string body)
        {
            var header = http.Request.Headers.Authorization.ToString();
            var call = new Call { Http = http, Body = body.Trim(), Token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null };
            lock (store.Sync)
            {
                try
                {
                    call.Account = store.Authenticate(call.Token);
                    if (authorised && call.Account == null)
                    {
                        throw new ApiError(401, 23003, "The sign-in token is not valid or has expired.");
                    }

                    var result = route(call);
                    return result as IResult ?? Ok(result);
                }
                catch (ApiError error)
                {
                    return Error(error);
                }
                catch (JsonException error)
                {
                    return Error(new ApiError(400, 22011, "The request is not valid: " + error.Message));
                }
            }
        }

        public static IResult Ok(object data, DateTimeOffset? lastModified = null)
        {
            return new Envelope(200, Wrap(0, null, null, data), lastModified);
        }

        public static IResult Error(ApiError error)
        {
            var detail = error.DetailCode == null ? null : new[] { new { code = error.DetailCode, message = error.Message, retry = false, detail = new { Message = error.Message, error.ItemIds } } };
            return new Envelope(error.Status, Wrap(error.ErrorCode, error.Message, detail, error.Answer), null);
        }

        public static IResult NotModified() => Results.StatusCode(304);

        /// <summary>
        /// An answer without the envelope (the place service's own JSON).
        /// </summary>
        public static IResult Raw(object body, int status = 200) => new Envelope(status, JToken.FromObject(body, Serializer), null);

        static JToken Wrap(int errorCode, string description, object detail, object data)
        {
            return new JObject
            {
                ["ErrorCode"] = errorCode,
                ["ErrorDescription"] = description,
                ["ErrorDetail"] = detail == null ? null : JToken.FromObject(detail, Serializer),
                ["server_time"] = DateTimeOffset.UtcNow,
                ["Data"] = data == null ? null : JToken.FromObject(data, Serializer)
            };
        }

        class Envelope : IResult
        {
            readonly int m_Status;
            readonly JToken m_Body;
            readonly DateTimeOffset? m_LastModified;

            public Envelope(int status, JToken body, DateTimeOffset? lastModified)
            {
                m_Status = status;
                m_Body = body;
                m_LastModified = lastModified;
            }

            public Task ExecuteAsync(HttpContext http)
            {
                http.Response.StatusCode = m_Status;
                http.Response.ContentType = "application/json; charset=utf-8";
                if (m_LastModified.HasValue)
                {
                    http.Response.GetTypedHeaders().LastModified = m_LastModified;
                }
                return http.Response.WriteAsync(m_Body.ToString(Formatting.None));
            }
        }
    }
}
