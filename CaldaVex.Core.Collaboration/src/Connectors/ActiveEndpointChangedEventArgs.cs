/*
 * Event data holding an endpoint's new state and the state it replaced. Both are set once in the
 * constructor and are read-only afterwards.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;

    public sealed class ActiveEndpointChangedEventArgs : EventArgs
    {
        public ActiveEndpointChangedEventArgs(EndpointState state, EndpointState previousState)
        {
            this.State = state;
            this.PreviousState = previousState;
        }

        public EndpointState State { get; }

        public EndpointState PreviousState { get; }
    }
}
