// Stand-in for the Android head's INetworkService: the native HTTP handler (AndroidClientHandler)
// the app's HttpClients go through, and the check for the network's own exceptions (Java's
// UnknownHostException, ConnectException, SocketTimeoutException, IOException).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using PriroTix.UI.Services;

namespace PhoneHost.Services
{
	/// <summary>The phone's HTTP stack: handlers sharing the phone's cookies, and which failures are the network's.</summary>
	public class NetworkService : INetworkService
	{
		#region Methods

		/// <summary>True if the exception, or one it wraps, is a failure to reach or hear from the server.</summary>
		public bool IsNetworkException(Exception ex)
		{
			for (Exception e = ex; e != null; e = e.InnerException)
			{
				if (e is SocketException || e is IOException || e is WebException || e is TimeoutException || e is HttpRequestException)
					return true;
			}
			return false;
		}

		/// <summary>A new handler over the phone's network, keeping cookies in the phone's store.</summary>
		public HttpMessageHandler CreateHttpMessageHandler()
		{
			return new HttpClientHandler
			{
				CookieContainer = PhoneCookies.Container,
				UseCookies = true,
				AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
			};
		}

		#endregion
	}
}
