/*
 * Watches the info of one group, whose ID is given at construction. It supplies that ID to the
 * base class through SubscribedGroupIds and accepts only that conversation in
 * IsConversationApplicable. Equality compares group IDs ignoring case.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class GroupInfoSubscription : AbstractGroupInfoSubscription
    {
        public GroupInfoSubscription(string subscribedGroupId, IGroupModelCollection groupsModel, IGroupParticipantsModelCollection groupParticipantsModelCollection, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(groupsModel, groupParticipantsModelCollection, userInfoManager, responseGenerator)
        {
            this.subscribedGroupId = subscribedGroupId;
        }

        /// <summary>
        /// Wraps the ID in a new one-element sequence each time it is read.
        /// </summary>
        protected override IEnumerable<string> SubscribedGroupIds => subscribedGroupId.ToEnumerable();

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as GroupInfoSubscription;
            // Case-insensitive, so subscriptions for "Grp1" and "grp1" are equal.
            return otherSubscription != null && subscribedGroupId.Equals(otherSubscription.subscribedGroupId, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return "[Group Info Subscription: Group ID='" + subscribedGroupId + "']";
        }

        protected override bool IsConversationApplicable(string conversationId)
        {
            // Unlike the conversation subscriptions, this does not assert on its input, so a null
            // conversation ID returns false.
            return subscribedGroupId.Equals(conversationId, StringComparison.OrdinalIgnoreCase);
        }

        private readonly string subscribedGroupId;
    }
}
