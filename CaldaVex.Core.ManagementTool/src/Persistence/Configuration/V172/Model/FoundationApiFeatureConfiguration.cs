/*
 * Holds the Foundation API feature settings: super user, authentication method, port, HTTPS flag,
 * certificate search criteria and encryption key, each nullable and stored unchanged.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        #region Constructors

        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            // The httpsCertificateSearchCriteria argument becomes HttpsCertificate, and it is kept
            // whatever UseHttps holds, since nothing here ties the certificate to the HTTPS flag.
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        #endregion Constructors

        #region Properties

        public string SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }

        #endregion Properties
    }
}
