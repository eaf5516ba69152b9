/*
 * Carries the Foundation API settings as one object whose values are fixed by the constructor,
 * since every setter is private. Each value-type setting is nullable, so a missing value is
 * distinct from false or zero.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.UseHttps = useHttps;
            this.EncryptionKey = encryptionKey;
        }

        public string SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? Port { get; private set; }

        /// <summary>
        /// Holds criteria for finding the HTTPS certificate in a certificate store, not the
        /// certificate itself.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }
    }
}
