/*
 * Holds the foundation API section of a configuration exactly as passed to the constructor, with
 * no validation or defaults. It exposes the values through getters whose private setters are used
 * only there.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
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
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            // The httpsCertificateSearchCriteria argument is kept as HttpsCertificate, and nothing
            // ties it to UseHttps, so a certificate may be held while UseHttps is false or null.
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
