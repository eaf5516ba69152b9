namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    /// <summary>
    /// The FoundationApiFeatureConfiguration encapsulates Core Host Foundation API feature configuration.
    /// </summary>
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="FoundationApiFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="superUser">
        /// The name of the super user.
        /// </param>
        /// <param name="authenticationMethod">
        /// The authentication method.
        /// </param>
        /// <param name="port">
        /// The TCP port to listen on.
        /// </param>
        /// <param name="httpsCertificateSearchCriteria">
        /// The HTTPS certificate search criteria.
        /// </param>
        /// <param name="useHttps">
        /// A value indicating whether to use HTTPS instead of HTTP.
        /// </param>
        /// <param name="encryptionKey">
        /// The encryption key.
        /// </param>
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            // Nothing is checked here. A port outside 0 to 65535, or UseHttps set to true with no
            // certificate criteria, is passed on unchanged.
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.UseHttps = useHttps;
            this.EncryptionKey = encryptionKey;
        }

        /// <summary>
        /// Gets the name of the super user.
        /// </summary>
        public string SuperUser
        {
            get; private set;
        }

        /// <summary>
        /// Gets the authentication method.
        /// </summary>
        public FoundationApiAuthenticationMethod? AuthenticationMethod
        {
            get; private set;
        }

        /// <summary>
        /// Gets the TCP port to listen on.
        /// </summary>
        public int? Port
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the HTTPS certificate.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to use HTTPS instead of HTTP.
        /// </summary>
        public bool? UseHttps
        {
            get; private set;
        }

        /// <summary>
        /// Gets the encryption key.
        /// </summary>
        public string EncryptionKey
        {
            get; private set;
        }
    }
}
