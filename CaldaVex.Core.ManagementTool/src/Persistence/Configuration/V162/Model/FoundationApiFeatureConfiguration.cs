/*
 * Carries the Foundation API section of configuration: a super-user name, an authentication
 * method, the port, whether HTTPS is used and criteria for finding its certificate, plus an
 * encryption key kept as a plain string. Value-type settings are nullable, so each can be left
 * unset.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(
            string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? useHttps,
            string encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            // The parameter is httpsCertificateSearchCriteria but the property is
            // HttpsCertificate. It still holds search criteria, not a loaded certificate.
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        public string SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }
    }
}
