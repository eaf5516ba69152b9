using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Session;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// A persistent connection over the part's own connection base that keeps what it sends in memory
    /// and can be made to lose its link.
    /// </summary>
    internal sealed class RecordingConnection : AbstractPersistentConnection
    {
        public RecordingConnection()
            : base("recording connection", DateTimeOffset.UtcNow, EmptyCounter.Counter, EmptyCounter.Counter, EmptyCounter.Counter)
        {
        }

        public ConcurrentQueue<IPersistentResponse> Sent { get; } = new ConcurrentQueue<IPersistentResponse>();

        public void Drop() => HandleUnexpectedDisconnection();

        public void Receive(IClientRequest request) => NotifyRequestReceived(request, new AsyncCompletionHandle());

        protected override void DoOpen()
        {
        }

        protected override Task DoSendAsync(IPersistentResponse response)
        {
            Sent.Enqueue(response);
            return Task.CompletedTask;
        }

        protected override void DoDispose(bool disposing)
        {
        }
    }

    internal sealed class FixedClock : ITimestampProvider
    {
        public DateTimeOffset Now { get; } = new DateTimeOffset(2026, 1, 1, 12, 0, 0, TimeSpan.Zero);

        public DateTime GetUtcTimestamp() => Now.UtcDateTime;

        public DateTimeOffset GetDateTimeOffset() => Now;
    }

    internal sealed class IdleSession : ISession
    {
        public IdleSession(string sessionId, DateTimeOffset lastActivityTime)
        {
            SessionId = sessionId;
            LastActivityTime = lastActivityTime;
        }

        public event EventHandler<EventArgs> Disconnected { add { } remove { } }

        public string SessionId { get; }

        public DateTimeOffset LastActivityTime { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Knows one session ID; records the reactivations it is asked for.
    /// </summary>
    internal sealed class KnownSessionsManager : IUserServicesSessionsManager
    {
        private readonly string knownSessionId;

        public KnownSessionsManager(string knownSessionId)
        {
            this.knownSessionId = knownSessionId;
        }

        public List<string> Reactivated { get; } = new List<string>();

        public bool ReactivateSession(string sessionId, bool revertDelta, SubscriptionUpdate subscriptionUpdate, long synchronizationId, IPersistentConnection persistentConnection)
        {
            if (sessionId != knownSessionId)
            {
                return false;
            }

            Reactivated.Add(sessionId);
            return true;
        }

        public Task<string> CreateSessionAsync(ClaimsIdentity claimsIdentity, LogOnRequestData logOnRequestData, IDeviceIdentifier deviceIdentifier, IPushTokenPolicy pushTokenPolicy, IDevicePushToken devicePushToken, IPersistentConnection persistentConnection, IPushConnectionFactory pushConnectionFactory) => throw new NotSupportedException();

        public IUserServicesSession GetSession(string sessionId) => throw new NotSupportedException();

        public IUserServicesSession GetSessionByFileDownloadSessionId(string fileDownloadSessionId) => throw new NotSupportedException();

        public bool HasSession(string sessionId) => throw new NotSupportedException();

        public bool HasSession(IDeviceIdentifier deviceIdentifier) => throw new NotSupportedException();

        public bool HasSession(IDevicePushToken devicePushToken) => throw new NotSupportedException();

        public void Dispose()
        {
        }
    }
}

namespace CaldaVex.Core.Tests.FrontEnd
{
    internal sealed class TestRequestId : CaldaVex.Core.Collaboration.Model.Messages.IRequestId
    {
        private readonly string id;

        public TestRequestId(string id)
        {
            this.id = id;
        }

        public bool Equals(CaldaVex.Core.Collaboration.Model.Messages.IRequestId other) => other is TestRequestId requestId && requestId.id == id;

        public override bool Equals(object obj) => Equals(obj as CaldaVex.Core.Collaboration.Model.Messages.IRequestId);

        public override int GetHashCode() => id.GetHashCode();
    }
}
