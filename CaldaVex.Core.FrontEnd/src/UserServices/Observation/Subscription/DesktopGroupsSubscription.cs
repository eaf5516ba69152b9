/*
 * Emits desktop group list responses and group updates, limited to groups the desktop groups model
 * holds. Synchronization sends the desktop groups responses first, then name updates for groups. A
 * single-group flush runs only for a group whose ID matches a model group, ignoring case. The
 * subscription reports itself as unsynchronized while the model is synchronizing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class DesktopGroupsSubscription : AbstractBaseSubscription
    {
        public DesktopGroupsSubscription(IDesktopGroupsModel desktopGroupsModel, IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
            this.desktopGroupsModel = desktopGroupsModel;
        }

        /// <summary>
        /// False for as long as the desktop groups model reports that it is synchronizing.
        /// </summary>
        public override bool IsSynchronized => !desktopGroupsModel.IsSynchronizing;

        public override IEnumerable<IPersistentResponse> FlushDesktopGroupsUpdatedResponses()
        {
            return ResponseGenerator.FlushDesktopGroupsResponses();
        }

        public override IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            // Linear scan of the model's groups on each call; "Team" matches a group with ID
            // "team". An unknown ID returns empty without calling the generator.
            if (desktopGroupsModel.GetGroups().Any(desktopGroup => desktopGroup.Id.Equals(groupId, StringComparison.OrdinalIgnoreCase)) == false)
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return ResponseGenerator.FlushGroupUpdateResponses(groupId);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return ResponseGenerator.FlushDesktopGroupsResponses().Concat(ResponseGenerator.FlushGroupsUpdateResponses(GroupUpdateTypes));
        }

        public override bool Equals(ISubscription other)
        {
            return other is DesktopGroupsSubscription;
        }

        public override string ToString()
        {
            return "[Desktop Groups Subscription]";
        }

        /// <summary>
        /// Only name changes are requested for groups during synchronization.
        /// </summary>
        private static readonly IEnumerable<GroupUpdateType> GroupUpdateTypes = EnumerableUtilities.CreateEnumerable(GroupUpdateType.NameUpdate);

        private readonly IDesktopGroupsModel desktopGroupsModel;
    }
}
