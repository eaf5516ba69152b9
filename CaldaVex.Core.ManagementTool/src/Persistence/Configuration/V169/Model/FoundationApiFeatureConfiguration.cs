/*
 * Groups the Foundation API settings into one object that only its constructor fills in the code
 * shown. Every value type is nullable, so null stays distinct from false or zero.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Original 16.9.21 (1) model changed to hide the configuration file details in the persistence layer.
    /// </summary>
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// Each argument is stored as given, with no checks. The httpsCertificateSearchCriteria
        /// argument ends up in HttpsCertificate, and nothing ties it to UseHttps, so either can be
        /// set without the other (for example UseHttps true with null criteria).
        /// </summary>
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
