using System.Net.Http;

namespace PriroTix.UI.Services
{
    /// <summary>
    /// Platform network checks and HTTP handler creation.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// Check if a general exception is network related
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns>Bool</returns>
        bool IsNetworkException(System.Exception ex);

        /// <summary>
        /// Returns the platform's native handler for use by HttpClient.
        /// </summary>
        HttpMessageHandler CreateHttpMessageHandler();
    }
}
