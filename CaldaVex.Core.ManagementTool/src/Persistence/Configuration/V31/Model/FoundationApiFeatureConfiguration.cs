/*
 * Holds the foundation API settings: super user, authentication method, port, an HTTPS flag with
 * its certificate search criteria, and an encryption key, each left null when absent.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
	internal sealed class FoundationApiFeatureConfiguration
	{
		public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
		{
			this.SuperUser = superUser;
			this.AuthenticationMethod = authenticationMethod;
			this.Port = port;
			// The httpsCertificateSearchCriteria argument is exposed as HttpsCertificate; it holds
			// criteria for a lookup, not a loaded certificate.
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
