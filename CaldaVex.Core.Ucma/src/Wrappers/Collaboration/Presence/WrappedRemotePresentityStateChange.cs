/*
 * Immutable record of a remote presentity subscription moving between states; the new state, the
 * previous state and the transition reason are set once in the constructor and read through
 * get-only properties.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public sealed class WrappedRemotePresentityStateChange
    {
        public WrappedRemotePresentityStateChange(WrappedRemotePresentitySubscriptionState state, WrappedRemotePresentitySubscriptionState previousState, WrappedRemotePresentitySubscriptionStateTransitionReason transitionReason)
        {
            this.State = state;
            this.PreviousState = previousState;
            this.TransitionReason = transitionReason;
        }


        public WrappedRemotePresentitySubscriptionState State { get; }

        /// <summary>
        /// The state before the change, so a handler can compare it with State.
        /// </summary>
        public WrappedRemotePresentitySubscriptionState PreviousState { get; }

        public WrappedRemotePresentitySubscriptionStateTransitionReason TransitionReason { get; }
    }
}
