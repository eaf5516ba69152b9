namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Threading.Tasks;

    using CaldaVex.Core.FrontEnd.Mobile.Device;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Stubs.Push;
    using CaldaVex.Core.Tests.Common;
    using Xunit;
    using ProtocolAndroidDevicePushToken = CaldaVex.Core.FrontEnd.Mobile.Protocol.AndroidDevicePushToken;

    /// <summary>
    ///     Pushes of a session whose persistent connection is down, through the push connections the host builds from
    ///     its mobile configuration, to the push services' stand-in on a free loopback port.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class PushNotificationTests : IDisposable
    {
        private const string Device = "android-device-1";

        private readonly PushServiceStandIn pushServices = new PushServiceStandIn();

        private readonly IPushConnectionFactory factory;

        private readonly string url = $"http://localhost:{NetworkHttpClientTests.GetFreePort()}/fcm/send";

        public PushNotificationTests()
        {
            pushServices.StartFcm(url);
            pushServices.RegisterDevice(Device);
            var configuration = HostConfiguration.Read(new NameValueCollection { { "mobile.apns.disabled", "True" }, { "mobile.fcm.url", url } }, new ConnectionStringSettingsCollection());
            factory = Startup.CreatePushConnectionFactory(configuration.Mobile);
        }

        public void Dispose() => pushServices.Dispose();

        /// <summary>
        ///     Bob's app logs on with its Android push token and goes to the background, closing its connection; alice's
        ///     chat then reaches his device.
        /// </summary>
        [Fact]
        public async Task ChatOfASessionWithoutItsConnectionReachesItsAndroidDevice()
        {
            var delivered = new TaskCompletionSource<DeliveredNotification>();
            pushServices.Delivered += n => delivered.TrySetResult(n);
            using (var backEnd = await BackEnd.StartAsync(new Dictionary<string, string> { { "mobile.fcm.url", url } }))
            {
                var alice = await backEnd.LogOnAsync("alice@localhost", "Alice-Pa55");
                await (await backEnd.LogOnAsync("bob@localhost", "Bob-Pa55", Device)).CloseAsync();

                await alice.SendAsync("OpenPrivateChatRequest", "\"chatId\":\"sip:bob@localhost\"");
                await alice.SendMessageAsync("sip:bob@localhost", "hello bob");

                var notification = await BackEnd.WithinTimeout(delivered.Task);
                Assert.Equal(Device, notification.DeviceToken);
                Assert.Contains("\"chatId\":\"sip:alice@localhost\"", notification.Payload);
                Assert.Contains("\"chatName\":\"Alice Archer\"", notification.Payload);
            }
        }

        /// <summary>
        ///     Alice's app, with her Android push token, has an established private chat with bob, whose unread count of
        ///     it names the LiveStream filter that her messages match; her app goes to the background, and bob's message
        ///     reaches her device as her unread count of the chat, as the default notification mode wants it.
        /// </summary>
        [Fact]
        public async Task MessageInAnOpenChatOfASessionWithoutItsConnectionReachesItsDeviceAsItsUnreadCount()
        {
            var delivered = new TaskCompletionSource<DeliveredNotification>();
            pushServices.Delivered += n => { if (n.Payload.Contains("UnreadCountPushResponse")) delivered.TrySetResult(n); };
            using (var backEnd = await BackEnd.StartAsync(new Dictionary<string, string> { { "mobile.fcm.url", url } }))
            {
                var alice = await backEnd.LogOnAsync("alice@localhost", "Alice-Pa55", Device);
                var bob = await backEnd.LogOnAsync("bob@localhost", "Bob-Pa55");
                await alice.SendAsync("OpenPrivateChatRequest", "\"chatId\":\"sip:bob@localhost\"");
                await alice.SendMessageAsync("sip:bob@localhost", "hello bob");
                await bob.ReceiveAsync(frame => frame.Contains("Incoming") && frame.Contains("hello bob"));
                await bob.SendAsync("AcceptChatRequest", "\"conversationId\":\"sip:alice@localhost\"");
                await alice.SendMessageAsync("sip:bob@localhost", "are we set?");
                var counts = await bob.ReceiveAsync(frame => frame.Contains("\"$type\":\"UnreadCountsResponse\"") && frame.Contains("sip:alice@localhost") && frame.Contains("filter:LiveStream"));
                Assert.DoesNotContain("filter:MyMentions", counts);
                await alice.CloseAsync();

                await bob.SendMessageAsync("sip:alice@localhost", "are you there?");

                var notification = await BackEnd.WithinTimeout(delivered.Task);
                Assert.Equal(Device, notification.DeviceToken);
                Assert.Contains("\"chatId\":\"sip:bob@localhost\"", notification.Payload);
                Assert.Contains("\"unreadCount\":\"1\"", notification.Payload);
            }
        }

        [Fact]
        public async Task TokenTheServiceDoesNotKnowIsRefused()
        {
            var exception = await Assert.ThrowsAsync<PushTransportException>(() => ConnectionFor("unknown-device").SendAsync(new UnreadCountPushResponse(3, new UnreadCountUpdate(1, true, new string[0], new UnreadCountUpdateReason[0]), "sip:bob@localhost", ChatType.Private, new IUnreadMessageMetadata[0]), new AndroidPushNotificationOptions()));

            Assert.Contains("NotRegistered", exception.Message);
            Assert.Empty(pushServices.Notifications);
        }

        /// <summary>
        ///     The push connection of a session whose device logged on with an Android push token.
        /// </summary>
        private IPushConnection ConnectionFor(string registrationId)
        {
            return factory.CreatePushConnection(new AndroidPushTokenPolicy().GetPushToken(new ProtocolAndroidDevicePushToken(registrationId)));
        }
    }
}
