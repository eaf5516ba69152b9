namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
    using System;

    /// <summary>
    /// Represents the configuration of the Foundation API.
    /// </summary>
    public class FoundationApiModuleConfiguration : IReadOnlyFoundationApiModuleConfiguration
    {
        /// <summary>
        /// Gets or sets the user who will be considered as a super user of the Foundation API.
        /// </summary>
        public string SuperUser { get; set; }

        /// <summary>
        /// Gets or sets the authentication method that the Foundation API will use.
        /// </summary>
        public FoundationApiAuthenticationMethod AuthenticationMethod { get; set; }

        /// <summary>
        /// Gets or sets the configured port on which the API will listen for incoming connections.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether security is disabled.
        /// </summary>
        public bool SecurityDisabled { get; set; }

        /// <summary>
        /// Gets or sets the encryption key.
        /// </summary>
        public string EncryptionKey { get; set; }

        /// <summary>
        /// Gets or sets the search channels timeout for the Foundation API.
        /// </summary>
        public TimeSpan SearchChannelsTimeout { get; set; }
    }
}
