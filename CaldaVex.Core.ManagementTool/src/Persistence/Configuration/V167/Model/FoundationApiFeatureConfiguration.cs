/*
 * Holds the Foundation API settings: super user, authentication method, port, HTTPS switch and
 * certificate lookup, and encryption key. Every value is nullable or a reference, is stored
 * exactly as passed, and can't be changed after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? useHttps,
            string encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            // The parameter httpsCertificateSearchCriteria is exposed under the shorter name
            // HttpsCertificate. It holds search criteria, not a loaded certificate.
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        public string SuperUser { get; private set; }
        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }
        /// <summary>
        /// The value isn't range-checked, so zero, negative or out-of-range port numbers are kept
        /// as given.
        /// </summary>
        public int? Port { get; private set; }
        public CertificateSearchCriteria HttpsCertificate { get; private set; }
        public bool? UseHttps { get; private set; }
        public string EncryptionKey { get; private set; }
    }
}
