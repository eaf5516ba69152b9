using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.Host.Transport
{
    /// <summary>
    /// A persistent connection over a WebSocket whose opening handshake is done: each text message is decoded to a
    /// request, each response is sent as a text message, a close frame is answered and ends the connection, and the
    /// loss of the socket is reported as an unexpected disconnection.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    public sealed class WebSocketPersistentConnection : AbstractPersistentConnection
    {
        /// <summary>
        /// How long a disposal waits for a send in progress before it closes the socket.
        /// </summary>
        private static readonly TimeSpan DisposalSendTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The client's socket.
        /// </summary>
        private readonly TcpClient client;

        /// <summary>
        /// The socket's stream (TLS when the listener is secured).
        /// </summary>
        private readonly Stream stream;

        /// <summary>
        /// Decodes requests and encodes responses.
        /// </summary>
        private readonly JsonClientProtocolCodec codec;

        /// <summary>
        /// Keeps frames from interleaving: one send at a time.
        /// </summary>
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The client's address, kept for the logs after the socket is closed.
        /// </summary>
        private readonly string remoteEndPoint;


        /// <summary>
        /// Constructs a persistent connection over a WebSocket whose handshake is done.
        /// </summary>
        /// <param name="description">A human-readable description of the connection type.</param>
        /// <param name="createdAt">When the connection was created.</param>
        /// <param name="activePersistentConnectionsCounter">Counter for the number of active persistent connections.
        /// </param>
        /// <param name="inboundRequestsCounter">Counter for the number of inbound requests.</param>
        /// <param name="outboundResponsesCounter">Counter for the number of outbound responses.</param>
        /// <param name="client">The client's socket.</param>
        /// <param name="stream">The socket's stream, past the handshake.</param>
        /// <param name="codec">Decodes requests and encodes responses.</param>
        public WebSocketPersistentConnection(
            string description,
            DateTimeOffset createdAt,
            ICounter activePersistentConnectionsCounter,
            ICounter inboundRequestsCounter,
            ICounter outboundResponsesCounter,
            TcpClient client,
            Stream stream,
            JsonClientProtocolCodec codec
            )
            : base(description, createdAt, activePersistentConnectionsCounter, inboundRequestsCounter,
                   outboundResponsesCounter)
        {
            // Assertions
            AssertionHelper.NotNull(client, "client");
            AssertionHelper.NotNull(stream, "stream");
            AssertionHelper.NotNull(codec, "codec");

            // Establish state
            this.client = client;
            this.stream = stream;
            this.codec = codec;
            this.remoteEndPoint = Convert.ToString(client.Client?.RemoteEndPoint);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format(
                "[WebSocket Persistent Connection: Description='{0}' State='{1}' Remote='{2}' CreatedAt='{3}']",
                this.Description,
                this.State,
                this.remoteEndPoint,
                this.CreatedAt
            );
        }

        /// <inheritdoc />
        /// <remarks>
        /// The handshake is done by the listener, so opening only checks that the socket is still there; frames are
        /// read from the moment the connection is connected, so that no request arrives before a response can be sent.
        /// </remarks>
        protected override void DoOpen()
        {
            if (!this.client.Connected)
            {
                throw new InvalidOperationException(String.Format(
                    "Cannot open {0} persistent connection as its socket has been closed.", this.Description));
            }
        }

        /// <inheritdoc />
        protected override async Task DoSendAsync(IPersistentResponse response)
        {
            byte[] payload = Encoding.UTF8.GetBytes(this.codec.EncodeResponse(response));
            try
            {
                await SendFrameAsync(WebSocketProtocol.Opcode.Text, payload);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                HandleUnexpectedDisconnection();
                throw new PersistentTransportException(String.Format(
                    "Failed to send response '{0}' on {1} persistent connection as the socket failed.", response,
                    this.Description), e);
            }
        }

        /// <inheritdoc />
        protected override void DoDispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Say goodbye with a close frame when the socket still stands, then close it
            if (this.sendLock.Wait(DisposalSendTimeout))
            {
                try
                {
                    byte[] frame = WebSocketProtocol.BuildFrame(WebSocketProtocol.Opcode.Close,
                        WebSocketProtocol.ClosePayload(WebSocketProtocol.NormalClosure));
                    this.stream.Write(frame, 0, frame.Length);
                    this.stream.Flush();
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException ||
                                          e is NotSupportedException)
                {
                    Logger.Verbose("Could not send a close frame on {0} persistent connection '{1}' as it is disposed.",
                        e, this.Description, this);
                }
                finally
                {
                    this.sendLock.Release();
                }
            }
            CloseSocket();
        }

        /// <inheritdoc />
        protected override void OnStateChanged(PersistentConnectionState previousState, PersistentConnectionState newState)
        {
            if (newState == PersistentConnectionState.Connected)
            {
                Task.Run(ReceiveAsync);
            }
        }

        /// <summary>
        /// Reads frames until the client closes the connection or the socket is lost.
        /// </summary>
        private async Task ReceiveAsync()
        {
            var message = new MemoryStream();
            var messageType = WebSocketProtocol.Opcode.Text;
            try
            {
                while (true)
                {
                    WebSocketProtocol.Frame frame = await WebSocketProtocol.ReadFrameAsync(this.stream);
                    if (frame == null)
                    {
                        Logger.Info("The socket of {0} persistent connection '{1}' was lost.", this.Description, this);
                        break;
                    }

                    switch (frame.Opcode)
                    {
                        case WebSocketProtocol.Opcode.Close:
                            // Answer the close frame with its status code and end the connection
                            Logger.Info("Received a close frame on {0} persistent connection '{1}'.", this.Description,
                                this);
                            byte[] statusCode = new byte[Math.Min(2, frame.Payload.Length)];
                            Buffer.BlockCopy(frame.Payload, 0, statusCode, 0, statusCode.Length);
                            await SendFrameAsync(WebSocketProtocol.Opcode.Close, statusCode);
                            return;
                        case WebSocketProtocol.Opcode.Ping:
                            await SendFrameAsync(WebSocketProtocol.Opcode.Pong, frame.Payload);
                            continue;
                        case WebSocketProtocol.Opcode.Pong:
                            continue;
                        case WebSocketProtocol.Opcode.Continuation:
                            break;
                        default:
                            messageType = frame.Opcode;
                            message.SetLength(0);
                            break;
                    }

                    if (message.Length + frame.Payload.Length > WebSocketProtocol.MaximumMessageLength)
                    {
                        throw new InvalidDataException("A message is longer than the protocol allows.");
                    }
                    message.Write(frame.Payload, 0, frame.Payload.Length);
                    if (frame.IsFinal)
                    {
                        await HandleMessageAsync(messageType, message.ToArray());
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException ||
                                      e is InvalidDataException)
            {
                Logger.Info("The socket of {0} persistent connection '{1}' failed.", e, this.Description, this);
            }
            catch (Exception e)
            {
                Logger.Error("Reading from {0} persistent connection '{1}' failed.", e, this.Description, this);
            }
            finally
            {
                HandleUnexpectedDisconnection();
                CloseSocket();
            }
        }

        /// <summary>
        /// Hands a decoded request on, or answers a malformed message with an error response.
        /// </summary>
        private async Task HandleMessageAsync(WebSocketProtocol.Opcode messageType, byte[] message)
        {
            IClientRequest request;
            try
            {
                if (messageType != WebSocketProtocol.Opcode.Text)
                {
                    throw new SerializationException("The protocol is spoken in text frames only.");
                }
                request = this.codec.DecodeRequest(new UTF8Encoding(false, true).GetString(message));
            }
            catch (Exception e) when (e is SerializationException || e is ArgumentException)
            {
                Logger.Warn("Ignoring a malformed frame received on {0} persistent connection '{1}'.", e,
                    this.Description, this);
                await TrySendAsync(new ErrorResponse
                {
                    Error = ErrorType.Unspecified.ToString(),
                    Description = ErrorCode.NotSupported.ToString(),
                    Messages = new[] { e.Message }
                });
                return;
            }

            Logger.Verbose("Received request '{0}' on {1} persistent connection '{2}'.", request, this.Description, this);
            NotifyRequestReceived(request, new AsyncCompletionHandle());
        }

        /// <summary>
        /// Sends a response the connection itself makes, when it still can.
        /// </summary>
        private async Task TrySendAsync(IPersistentResponse response)
        {
            try
            {
                await SendAsync(response);
            }
            catch (Exception e) when (e is InvalidOperationException || e is PersistentTransportException ||
                                      e is SerializationException)
            {
                Logger.Verbose("Could not send response '{0}' on {1} persistent connection '{2}'.", e, response,
                    this.Description, this);
            }
        }

        /// <summary>
        /// Sends one frame, one at a time.
        /// </summary>
        private async Task SendFrameAsync(WebSocketProtocol.Opcode opcode, byte[] payload)
        {
            await this.sendLock.WaitAsync();
            try
            {
                await WebSocketProtocol.WriteFrameAsync(this.stream, opcode, payload);
            }
            finally
            {
                this.sendLock.Release();
            }
        }

        /// <summary>
        /// Closes the socket; closing twice does nothing.
        /// </summary>
        private void CloseSocket()
        {
            this.stream.Dispose();
            this.client.Close();
        }
    }
}
