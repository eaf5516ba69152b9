/*
 * Holds the foundation API settings exactly as given, with no validation. Every value is either
 * nullable or a reference, so any of them may be absent.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            // These criteria say where to find the HTTPS certificate. They are stored beside
            // UseHttps and Port, but nothing here requires them to be set when UseHttps is true.
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        public string SuperUser
        {
            get;
            private set;
        }

        public FoundationApiAuthenticationMethod? AuthenticationMethod
        {
            get;
            private set;
        }

        public int? Port
        {
            get;
            private set;
        }

        public CertificateSearchCriteria HttpsCertificate
        {
            get;
            private set;
        }

        public bool? UseHttps
        {
            get;
            private set;
        }

        public string EncryptionKey
        {
            get;
            private set;
        }
    }
}
