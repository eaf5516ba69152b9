/*
 * Carries the Foundation API settings: super user, authentication method, port, the HTTPS switch
 * with the criteria used to find its certificate, and an encryption key. Every value type is
 * nullable, so each setting can be absent. Setters are private, so values are fixed by the
 * constructor.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, 
            int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            // The parameter is named httpsCertificateSearchCriteria but the property is named
            // HttpsCertificate. It holds search criteria, not a loaded certificate.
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
