using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Connectors.Ucma;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// Loading more history into a conversation: the search pages back from the earliest held message
    /// until the asked-for capacity is reached or no earlier message is left; and the collection that
    /// routes received messages to each conversation by its connector conversation ID.
    /// </summary>
    public class ConversationMessagesTests
    {
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();
        private int searches;

        private static IMessage CreateMessage(long id, int minutesAgo) =>
            new Message(new TestMessageId(id), "sip:bob@example.test", new MessageContent(new IMessagePart[] { new PlainTextMessagePart("message " + id) }, false), new FixedClock().Now.AddMinutes(-minutesAgo));

        /// <summary>
        /// A conversation holding the given message after its initial history load, whose history
        /// searches answer with the given page (and fail from the third search on).
        /// </summary>
        private ConversationMessagesModel CreateLoadedModel(IMessage held, params IMessage[] page)
        {
            handlers["get_ChatHistorySupported"] = args => ChatCapabilitySupport.Private;
            handlers["GetChatHistoryAsync"] = args => Task.FromResult<IEnumerable<IMessage>>(new[] { held });
            handlers["Transform"] = args => args[0];
            handlers["SearchHistoryAsync"] = args => ++searches < 3
                ? Task.FromResult(new IncrementalOperationResult<string, HistorySearchResultSet>(
                    new Dictionary<string, HistorySearchResultSet> { ["chat-1"] = new HistorySearchResultSet("chat-1", page) },
                    new Dictionary<string, Exception>(),
                    new Exception[0]))
                : throw new InvalidOperationException("The same page was searched for again.");
            var model = new ConversationMessagesModel("sip:bob@example.test", "chat-1", 1,
                AutoDouble.Create<IConnector>(log, handlers),
                AutoDouble.Create<ICapabilities>(log, handlers),
                AutoDouble.Create<IUserModelCollection>(log, handlers),
                new MessageIdManager(),
                new ConversationMessageItemMessageComparer(MessageTimestampComparer.Instance),
                MessageTimestampComparer.Instance,
                AutoDouble.Create<IMessageTransformer>(log, handlers),
                AutoDouble.Create<IMessageContentTransformer>(log, handlers),
                AutoDouble.Create<IChatTypeResolver>(log, handlers));
            model.Initialize();
            model.NotifyChatHistoryLoadable();
            return model;
        }

        [Fact]
        public void APageWithNoEarlierMessageEndsTheLoad()
        {
            var held = CreateMessage(2, 1);
            var model = CreateLoadedModel(held, held);

            model.SetHistoryState(2);

            Assert.Equal(1, searches);
            Assert.Equal(ConversationMessagesModelState.HistoryLoaded, model.State);
            Assert.Equal(new[] { held }, model.GetMessages().Select(item => item.Message));
        }

        [Fact]
        public void AMessageTrimmedBelowTheMinimumCapacityCanBeLoadedAgain()
        {
            var earlier = CreateMessage(1, 2);
            var held = CreateMessage(2, 1);
            var model = CreateLoadedModel(held, earlier);
            model.SetHistoryState(2);

            model.SetHistoryState(0);
            model.SetHistoryState(2);

            Assert.Equal(new[] { earlier, held }, model.GetMessages().Select(item => item.Message));
        }

        [Fact]
        public void AConversationRejectedForATakenConnectorIdLeavesTheOwnerReceivingItsMessages()
        {
            var received = new List<string>();
            EventHandler<MessageReceivedEventArgs> messageReceived = null;
            handlers["add_MessageReceived"] = args => { messageReceived = (EventHandler<MessageReceivedEventArgs>)args[0]; return null; };
            handlers["CreateConversationMessagesModel"] = args => AutoDouble.Create<IConversationMessagesModel>(log, new Dictionary<string, Func<object[], object>>
            {
                ["get_ConnectorConversationId"] = a => args[1],
                ["AddMessages"] = a => { received.Add((string)args[0]); return null; }
            });
            var collection = new ConversationMessagesModelCollection(AutoDouble.Create<IShimmableConnector>(log, handlers),
                AutoDouble.Create<IConversationMessagesModelFactory>(log, handlers), 10);
            collection.AddConversation("chat-1", "connector-1");

            Assert.ThrowsAny<ArgumentException>(() => collection.AddConversation("chat-2", "connector-1"));
            collection.RemoveConversation("chat-2");
            messageReceived(null, new MessageReceivedEventArgs("connector-1", CreateMessage(1, 1)));

            Assert.Equal(new[] { "chat-1" }, received);
        }

        private sealed class TestMessageId : IMessageId
        {
            private readonly long id;

            public TestMessageId(long id)
            {
                this.id = id;
            }

            public bool Equals(IMessageId other) => other is TestMessageId messageId && messageId.id == id;

            public int CompareTo(IMessageId other) => id.CompareTo(((TestMessageId)other).id);

            public override bool Equals(object obj) => Equals(obj as IMessageId);

            public override int GetHashCode() => id.GetHashCode();

            public override string ToString() => id.ToString();
        }
    }
}
