namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Holds the configuration of the MindAlign adaptor.
	/// </summary>
	internal sealed class MindAlignAdaptorConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="MindAlignAdaptorConfiguration"/> class.
		/// </summary>
		/// <param name="loginServerHost">
		/// The host name or IP address that the login server runs on.
		/// </param>
		/// <param name="loginServerPort">
		/// The port that the login server runs on.
		/// </param>
		/// <param name="messagingServerHost">
		/// The host name that the messaging server is running on.
		/// </param>
		/// <param name="messagingServerPort">
		/// The port that the messaging server is running on.
		/// </param>
		/// <param name="tomcatHost">
		/// The host name or IP port that the HTTP services run on.
		/// </param>
		/// <param name="tomcatPort">
		/// The port that the HTTP services run on.
		/// </param>
		/// <param name="useHttps">
		/// Determines whether or not the services run over HTTPS.
		/// </param>
		/// <param name="useWebService">
		/// Determines whether or not to use the Foundation web service to get the database connection strings.
		/// </param>
		/// <param name="domain">
		/// The domain.
		/// </param>
		/// <param name="tokenLifetimeMinutes">
		/// The lifetime that tokens should be permitted to last for.
		/// </param>
		/// <param name="tokenGeneratingUserName">
		/// The user identifier to use when the foundation API generates tokens for MindAlign users.
		/// </param>
		/// <param name="tokenGeneratingPassword">
		/// The token generating password.
		/// </param>
		/// <param name="ssoIssuer">
		/// The identifier of the SSO issuing source.
		/// </param>
		/// <param name="serverPrivateKey">
		/// The private key of the server.
		/// </param>
		/// <param name="databaseConnectionString">
		/// The connection string to the mindalign database.
		/// </param>
		public MindAlignAdaptorConfiguration(
			string loginServerHost,
			int? loginServerPort,
			string messagingServerHost,
			int? messagingServerPort,
			string tomcatHost,
			int? tomcatPort,
			bool? useHttps,
			bool? useWebService,
			string domain,
			int? tokenLifetimeMinutes,
			string tokenGeneratingUserName,
			string tokenGeneratingPassword,
			string ssoIssuer,
			string serverPrivateKey,
			string databaseConnectionString)
		{
			// All fields are stored as given, with no checks on host, port or token lifetime.
			// Credentials and the private key are held as plain strings.
			this.LoginServerHost = loginServerHost;
			this.LoginServerPort = loginServerPort;
			this.MessagingServerHost = messagingServerHost;
			this.MessagingServerPort = messagingServerPort;
			this.TomcatHost = tomcatHost;
			this.TomcatPort = tomcatPort;
			this.UseHttps = useHttps;
			this.UseWebService = useWebService;
			this.Domain = domain;
			this.TokenLifetimeMinutes = tokenLifetimeMinutes;
			this.TokenGeneratingUserName = tokenGeneratingUserName;
			// The password is kept as a plain string in this object for as long as it lives.
			this.TokenGeneratingPassword = tokenGeneratingPassword;
			this.SsoIssuer = ssoIssuer;
			this.ServerPrivateKey = serverPrivateKey;
			this.DatabaseConnectionString = databaseConnectionString;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets the host name or IP address that the login server runs on.
		/// </summary>
		public string LoginServerHost { get; private set; }

		/// <summary>
		/// Gets the port that the login server runs on.
		/// </summary>
		public int? LoginServerPort { get; private set; }

		/// <summary>
		/// Gets the host name that the messaging server is running on.
		/// </summary>
		public string MessagingServerHost { get; private set; }

		/// <summary>
		/// Gets the port that the messaging server is running on.
		/// </summary>
		public int? MessagingServerPort { get; private set; }

		/// <summary>
		/// Gets the host name or IP port that the HTTP services run on.
		/// </summary>
		public string TomcatHost { get; private set; }

		/// <summary>
		/// Gets the port that the HTTP services run on.
		/// </summary>
		public int? TomcatPort { get; private set; }

		/// <summary>
		/// Gets a value indicating whether or not the services run over HTTPS.
		/// </summary>
		public bool? UseHttps { get; private set; }

		/// <summary>
		/// Gets a value indicating whether or not to use the Foundation web service to get the database connection strings.
		/// </summary>
		public bool? UseWebService { get; private set; }

		/// <summary>
		/// Gets the domain.
		/// </summary>
		public string Domain { get; private set; }

		/// <summary>
		/// Gets the lifetime that tokens should be permitted to last for.
		/// </summary>
		public int? TokenLifetimeMinutes { get; private set; }

		/// <summary>
		/// Gets the user identifier to use when the foundation API generates tokens for MindAlign users.
		/// </summary>
		public string TokenGeneratingUserName { get; private set; }

		/// <summary>
		/// Gets the token generating password.
		/// </summary>
		public string TokenGeneratingPassword { get; private set; }

		/// <summary>
		/// Gets the identifier of the SSO issuing source.
		/// </summary>
		public string SsoIssuer { get; private set; }

		/// <summary>
		/// Gets the private key of the server.
		/// </summary>
		public string ServerPrivateKey { get; private set; }

		/// <summary>
		/// Gets the connection string to the mindalign database.
		/// </summary>
		public string DatabaseConnectionString { get; private set; }
		#endregion
		#endregion
	}
}
