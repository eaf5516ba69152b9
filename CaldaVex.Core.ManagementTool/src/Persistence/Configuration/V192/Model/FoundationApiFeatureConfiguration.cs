/*
 * Immutable settings for the Foundation API feature: super user, authentication method, port,
 * HTTPS certificate lookup, a security-disabled switch, an encryption key and a channel-search
 * timeout. Nullable value types let any of them be absent, and the constructor stores each one
 * unchanged.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(
            string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? securityDisabled,
            string encryptionKey,
            int? searchChannelsTimeoutSeconds)
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.SecurityDisabled = securityDisabled;
            this.EncryptionKey = encryptionKey;
            this.SearchChannelsTimeoutSeconds = searchChannelsTimeoutSeconds;
        }

        public string SuperUser { get; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; }

        public int? Port { get; }

        /// <summary>
        /// No range is enforced here, so zero or negative values are stored as given.
        /// </summary>
        public int? SearchChannelsTimeoutSeconds { get; }

        public CertificateSearchCriteria HttpsCertificate { get; }

        public bool? SecurityDisabled { get; }

        public string EncryptionKey { get; }
    }
}
