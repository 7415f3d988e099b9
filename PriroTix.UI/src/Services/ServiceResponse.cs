/*
 * Data contracts for service call results: GenericServiceResponse and ServiceResponse carry an
 * error code, HTTP status, exception and last-modified time. ServiceResponse adds error text,
 * per-provider error details and server time, and DataResponse<T> extends it with a typed payload.
 * Two flags on ServiceResponse stay outside the contract for in-process use.
 */
using Peltebex.Order.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace PriroTix.UI.Services
{
    [DataContract]
    public class GenericServiceResponse : IGenericServiceResponse
    {
        /// <summary>
        /// EmitDefaultValue = false leaves default values out when writing, so an ErrorCode of 0 is
        /// not emitted and reads back as 0 when absent.
        /// </summary>
        [DataMember(Name = "ErrorCode", EmitDefaultValue = false)]
        public int ErrorCode { get; set; }

        [DataMember(Name = "StatusCode", EmitDefaultValue = false)]
        public HttpStatusCode StatusCode { get; set; }

        [DataMember(Name = "Exception", EmitDefaultValue = false)]
        public Exception Exception { get; set; }

        [DataMember(Name = "LastModified", EmitDefaultValue = false)]
        public DateTimeOffset? LastModified { get; set; }
    }

    [DataContract]
    public class ServiceResponse
    {
        [DataMember(Name = "ErrorCode", EmitDefaultValue = false)]
        public int ErrorCode { get; set; }

        [DataMember(Name = "ErrorDescription", EmitDefaultValue = false)]
        public string ErrorDescription { get; set; }

        [DataMember(Name = "StatusCode", EmitDefaultValue = false)]
        public HttpStatusCode StatusCode { get; set; }

        [DataMember(Name = "Exception", EmitDefaultValue = false)]
        public Exception Exception { get; set; }

        [DataMember(Name = "LastModified", EmitDefaultValue = false)]
        public DateTimeOffset? LastModified { get; set; }

        [DataMember(Name = "ErrorDetail", EmitDefaultValue = false)]
        public List<ServiceProviderError> ErrorDetail { get; set; }

        /// <summary>
        /// Unlike the other members, this one maps to the snake_case name server_time.
        /// </summary>
        [DataMember(Name = "server_time", EmitDefaultValue = false)]
        public DateTimeOffset? ServerTime { get; set; }

        /// <summary>
        /// Excluded from the data contract, so this flag and ShouldRetry hold only state set in
        /// process and are not written to or read from the payload.
        /// </summary>
        [IgnoreDataMember]
        public bool ErrorWasHandled { get; set; }

        [IgnoreDataMember]
        public bool ShouldRetry { get; set; }
    }

    [DataContract]
    public class ServiceProviderError
    {
        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }

        /// <summary>
        /// With EmitDefaultValue = false, a false Retry is omitted, so only true appears in output.
        /// </summary>
        [DataMember(Name = "retry", EmitDefaultValue = false)]
        public bool Retry { get; set; }

        [DataMember(Name = "detail", EmitDefaultValue = false)]
        public ResponseDetailMessage Detail { get; set; }
    }

    [DataContract]
    public class DataResponse<T> : ServiceResponse
    {
        [DataMember(Name = "Data", EmitDefaultValue = false)]
        public T Data { get; set; }
    }
}
