/*
 * Follows the private conversation with one user, whose ID is given at construction. The base
 * class reads SubscribedConversationIds and IsConversationApplicable to pick conversation events,
 * and both refer only to that user ID. Equality compares user IDs ignoring case.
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
    internal sealed class PrivateConversationSubscription : AbstractPrivateConversationsSubscription
    {
        public PrivateConversationSubscription(string subscribedUserId, IPersistentResponseGenerator responseGenerator,
            IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
            // Only null is rejected; an empty ID is accepted. Because IsConversationApplicable
            // asserts a non-empty conversation ID, such a subscription never matches any
            // conversation.
            AssertionHelper.NotNull(subscribedUserId, "subscribedUserId");
            this.subscribedUserId = subscribedUserId;
            SubscribedConversationIds = subscribedUserId.ToEnumerable();
        }

        protected override IEnumerable<string> SubscribedConversationIds { get; }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as PrivateConversationSubscription;
            // "Bob" and "bob" count as the same subscription.
            return otherSubscription != null && SubscribedConversationIds.SequenceEqual(otherSubscription.SubscribedConversationIds, StringComparer.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return "[Private Conversation Subscription: User ID='" + SubscribedConversationIds.Single() + "']";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            // Case-insensitive match: a subscription made for "Bob" accepts conversation ID "BOB".
            return subscribedUserId.Equals(conversationId, StringComparison.OrdinalIgnoreCase);
        }

        private readonly string subscribedUserId;
    }
}
