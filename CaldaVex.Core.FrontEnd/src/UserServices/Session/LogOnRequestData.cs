namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    using Protocol.Model.Modality;
    using Protocol.Model.Users;

    /// <summary>
    /// Represents the data required to log on the CaldaVex.
    /// This class is immutable.
    /// </summary>
    public sealed class LogOnRequestData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogOnRequestData" /> class.
        /// </summary>
        /// <param name="presenceState">State of the presence.</param>
        /// <param name="supportedModalities">The supported modalities.</param>
        /// <param name="synchronizationId">The synchronization identifier.</param>
        public LogOnRequestData(PresenceState presenceState, SupportedModalities supportedModalities, long synchronizationId)
        {
            // The values are stored as given, with no validation. A synchronization ID of zero or
            // a negative value is kept unchanged.
            this.PresenceState = presenceState;
            this.SupportedModalities = supportedModalities;
            this.SynchronizationId = synchronizationId;
        }

        /// <summary>
        /// Gets the state of the presence.
        /// </summary>
        public PresenceState PresenceState { get; }

        /// <summary>
        /// Gets the supported modalities.
        /// </summary>
        public SupportedModalities SupportedModalities { get; }

        /// <summary>
        /// Gets the synchronization id.
        /// </summary>
        public long SynchronizationId { get; }

        /// <summary>
        /// A debug-friendly representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
            => string.Format
            (
                "[{0}: {1}='{2}', {3}='{4}', {5}='{6}']",
                nameof(LogOnRequestData),
                nameof(this.PresenceState),
                this.PresenceState,
                nameof(this.SupportedModalities),
                this.SupportedModalities,
                nameof(this.SynchronizationId),
                this.SynchronizationId
            );
    }
}
