/*
 * Carries the Foundation API feature settings as read from the staging file, each stored exactly
 * as given. Nullable types let a value that was not supplied be null instead of a default such as
 * 0 or false.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        #region Constructors

        public FoundationApiFeatureConfiguration(string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? useHttps,
            string encryptionKey)
        {                       
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.UseHttps = useHttps;
            this.EncryptionKey = encryptionKey;
        }

        #endregion
        #region Public Methods

        public string SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? Port { get; private set; }

        /// <summary>
        /// Holds only the criteria for finding the HTTPS certificate, not the certificate itself.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }

        #endregion
    }
}
