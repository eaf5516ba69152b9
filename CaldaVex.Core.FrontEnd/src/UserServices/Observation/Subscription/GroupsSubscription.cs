/*
 * Forwards every group update, with no filter on group ID, to the response generator.
 * Synchronization requests all eight group update types listed below. Equality depends only on the
 * type, so at most one distinct instance is meaningful.
 */
using System.Collections.Generic;

using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class GroupsSubscription : AbstractBaseSubscription
    {
        public GroupsSubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
        }

        public override IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            // No membership check is made, so updates for any group ID are flushed.
            return ResponseGenerator.FlushGroupUpdateResponses(groupId);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return ResponseGenerator.FlushGroupsUpdateResponses(AllGroupUpdateTypes);
        }

        public override bool Equals(ISubscription other)
        {
            return other is GroupsSubscription;
        }

        public override string ToString()
        {
            return "[Groups Subscription]";
        }

        /// <summary>
        /// Eight update types, compared with the single name update used by the desktop groups
        /// subscription.
        /// </summary>
        private static readonly IEnumerable<GroupUpdateType> AllGroupUpdateTypes = EnumerableUtilities.CreateEnumerable(
            GroupUpdateType.AddInUpdate,
            GroupUpdateType.DomainUpdate,
            GroupUpdateType.DescriptionUpdate,
            GroupUpdateType.JoinedStateUpdate,
            GroupUpdateType.MessageSendableUpdate,
            GroupUpdateType.NameUpdate,
            GroupUpdateType.FilePostableUpdate,
            GroupUpdateType.TopicUpdate);
    }
}
