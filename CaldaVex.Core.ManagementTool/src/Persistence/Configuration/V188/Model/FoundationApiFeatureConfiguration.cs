/*
 * Immutable settings for the foundation API feature, covering its identity, authentication,
 * network endpoint, HTTPS certificate lookup, encryption key and a channel search timeout.
 * Value-type settings are all nullable, so an unset value travels as null rather than zero or
 * false.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class FoundationApiFeatureConfiguration
	{
		/// <summary>
		/// The certificate argument is named httpsCertificateSearchCriteria but is stored in
		/// HttpsCertificate.
		/// </summary>
		public FoundationApiFeatureConfiguration(string superUser, FoundationApiAuthenticationMethod? authenticationMethod, int? port, CertificateSearchCriteria httpsCertificateSearchCriteria, bool? securityDisabled, string encryptionKey, int? searchChannelsTimeoutSeconds)
		{
			this.SuperUser = superUser;
			this.AuthenticationMethod = authenticationMethod;
			this.Port = port;
			this.HttpsCertificate = httpsCertificateSearchCriteria;
			this.SecurityDisabled = securityDisabled;
			this.EncryptionKey = encryptionKey;
			this.SearchChannelsTimeoutSeconds = searchChannelsTimeoutSeconds;
		}

		public string SuperUser { get; }
		
		public FoundationApiAuthenticationMethod? AuthenticationMethod { get; }
		
		public int? Port { get; }
		
		public int? SearchChannelsTimeoutSeconds { get; }

		public CertificateSearchCriteria HttpsCertificate { get; }
		
		public bool? SecurityDisabled { get; }
		
		public string EncryptionKey { get; }
	}
}
