/*
 * Subscribes to a single multiparty conversation, identified by the ID given at construction. The
 * ID is kept twice: as the one-element SubscribedConversationIds that the abstract conversations
 * base reads, and as a plain string for the applicability check. Equality compares those sequences
 * ignoring case, and ToString depends on the sequence holding exactly one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class MultipartyConversationSubscription : AbstractMultipartyConversationsSubscription
    {
        private readonly string subscribedMultipartyConversationId;

        public MultipartyConversationSubscription(string subscribedMultipartyConversationId,
            IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
            AssertionHelper.NotNull(subscribedMultipartyConversationId, "subscribedMultipartyConversationId");

            // Assigned in the constructor body, so the sequence is still null while the base
            // constructor runs.
            SubscribedConversationIds = EnumerableUtilities.ToEnumerable(subscribedMultipartyConversationId);
            this.subscribedMultipartyConversationId = subscribedMultipartyConversationId;
        }

        protected override IEnumerable<string> SubscribedConversationIds { get; }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as MultipartyConversationSubscription;
            return otherSubscription != null &&
                   SubscribedConversationIds.SequenceEqual(otherSubscription.SubscribedConversationIds,
                       StringComparer.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            // Single throws for any element count other than one.
            return "[Multiparty Conversation Subscription: Multiparty Chat ID='" + SubscribedConversationIds.Single() +
                   "']";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            // Null or empty input fails here, unlike the constructor, which rejects only null.
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            return subscribedMultipartyConversationId.Equals(conversationId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
