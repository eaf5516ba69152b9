/*
 * Holds connection and sign-on settings for the MindAlign adaptor: host and port pairs for a login
 * server, a messaging server and a Tomcat host, plus HTTPS and web-service switches and a domain.
 * It also holds a token lifetime in minutes with the account used to generate tokens, an SSO
 * issuer, a server private key and a database connection string. Ports and switches are nullable,
 * and all fifteen values are assigned only in the constructor.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal sealed class MindAlignAdaptorConfiguration
    {
        /// <summary>
        /// Each host and its port arrive as separate values, so a host without a port (or the
        /// reverse) can be represented. Nothing here checks that the two are supplied together.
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
