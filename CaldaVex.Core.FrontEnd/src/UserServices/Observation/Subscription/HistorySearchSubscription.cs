/*
 * Binds a history search to one group, whose ID is given at construction. The single-element
 * SubscribedGroupIds is handed to the base class. Two instances are equal when their group IDs
 * match ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class HistorySearchSubscription : AbstractHistorySearchSubscription
    {
        public HistorySearchSubscription(string subscribedGroupId, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(userInfoManager, responseGenerator)
        {
            // A null or empty ID is rejected here, so SubscribedGroupIds always holds one
            // non-empty element.
            AssertionHelper.NotNullOrEmpty(subscribedGroupId, "subscribedGroupId");
            SubscribedGroupIds = subscribedGroupId.ToEnumerable();
        }

        protected override IEnumerable<string> SubscribedGroupIds { get; }

        public override bool Equals(ISubscription other)
        {
            var otherSubscription = other as HistorySearchSubscription;
            return otherSubscription != null && SubscribedGroupIds.SequenceEqual(otherSubscription.SubscribedGroupIds, StringComparer.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            // First is enough because the sequence built in the constructor has exactly one
            // element.
            return "[History Search Subscription: Group ID='" + SubscribedGroupIds.First() + "']";
        }
    }
}
