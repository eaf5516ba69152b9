/*
 * Carries the Foundation API settings (super user, authentication method, port, HTTPS switch,
 * certificate lookup and encryption key) as values the constructor sets once. Each one can be null
 * when it is not supplied.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// The httpsCertificateSearchCriteria argument is exposed as HttpsCertificate. Nothing is
        /// checked here, so UseHttps can be true while HttpsCertificate is null.
        /// </summary>
        public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        #region Properties

        public string SuperUser { get; private set; }
        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }
        public int? Port { get; private set; }
        public CertificateSearchCriteria HttpsCertificate { get; private set; }
        public bool? UseHttps { get; private set; }
        public string EncryptionKey { get; private set; }

        #endregion
    }
}
