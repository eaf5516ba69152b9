using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Builds the push responses of a session without a persistent connection. Only changes the
    /// notification preferences policy finds relevant are pushed, each with the notification
    /// options the policy chooses for its chat; flushing with the push mechanism leaves the change
    /// pending for the persistent connection.
    /// </summary>
    internal sealed class PushResponseGenerator : BaseResponseGenerator, IPushResponseGenerator
    {
        private readonly IMessageMetadataGenerationStrategy messageMetadataGenerationStrategy;
        private readonly IChatTypeResolver chatTypeResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="PushResponseGenerator"/> class.
        /// </summary>
        public PushResponseGenerator(
            ISessionModel sessionModel,
            ISessionDelta sessionDelta,
            INotificationPreferencesPolicy notificationPreferencesPolicy,
            IMessageMetadataGenerationStrategy messageMetadataGenerationStrategy,
            IChatTypeResolver chatTypeResolver)
            : base(sessionModel, sessionDelta, notificationPreferencesPolicy)
        {
            AssertionHelper.NotNull(messageMetadataGenerationStrategy, "messageMetadataGenerationStrategy");
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            this.messageMetadataGenerationStrategy = messageMetadataGenerationStrategy;
            this.chatTypeResolver = chatTypeResolver;
        }

        /// <summary>
        /// Pushes the unread counts of every conversation that has a relevant change.
        /// </summary>
        public IEnumerable<PushResponseBundle> FlushGroupUnreadCountResponses()
        {
            return SessionDelta.ConversationUnreadCounts.ModelIds.ToList().SelectMany(FlushUnreadCountResponses).ToList();
        }

        /// <summary>
        /// Pushes the new state of a private chat if the policy finds it relevant.
        /// </summary>
        public IEnumerable<PushResponseBundle> FlushPrivateChatStateUpdateResponses(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            if (!SessionDelta.PrivateChatStates.HasModel(chatId) || !SessionModel.PrivateChatStates.HasModel(chatId))
            {
                return None();
            }

            var update = SessionDelta.PrivateChatStates.GetModel(chatId).Flush(FlushMechanism.Push);
            if (update == null || !NotificationPreferencesPolicy.IsRelevantPrivateChatStateUpdateForPushResponse(update))
            {
                return None();
            }

            var incomingMessage = SessionModel.PrivateChatStates.GetModel(chatId).CurrentIncomingMessage;
            var metadata = this.messageMetadataGenerationStrategy.GetChatStateMessageMetadata(incomingMessage, chatId).ToList();
            var options = NotificationPreferencesPolicy.GetChatStateUpdateNotificationOptions(chatId);
            return new PushResponseBundle(new PrivateChatStateUpdatePushResponse(GetGlobalUnreadCount(), update.State, chatId, metadata), options.Options).ToEnumerable();
        }

        /// <summary>
        /// Pushes the new state of a multiparty chat if the policy finds it relevant.
        /// </summary>
        public IEnumerable<PushResponseBundle> FlushMultipartyChatStateUpdateResponses(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            if (!SessionDelta.MultipartyChats.HasModel(chatId))
            {
                return None();
            }

            var stateUpdate = SessionDelta.MultipartyChats.GetModel(chatId).FlushPushUpdates().OfType<MultipartyChatStateUpdate>().LastOrDefault();
            if (stateUpdate == null || !NotificationPreferencesPolicy.IsRelevantMultipartyChatStateUpdate(stateUpdate))
            {
                return None();
            }

            var metadata = this.messageMetadataGenerationStrategy.GetChatStateMessageMetadata(null, chatId).ToList();
            var options = NotificationPreferencesPolicy.GetChatStateUpdateNotificationOptions(chatId);
            return new PushResponseBundle(new MultipartyChatStateUpdatePushResponse(GetGlobalUnreadCount(), stateUpdate.State, chatId, metadata), options.Options).ToEnumerable();
        }

        /// <summary>
        /// Pushes the unread count of a chat if the policy finds the change relevant, with metadata
        /// about the last message of the chat.
        /// </summary>
        public IEnumerable<PushResponseBundle> FlushUnreadCountResponses(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            if (!SessionDelta.ConversationUnreadCounts.HasModel(chatId))
            {
                return None();
            }

            var update = SessionDelta.ConversationUnreadCounts.GetModel(chatId).Flush(FlushMechanism.Push);
            if (update == null || !NotificationPreferencesPolicy.IsRelevantUnreadCountUpdateForPushResponse(chatId, update))
            {
                return None();
            }

            var metadata = new List<IUnreadMessageMetadata>();
            if (SessionModel.ConversationMessages.HasModel(chatId))
            {
                var lastMessage = SessionModel.ConversationMessages.GetModel(chatId).GetMessages().LastOrDefault();
                if (lastMessage != null)
                {
                    metadata.AddRange(this.messageMetadataGenerationStrategy.GetUnreadCountMessageMetadata(lastMessage.Message, chatId));
                }
            }

            var chatType = ConvertChatType(this.chatTypeResolver.GetChatType(chatId).ToLegacyChatType());
            var options = NotificationPreferencesPolicy.GetUnreadCountUpdatePushNotificationOptions(chatId, update);
            Logger.Verbose("Pushing unread count '{0}' of chat '{1}'.", update.UnreadCount, chatId);
            return new PushResponseBundle(new UnreadCountPushResponse(GetGlobalUnreadCount(), update, chatId, chatType, metadata), options.Options).ToEnumerable();
        }

        private static IEnumerable<PushResponseBundle> None() => Enumerable.Empty<PushResponseBundle>();
    }
}
