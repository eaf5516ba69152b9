namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Net;
    using System.Threading.Tasks;

    using CaldaVex.Core.FrontEnd.Mobile.Device;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Tests.FrontEnd;
    using CaldaVex.Stubs.Push;
    using CaldaVex.Core.Tests.Common;
    using Xunit;
    using ProtocolAndroidDevicePushToken = CaldaVex.Core.FrontEnd.Mobile.Protocol.AndroidDevicePushToken;

    /// <summary>
    ///     Pushes of a session whose persistent connection is down, through the push connections the host builds from
    ///     its mobile configuration, to the push services' stand-in on a free loopback port.
    /// </summary>
    public sealed class PushNotificationTests : IDisposable
    {
        private const string Device = "android-device-1";

        private readonly PushServiceStandIn pushServices = new PushServiceStandIn();

        private readonly IPushConnectionFactory factory;

        public PushNotificationTests()
        {
            var url = $"http://localhost:{NetworkHttpClientTests.GetFreePort()}/fcm/send";
            pushServices.StartFcm(url);
            pushServices.RegisterDevice(Device);
            var configuration = HostConfiguration.Read(new NameValueCollection { { "mobile.apns.disabled", "True" }, { "mobile.fcm.url", url } }, new ConnectionStringSettingsCollection());
            factory = Startup.CreatePushConnectionFactory(configuration.Mobile);
        }

        public void Dispose() => pushServices.Dispose();

        [Fact]
        public async Task BackgroundSessionsUnreadCountReachesTheAndroidDevice()
        {
            var delivered = new TaskCompletionSource<DeliveredNotification>();
            pushServices.Delivered += n => delivered.TrySetResult(n);
            var log = new List<string>();
            var generator = AutoDouble.Create<IPushResponseGenerator>(log, new Dictionary<string, Func<object[], object>>
            {
                { "FlushGroupUnreadCountResponses", a => new[] { new PushResponseBundle(UnreadCount(), new AndroidPushNotificationOptions()) } }
            });
            var pushObserver = new PushObserver(generator, new PushResponseManager(ConnectionFor(Device)));
            var observerManager = AutoDouble.Create<IObserverManager>(log, new Dictionary<string, Func<object[], object>>
            {
                { "get_PersistentObserver", a => null },
                { "get_PushObserver", a => pushObserver }
            });

            new SendUnreadCountsTask(AutoDouble.Create<ISubscriptionManager>(log), generator, observerManager).Run();

            var notification = await WithinTimeout(delivered.Task);
            Assert.Equal(Device, notification.DeviceToken);
            Assert.Contains("\"globalUnreadCount\":\"3\"", notification.Payload);
            Assert.Contains("\"chatName\":\"Bob\"", notification.Payload);
        }

        [Fact]
        public async Task TokenTheServiceDoesNotKnowIsRefused()
        {
            var exception = await Assert.ThrowsAsync<PushTransportException>(() => ConnectionFor("unknown-device").SendAsync(UnreadCount(), new AndroidPushNotificationOptions()));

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

        private static UnreadCountPushResponse UnreadCount()
        {
            return new UnreadCountPushResponse(3, new UnreadCountUpdate(1, true, new string[0], new UnreadCountUpdateReason[0]), "sip:bob@localhost", ChatType.Private,
                new IUnreadMessageMetadata[] { new ChatNameMessageMetadata("Bob") });
        }

        private static async Task<T> WithinTimeout<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(10))));
            return await task;
        }
    }
}
