using System;
using System.Net;

namespace PriroTix.UI.Services
{
    /// <summary>
    /// Represents a generic service response
    /// </summary>
    public interface IGenericServiceResponse
    {
        /// <summary>
        /// Error code
        /// </summary>
        int ErrorCode { get; set; }

        /// <summary>
        /// Status code
        /// </summary>
        HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Error identified during request
        /// </summary>
        Exception Exception { get; set; }

        /// <summary>
        /// Entity's last modified date and time. This could be used as cache token to determine if the entity had been changed or not
        /// </summary>
        DateTimeOffset? LastModified { get; set; }
    }
}
