namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Contains the configuration for the foundation API within the application.
	/// </summary>
	internal sealed class FoundationApiFeatureConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="FoundationApiFeatureConfiguration"/> class.
		/// </summary>
		/// <param name="superUser">
		/// The user that is being used to authenticate the foundation API with.
		/// </param>
		/// <param name="authenticationMethod">
		/// The authentication method that we are going to use for the foundation API.
		/// </param>
		/// <param name="port">
		/// The port that the web service will run at.
		/// </param>
		/// <param name="httpsCertificateSearchCriteria">
		/// The certificate search criteria for the certificate that we are going to use with the foundation API.
		/// </param>
		/// <param name="useHttps">
		/// Determines whether or not we will use HTTPS with the web service.
		/// </param>
		/// <param name="encryptionKey">
		/// The encryption key to use with the foundation API.
		/// </param>
		public FoundationApiFeatureConfiguration(string superUser,
			FoundationApiAuthenticationMethod? authenticationMethod,
			int? port,
			CertificateSearchCriteria httpsCertificateSearchCriteria,
			bool? useHttps,
			string encryptionKey)
		{
			// The port is not range-checked and UseHttps is not tied to the certificate. A null
			// value means no value was supplied.
			this.SuperUser = superUser;
			this.AuthenticationMethod = authenticationMethod;
			this.Port = port;
			this.HttpsCertificate = httpsCertificateSearchCriteria;
			this.UseHttps = useHttps;
			this.EncryptionKey = encryptionKey;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// The userName of the super user.
		/// </summary>
		public string SuperUser { get; private set; }

		/// <summary>
		/// The method of authentication to use with the foundation API.
		/// </summary>
		public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }

		/// <summary>
		/// The port to use with the foundation API service.
		/// </summary>
		public int? Port { get; private set; }

		/// <summary>
		/// The HttpsCertificate to find in the local certificate store on this machine, to use with the foundation API.
		/// This will be a certificate thumbprint.
		/// </summary>
		public CertificateSearchCriteria HttpsCertificate { get; private set; }

		/// <summary>
		/// Determines whether or not the foundation API should use HTTPS.
		/// </summary>
		public bool? UseHttps { get; private set; }

		/// <summary>
		/// The encryption key being used to sign requests for a super user token.
		/// </summary>
		public string EncryptionKey { get; private set; }
		#endregion
		#endregion
	}
}
