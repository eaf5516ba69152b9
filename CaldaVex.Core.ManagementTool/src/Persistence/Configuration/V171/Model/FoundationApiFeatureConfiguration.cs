/*
 * Carries the Foundation API settings, and nothing outside the class can change them after
 * construction. Nullable value types and references are stored without checks, so every reader
 * must handle null for any of them.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// The argument httpsCertificateSearchCriteria lands in the property HttpsCertificate.
        /// useHttps and that certificate are stored independently, so pairing them is left to
        /// whoever reads this object.
        /// </summary>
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
