using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Covers group updates for every group in the group collection during a history search.
    /// </summary>
    internal sealed class AllHistorySearchSubscription : AbstractHistorySearchSubscription
    {
        private readonly IGroupModelCollection groupsModel;

        public AllHistorySearchSubscription(IGroupModelCollection groupsModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(userInfoManager, responseGenerator)
        {
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            this.groupsModel = groupsModel;
        }

        protected override IEnumerable<string> SubscribedGroupIds
        {
            get { return groupsModel.ModelIds; }
        }

        public override bool Equals(ISubscription other)
        {
            // All instances compare equal regardless of the group collection they were given.
            return other is AllHistorySearchSubscription;
        }

        public override string ToString()
        {
            return "[All History Search Subscription]";
        }
    }
}
