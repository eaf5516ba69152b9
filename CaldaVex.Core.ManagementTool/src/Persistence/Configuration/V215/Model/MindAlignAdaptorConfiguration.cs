namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Represents the values of the MindAlign adaptor configuration.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class MindAlignAdaptorConfiguration
    {
        /// <summary>
        /// Holds connection, token and database details. Null means a setting was absent. The
        /// constructor stores values as given and does not check ports or credentials.
        /// </summary>
        public MindAlignAdaptorConfiguration(string loginServerHost, int? loginServerPort, string messagingServerHost, int? messagingServerPort, string tomcatHost, int? tomcatPort, bool? useHttps, bool? useWebService, string domain, int? tokenLifetimeMinutes, string tokenGeneratingUserName, string tokenGeneratingPassword, string ssoIssuer, string serverPrivateKey, string databaseConnectionString)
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

        /// <summary>
        /// Gets the login server host.
        /// </summary>
        public string LoginServerHost { get; private set; }

        /// <summary>
        /// Gets the login server port.
        /// </summary>
        public int? LoginServerPort { get; private set; }

        /// <summary>
        /// Gets the messaging server host.
        /// </summary>
        public string MessagingServerHost { get; private set; }

        /// <summary>
        /// Gets the messaging server port.
        /// </summary>
        public int? MessagingServerPort { get; private set; }

        /// <summary>
        /// Gets the tomcat host.
        /// </summary>
        public string TomcatHost { get; private set; }

        /// <summary>
        /// Gets the tomcat port.
        /// </summary>
        public int? TomcatPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to communication with MindAlign is over HTTPS.
        /// </summary>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to use the web service for MindAlign authentication. Note: This must be set to true if using Trio.
        /// </summary>
        public bool? UseWebService { get; private set; }

        /// <summary>
        /// Gets the CaldaVex domain name.
        /// </summary>
        public string Domain { get; private set; }

        /// <summary>
        /// Gets the number of minutes a token should be valid for. Note: Set to 0 for no expiration.
        /// </summary>
        public int? TokenLifetimeMinutes { get; private set; }

        /// <summary>
        /// Gets the username of the account that should be used to generate authentication tokens.
        /// </summary>
        public string TokenGeneratingUserName { get; private set; }

        /// <summary>
        /// Gets the password of the account that should be used to generate authentication tokens.
        /// </summary>
        public string TokenGeneratingPassword { get; private set; }

        /// <summary>
        /// Gets the single sign on issuer.
        /// </summary>
        public string SsoIssuer { get; private set; }

        /// <summary>
        /// Gets the server's private key.
        /// </summary>
        public string ServerPrivateKey { get; private set; }

        /// <summary>
        /// Gets the MindAlign database connection string.
        /// </summary>
        public string DatabaseConnectionString { get; private set; }
    }
}
