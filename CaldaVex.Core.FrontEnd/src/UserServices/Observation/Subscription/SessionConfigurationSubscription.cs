/*
 * Delivers session configuration updates to the client. The update hook and the synchronization
 * hook call the same generator method, so initial synchronization and later changes produce the
 * same kind of response. Equality is by type.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class SessionConfigurationSubscription : AbstractBaseSubscription
    {
        public SessionConfigurationSubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
        }

        public override bool Equals(ISubscription other)
        {
            return other is SessionConfigurationSubscription;
        }

        public override string ToString()
        {
            return "[Session Configuration Subscription]";
        }

        public override IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses()
        {
            return ResponseGenerator.FlushSessionConfigurationUpdatedResponses();
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Synchronization reuses the update flush rather than calling a separate method.
            return ResponseGenerator.FlushSessionConfigurationUpdatedResponses();
        }
    }
}
