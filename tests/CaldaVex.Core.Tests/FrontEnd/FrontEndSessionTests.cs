using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Session;
using CaldaVex.Core.FrontEnd.UserServices.Concierge;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session.Tasks;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    public class RequestValidationTests
    {
        private static ClientRequestValidator CreateValidator(SupportedModalities modalities) =>
            new SessionClientRequestValidatorFactory().CreateClientRequestValidator(modalities);

        [Fact]
        public void JoinGroupWithoutGroupIdIsRejected()
        {
            var errors = CreateValidator(SupportedModalities.InstantMessaging | SupportedModalities.GroupChat)
                .Validate(new JoinGroupRequest(1, "", "Room")).ToList();

            Assert.Contains(errors, e => e.ErrorCode == ClientRequestValidationErrorCode.ConversationIdNotSpecified);
        }

        [Fact]
        public void GroupRequestIsRejectedWhenGroupChatIsNotSupported()
        {
            var errors = CreateValidator(SupportedModalities.InstantMessaging)
                .Validate(new JoinGroupRequest(1, "sip:room@example.test", "Room")).ToList();

            Assert.Contains(errors, e => e.ErrorCode == ClientRequestValidationErrorCode.GroupChatNotSupported);
        }

        [Fact]
        public void SetFavouritesWithoutFavouritesIsRejected()
        {
            var errors = CreateValidator(SupportedModalities.InstantMessaging)
                .Validate(new SetFavouritesRequest(1, null)).ToList();

            Assert.Contains(errors, e => e.ErrorCode == ClientRequestValidationErrorCode.FavoritesNotSpecified);
        }

        [Fact]
        public void WellFormedJoinGroupPasses()
        {
            var errors = CreateValidator(SupportedModalities.InstantMessaging | SupportedModalities.GroupChat)
                .Validate(new JoinGroupRequest(1, "sip:room@example.test", "Room"));

            Assert.Empty(errors);
        }
    }

    public class SessionExpiryTests
    {
        [Fact]
        public void OnlySessionsIdleLongerThanTheTimeoutExpire()
        {
            var clock = new FixedClock();
            var policy = new InactivityTimeoutSessionExpirationPolicy<IdleSession>(TimeSpan.FromMinutes(30), clock);
            var idle = new IdleSession("idle", clock.Now.AddMinutes(-31));
            var active = new IdleSession("active", clock.Now.AddMinutes(-29));

            var expired = policy.GetExpiredSessions(new[] { idle, active });

            Assert.Equal(new[] { "idle" }, expired.Select(s => s.SessionId));
        }

        [Fact]
        public void APausedSessionLastActedWhenItWasPaused()
        {
            var pausedAt = new FixedClock().Now;
            var now = pausedAt;
            var clock = AutoDouble.Create<ITimestampProvider>(new List<string>(),
                new Dictionary<string, Func<object[], object>> { ["GetDateTimeOffset"] = args => now });
            var policy = new PausedObservationEventPolicy(null, null, null, null, null, null, clock);

            now = pausedAt.AddMinutes(31);

            Assert.Equal(pausedAt, policy.LastActivity);
        }
    }

    public class SessionResumptionTests
    {
        private static ResumeSessionConcierge CreateConcierge(KnownSessionsManager manager) =>
            new ResumeSessionConcierge(manager, new SessionClientRequestValidatorFactory().CreateClientRequestValidator(SupportedModalities.InstantMessaging));

        private static ResumeSessionRequest Resume(string sessionId) =>
            new ResumeSessionRequest(1, sessionId, false, new SubscriptionUpdate(new ISubscriptionDefinition[0], new ISubscriptionDefinition[0], false), 7);

        private static RecordingConnection OpenConnection()
        {
            var connection = new RecordingConnection();
            connection.Open();
            return connection;
        }

        [Fact]
        public async Task KnownSessionIsReactivatedOnTheNewConnection()
        {
            var manager = new KnownSessionsManager("session-1");
            var connection = OpenConnection();

            var resumed = await CreateConcierge(manager).HandleRequestAsync(connection, Resume("session-1"));

            Assert.True(resumed);
            Assert.Equal(new[] { "session-1" }, manager.Reactivated);
            Assert.Empty(connection.Sent);
        }

        [Fact]
        public async Task UnknownSessionGetsAnInvalidSessionResponse()
        {
            var connection = OpenConnection();

            var resumed = await CreateConcierge(new KnownSessionsManager("session-1")).HandleRequestAsync(connection, Resume("expired"));

            Assert.False(resumed);
            Assert.IsType<InvalidSessionResponse>(Assert.Single(connection.Sent));
        }

        [Fact]
        public async Task ResumeWithoutSessionIdIsRejected()
        {
            var manager = new KnownSessionsManager("session-1");

            await Assert.ThrowsAsync<ArgumentException>(() => CreateConcierge(manager).HandleRequestAsync(OpenConnection(), Resume("")));
            Assert.Empty(manager.Reactivated);
        }

        [Fact]
        public void ResumingStopsSendingWhenTheNewConnectionDropsMidway()
        {
            var log = new List<string>();
            var handlers = new Dictionary<string, Func<object[], object>>();
            var observer = AutoDouble.Create<IPersistentObserver>(log, handlers);
            var sent = 0;
            handlers["SetPersistentObserver"] = args => true;
            handlers["FlushSessionInitializationResponses"] = args => new IPersistentResponse[] { new SessionResumedResponse(), new SessionResumedResponse() };
            handlers["SendPersistentResponse"] = args => { sent++; return null; };
            handlers["get_PersistentObserver"] = args => sent == 0 ? observer : null;
            var task = new ActivateSessionTask(
                OpenConnection(),
                AutoDouble.Create<IPersistentResponseGenerator>(log, handlers),
                AutoDouble.Create<IObservationPoliciesManager>(log, handlers),
                AutoDouble.Create<ISessionModel>(log, handlers),
                AutoDouble.Create<ISessionDelta>(log, handlers),
                AutoDouble.Create<ISynchronizationManager>(log, handlers),
                AutoDouble.Create<IObserverManager>(log, handlers),
                true,
                false,
                7);

            Assert.True(task.Run());
            Assert.Equal(1, sent);
            Assert.DoesNotContain("Activate()", log);
        }
    }

    public class ResponseDeliveryTests
    {
        [Fact]
        public async Task ResponsesGoOverThePersistentConnectionUntilItIsLost()
        {
            var monitor = new PersistentConnectionMonitor();
            var manager = new PersistentResponseManager(monitor);
            var connection = new RecordingConnection();
            connection.Open();
            var disconnected = false;
            monitor.Disconnected += (s, e) => disconnected = true;
            Assert.True(monitor.SetConnection(connection));

            Assert.True(await manager.SendPersistentResponseAsync(new SessionResumedResponse()));
            connection.Drop();

            Assert.IsType<SessionResumedResponse>(Assert.Single(connection.Sent));
            Assert.True(disconnected);
            Assert.False(await manager.SendPersistentResponseAsync(new SessionResumedResponse()));
        }
    }

    /// <summary>
    /// The session's user info manager marks users as it subscribes to them or fetches their info,
    /// and takes the mark back when the connector call fails, so a later request tries again.
    /// </summary>
    public class UserInfoTests
    {
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();
        private SubscriptionState state = SubscriptionState.Initial;

        private UserInfoManager CreateManager()
        {
            handlers["UserExists"] = args => true;
            handlers["GetModel"] = args => AutoDouble.Create<IUserModel>(log, new Dictionary<string, Func<object[], object>>
            {
                ["get_SubscriptionState"] = a => state,
                ["UpdateSubscriptionState"] = a => { state = (SubscriptionState)a[0]; return null; }
            });
            return new UserInfoManager(AutoDouble.Create<IUserModelCollection>(log, handlers), AutoDouble.Create<IConnector>(log, handlers),
                new IncrementalOperationRetryProvider(0), AutoDouble.Create<IScheduledTaskTimer>(log, handlers));
        }

        [Fact]
        public void AUserWhoseSubscriptionTimedOutIsSubscribedAgain()
        {
            handlers["SubscribeUsersAsync"] = args => Task.FromException(new TimeoutException());
            var manager = CreateManager();

            manager.Subscribe(new[] { "sip:bob@example.test" });
            manager.Subscribe(new[] { "sip:bob@example.test" });

            Assert.Equal(2, log.Count(call => call.StartsWith("SubscribeUsersAsync(")));
            Assert.Equal(SubscriptionState.Initial, state);
        }

        [Fact]
        public void AUserWhoseInfoFetchTimedOutIsFetchedAgain()
        {
            ISchedulableTask fetch = null;
            handlers["SetTask"] = args => { fetch = (ISchedulableTask)args[0]; return null; };
            handlers["GetUserMetadataAsync"] = args => Task.FromException<IncrementalOperationResult<string, IUserMetadataUpdate>>(new TimeoutException());
            var manager = CreateManager();

            manager.GetUserInfo(new[] { "sip:bob@example.test" });
            fetch.Run();
            manager.GetUserInfo(new[] { "sip:bob@example.test" });
            fetch.Run();

            Assert.Equal(2, log.Count(call => call.StartsWith("GetUserMetadataAsync(")));
            Assert.Equal(SubscriptionState.Initial, state);
        }
    }
}
