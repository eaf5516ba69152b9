/*
 * Holds the foundation API feature settings: super user, authentication method, port, HTTPS
 * certificate search criteria, a security-disabled flag, an encryption key and a channel-search
 * timeout. Value-type settings are nullable, so each one can carry no value at all, and every
 * value is stored exactly as passed.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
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
            // The constructor parameter httpsCertificateSearchCriteria surfaces under the shorter
            // property name HttpsCertificate.
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.SecurityDisabled = securityDisabled;
            this.EncryptionKey = encryptionKey;
            this.SearchChannelsTimeoutSeconds = searchChannelsTimeoutSeconds;
        }

        public string SuperUser
        {
            get;
        }

        public FoundationApiAuthenticationMethod? AuthenticationMethod
        {
            get;
        }

        public int? Port
        {
            get;
        }

        /// <summary>
        /// The value is in seconds, as the name states; no range is enforced here, so zero or
        /// negative numbers pass through unchanged.
        /// </summary>
        public int? SearchChannelsTimeoutSeconds
        {
            get;
        }

        public CertificateSearchCriteria HttpsCertificate
        {
            get;
        }

        public bool? SecurityDisabled
        {
            get;
        }

        public string EncryptionKey
        {
            get;
        }
    }
}
