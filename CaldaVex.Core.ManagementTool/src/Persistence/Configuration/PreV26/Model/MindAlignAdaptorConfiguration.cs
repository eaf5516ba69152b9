/*
 * Immutable holder for the MindAlign adaptor settings: three host and port pairs, transport flags,
 * the token-issuing account and related strings, and a database connection string. Value-type
 * settings are nullable so an unset one stays null; only the constructor assigns them.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class MindAlignAdaptorConfiguration
	{
		/// <summary>
		/// The three host/port pairs come in login, messaging, Tomcat order; hosts are strings and
		/// ports int?, so swapping two hosts or two ports compiles silently.
		/// </summary>
		public MindAlignAdaptorConfiguration(string loginServerHost, int? loginServerPort,
			string messagingServerHost, int? messagingServerPort, string tomcatHost,
			int? tomcatPort, bool? useHttps, bool? useWebService,
			string domain, int? tokenLifetimeMinutes, string tokenGeneratingUserName,
			string tokenGeneratingPassword, string ssoIssuer, string serverPrivateKey,
			string databaseConnectionString)
		{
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
			this.TokenGeneratingPassword = tokenGeneratingPassword;
			this.SsoIssuer = ssoIssuer;
			this.ServerPrivateKey = serverPrivateKey;
			this.DatabaseConnectionString = databaseConnectionString;
		}

		public string LoginServerHost { get; private set; }

		public int? LoginServerPort { get; private set; }

		public string MessagingServerHost { get; private set; }

		public int? MessagingServerPort { get; private set; }

		public string TomcatHost { get; private set; }

		public int? TomcatPort { get; private set; }

		public bool? UseHttps { get; private set; }

		public bool? UseWebService { get; private set; }

		public string Domain { get; private set; }

		/// <summary>
		/// Stored as passed, in minutes as the name states, with no range check on zero or negative
		/// values.
		/// </summary>
		public int? TokenLifetimeMinutes { get; private set; }

		public string TokenGeneratingUserName { get; private set; }

		public string TokenGeneratingPassword { get; private set; }

		public string SsoIssuer { get; private set; }

		public string ServerPrivateKey { get; private set; }

		public string DatabaseConnectionString { get; private set; }
	}
}
