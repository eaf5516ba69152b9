/*
 * Follows the conversation of one group, whose ID is given at construction. The base class reads
 * SubscribedConversationIds and IsConversationApplicable to decide which conversation events
 * belong here, and both refer only to that single ID. Two instances are equal when their group IDs
 * match ignoring case.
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
    internal sealed class GroupConversationSubscription : AbstractGroupConversationsSubscription
    {
        public GroupConversationSubscription(string subscribedGroupId, IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
            // Rejects a null or empty ID, so the later Equals calls on subscribedGroupId always
            // have a string to call.
            AssertionHelper.NotNullOrEmpty(subscribedGroupId, "subscribedGroupId");

            this.subscribedGroupId = subscribedGroupId;
            SubscribedConversationIds = subscribedGroupId.ToEnumerable();
        }

        /// <summary>
        /// Assigned once in the constructor and always holds exactly one ID, which makes Single in
        /// ToString valid.
        /// </summary>
        protected override IEnumerable<string> SubscribedConversationIds { get; }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as GroupConversationSubscription;
            // "Grp1" and "grp1" compare equal, so the same group subscribed with different casing
            // counts as a duplicate.
            return otherSubscription != null && SubscribedConversationIds.SequenceEqual(otherSubscription.SubscribedConversationIds, StringComparer.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return "[Group Conversation Subscription: Group ID='" + SubscribedConversationIds.Single() + "']";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            // A null or empty conversation ID fails the assertion rather than returning false.
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            return subscribedGroupId.Equals(conversationId, StringComparison.OrdinalIgnoreCase);
        }

        private readonly string subscribedGroupId;
    }
}
