namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that encapsulates provisioning data in Microsoft Skype for Business Online and management client through the Unified Communications Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedProvisioningData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedProvisioningData"/> class.
        /// </summary>
        /// <param name="persistentChatConfiguration">Provisioning data for persistent chat.</param>
        public WrappedProvisioningData(WrappedPersistentChatConfiguration persistentChatConfiguration)
        {
            // The configuration may be null when no persistent chat data was provisioned.
            this.PersistentChatConfiguration = persistentChatConfiguration;
        }

        /// <summary>
        /// Gets provisioning data for persistent chat.
        /// </summary>
        public WrappedPersistentChatConfiguration PersistentChatConfiguration { get; }
    }
}
