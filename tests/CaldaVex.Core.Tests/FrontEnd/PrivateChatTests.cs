using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.Tests.Collaboration;
using Xunit;
using PrivateChatState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.PrivateChatState;

namespace CaldaVex.Core.Tests.FrontEnd
{
    public class PrivateChatTests
    {
        [Fact]
        public void AcceptingTheIncomingRequestGoesThroughTheConnectorAndEstablishesTheChat()
        {
            var accepted = new List<IRequestId>();
            var connector = new ConnectorDouble().On("AcceptChatRequestAsync", args => { accepted.Add((IRequestId)args[0]); return System.Threading.Tasks.Task.CompletedTask; });
            var model = new PrivateChatStateModel("sip:alice@example.test", connector.Connector, null, new FixedClock());
            var states = new List<PrivateChatState>();
            model.PrivateChatStateChanged += (s, e) => states.Add(e.PrivateChatState);
            var request = new TestRequestId("request-1");

            model.UpdateState(PrivateChatState.Incoming, null, request);
            model.AcceptChatRequest(request);

            Assert.Equal(new[] { request }, accepted);
            Assert.Equal("Incoming,Established", string.Join(",", states));
            Assert.Null(model.CurrentIncomingRequestId);
        }

        [Fact]
        public void AReplacedRequestIsNotAccepted()
        {
            var accepted = new List<IRequestId>();
            var connector = new ConnectorDouble().On("AcceptChatRequestAsync", args => { accepted.Add((IRequestId)args[0]); return System.Threading.Tasks.Task.CompletedTask; });
            var model = new PrivateChatStateModel("sip:alice@example.test", connector.Connector, null, new FixedClock());

            model.UpdateState(PrivateChatState.Incoming, null, new TestRequestId("request-2"));
            model.AcceptChatRequest(new TestRequestId("request-1"));

            Assert.Empty(accepted);
            Assert.Equal(PrivateChatState.Incoming, model.PrivateChatState);
        }
    }
}
