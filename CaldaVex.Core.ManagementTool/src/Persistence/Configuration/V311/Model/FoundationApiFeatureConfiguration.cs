/*
 * Holds FoundationApi settings fixed at construction: super user, authentication method, port, an
 * HTTPS flag with its certificate criteria, and an encryption key. The value-type settings are
 * nullable, so each can be absent on its own.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    internal sealed class FoundationApiFeatureConfiguration
    {
        public FoundationApiFeatureConfiguration(String superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
        {
            SuperUser = superUser;
            AuthenticationMethod = authenticationMethod;
            Port = port;
            // The httpsCertificateSearchCriteria argument is exposed under the shorter name
            // HttpsCertificate.
            HttpsCertificate = httpsCertificateSearchCriteria;
            UseHttps = useHttps;
            EncryptionKey = encryptionKey;
        }

        public String SuperUser { get; private set; }

        public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? UseHttps { get; private set; }

        public string EncryptionKey { get; private set; }
    }
}
