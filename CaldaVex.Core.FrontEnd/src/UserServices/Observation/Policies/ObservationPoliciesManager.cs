/*
 * Holds the five observation policies that session observation currently uses and swaps them as
 * one set between active, paused and inactive modes. Each mode switch asks the factory for a
 * freshly built policy bundle. It copies the bundle's delta change, event, failed response,
 * request and successful response policies into the public properties, then runs the bundle's
 * transition strategy. Readers of the properties therefore see the new policies before the
 * transition step runs. The constructor starts in the active mode without a transition.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

using CaldaVex.Core.FrontEnd.UserServices.Delta;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies {
    internal sealed class ObservationPoliciesManager : IObservationPoliciesManager {

        /// <summary>
        /// Source of every policy bundle; a new bundle is requested on each Activate, Pause or
        /// Deactivate call, and none is cached.
        /// </summary>
        private readonly IObservationPolicyFactory observationPolicyFactory;
        

        public ObservationPoliciesManager( IObservationPolicyFactory policyFactory ) {
            AssertionHelper.NotNull( policyFactory, nameof( policyFactory ) );

            observationPolicyFactory = policyFactory;
            // Sets all properties before any caller can read them, so they are not left unset
            // after construction. The transition step is skipped here.
            Activate( transition: false );
        }


        /// <summary>
        /// The policy to use when listening to model changes.
        /// </summary>
        public IDeltaChangePolicy DeltaChangePolicy { get; private set; }

        /// <summary>
        /// The policy to use when receiving events.
        /// </summary>
        public IEventPolicy EventPolicy { get; private set; }

        /// <summary>
        /// The policy to use when receiving a failed response.
        /// </summary>
        public IFailedResponsePolicy FailedResponsePolicy { get; private set; }

        /// <summary>
        /// The policy to use when handling of requests.
        /// </summary>
        public IRequestPolicy RequestPolicy { get; private set; }
        
        /// <summary>
        /// The policy to use when receiving successful responses.
        /// </summary>
        public ISuccessfulResponsePolicy SuccessfulResponsePolicy { get; private set; }
        
        /// <summary>
        /// Public activation always runs the active bundle's transition strategy, unlike the
        /// construction path.
        /// </summary>
        public void Activate() {
            Activate( transition: true );
        }
        
        public void Deactivate() {
            // Deactivation has no option to skip the transition; the strategy runs on every call,
            // even if the inactive policies are already in place.
            var inactivePolicy = observationPolicyFactory.CreateInactiveObservationPolicy();

            Logger.Verbose( "Deactivating session observation by setting observation policies as delta change '{0}', event '{1}', failed response '{2}' and successful response '{3}'.",
                            inactivePolicy.DeltaChangePolicy, inactivePolicy.EventPolicy, inactivePolicy.FailedResponsePolicy, inactivePolicy.RequestPolicy,
                            inactivePolicy.SuccessfulResponsePolicy );
            DeltaChangePolicy = inactivePolicy.DeltaChangePolicy;
            EventPolicy = inactivePolicy.EventPolicy;
            FailedResponsePolicy = inactivePolicy.FailedResponsePolicy;
            RequestPolicy = inactivePolicy.RequestPolicy;
            SuccessfulResponsePolicy = inactivePolicy.SuccessfulResponsePolicy;
            // Runs only after all five properties are replaced, so whatever the transition
            // triggers already sees the inactive policies.
            inactivePolicy.TransitionStrategy.Transition();
        }

        public void Pause() {
            // Same sequence as Deactivate but with the paused bundle; calling it twice builds a
            // second bundle and runs its transition too.
            var pausedPolicy = observationPolicyFactory.CreatePausedObservationPolicy();

            Logger.Verbose( "Pausing session observation by setting observation policies as delta change '{0}', event '{1}', failed response '{2}' and successful response '{3}'.",
                            pausedPolicy.DeltaChangePolicy, pausedPolicy.EventPolicy, pausedPolicy.FailedResponsePolicy, pausedPolicy.RequestPolicy,
                            pausedPolicy.SuccessfulResponsePolicy );
            DeltaChangePolicy = pausedPolicy.DeltaChangePolicy;
            EventPolicy = pausedPolicy.EventPolicy;
            FailedResponsePolicy = pausedPolicy.FailedResponsePolicy;
            RequestPolicy = pausedPolicy.RequestPolicy;
            SuccessfulResponsePolicy = pausedPolicy.SuccessfulResponsePolicy;
            pausedPolicy.TransitionStrategy.Transition();
        }

        /// <summary>
        /// Shared by the constructor (transition false) and the public Activate (transition true).
        /// The properties are replaced either way; the flag only decides whether the bundle's
        /// transition strategy runs.
        /// </summary>
        private void Activate( bool transition ) {
            var activePolicy = observationPolicyFactory.CreateActiveObservationPolicy();

            Logger.Verbose( "Activating session observation by setting observation policies as delta change '{0}', event '{1}', failed response '{2}' and successful response '{3}'.",
                            activePolicy.DeltaChangePolicy, activePolicy.EventPolicy, activePolicy.FailedResponsePolicy, activePolicy.RequestPolicy,
                            activePolicy.SuccessfulResponsePolicy );
            DeltaChangePolicy = activePolicy.DeltaChangePolicy;
            EventPolicy = activePolicy.EventPolicy;
            FailedResponsePolicy = activePolicy.FailedResponsePolicy;
            RequestPolicy = activePolicy.RequestPolicy;
            SuccessfulResponsePolicy = activePolicy.SuccessfulResponsePolicy;

            Logger.Verbose( "Activating session observation by setting observation policies as delta change '{0}', event '{1}', failed response '{2}' and successful response '{3}'.",
                            DeltaChangePolicy, EventPolicy, FailedResponsePolicy, RequestPolicy,
                            SuccessfulResponsePolicy );
            // False only on the constructor path.
            if( transition ) {
                Logger.Verbose( "Performing transitional session observation activation step using transition strategy '{0}'.", activePolicy.TransitionStrategy );
                activePolicy.TransitionStrategy.Transition();
            }
            else {
                Logger.Verbose( "Skipping performing transitional session observation activation step as the transition was disabled." );
            }
        }
    }
}
