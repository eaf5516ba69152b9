/*
 * Immutable holder for the Foundation API settings: super user, authentication method, port, HTTPS
 * switch and certificate criteria, and encryption key. Value-type settings are nullable, and every
 * argument is stored unchecked, so null passes straight through to the properties.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(
            string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? useHttps,
            string encryptionKey
        )
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            // The criteria parameter is exposed under the shorter property name HttpsCertificate.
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
