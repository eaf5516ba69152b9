/*
 * Immutable holder for the Foundation API settings; every value-type setting is nullable, so a
 * setting left unset stays null rather than taking a default, and the certificate criteria may be
 * null as well.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class FoundationApiFeatureConfiguration
	{
		/// <summary>
		/// superUser and encryptionKey are both strings at opposite ends of the list; nothing
		/// checks them, so swapping them compiles.
		/// </summary>
		public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port,
			CertificateSearchCriteria httpsCertificateSearchCriteria, bool? useHttps, string encryptionKey)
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
