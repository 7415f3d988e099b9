/*
 * Exposes a request timeout and a caching switch that an HTTP handler can set.
 */
using System;

namespace PriroTix.UI.Core
{
    public interface IHttpClientHandler
    {
        TimeSpan Timeout { get; set; }
        bool DisableCaching { get; set; }
    }
}
