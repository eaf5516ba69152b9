namespace CaldaVex.Core.Ucma.Presence
{
    using System;

    /// <summary>
    /// A policy that determines how an agent should publish presence. 
    /// </summary>
    internal sealed class AgentPresencePublicationPolicy : IPresencePublicationPolicy
    {
        /// <summary>
        /// Gets a value indicating whether or not client-level state can be published.
        /// </summary>
        public bool PublishMachineState => false;

        /// <summary>
        /// Gets a value indicated whether or not aggregate state, comprising of client-level and user-level state, can be published.
        /// </summary>
        public bool PublishAggregateState => true;

        /// <summary>
        /// Gets a value indicating whether or not user-level state can be published.
        /// </summary>
        public bool PublishUserState => false;

        /// <summary>
        /// Only machine state, user state and user note are rejected; every other operation type,
        /// including aggregate ones, falls through and is allowed.
        /// </summary>
        public void AssertValidPresenceOperation(PresenceOperationType presenceOperationType)
        {
            // No default case, so adding a new operation type permits it for agents unless a case
            // is added here.
            switch (presenceOperationType)
            {
                case PresenceOperationType.SetMachineState:
                    throw new NotSupportedException("Cannot set machine state when using an agent-based presence policy.");

                case PresenceOperationType.SetUserState:
                    throw new NotSupportedException("Cannot set user state when using an agent-based presence policy.");

                case PresenceOperationType.SetUserNote:
                    throw new NotSupportedException("Cannot set user note when using an agent-based presence policy.");
            }
        }

        public override string ToString()
        {
            return "[AgentPresencePublicationPolicy]";
        }
    }
}
