/*
 * Subscribes to multiparty chat info for every chat in the multiparty chat model held by the base
 * class. The base does the flushing; this class supplies the full ID list and a filter that admits
 * a conversation only when the chat type resolver classifies it as multiparty. Equality is by type
 * alone.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class AllMultipartyChatInfoSubscription : AbstractMultipartyChatInfoSubscription
    {
        /// <summary>
        /// Consulted per conversation by IsConversationApplicable; the ID list does not use it.
        /// </summary>
        private readonly IChatTypeResolver chatTypeResolver;
        
        public AllMultipartyChatInfoSubscription(IMultipartyChatModelCollection multipartyChatModel,
            IMultipartyChatParticipantsModelCollection multipartyChatParticipants,
            IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager,
            IChatTypeResolver chatTypeResolver)
            : base(multipartyChatModel, multipartyChatParticipants, responseGenerator, userInfoManager)
        {
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            this.chatTypeResolver = chatTypeResolver;
        }

        /// <summary>
        /// Returns the base's model IDs directly, so the set follows the model as chats are added
        /// or removed.
        /// </summary>
        protected override IEnumerable<string> SubscribedMultipartyChatIds
        {
            // All multiparty chats that the client knows about through the MultipartyChatModel.
            get { return MultipartyChatModel.ModelIds; }
        }

        public override bool Equals(ISubscription other)
        {
            return other is AllMultipartyChatInfoSubscription;
        }

        public override string ToString()
        {
            return "[AllMultipartyChatInfoSubscription]";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            // Any other chat type is rejected, even though this subscription is otherwise
            // unrestricted.
            return chatTypeResolver.GetChatType(conversationId) == ChatType.Multiparty;
        }
    }
}
