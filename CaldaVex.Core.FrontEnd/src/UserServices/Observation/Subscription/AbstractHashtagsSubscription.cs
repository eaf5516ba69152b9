using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Base for hashtag subscriptions: subclasses choose the chat IDs, and this class limits
    /// hashtag updates to those chats.
    /// </summary>
    internal abstract class AbstractHashtagsSubscription : AbstractBaseSubscription
    {
        private readonly IConversationMessagesModelCollection conversationMessagesModelCollection;

        protected AbstractHashtagsSubscription(IConversationMessagesModelCollection conversationMessagesModelCollection, IPersistentResponseGenerator responseGenerator) : base(responseGenerator)
        {
            AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");
            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
        }

        public override bool IsSynchronized
        {
            // With no subscribed chats the subscription reports as synchronized, because All is
            // true on an empty sequence.
            get { return SubscribedChatIds.All(IsChatSynchronized); }
        }

        public override IEnumerable<IPersistentResponse> FlushHashtagsChangedResponses(string conversationId)
        {
            // The chat ID is compared case-insensitively, so IDs that differ only in letter case
            // match.
            if (!SubscribedChatIds.Contains(conversationId, System.StringComparer.OrdinalIgnoreCase))
            {
                return System.Linq.Enumerable.Empty<IPersistentResponse>();
            }

            return ResponseGenerator.FlushHashtagsUpdateResponses(conversationId);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Synchronization sends hashtags for every subscribed chat, including chats whose
            // history is still loading.
            return SubscribedChatIds.SelectMany(chatId => ResponseGenerator.FlushHashtagsUpdateResponses(chatId));
        }

        protected abstract IEnumerable<string> SubscribedChatIds { get; }

        public abstract override bool Equals(ISubscription other);

        public abstract override string ToString();

        private bool IsChatSynchronized(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            // A chat with no message model is treated as synchronized, so it cannot hold back
            // IsSynchronized.
            if (!conversationMessagesModelCollection.HasModel(chatId))
            {
                return true;
            }
            var conversationMessagesModel = conversationMessagesModelCollection.GetModel(chatId);
            return conversationMessagesModel.State == ConversationMessagesModelState.HistoryLoaded
                || conversationMessagesModel.State == ConversationMessagesModelState.HistoryDisabled;
        }
    }
}
