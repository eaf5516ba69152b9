/*
 * Routes multiparty chat participant error responses to the client. It overrides only the
 * participants-updated flush hook, where it asks the response generator for error responses
 * instead of participant updates for the named chat. Equality is by type.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class GlobalErrorsSubscription : AbstractBaseSubscription
    {
        public GlobalErrorsSubscription(IPersistentResponseGenerator responseGenerator)
            : base(responseGenerator)
        {
        }

        public override IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(
            string multipartyChatId)
        {
            // A null or empty chat ID fails here before the generator is called.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            return ResponseGenerator.FlushMultipartyChatParticipantsErrorResponses(multipartyChatId);
        }

        public override bool Equals(ISubscription other)
        {
            return other is GlobalErrorsSubscription;
        }

        public override string ToString()
        {
            return "[Global Errors Subscription]";
        }
    }
}
