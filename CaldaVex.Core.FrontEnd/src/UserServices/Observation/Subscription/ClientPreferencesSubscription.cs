using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Pushes client state and notification preference changes; all other flushes keep the base
    /// class behaviour.
    /// </summary>
    internal sealed class ClientPreferencesSubscription : AbstractBaseSubscription
    {
        public ClientPreferencesSubscription(IPersistentResponseGenerator responseGenerator)
            : base (responseGenerator)
        {}

        public override IEnumerable<IPersistentResponse> FlushClientStatePreferencesChangedResponses()
        {
            return ResponseGenerator.FlushClientPreferencesUpdateResponses();
        }

        public override IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses()
        {
            return ResponseGenerator.FlushNotificationPreferencesUpdateResponses();
        }

        public override bool Equals(ISubscription other)
        {
            // All instances are equal, so a session holds at most one preferences subscription.
            return other is ClientPreferencesSubscription;
        }

        public override string ToString()
        {
            return "[Client Preferences Subscription]";
        }
    }
}
