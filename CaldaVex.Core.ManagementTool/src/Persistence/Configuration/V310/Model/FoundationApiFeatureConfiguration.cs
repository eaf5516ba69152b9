namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Holds configuration relating to the Foundation API component.
    /// </summary>
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FoundationApiFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="superUser">Super user details.</param>
        /// <param name="authenticationMethod">Authentication method the Foundation API should use.</param>
        /// <param name="port">Port that the component should listen on.</param>
        /// <param name="httpsCertificateSearchCriteria">Certificate to use for HTTPS support.</param>
        /// <param name="useHttps">Whether HTTPS should be enabled.</param>
        /// <param name="encryptionKey">Key to use to encrypt publicy available details (e.g. query string tokens).</param>
        public FoundationApiFeatureConfiguration(
            string superUser,
            FoundationApiAuthenticationMethod? authenticationMethod,
            int? port,
            CertificateSearchCriteria httpsCertificateSearchCriteria,
            bool? useHttps,
            string encryptionKey)
        {
            // Every nullable member uses null for "not supplied", so a missing setting can be told
            // apart from a default such as false or 0.
            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.UseHttps = useHttps;
            // Held as a plain string and kept as given; this class applies no protection to it.
            this.EncryptionKey = encryptionKey;
        }

        /// <summary>
        /// Gets the name of the super-user.
        /// </summary>
        public string SuperUser { get; private set; }

        /// <summary>
        /// Gets the authentication method the Foundation API should use.
        /// </summary>
        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// Gets the port to use for the Foundation API component.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets a value indicating the criteria to find the certificate to use for secure communication.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether HTTPS should be enabled.
        /// </summary>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets the encryption key to use to encrypt plain data (e.g. for query string tokens).
        /// </summary>
        public string EncryptionKey { get; private set; }
    }
}
