using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate a change in the state of a media flow.
    /// </summary>
    public sealed class WrappedMediaFlowStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedMediaFlowStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="state">The <see cref="WrappedMediaFlowState"/> value of the remote media flow.</param>
        /// <param name="previousState">The <see cref="WrappedMediaFlowState"/> value of the remote media flow before the change.</param>
        public WrappedMediaFlowStateChangedEventArgs(WrappedMediaFlowState state, WrappedMediaFlowState previousState)
        {
            // Both states are stored as given, with no check that they differ.
            this.State = state;
            this.PreviousState = previousState;
        }

        /// <summary>
        /// Gets a <see cref="WrappedMediaFlowState"/> value that specifies the state of the remote media flow before the change.
        /// </summary>
        public WrappedMediaFlowState PreviousState { get; }

        /// <summary>
        /// Gets a <see cref="WrappedMediaFlowState"/> value that specifies the state of the remote media flow.
        /// </summary>
        public WrappedMediaFlowState State { get; }
    }
}
