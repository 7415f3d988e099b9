/*
 * Envelope for API replies: BasicResponse carries an error code, HTTP status, description and
 * detail list, and DataResponse<T> adds a typed payload. A default instance reads as success, with
 * code 0, status OK and an empty description.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [DataContract(Namespace = "")]
    public class BasicResponse
    {
        [DataMember]
        public int ErrorCode;

        [DataMember]
        public HttpStatusCode HttpStatusCode;

        [DataMember]
        public string ErrorDescription;

        /// <summary>
        /// Neither constructor creates this list, so it stays null until assigned.
        /// </summary>
        [DataMember]
        public List<ResponseDetail> ErrorDetail;

        public BasicResponse()
        {
            ErrorCode = 0;
            ErrorDescription = String.Empty;
            HttpStatusCode = HttpStatusCode.OK;
        }

        public BasicResponse(int errorCode, HttpStatusCode httpStatusCode, string errorDescription)
        {
            ErrorCode = errorCode;
            HttpStatusCode = httpStatusCode;
            ErrorDescription = errorDescription;
        }

    }

    /// <summary>
    /// The fixed Name gives every DataResponse&lt;T&gt; the contract name DataResponse whatever T
    /// is; Namespace "" keeps elements unqualified.
    /// </summary>
    [DataContract(Name = "DataResponse", Namespace = "")]
    public class DataResponse<T> :
        BasicResponse
    {
        [DataMember]
        public T Data { get; set; }

        public DataResponse()
            : base(0, HttpStatusCode.OK, "")
        {

        }

        public DataResponse(int errorCode, HttpStatusCode httpStatusCode, string errorDescription, T data) : base(errorCode, httpStatusCode, errorDescription)
        {
            this.ErrorCode = errorCode;
            this.HttpStatusCode = httpStatusCode;
            this.ErrorDescription = errorDescription;
            this.Data = data;
        }
    }
}
