namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// <see cref="AgentPresenceInitialAutoPublicationSettings"/> that describe initial presence auto publication for the Agent platform.
    /// </summary>
    public sealed class AgentPresenceInitialAutoPublicationSettings : IInitialPresenceAutoPublicationSettings
    {
        /// <summary>
        /// Marker type with no members; it only identifies the agent platform's initial publication
        /// settings.
        /// </summary>
        public override string ToString()
        {
            return "[Agent Presence Auto-Publication Settings]";
        }
    }
}
