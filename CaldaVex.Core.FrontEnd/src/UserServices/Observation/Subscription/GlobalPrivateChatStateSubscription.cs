/*
 * Forwards every private chat state change to the response generator without filtering, so any
 * chat ID flushes its state update. Synchronization uses the overload that takes no argument, and
 * equality depends only on the type.
 */
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class GlobalPrivateChatStateSubscription : AbstractBaseSubscription
    {
        public GlobalPrivateChatStateSubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
        }

        public override IEnumerable<IPersistentResponse> FlushPrivateChatStateChangedResponses(string chatId)
        {
            return ResponseGenerator.FlushPrivateChatStateUpdateResponses(chatId);
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return ResponseGenerator.FlushPrivateChatStateUpdateResponses();
        }

        public override bool Equals(ISubscription other)
        {
            return other is GlobalPrivateChatStateSubscription;
        }

        public override string ToString()
        {
            return "[Global Private Chat State Subscription]";
        }
    }
}
