using System.Net.Http;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// The HTTP handler image downloads go through: it hands each request on to the platform's
    /// native handler, as the API requests do.
    /// </summary>
    public class PeltebexImageHttpClientHandler : DelegatingHandler
    {
        public PeltebexImageHttpClientHandler() : base(NetworkHelper.CreateHttpMessageHandler())
        {
        }
    }
}
