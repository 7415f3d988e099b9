using System;

namespace PriroTix.UI.Services
{
    /// <summary>
    /// Thrown by RequestService when the device has no internet access or the request could not
    /// reach the server; InnerException holds the network error, if any.
    /// </summary>
    public class ConnectivityException : Exception
    {
        public ConnectivityException()
        {
        }

        public ConnectivityException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }
}
