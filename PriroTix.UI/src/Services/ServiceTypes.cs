/*
 * Plain holders for request context, service errors and promo-code results; ApiRequestData carries
 * auth, device, timing and caching values plus the status and error of a call.
 */
using System;
using System.Net;
using PriroTix.AppResources;

namespace PriroTix.UI.Services
{
    public class ApiRequestData
    {
        public string AuthToken { get; set; }
        public string Uri { get; set; }
        public string DeviceId { get; set; }
        public string ClientTimeStamp { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public ServiceError ServiceError { get; set; }
        public TimeSpan? Timeout { get; set; }
        /// <summary>
        /// Derived from ServiceError: 0 when no error object is set, otherwise its code, e.g. a
        /// ServiceError with ErrorCode 401 yields 401.
        /// </summary>
        public int ErrorCode
        {
            get { return (ServiceError == null) ? 0 : ServiceError.ErrorCode; }
        }

        public DateTimeOffset? IfModifiedSince { get; set; }
    }

    public class ServiceError
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
    }

    public class PromoCodeValidationResult
    {
        public decimal Percentage { get; set; }
    }
}
