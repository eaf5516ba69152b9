/*
 * Holds the UCMA adaptor section: auto-provisioning, the server version, name and ports, and the
 * adaptor's certificate lookup. It also holds group chat provisioning, Active Directory discovery
 * and lookup options, two preference directories, debug transport settings and conversation
 * history switches. All thirty values are nullable or references and are stored as passed. The
 * class performs no validation and does not reassign them after construction.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Positional arguments must follow this list. Runs of same-typed parameters still compile
        /// when swapped, such as serverPort and listenPort, or the three strings for naming
        /// context, search filter and default domain.
        /// </summary>
        public UcmaAdaptorConfiguration(
            bool? isAutoProvisioningEnabled,
            string autoProvisioningApplicationId,
            UcmaServerVersion? serverVersion,
            string serverName,
            int? serverPort,
            int? listenPort,
            CertificateSearchCriteria certificate,
            bool? isGroupChatAutoProvisioningEnabled,
            string lookupServerAddress,
            bool? isActiveDirectoryAutodiscoveryEnabled,
            string activeDirectoryForestName,
            string activeDirectoryServerName,
            bool? useDefaultActiveDirectoryServerPort,
            int? activeDirectoryServerPort,
            int? activeDirectoryTimeout,
            bool? useDefaultActiveDirectoryNamingContext,
            string activeDirectoryNamingContext,
            string activeDirectorySearchFilter,
            string activeDirectoryDefaultDomain,
            bool? isActiveDirectoryRestrictByGroupEnabled,
            string activeDirectoryRestrictedGroupDistinguishedName,
            string localPreferencesRepositoryDirectory,
            string localServerHostName,
            bool? isDebugEnabled,
            bool? isDebugTransportSecure,
            SipAuthenticationProtocol? debugAuthenticationProtocol,
            bool? groupChatSdkLoggingEnabled,
            bool? isConversationHistorySavingEnabled,
            bool? isConversationHistoryLoadingEnabled,
            string customPreferencesRepositoryDirectory)
        {
            this.IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            this.AutoProvisioningApplicationId = autoProvisioningApplicationId;
            this.ServerVersion = serverVersion;
            this.ServerName = serverName;
            this.ServerPort = serverPort;
            this.ListenPort = listenPort;
            this.Certificate = certificate;
            this.IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            this.LookupServerAddress = lookupServerAddress;
            this.IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            this.ActiveDirectoryForestName = activeDirectoryForestName;
            this.ActiveDirectoryServerName = activeDirectoryServerName;
            // Each use-default flag is stored beside its explicit value with nothing tying them
            // together. A true flag and an explicit port can therefore both be present at once;
            // the same holds for the naming context pair.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            // The timeout has no unit in this class and is kept as the raw int? passed in.
            this.ActiveDirectoryTimeout = activeDirectoryTimeout;
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The isActiveDirectoryRestrictByGroupEnabled parameter is stored under the longer
            // property name that ends in GroupMembershipEnabled.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            // The distinguished name is kept as a plain string, and no parsing of it happens here.
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            // This local directory and CustomPreferencesRepositoryDirectory are two separate
            // values, each stored independently.
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // The localServerHostName parameter maps to LocalServerHostname.
            this.LocalServerHostname = localServerHostName;
            this.IsDebugEnabled = isDebugEnabled;
            this.IsDebugTransportSecure = isDebugTransportSecure;
            // The debug settings are an enable flag, a transport-security flag and a SIP
            // authentication protocol. They are stored apart from the regular server name and
            // ports.
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
            // Saving and loading of conversation history are separate flags, so one may be on
            // while the other is off or null.
            this.IsConversationHistorySavingEnabled = isConversationHistorySavingEnabled;
            this.IsConversationHistoryLoadingEnabled = isConversationHistoryLoadingEnabled;
            this.CustomPreferencesRepositoryDirectory = customPreferencesRepositoryDirectory;
        }

        public bool? IsConversationHistoryLoadingEnabled { get; private set; }

        public bool? IsConversationHistorySavingEnabled { get; private set; }

        public bool? IsAutoProvisioningEnabled { get; private set; }

        public string AutoProvisioningApplicationId { get; private set; }

        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        /// <summary>
        /// The version is a nullable enum, so null stays distinct from every UcmaServerVersion
        /// member, including its default.
        /// </summary>
        public UcmaServerVersion? ServerVersion { get; private set; }

        public string ServerName { get; private set; }

        public int? ServerPort { get; private set; }
        
        public int? ListenPort { get; private set; }

        public CertificateSearchCriteria Certificate { get; private set; }

        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

        public string LookupServerAddress { get; private set; }

        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        public string ActiveDirectoryForestName { get; private set; }

        public string ActiveDirectoryServerName { get; private set; }

        public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

        public int? ActiveDirectoryServerPort { get; private set; }

        public int? ActiveDirectoryTimeout { get; private set; }

        public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }

        public string ActiveDirectoryNamingContext { get; private set; }

        public string ActiveDirectorySearchFilter { get; private set; }

        public string ActiveDirectoryDefaultDomain { get; private set; }

        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; private set; }

        public string ActiveDirectoryRestrictedGroupDistinguishedName { get; private set; }

        public string LocalPreferencesRepositoryDirectory { get; private set; }

        public string LocalServerHostname { get; private set; }

        public bool? IsDebugEnabled { get; private set; }

        public bool? IsDebugTransportSecure { get; private set; }

        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }

        public string CustomPreferencesRepositoryDirectory { get; private set; }
    }
}
