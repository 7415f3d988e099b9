/*
 * Runs RequestService against a small HTTP server on the loopback address, which answers each
 * connection with the next canned reply and records the raw request it received. Each test builds
 * a Server with its replies and sends one call through Send on the thread pool. It then checks the
 * recorded request text and the parsed result. The tests cover the headers and body sent, error
 * fields filled from an error body, a 304 answer, a retry the reply asks for, and a refused
 * connection. The constructor makes sure an INetworkService is registered before any call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PhoneHost;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.UI
{
    /// <summary>
    /// RequestService against a one-connection-at-a-time HTTP listener on the loopback address.
    /// Calls run off the phone's UI thread, as the app's requests do.
    /// </summary>
    public class RequestServiceTests
    {
        /// <summary>
        /// The platform's network service, if the phone has none registered: the plain handler.
        /// </summary>
        private sealed class LoopbackNetworkService : INetworkService
        {
            /// <summary>
            /// A plain HttpClientHandler with no platform-specific handling.
            /// </summary>
            public HttpMessageHandler CreateHttpMessageHandler() => new HttpClientHandler();

            /// <summary>
            /// No exception is treated as a network one here.
            /// </summary>
            public bool IsNetworkException(Exception ex) => false;
        }

        /// <summary>
        /// Answers each request with the next canned reply and keeps the request text.
        /// </summary>
        private sealed class Server : IDisposable
        {
            /// <summary>
            /// Port 0 lets the operating system pick a free port; LocalEndpoint shows the real port
            /// once the listener has started.
            /// </summary>
            private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Each reply answers one connection, in the order given.
            /// </summary>
            private readonly Queue<string> m_Replies = new Queue<string>();

            public List<string> Requests { get; } = new List<string>();

            public string Uri => $"http://{m_Listener.LocalEndpoint}/api";

            public Server(params string[] replies)
            {
                foreach (var reply in replies)
                {
                    m_Replies.Enqueue(reply);
                }

                m_Listener.Start();
                // Serving runs in the background and is not awaited; the test's call reaches it
                // over the socket.
                Task.Run(ServeAsync);
            }

            private async Task ServeAsync()
            {
                // Serving stops once every reply is used, so a server built with none accepts no
                // connection.
                while (m_Replies.Count > 0)
                {
                    using (var client = await m_Listener.AcceptTcpClientAsync())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var request = new StringBuilder();
                        var length = 0;
                        string line;
                        // Header lines are read up to the blank line that ends them, and
                        // Content-Length is kept to know how much body follows.
                        while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync()))
                        {
                            request.AppendLine(line);
                            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            {
                                // 15 is the length of "Content-Length:", so the rest is the
                                // number; for "Content-Length: 20" this gives 20.
                                length = int.Parse(line.Substring(15).Trim());
                            }
                        }

                        var body = new char[length];
                        // ReadAsync can return fewer characters than asked for, so reading repeats
                        // until the whole body is in; with the ASCII reader each character stands
                        // for one byte.
                        for (var read = 0; read < length;)
                        {
                            read += await reader.ReadAsync(body, read, length - read);
                        }

                        // The headers and body are stored as one string for the tests to search.
                        Requests.Add(request.ToString() + new string(body));

                        // The reply goes out only after the whole request has been read; each
                        // reply carries Connection: close, and the using blocks close the socket
                        // after it.
                        var bytes = Encoding.UTF8.GetBytes(m_Replies.Dequeue());
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                    }
                }
            }

            public void Dispose() => m_Listener.Stop();
        }

        /// <summary>
        /// Builds a raw HTTP/1.1 response. Content-Length counts UTF-8 bytes, so an empty body
        /// gives 0, and each extra header must end in CRLF.
        /// </summary>
        private static string Reply(string status, string body, string headers = "")
        {
            return $"HTTP/1.1 {status}\r\n{headers}Content-Type: application/json\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n{body}";
        }

        /// <summary>
        /// Every request points at the server and carries the fixed token, timestamp and device
        /// values that the header checks look for.
        /// </summary>
        private static ApiRequestData Request(Server server, DateTimeOffset? ifModifiedSince = null) => new ApiRequestData
        {
            Uri = server.Uri,
            AuthToken = "token-1",
            ClientTimeStamp = "1700000000",
            DeviceId = "device-1",
            IfModifiedSince = ifModifiedSince,
            Timeout = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// Runs the call on the thread pool and waits for its result.
        /// </summary>
        private static T Send<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

        public RequestServiceTests()
        {
            PhonePlatform.Init();
            // A service is registered only when none is present, so one the platform already set
            // up stays in place.
            if (DependencyService.Get<INetworkService>() == null)
            {
                DependencyService.RegisterSingleton<INetworkService>(new LoopbackNetworkService());
            }
        }

        [Fact]
        public void SendsTheRequestHeadersAndBodyAndReadsTheData()
        {
            using (var server = new Server(Reply("200 OK", "{\"ErrorCode\":0,\"Data\":{\"TransferToken\":\"abc\"}}", "Last-Modified: Tue, 01 Dec 2026 10:00:00 GMT\r\n")))
            {
                var result = Send(() => new RequestService().PostDataAsync<HandoffTokenRequest, HandoffTokenResponse>(Request(server), new HandoffTokenRequest { TrustID = "trust" }, null, null, "track-1"));

                var sent = server.Requests[0];
                Assert.StartsWith("POST /api ", sent);
                Assert.Contains("Authorization: Bearer token-1", sent);
                Assert.Contains("ClientTimeStamp: 1700000000", sent);
                Assert.Contains("DeviceId: device-1", sent);
                Assert.Contains("X-Tracking-Id: track-1", sent);
                Assert.Contains("\"TrustID\":\"trust\"", sent);
                Assert.Equal(HttpStatusCode.OK, result.StatusCode);
                Assert.Equal(0, result.ErrorCode);
                Assert.Equal("abc", result.Data.TransferToken);
                // LastModified is read from the reply's Last-Modified header.
                Assert.Equal(new DateTimeOffset(2026, 12, 1, 10, 0, 0, TimeSpan.Zero), result.LastModified);
            }
        }

        [Fact]
        public void TurnsAnErrorBodyIntoTheErrorFields()
        {
            var body = "{\"ErrorCode\":23003,\"ErrorDescription\":\"Token expired\",\"ErrorDetail\":[{\"code\":\"AUTH-1\",\"message\":\"expired\"}]}";
            using (var server = new Server(Reply("401 Unauthorized", body)))
            {
                var result = Send(() => new RequestService().GetAsync2<HandoffTokenResponse>(Request(server)));

                Assert.Equal(HttpStatusCode.Unauthorized, result.StatusCode);
                Assert.Equal(23003, result.ErrorCode);
                Assert.Equal("Token expired", result.ErrorDescription);
                Assert.Equal("AUTH-1", result.ErrorDetail[0].Code);
                Assert.Null(result.Data);
            }
        }

        [Fact]
        public void ANotModifiedAnswerKeepsNoDataAndCarriesAnErrorCode()
        {
            var since = new DateTimeOffset(2026, 11, 30, 8, 0, 0, TimeSpan.Zero);
            using (var server = new Server(Reply("304 Not Modified", string.Empty)))
            {
                var result = Send(() => new RequestService().GetAsync2<HandoffTokenResponse>(Request(server, since)));

                // IfModifiedSince goes out as an If-Modified-Since header in GMT form.
                Assert.Contains("If-Modified-Since: Mon, 30 Nov 2026 08:00:00 GMT", server.Requests[0]);
                Assert.Equal(HttpStatusCode.NotModified, result.StatusCode);
                // A 304 with an empty body still gives a nonzero ErrorCode.
                Assert.NotEqual(0, result.ErrorCode);
                Assert.Null(result.Data);
            }
        }

        [Fact]
        public void RetriesWhenTheAnswerAsksForIt()
        {
            var retry = Reply("503 Service Unavailable", "{\"ErrorCode\":500,\"ErrorDetail\":[{\"code\":\"BUSY\",\"retry\":true}]}");
            using (var server = new Server(retry, Reply("200 OK", "{\"Data\":{\"TransferToken\":\"second\"}}")))
            {
                // The first reply is a 503 whose ErrorDetail entry has retry set to true; with a
                // RequestRetry of 3 the service sends again and takes the second reply.
                var result = Send(() => new RequestService().PostDataAsync<HandoffTokenRequest, HandoffTokenResponse>(Request(server), new HandoffTokenRequest(), null, new RequestRetry(3)));

                Assert.Equal(2, server.Requests.Count);
                Assert.Equal("second", result.Data.TransferToken);
            }
        }

        [Fact]
        public void ANetworkFailureThrowsConnectivityException()
        {
            string uri;
            // A server with no replies stops its listener when the using block ends, so its
            // address refuses connections.
            using (var server = new Server())
            {
                uri = server.Uri;
            }

            // The refused connection surfaces as a ConnectivityException instead of a result.
            Assert.Throws<ConnectivityException>(() => Send(() => new RequestService().GetAsync2<HandoffTokenResponse>(new ApiRequestData { Uri = uri })));
        }
    }
}
