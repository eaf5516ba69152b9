/*
 * Delivers multiparty chat state updates, both during synchronization and for a single chat when
 * that chat is reported updated. The two overrides call the parameterless and the per-chat
 * overloads of the same generator method. Equality is by type alone.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class GlobalMultipartyChatStateSubscription : AbstractBaseSubscription
    {
        public GlobalMultipartyChatStateSubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
        }

        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Uses the overload without a chat ID, unlike the per-chat flush below.
            return ResponseGenerator.FlushMultipartyChatStateUpdateResponses();
        }

        public override IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            // Null or empty IDs are rejected before flushing.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            return ResponseGenerator.FlushMultipartyChatStateUpdateResponses(multipartyChatId);
        }

        public override bool Equals(ISubscription other)
        {
            return other is GlobalMultipartyChatStateSubscription;
        }

        public override string ToString()
        {
            return "[Global Multiparty Chat State Subscription]";
        }
    }
}
