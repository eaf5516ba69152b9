using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using Xunit;
using LegacyConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;
using NewConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;
using ProtocolPresenceState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceState;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// A request handed to the active request policy reaches the session model (or the connector)
    /// and yields what the client expects; the log on response is built from the session model.
    /// </summary>
    public class RequestHandlingTests
    {
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();

        private ActiveRequestPolicy CreatePolicy()
        {
            return new ActiveRequestPolicy(
                AutoDouble.Create<ICoupledConnector<LegacyConnector, NewConnector>>(log, handlers),
                AutoDouble.Create<IPersistentResponseManager>(log, handlers),
                AutoDouble.Create<IUserInfoManager>(log, handlers),
                AutoDouble.Create<ISynchronizationManager>(log, handlers),
                AutoDouble.Create<ISessionModel>(log, handlers),
                AutoDouble.Create<ICommandManager>(log, handlers),
                AutoDouble.Create<ISendableMentionsProvider>(log, handlers),
                AutoDouble.Create<ISendableHashtagsProvider>(log, handlers),
                AutoDouble.Create<IMessageIdManager>(log, handlers),
                AutoDouble.Create<IChatTypeResolver>(log, handlers));
        }

        [Fact]
        public void ASentMessageReachesTheConversationModel()
        {
            var content = new MessageContent(new IMessagePart[] { new PlainTextMessagePart("hello") }, false);

            CreatePolicy().Handle(new SendMessageRequest(1, "sip:bob@example.test", content));

            Assert.Contains("GetModel(sip:bob@example.test)", log);
            Assert.Contains("SendMessage(" + content + ")", log);
        }

        [Fact]
        public void AMessageToAnUnknownConversationIsAnsweredWithAnError()
        {
            ErrorResponse sent = null;
            handlers["GetModel"] = args => throw new ArgumentException("unknown conversation");
            handlers["SendPersistentResponse"] = args => { sent = (ErrorResponse)args[0]; return null; };

            CreatePolicy().Handle(new SendMessageRequest(1, "nowhere", new MessageContent(new IMessagePart[0], false)));

            Assert.NotNull(sent);
            Assert.Equal("nowhere", sent.Destination);
            Assert.Equal("MessageSendingFailed", sent.Error);
        }

        [Fact]
        public void APresenceChangeIsSetOnTheConnector()
        {
            PresenceStateDescriptionPair set = null;
            handlers["SetPresence"] = args => { set = (PresenceStateDescriptionPair)args[0]; return null; };

            CreatePolicy().Handle(new SetPresenceRequest(1, ProtocolPresenceState.DoNotDisturb));

            Assert.Equal(PresenceState.DoNotDisturb, set.State);
            Assert.Equal(string.Empty, set.Description);
        }

        [Fact]
        public void JoiningAGroupAddsAndJoinsItInTheModel()
        {
            CreatePolicy().Handle(new JoinGroupRequest(1, "group-1", "Ops"));

            Assert.Contains("AddAndJoinGroup(group-1, Ops)", log);
        }

        [Fact]
        public void LogOnSuccessIsBuiltFromTheSessionModel()
        {
            handlers["get_LocalUserId"] = args => "sip:alice@example.test";
            handlers["get_SessionId"] = args => "session-1";
            var clock = new FixedClock();
            var generator = new PersistentResponseGenerator(
                AutoDouble.Create<ISessionModel>(log, handlers),
                AutoDouble.Create<ISessionDelta>(log, handlers),
                AutoDouble.Create<IMessageSnippetGenerator>(log, handlers),
                AutoDouble.Create<INotificationPreferencesPolicy>(log, handlers),
                AutoDouble.Create<IInitializationResponsePreferencesGenerator>(log, handlers),
                AutoDouble.Create<IWellKnownFiltersProvider>(log, handlers),
                clock,
                new Tests.Collaboration.ConnectorDouble().Connector);

            var responses = generator.FlushSessionInitializationResponses(true).ToList();

            var logOn = Assert.IsType<LogOnSuccessResponse>(Assert.Single(responses));
            Assert.Equal("sip:alice@example.test", logOn.LoggedInUserId);
            Assert.Equal("session-1", logOn.SessionId);
            Assert.Equal(clock.Now.ToUnixTimeMilliseconds(), logOn.ServerTime);
            Assert.Empty(logOn.Folders);
        }
    }
}
