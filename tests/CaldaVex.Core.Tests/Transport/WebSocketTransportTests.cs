namespace CaldaVex.Core.Tests.Transport
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.WebSockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Mobile.Protocol;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.Concierge;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
    using CaldaVex.Core.Host.Transport;
    using Xunit;

    public sealed class WebSocketTransportTests : IDisposable
    {
        private const string LogOnFrame =
            "{\"$type\":\"LogOnRequest\",\"incomingRequestId\":1," +
            "\"deviceId\":{\"$type\":\"ApplePhoneDeviceId\",\"udid\":\"device-1\"}," +
            "\"devicePushToken\":{\"$type\":\"AppleDevicePushToken\",\"pushToken\":\"push-1\"}," +
            "\"authenticationToken\":\"token\",\"presenceState\":\"Available\",\"disabledModalities\":\"None\"," +
            "\"synchronizationId\":0,\"clientUnsupportedModalities\":\"None\"}";

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly WebSocketConnectionListener listener = new WebSocketConnectionListener(
            "test", new IPEndPoint(IPAddress.Loopback, 0), null, new JsonClientProtocolCodec(), TimestampProvider.Instance,
            new InMemoryCounter("active"), new InMemoryCounter("inbound"), new InMemoryCounter("outbound"));

        private readonly ClientWebSocket client = new ClientWebSocket();

        private readonly BlockingCollection<IClientRequest> requests = new BlockingCollection<IClientRequest>();

        public void Dispose()
        {
            this.client.Dispose();
            this.listener.Dispose();
        }

        [Fact]
        public async Task ALogOnFrameReachesTheConciergeAndItsAnswerComesBack()
        {
            var concierge = new RefusingConcierge(this.requests);
            using (var lobby = new Lobby(new[] { new KeyValuePair<IPersistentConnectionListener, IFrontDeskConcierge>(this.listener, new FrontDeskConcierge(new[] { concierge })) }))
            {
                lobby.Open();
                await ConnectAsync();

                await SendAsync(LogOnFrame);
                string answer = await ReceiveAsync();

                var request = Assert.IsType<LogOnRequest>(TakeRequest());
                Assert.Equal(1, request.IncomingRequestId);
                Assert.Equal("device-1", Assert.IsType<ApplePhoneDeviceId>(request.DeviceId).Udid);
                Assert.Equal("push-1", Assert.IsType<AppleDevicePushToken>(request.DevicePushToken).PushToken);
                Assert.Equal(PresenceState.Available, request.PresenceState);
                Assert.StartsWith("{\"$type\":\"ErrorResponse\",", answer);
                Assert.Contains("\"Description\":\"LicenseViolated\"", answer);
                Assert.Contains("\"Error\":\"LogOnFailed\"", answer);
            }
        }

        [Fact]
        public async Task AMalformedFrameIsAnsweredWithAnErrorAndTheConnectionGoesOn()
        {
            this.listener.ConnectionAvailable += (sender, e) =>
            {
                e.PersistentConnection.RequestReceived += (s, r) => this.requests.Add(r.Request);
                e.PersistentConnection.Open();
            };
            this.listener.Start();
            await ConnectAsync();

            await SendAsync("{\"$type\":\"LogOnRequest\",");
            string answer = await ReceiveAsync();
            await SendAsync(LogOnFrame);

            Assert.Contains("\"Error\":\"Unspecified\"", answer);
            Assert.Contains("\"Description\":\"NotSupported\"", answer);
            Assert.IsType<LogOnRequest>(TakeRequest());
        }

        [Fact]
        public async Task AClientsCloseFrameIsAnsweredAndEndsTheConnectionOnTheServer()
        {
            Task<IPersistentConnection> disconnected = OpenConnectionsAsync();
            await ConnectAsync();

            await WithinTimeout(this.client.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None));

            Assert.Equal(WebSocketCloseStatus.NormalClosure, this.client.CloseStatus);
            Assert.False((await WithinTimeout(disconnected)).IsConnected);
        }

        [Fact]
        public async Task TheLossOfTheSocketEndsTheConnectionOnTheServer()
        {
            Task<IPersistentConnection> disconnected = OpenConnectionsAsync();
            await ConnectAsync();

            this.client.Abort();

            Assert.False((await WithinTimeout(disconnected)).IsConnected);
        }

        /// <summary>
        /// Opens the connections the listener makes available; the task completes when one is disconnected.
        /// </summary>
        private Task<IPersistentConnection> OpenConnectionsAsync()
        {
            var disconnected = new TaskCompletionSource<IPersistentConnection>();
            this.listener.ConnectionAvailable += (sender, e) =>
            {
                e.PersistentConnection.Disconnected += (s, a) => disconnected.TrySetResult(e.PersistentConnection);
                e.PersistentConnection.Open();
            };
            this.listener.Start();
            return disconnected.Task;
        }

        private Task ConnectAsync()
        {
            return WithinTimeout(this.client.ConnectAsync(new Uri("ws://" + this.listener.LocalEndPoint + "/"), CancellationToken.None));
        }

        private Task SendAsync(string text)
        {
            return WithinTimeout(this.client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None));
        }

        private async Task<string> ReceiveAsync()
        {
            var buffer = new byte[64 * 1024];
            int length = 0;
            WebSocketReceiveResult result;
            do
            {
                result = await WithinTimeout(this.client.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), CancellationToken.None));
                length += result.Count;
            }
            while (!result.EndOfMessage);
            Assert.Equal(WebSocketMessageType.Text, result.MessageType);
            return Encoding.UTF8.GetString(buffer, 0, length);
        }

        private IClientRequest TakeRequest()
        {
            Assert.True(this.requests.TryTake(out IClientRequest request, Timeout), "No request reached the server's consumer.");
            return request;
        }

        private static async Task WithinTimeout(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Timeout)));
            await task;
        }

        private static async Task<T> WithinTimeout<T>(Task<T> task)
        {
            await WithinTimeout((Task)task);
            return await task;
        }

        /// <summary>
        /// A log-on concierge whose licence check fails.
        /// </summary>
        private sealed class RefusingConcierge : ISecondLineConcierge
        {
            private readonly BlockingCollection<IClientRequest> requests;

            public RefusingConcierge(BlockingCollection<IClientRequest> requests)
            {
                this.requests = requests;
            }

            public bool CanHandle(IClientRequest clientRequest)
            {
                return clientRequest is LogOnRequest;
            }

            public async Task<bool> HandleRequestAsync(IPersistentConnection connection, IClientRequest clientRequest)
            {
                this.requests.Add(clientRequest);
                throw new LicenseComplianceException("No licence.");
            }
        }
    }
}
