namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Describes the current media capabilities for instant messaging flow.
    /// </summary>
    public sealed class WrappedInstantMessagingMediaCapabilities
    {
        /// <summary>
        /// The backing field is readonly, so the formats are fixed once the instance is built.
        /// </summary>
        private readonly WrappedInstantMessagingFormat supportedFormats;

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedInstantMessagingMediaCapabilities"/> class.
        /// </summary>
        /// <param name="supportedFormats">The formats supported by the local endpoint in this instant messaging session.</param>
        public WrappedInstantMessagingMediaCapabilities(WrappedInstantMessagingFormat supportedFormats)
        {
            // A flags-style combination is stored as given; nothing here checks that the value
            // names known formats.
            this.supportedFormats = supportedFormats;
        }

        /// <summary>
        /// Gets a <see cref="WrappedInstantMessagingFormat"/> value describing the formats that the local endpoint supports in this instant messaging
        /// session. The returned value is not guaranteed to be usable to send messages to a specific remote user.
        /// </summary>
        public WrappedInstantMessagingFormat SupportedFormats => this.supportedFormats;
    }
}
