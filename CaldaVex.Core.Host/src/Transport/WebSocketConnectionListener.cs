using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Connection;

namespace CaldaVex.Core.Host.Transport
{
    /// <summary>
    /// Listens for WebSocket clients on a TCP port (with TLS when it has a certificate) and makes each client whose
    /// opening handshake succeeds available as a <see cref="WebSocketPersistentConnection"/>.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    public sealed class WebSocketConnectionListener : IPersistentConnectionListener
    {
        /// <summary>
        /// How long a client has for the TLS and WebSocket handshakes.
        /// </summary>
        private static readonly TimeSpan HandshakeTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// A human-readable description of the connections (the client module).
        /// </summary>
        private readonly string description;

        /// <summary>
        /// The TCP listener.
        /// </summary>
        private readonly TcpListener tcpListener;

        /// <summary>
        /// The server certificate, or <see langword="null"/> when the connections are not secured.
        /// </summary>
        private readonly X509Certificate2 certificate;

        /// <summary>
        /// Decodes requests and encodes responses.
        /// </summary>
        private readonly JsonClientProtocolCodec codec;

        /// <summary>
        /// Provides the creation time of the connections.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Counters shared by the connections.
        /// </summary>
        private readonly ICounter activePersistentConnectionsCounter;
        private readonly ICounter inboundRequestsCounter;
        private readonly ICounter outboundResponsesCounter;

        /// <summary>
        /// Answers a request that is no WebSocket upgrade (request line, headers, the stream past them), or
        /// <see langword="null"/> to answer it "400 Bad Request".
        /// </summary>
        private readonly Func<string, IDictionary<string, string>, Stream, Task> plainRequestHandler;

        /// <summary>
        /// Whether the listener has been disposed of.
        /// </summary>
        private volatile bool isDisposed;


        /// <summary>
        /// Constructs a listener.
        /// </summary>
        /// <param name="description">A human-readable description of the connections (the client module).</param>
        /// <param name="endPoint">The address and port to listen on (port 0 picks a free port).</param>
        /// <param name="certificate">The server certificate, or <see langword="null"/> when the connections are not
        /// secured.</param>
        /// <param name="codec">Decodes requests and encodes responses.</param>
        /// <param name="timestampProvider">Provides the creation time of the connections.</param>
        /// <param name="activePersistentConnectionsCounter">Counter for the number of active persistent connections.
        /// </param>
        /// <param name="inboundRequestsCounter">Counter for the number of inbound requests.</param>
        /// <param name="outboundResponsesCounter">Counter for the number of outbound responses.</param>
        /// <param name="plainRequestHandler">Answers a request that is no WebSocket upgrade (request line, headers, the
        /// stream past them), or <see langword="null"/> to answer it "400 Bad Request".</param>
        public WebSocketConnectionListener(
            string description,
            IPEndPoint endPoint,
            X509Certificate2 certificate,
            JsonClientProtocolCodec codec,
            ITimestampProvider timestampProvider,
            ICounter activePersistentConnectionsCounter,
            ICounter inboundRequestsCounter,
            ICounter outboundResponsesCounter,
            Func<string, IDictionary<string, string>, Stream, Task> plainRequestHandler = null
            )
        {
            // Assertions
            AssertionHelper.NotNullOrEmpty(description, "description");
            AssertionHelper.NotNull(endPoint, "endPoint");
            AssertionHelper.NotNull(codec, "codec");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(activePersistentConnectionsCounter, "activePersistentConnectionsCounter");
            AssertionHelper.NotNull(inboundRequestsCounter, "inboundRequestsCounter");
            AssertionHelper.NotNull(outboundResponsesCounter, "outboundResponsesCounter");

            // Establish state
            this.description = description;
            this.tcpListener = new TcpListener(endPoint);
            this.certificate = certificate;
            this.codec = codec;
            this.timestampProvider = timestampProvider;
            this.activePersistentConnectionsCounter = activePersistentConnectionsCounter;
            this.inboundRequestsCounter = inboundRequestsCounter;
            this.outboundResponsesCounter = outboundResponsesCounter;
            this.plainRequestHandler = plainRequestHandler;
        }

        /// <inheritdoc />
        public event EventHandler<ConnectionAvailableEventArgs> ConnectionAvailable;

        /// <summary>
        /// The address and port listened on; after <see cref="Start"/>, the port is the one actually bound.
        /// </summary>
        public IPEndPoint LocalEndPoint => (IPEndPoint)this.tcpListener.LocalEndpoint;

        /// <inheritdoc />
        public void Start()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.description + " persistent connection listener");
            }

            this.tcpListener.Start();
            Logger.Info("Started listening for {0} WebSocket clients on '{1}' ({2}).", this.description,
                this.LocalEndPoint, this.certificate == null ? "no TLS" : "TLS with certificate " + this.certificate.Thumbprint);
            Task.Run(AcceptAsync);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }
            this.isDisposed = true;
            this.tcpListener.Stop();
            Logger.Info("Stopped listening for {0} WebSocket clients.", this.description);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format("[WebSocket Connection Listener: Description='{0}' EndPoint='{1}' Secure='{2}']",
                this.description, this.tcpListener.LocalEndpoint, this.certificate != null);
        }

        /// <summary>
        /// Accepts clients until the listener is disposed of.
        /// </summary>
        private async Task AcceptAsync()
        {
            while (!this.isDisposed)
            {
                TcpClient client;
                try
                {
                    client = await this.tcpListener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException ||
                                          e is InvalidOperationException)
                {
                    if (!this.isDisposed)
                    {
                        Logger.Error("Stopped accepting {0} WebSocket clients as the listener failed.", e,
                            this.description);
                    }
                    return;
                }
                Task.Run(() => AcceptClientAsync(client));
            }
        }

        /// <summary>
        /// Does a client's TLS and WebSocket handshakes and makes its connection available.
        /// </summary>
        private async Task AcceptClientAsync(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                Task answer = null;
                Task<Stream> handshake = HandshakeAsync(client, plainAnswer => answer = plainAnswer);
                if (await Task.WhenAny(handshake, Task.Delay(HandshakeTimeout)) != handshake)
                {
                    throw new TimeoutException("The client did not complete its handshake in time.");
                }
                Stream stream = await handshake;
                if (stream == null)
                {
                    // A plain request is answered past the handshake's time limit: a file may take longer.
                    await (answer ?? Task.CompletedTask);
                    client.Close();
                    return;
                }

                var connection = new WebSocketPersistentConnection(this.description,
                    this.timestampProvider.GetDateTimeOffset(), this.activePersistentConnectionsCounter,
                    this.inboundRequestsCounter, this.outboundResponsesCounter, client, stream, this.codec);
                Logger.Verbose("Accepted {0} WebSocket client '{1}'.", this.description, connection);
                EventUtilities.SafeRaise(this, ref this.ConnectionAvailable, new ConnectionAvailableEventArgs(connection));
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException ||
                                      e is AuthenticationException || e is TimeoutException)
            {
                Logger.Warn("Refused a {0} WebSocket client as its handshake failed.", e, this.description);
                client.Close();
            }
            catch (Exception e)
            {
                Logger.Error("Refused a {0} WebSocket client as accepting it failed.", e, this.description);
                client.Close();
            }
        }

        /// <summary>
        /// Does the TLS handshake (when secured) and the WebSocket opening handshake; a plain request's answer is started
        /// and handed to <paramref name="answerStarted"/>.
        /// </summary>
        /// <returns>The stream past the handshakes, or <see langword="null"/> when the client is no WebSocket client.
        /// </returns>
        private async Task<Stream> HandshakeAsync(TcpClient client, Action<Task> answerStarted)
        {
            Stream stream = client.GetStream();
            if (this.certificate != null)
            {
                var sslStream = new SslStream(stream, false);
                await sslStream.AuthenticateAsServerAsync(this.certificate, false, SslProtocols.Tls12, false);
                stream = sslStream;
            }
            Func<string, IDictionary<string, string>, Task> answer = this.plainRequestHandler == null ? null
                : (Func<string, IDictionary<string, string>, Task>)((requestLine, headers) =>
                {
                    answerStarted(this.plainRequestHandler(requestLine, headers, stream));
                    return Task.CompletedTask;
                });
            return await WebSocketProtocol.AcceptHandshakeAsync(stream, answer) ? stream : null;
        }
    }
}
