namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the MindAlign adaptor.
    /// </summary>
    internal sealed class MindAlignAdaptorConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="MindAlignAdaptorConfiguration"/> class.
        /// </summary>
        /// <param name="loginServerHost">The host of the login server.</param>
        /// <param name="loginServerPort">The port of the login server.</param>
        /// <param name="messagingServerHost">The host of the messaging server.</param>
        /// <param name="messagingServerPort">The port of the messaging server.</param>
        /// <param name="tomcatHost">The host of the Tomcat service.</param>
        /// <param name="tomcatPort">The port of the Tomcat service.</param>
        /// <param name="useHttps">Whether HTTPS is used.</param>
        /// <param name="useWebService">Whether the MindAlign API is used.</param>
        /// <param name="domain">The domain suffix of users.</param>
        /// <param name="tokenLifetimeMinutes">The lifetime of user authentication tokens in minutes.</param>
        /// <param name="tokenGeneratingUserName">The user name used to generate tokens.</param>
        /// <param name="tokenGeneratingPassword">The password used to generate tokens.</param>
        /// <param name="ssoIssuer">The SSO issuer.</param>
        /// <param name="serverPrivateKey">The server private key.</param>
        /// <param name="databaseConnectionString">The database connection string.</param>
        public MindAlignAdaptorConfiguration(string loginServerHost   ,
                                             int? loginServerPort     ,
                                             string messagingServerHost     ,
                                             int? messagingServerPort       ,
                                             string tomcatHost         ,
                                             int? tomcatPort           ,
                                             bool? useHttps            ,
                                             bool? useWebService       ,
                                             string domain             ,
                                             int? tokenLifetimeMinutes ,
                                             string tokenGeneratingUserName        ,
                                             string tokenGeneratingPassword        ,
                                             string ssoIssuer          ,
                                             string serverPrivateKey   ,
                                             string databaseConnectionString) {
            // Three host and port pairs are kept for the login, messaging and Tomcat services.
            // Each host and its port can be null on its own, independent of the other.
            this.LoginServerHost = loginServerHost;
            this.LoginServerPort = loginServerPort;
            this.MessagingServerHost = messagingServerHost;
            this.MessagingServerPort = messagingServerPort;
            this.TomcatHost = tomcatHost;
            this.TomcatPort = tomcatPort;
            this.UseHttps = useHttps;
            // This flag chooses between the MindAlign API and a direct database connection.
            // Whichever one is used determines whether the Tomcat settings or the connection
            // string are needed.
            this.UseWebService = useWebService;
            this.Domain = domain;
            // The token lifetime is in minutes, so 60 means one hour.
            this.TokenLifetimeMinutes = tokenLifetimeMinutes;
            this.TokenGeneratingUserName = tokenGeneratingUserName;
            // The password, the private key and the connection string are held here as plain
            // strings, exactly as they were read.
            this.TokenGeneratingPassword = tokenGeneratingPassword;
            this.SsoIssuer = ssoIssuer;
            this.ServerPrivateKey = serverPrivateKey;
            this.DatabaseConnectionString = databaseConnectionString;
        }

        /// <summary>
        /// Gets the host of the login server.
        /// </summary>
        public string LoginServerHost { get; private set; }
        
        /// <summary>
        /// Gets the port of the login server.
        /// </summary>
        public int? LoginServerPort { get; private set; }

        /// <summary>
        /// Gets the host of the messaging server data is being collated from.
        /// </summary>
        public string MessagingServerHost { get; private set; }
        
        /// <summary>
        /// Gets the port of the messaging server data is being collated from.
        /// </summary>
        public int? MessagingServerPort { get; private set; }
        
        /// <summary>
        /// Gets the host of the Tomcat service which is hosting the MindAlign API.
        /// </summary>
        public string TomcatHost { get; private set; }
        
        /// <summary>
        /// Gets the port of the Tomcat service which is hosting the MindAlign API.
        /// </summary>
        public int? TomcatPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to use HTTPS or not.
        /// </summary>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether the MindAlign API should be used (as opposed to directly connecting to the database).
        /// </summary>
        public bool? UseWebService { get; private set; }

        /// <summary>
        /// Gets the domain suffix of users.
        /// </summary>
        public string Domain { get; private set; }

        /// <summary>
        /// Gets the lifetime of the user authentication tokens in minutes.
        /// </summary>
        public int? TokenLifetimeMinutes { get; private set; }

        /// <summary>
        /// Gets the user name used to generate tokens.
        /// </summary>
        public string TokenGeneratingUserName { get; private set; }

        /// <summary>
        /// Gets the password used to generate tokens.
        /// </summary>
        public string TokenGeneratingPassword { get; private set; }

        /// <summary>
        /// Gets the SSO issuer.
        /// </summary>
        public string SsoIssuer { get; private set; }

        /// <summary>
        /// Gets the server private key, used in encryption schemes.
        /// </summary>
        public string ServerPrivateKey { get; private set; }
        
        /// <summary>
        /// Gets the database connection string.
        /// </summary>
        public string DatabaseConnectionString { get; private set; }
    }
}
