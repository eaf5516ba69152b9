namespace CaldaVex.Core.Ucma.Presence
{
    using System;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Ucma.Session;

    /// <summary>
    /// An implementation of <see cref="IInitialPresenceAutoPublicationStrategy"/> to publish agent presence state.
    /// </summary>
    internal sealed class AgentInitialPresenceAutoPublicationStrategy : IInitialPresenceAutoPublicationStrategy
    {
        /// <summary>
        /// The settings carry no state, so one shared instance is returned for every registration.
        /// </summary>
        private static readonly AgentPresenceInitialAutoPublicationSettings AgentPresenceInitialAutoPublicationSettings = new AgentPresenceInitialAutoPublicationSettings();

        /// <summary>
        /// Registers an initial presence state with this <see cref="IInitialPresenceAutoPublicationStrategy"/>.
        /// </summary>
        /// <param name="initialPresenceState">
        /// The initial presence state.
        /// </param>
        /// <param name="isAudioSupported">
        /// Whether or not audio is supported, and should be published.
        /// </param>
        /// <returns>
        /// The <see cref="IInitialPresenceAutoPublicationSettings"/>.
        /// </returns>
        public IInitialPresenceAutoPublicationSettings RegisterInitialPresenceState(PresenceState? initialPresenceState, bool isAudioSupported = false)
        {
            // An agent platform never publishes initial presence itself; any non-null state is
            // rejected rather than ignored.
            if (initialPresenceState != null)
            {
                throw new NotSupportedException("Cannot publish initial presence on an agent platform.");
            }

            // Checked after the presence state, so a call passing both gets the initial-presence
            // error.
            if (isAudioSupported)
            {
                throw new NotSupportedException("Cannot publish audio supported on an agent platform.");
            }

            // Only reached with no initial state and no audio flag.
            return AgentPresenceInitialAutoPublicationSettings;
        }

        public override string ToString()
        {
            return "[Agent Initial Presence Auto-Publication Strategy]";
        }
    }
}
