/*
 * Holds the MindAlign adaptor settings: three host and port pairs, HTTPS and web-service flags, a
 * domain, a token lifetime and token-generating credentials, an SSO issuer, a server private key
 * and a database connection string, each null when absent.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
	internal sealed class MindAlignAdaptorConfiguration
	{
		/// <summary>
		/// Takes fifteen positional arguments and stores them unchanged; many share a type, so e.g.
		/// swapping loginServerPort and messagingServerPort compiles silently and exchanges the two
		/// ports.
		/// </summary>
		public MindAlignAdaptorConfiguration(string loginServerHost, int? loginServerPort, string messagingServerHost, int? messagingServerPort, string tomcatHost, int? tomcatPort, bool? useHttps, bool? useWebService, string domain, int? tokenLifetimeMinutes, string tokenGeneratingUserName, string tokenGeneratingPassword, string ssoIssuer, string serverPrivateKey, string databaseConnectionString)
		{
			LoginServerHost = loginServerHost;
			LoginServerPort = loginServerPort;
			MessagingServerHost = messagingServerHost;
			MessagingServerPort = messagingServerPort;
			TomcatHost = tomcatHost;
			TomcatPort = tomcatPort;
			UseHttps = useHttps;
			UseWebService = useWebService;
			Domain = domain;
			TokenLifetimeMinutes = tokenLifetimeMinutes;
			TokenGeneratingUserName = tokenGeneratingUserName;
			// The token credentials, the private key and the connection string are stored as the
			// same plain strings that were passed in.
			TokenGeneratingPassword = tokenGeneratingPassword;
			SsoIssuer = ssoIssuer;
			ServerPrivateKey = serverPrivateKey;
			DatabaseConnectionString = databaseConnectionString;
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

		public int? TokenLifetimeMinutes { get; private set; }

		public string TokenGeneratingUserName { get; private set; }

		public string TokenGeneratingPassword { get; private set; }

		public string SsoIssuer { get; private set; }

		public string ServerPrivateKey { get; private set; }

		public string DatabaseConnectionString { get; private set; }
	}
}
