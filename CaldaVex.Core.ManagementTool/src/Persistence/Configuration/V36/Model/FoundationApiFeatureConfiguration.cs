namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the Foundation API feature.
    /// </summary>
    internal sealed class FoundationApiFeatureConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="FoundationApiFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="superUser">The super user.</param>
        /// <param name="authenticationMethod">The authentication method.</param>
        /// <param name="port">The port.</param>
        /// <param name="httpsCertificateSearchCriteria">The criteria used to find the HTTPS certificate.</param>
        /// <param name="useHttps">Whether HTTPS is used.</param>
        /// <param name="encryptionKey">The encryption key.</param>
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey) {
            // Every field is nullable, so null marks a value the file did not provide. The
            // encryption key is stored exactly as passed.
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

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }
    }
}
