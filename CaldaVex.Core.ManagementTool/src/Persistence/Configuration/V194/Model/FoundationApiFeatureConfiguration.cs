/*
 * Holds the Foundation API section: super user, authentication method, port, HTTPS certificate
 * lookup, a security switch, an encryption key and a channel search timeout. The value-typed
 * settings are nullable, so each can be absent rather than defaulting to zero or false.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class FoundationApiFeatureConfiguration {

        public FoundationApiFeatureConfiguration(
            string                                    superUser,
            FoundationApiAuthenticationMethod?        authenticationMethod,
            int?                                      port,
            CertificateSearchCriteria                 httpsCertificateSearchCriteria,
            bool?                                     securityDisabled,
            string                                    encryptionKey,
            int?                                      searchChannelsTimeoutSeconds) {

            this.SuperUser = superUser;
            this.AuthenticationMethod = authenticationMethod;
            this.Port = port;
            // The constructor parameter httpsCertificateSearchCriteria is exposed under the
            // shorter name HttpsCertificate.
            this.HttpsCertificate = httpsCertificateSearchCriteria;
            this.SecurityDisabled = securityDisabled;
            this.EncryptionKey = encryptionKey;
            this.SearchChannelsTimeoutSeconds = searchChannelsTimeoutSeconds;
        }

        public string SuperUser {
            get;
        }

        public FoundationApiAuthenticationMethod? AuthenticationMethod {
            get;
        }

        public int? Port {
            get;
        }

        /// <summary>
        /// Stored as given, with no range check, so a zero or negative timeout passes through
        /// unchanged.
        /// </summary>
        public int? SearchChannelsTimeoutSeconds {
            get;
        }

        public CertificateSearchCriteria HttpsCertificate {
            get;
        }

        public bool? SecurityDisabled {
            get;
        }

        public string EncryptionKey {
            get;
        }
    }
}
