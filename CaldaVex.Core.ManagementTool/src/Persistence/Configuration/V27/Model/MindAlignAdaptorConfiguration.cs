/*
 * Holds the MindAlign adaptor settings: hosts and ports for the login, messaging and Tomcat
 * servers, transport choices, the domain, token settings, the single sign-on issuer, a server key
 * and a database connection string. Each constructor argument is copied unchanged into a read-only
 * property, so null, empty or malformed values pass through, and any validation is up to the
 * consumer.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class MindAlignAdaptorConfiguration
    {
        #region Constructors

        /// <summary>
        /// Takes fifteen positional parameters. The host and port for each server come as adjacent
        /// string and int? pairs, and several strings sit side by side (user name, password,
        /// issuer, key, connection string). Passing two of them in the wrong order compiles and
        /// stores them under the wrong properties.
        /// </summary>
        public MindAlignAdaptorConfiguration(string loginServerHost,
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

        #endregion
        #region Public Methods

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
        /// The name gives the unit as minutes; the value is neither converted nor bounded here.
        /// </summary>
        public int? TokenLifetimeMinutes { get; private set; }

        public string TokenGeneratingUserName { get; private set; }

        public string TokenGeneratingPassword { get; private set; }

        public string SsoIssuer { get; private set; }

        public string ServerPrivateKey { get; private set; }

        public string DatabaseConnectionString { get; private set; }

        #endregion
    }
}
