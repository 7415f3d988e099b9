/*
 * Decides whether an exception counts as a network failure and builds HTTP message handlers. Both
 * combine fixed checks with a platform INetworkService that is resolved lazily from the
 * Xamarin.Forms DependencyService and cached in a static field.
 */
using System;
using System.Net.Http;
using PriroTix.UI.Services;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public class NetworkHelper
    {
        private static INetworkService m_NetworkService;
        private static INetworkService NetworkService
        {
            get
            {
                // Resolved on first use; if no implementation is registered, the field stays null
                // and the lookup repeats on every access.
                if (m_NetworkService == null)
                {
                    m_NetworkService = DependencyService.Get<INetworkService>();
                }

                return m_NetworkService;
            }
        }

        public static bool IsNetworkException(Exception ex)
        {
            bool isNetworkException = false;

            if (ex != null)
            {
                switch (ex)
                {
                    // These two exception types count as network failures by type alone, without
                    // asking the platform service.
                    case ConnectivityException conEx:
                    case HttpRequestException httpEx:
                        isNetworkException = true;
                        break;
                }

                if (isNetworkException == false)
                {
                    // Any other exception goes to the platform service; with no service registered
                    // the answer is false.
                    isNetworkException = NetworkService?.IsNetworkException(ex) ?? false;
                }
            }

            return isNetworkException;
        }

        public static HttpMessageHandler CreateHttpMessageHandler()
        {
            // Unlike IsNetworkException, this has no null check, so it requires a registered
            // INetworkService.
            return NetworkService.CreateHttpMessageHandler();
        }
    }
}
