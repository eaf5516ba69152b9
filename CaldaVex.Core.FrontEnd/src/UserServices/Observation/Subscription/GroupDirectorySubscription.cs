/*
 * Produces group directory list responses by passing each directory list event straight to the
 * response generator. The subscription keeps no state of its own, and equality depends only on the
 * type.
 */
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class GroupDirectorySubscription : AbstractBaseSubscription
    {
        public GroupDirectorySubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
        }

        public override IEnumerable<IPersistentResponse> GenerateGroupDirectoryListResponses(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            return ResponseGenerator.GenerateResponses(groupDirectoryListEvent);
        }

        public override bool Equals(ISubscription other)
        {
            return other is GroupDirectorySubscription;
        }

        public override string ToString()
        {
            return "[Group Directory Subscription]";
        }
    }
}
