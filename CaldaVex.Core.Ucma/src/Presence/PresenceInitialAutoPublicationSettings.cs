using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Represents the initial auto-publication settings.
    /// </summary>
    public sealed class PresenceInitialAutoPublicationSettings
        : IInitialPresenceAutoPublicationSettings
    {
        /// <summary>
        /// Initializes an instance of <see cref="PresenceInitialAutoPublicationSettings"/>.
        /// </summary>
        /// <param name="initialPresenceState">The intial preseence state.</param>
        /// <param name="isAudioSupported">Value indicating whether audio is supported by the local user.</param>
        public PresenceInitialAutoPublicationSettings(WrappedPresenceState initialPresenceState, bool isAudioSupported)
        {
            // Both values are fixed at construction. The class exposes no way to change them
            // afterwards.
            InitialPresenceState = initialPresenceState;
            IsAudioSupported     = isAudioSupported;
        }

        #region Implementation of IInitialPresenceAutoPublicationSettings

        /// <summary>
        /// The initial presence state.
        /// </summary>
        public WrappedPresenceState InitialPresenceState { get; }

        /// <summary>
        /// Value indicating whether audio is supported by the local user.
        /// </summary>
        public bool IsAudioSupported { get; }

        #endregion

        public override string ToString()
        {
            // IsAudioSupported is left out of the text, so two instances that differ only in audio
            // support log identically.
            return string.Format("[Extended Presence Auto-Publication Settings: Initial Presence='{0}']", InitialPresenceState);
        }
    }
}
