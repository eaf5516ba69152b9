namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Represents the values of the settings used by the Foundation API feature.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// Each value is stored as given. A null means the setting was not present, not that it
        /// holds a default value.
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

        /// <summary>
        /// Gets the SuperUser. This user has administration rights to the Foundation API feature.
        /// The username provided must be the GUID representation of the user within CaldaVex.
        /// </summary>
        public string SuperUser { get; private set; }

        /// <summary>
        /// Gets the authentication method used by the Foundation API feature.
        /// </summary>
        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// Gets the port the feature is listening on.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets the x509 certificate used by the feature.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether communication with the feature is over HTTPS.
        /// </summary>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets the encryption key, only relevant when the Security Token authentication method is being used.
        /// </summary>
        public string EncryptionKey { get; private set; }
    }
}
