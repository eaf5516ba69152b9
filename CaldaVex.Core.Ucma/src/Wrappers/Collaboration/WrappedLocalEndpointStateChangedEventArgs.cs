using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate an endpoint state change.
    /// </summary>
    public sealed class WrappedLocalEndpointStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedLocalEndpointStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="state">The <see cref="WrappedLocalEndpointState"/> value of the endpoint.</param>
        /// <param name="previousState">The <see cref="WrappedLocalEndpointState"/> value of the endpoint before the change.</param>
        /// <param name="reason">The <see cref="WrappedLocalEndpointStateTransitionReason"/> value of the endpoint.</param>
        public WrappedLocalEndpointStateChangedEventArgs(WrappedLocalEndpointState state, WrappedLocalEndpointState previousState, WrappedLocalEndpointStateTransitionReason reason)
        {
            // State and previous state are not compared, so an event whose two states are equal is
            // still accepted.
            this.State = state;
            this.PreviousState = previousState;
            this.Reason = reason;
        }

        /// <summary>
        /// Gets a <see cref="WrappedLocalEndpointState"/> value that specifies the state of the endpoint.
        /// </summary>
        public WrappedLocalEndpointState State { get; }

        /// <summary>
        /// Gets a <see cref="WrappedLocalEndpointState"/> value that specifies the state of the endpoint before the change.
        /// </summary>
        public WrappedLocalEndpointState PreviousState { get; }

        /// <summary>
        /// Gets a <see cref="WrappedLocalEndpointStateTransitionReason"/> value that specifies
        /// the reason for the change.
        /// </summary>
        public WrappedLocalEndpointStateTransitionReason Reason { get; }
    }
}
