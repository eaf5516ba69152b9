/*
 * Holds the adaptor settings, each assigned once by the constructor and read-only to outside code.
 * Endpoints are kept as separate host and port pairs for the login server, the messaging server
 * and Tomcat. A host can therefore be present with a null port, and a port can be present without
 * a host.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class MindAlignAdaptorConfiguration
    {
        /// <summary>
        /// There are fifteen positional parameters, and several adjacent ones share a type (host
        /// strings, nullable ports, nullable flags). Swapped arguments still compile, so callers
        /// must keep the exact order.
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
            // The lifetime is a count of minutes, as its name gives, and it is stored with no
            // conversion or range check.
            TokenLifetimeMinutes = tokenLifetimeMinutes;
            TokenGeneratingUserName = tokenGeneratingUserName;
            // The password, private key and connection string are held as the plain strings passed
            // in, unchanged. The class has no ToString override, so formatting an instance does
            // not print them.
            TokenGeneratingPassword = tokenGeneratingPassword;
            SsoIssuer = ssoIssuer;
            ServerPrivateKey = serverPrivateKey;
            DatabaseConnectionString = databaseConnectionString;
        }

        public string LoginServerHost
        {
            get;
            private set;
        }

        public int? LoginServerPort
        {
            get;
            private set;
        }

        public string MessagingServerHost
        {
            get;
            private set;
        }

        public int? MessagingServerPort
        {
            get;
            private set;
        }

        public string TomcatHost
        {
            get;
            private set;
        }

        public int? TomcatPort
        {
            get;
            private set;
        }

        public bool? UseHttps
        {
            get;
            private set;
        }

        public bool? UseWebService
        {
            get;
            private set;
        }

        public string Domain
        {
            get;
            private set;
        }

        public int? TokenLifetimeMinutes
        {
            get;
            private set;
        }

        public string TokenGeneratingUserName
        {
            get;
            private set;
        }

        public string TokenGeneratingPassword
        {
            get;
            private set;
        }

        public string SsoIssuer
        {
            get;
            private set;
        }

        public string ServerPrivateKey
        {
            get;
            private set;
        }

        public string DatabaseConnectionString
        {
            get;
            private set;
        }
    }
}
