/*
 * Holds the foundation API settings: super user, authentication method, port, HTTPS certificate
 * lookup, an HTTPS switch and an encryption key.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        /// <summary>
        /// Stores every argument as given, and each may be null. Nothing checks that the port lies
        /// in range or that a certificate is supplied when useHttps is true.
        /// </summary>
        public FoundationApiFeatureConfiguration(String superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, Boolean? useHttps, String encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        #region Properties

        public String SuperUser { get; private set; }
        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }
        public int? Port { get; private set; }
        public CertificateSearchCriteria HttpsCertificate { get; private set; }
        public Boolean? UseHttps { get; private set; }
        public String EncryptionKey { get; private set; }

        #endregion
    }
}
