/*
 * Holds the Foundation API feature settings: super user, authentication method, port, HTTPS switch
 * with its certificate lookup, and an encryption key. The value-type settings are nullable, so
 * each can stay unset (null) instead of taking a default such as 0 or false.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model
{
	internal sealed class FoundationApiFeatureConfiguration
	{
		public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
		{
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
