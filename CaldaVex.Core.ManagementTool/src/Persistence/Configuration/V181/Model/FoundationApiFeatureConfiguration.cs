/*
 * Holds the foundation API feature's settings: super user, authentication method, port, an HTTPS
 * certificate lookup, a security-disabled flag and an encryption key, each stored as given.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(
            string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? securityDisabled,
            string encryptionKey)
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            // HttpsCertificate holds search criteria for finding a certificate in a store, not a
            // loaded certificate.
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.SecurityDisabled = securityDisabled;
            this.EncryptionKey = encryptionKey;
        }

        public string SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// Nullable value types let a missing setting stay null instead of turning into 0 or false.
        /// </summary>
        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? SecurityDisabled { get; private set; }

        public string EncryptionKey { get; private set; }
    }
}
