/*
 * Holds the FoundationApi feature settings: a super user name, an authentication method, a port,
 * HTTPS use with its certificate criteria, and an encryption key. Every value is set by the
 * constructor alone and may be null. Nothing is checked or defaulted here.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        #region Constructors

        /// <summary>
        /// The httpsCertificateSearchCriteria argument lands in HttpsCertificate. It is stored
        /// whatever UseHttps holds, so nothing here links the certificate to the flag.
        /// </summary>
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.UseHttps = useHttps;
            this.EncryptionKey = encryptionKey;
        }

        #endregion

        #region Properties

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

        #endregion
    }
}
