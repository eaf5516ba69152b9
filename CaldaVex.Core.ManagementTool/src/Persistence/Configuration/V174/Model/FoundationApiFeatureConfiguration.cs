/*
 * Holds the Foundation API section: super user, authentication method, port, HTTPS flag with its
 * certificate lookup, and an encryption key. Each value is stored without checks.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            // The httpsCertificateSearchCriteria parameter lands in HttpsCertificate. It holds
            // search criteria, not a loaded certificate.
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.UseHttps = useHttps;
            this.EncryptionKey = encryptionKey;
        }

        public string SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }
    }
}
