/*
 * Covers every multiparty conversation listed in the session model's multiparty chat collection.
 * It feeds that ID list to the abstract conversations base and admits incoming conversation IDs
 * only when the chat type resolver reports them as multiparty. Any two instances compare equal.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class AllMultipartyConversationsSubscription : AbstractMultipartyConversationsSubscription
    {
        private readonly IChatTypeResolver chatTypeResolver;

        public AllMultipartyConversationsSubscription(IPersistentResponseGenerator responseGenerator,
            IUserInfoManager userInfoManager, ISessionModel sessionModel, IChatTypeResolver chatTypeResolver)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            this.chatTypeResolver = chatTypeResolver;
        }

        /// <summary>
        /// Read through the session model on each access, so the list reflects chats added or
        /// removed since construction.
        /// </summary>
        protected override IEnumerable<string> SubscribedConversationIds
        {
            // All multiparty chats that the client knows about through the MultipartyChats Collection in the SessionModel.
            get { return SessionModel.MultipartyChats.ModelIds; }
        }

        public override bool Equals(ISubscription other)
        {
            return other is AllMultipartyConversationsSubscription;
        }

        public override string ToString()
        {
            return "[All Multiparty Conversations Subscription]";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            // A null or empty ID fails the assertion before the resolver is asked.
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            // Matches on chat type only; membership in the ID list above is not checked here.
            return chatTypeResolver.GetChatType(conversationId) == ChatType.Multiparty;
        }
    }
}
