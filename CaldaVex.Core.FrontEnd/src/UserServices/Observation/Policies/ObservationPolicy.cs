/*
 * Bundles the six collaborators that make up one observation behaviour: the policies for delta
 * changes, events, failed responses, requests and successful responses, plus the transition
 * strategy. The constructor stores each one in a get-only property, so the combination stays fixed
 * for the life of the instance. Callers read the properties to reach the policy for the kind of
 * input they are handling.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal sealed class ObservationPolicy
    {
        public ObservationPolicy(IDeltaChangePolicy deltaChangePolicy, IEventPolicy eventPolicy,
            IFailedResponsePolicy failedResponsePolicy, IRequestPolicy requestPolicy,
            ISuccessfulResponsePolicy successfulResponsePolicy, IPolicyTransitionStrategy transitionStrategy)
        {
            // These assertions throw before any property is assigned, so a rejected argument
            // leaves no instance behind.
            AssertionHelper.NotNull(deltaChangePolicy, "deltaChangePolicy");
            AssertionHelper.NotNull(eventPolicy, "eventPolicy");
            AssertionHelper.NotNull(failedResponsePolicy, "failedResponsePolicy");
            AssertionHelper.NotNull(successfulResponsePolicy, "successfulResponsePolicy");
            AssertionHelper.NotNull(transitionStrategy, "transitionStrategy");

            DeltaChangePolicy = deltaChangePolicy;
            EventPolicy = eventPolicy;
            RequestPolicy = requestPolicy;
            FailedResponsePolicy = failedResponsePolicy;
            SuccessfulResponsePolicy = successfulResponsePolicy;
            TransitionStrategy = transitionStrategy;
        }

        public IDeltaChangePolicy DeltaChangePolicy { get; }
        public IEventPolicy EventPolicy { get; }
        public IFailedResponsePolicy FailedResponsePolicy { get; }
        public IRequestPolicy RequestPolicy { get; }
        public ISuccessfulResponsePolicy SuccessfulResponsePolicy { get; }
        public IPolicyTransitionStrategy TransitionStrategy { get; }
    }
}
