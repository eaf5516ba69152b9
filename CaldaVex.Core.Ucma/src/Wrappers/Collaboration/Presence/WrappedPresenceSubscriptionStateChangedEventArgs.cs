using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate that the state of a presence subscription has changed.
    /// </summary>
    public sealed class WrappedPresenceSubscriptionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedPresenceSubscriptionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="state">The <see cref="WrappedCollaborationSubscriptionState"/> value of the presence subscriber.</param>
        /// <param name="previousState">The <see cref="WrappedCollaborationSubscriptionState"/> value of the presence subscriber before the change.</param>
        /// <param name="reasonForChange">The <see cref="WrappedSubscriptionStateTransitionReason"/> value associated with the state change.</param>
        public WrappedPresenceSubscriptionStateChangedEventArgs(WrappedCollaborationSubscriptionState state, WrappedCollaborationSubscriptionState previousState, WrappedSubscriptionStateTransitionReason reasonForChange)
        {
            // The states are not compared, so an event whose two states are equal is still
            // accepted.
            this.State = state;
            this.PreviousState = previousState;
            this.ReasonForChange = reasonForChange;
        }

        /// <summary>
        /// Gets a <see cref="WrappedCollaborationSubscriptionState"/> value that specifies the state of the presence subscriber.
        /// </summary>
        public WrappedCollaborationSubscriptionState State { get; }

        /// <summary>
        /// Gets a <see cref="WrappedCollaborationSubscriptionState"/> value that specifies the state of the presence subscriber before the change.
        /// </summary>
        public WrappedCollaborationSubscriptionState PreviousState { get; }

        /// <summary>
        /// Gets a <see cref="WrappedSubscriptionStateTransitionReason"/> value that specifies the reason for the change.
        /// </summary>
        public WrappedSubscriptionStateTransitionReason ReasonForChange { get; }
    }
}
