/*
 * Covers every call in the client's call model collection rather than one chosen call. It
 * overrides only the calls-updated flush, which passes the collection's full ID set to the shared
 * response generator.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class AllCallsSubscription : AbstractBaseSubscription
    {
        /// <summary>
        /// Read again at each flush, so calls added after construction are included.
        /// </summary>
        private readonly ICallModelCollection callModelCollection;

        public AllCallsSubscription(IPersistentResponseGenerator responseGenerator,
            ICallModelCollection callModelCollection)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(callModelCollection, "callModelCollection");

            this.callModelCollection = callModelCollection;
        }

        public override bool Equals(ISubscription other)
        {
            // Any two instances compare equal, because the type alone defines what is covered.
            return other is AllCallsSubscription;
        }

        public override IEnumerable<IPersistentResponse> FlushCallsUpdatedResponses()
        {
            // All subscribed calls.
            return ResponseGenerator.FlushCallsUpdateResponses(callModelCollection.ModelIds);
        }

        public override string ToString()
        {
            return "[All Calls Subscription]";
        }
    }
}
