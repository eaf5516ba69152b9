using System;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// The event arguments for when an agent's state has changed.
    /// </summary>
    public sealed class AgentStateChangedEventArgs: EventArgs
    {
        /// <summary>
        /// Gets the state the agent has transitioned to.
        /// </summary>
        public AgentState NewState { get; }

        /// <summary>
        /// Gets the state the agent has transitioned from.
        /// </summary>
        public AgentState PreviousState { get; }

        /// <summary>
        /// Initialise a new instance of the <see cref="AgentStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="newState">The new state of the agent.</param>
        /// <param name="previousState">The previous state of the agent.</param>
        public AgentStateChangedEventArgs(AgentState newState,AgentState previousState)
        {
            // Both states are fixed at construction, so handlers can compare them without the
            // values changing underneath.
            NewState=newState;
            PreviousState=previousState;
        }
    }
}
