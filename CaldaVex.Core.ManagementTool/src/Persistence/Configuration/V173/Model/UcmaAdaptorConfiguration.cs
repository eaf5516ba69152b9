/*
 * Holds the UCMA adaptor section: auto-provisioning, the target server and ports, the certificate
 * criteria, lookup and directory settings, local paths and host name, debug transport options,
 * group chat SDK logging and conversation history flags. Every one of the 29 values is set only by
 * the constructor and read through properties, and none is validated. Several settings come as a
 * flag plus a value, such as UseDefaultActiveDirectoryServerPort with ActiveDirectoryServerPort.
 * Both halves are always stored, and this class never chooses between them.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        #region Constructors

        /// <summary>
        /// The 29 parameters are positional, with long runs of string and bool?. For example,
        /// activeDirectoryForestName, activeDirectoryServerName and the naming-context strings
        /// would all accept each other's values, so callers must match this exact order.
        /// </summary>
        public UcmaAdaptorConfiguration(bool? isAutoProvisioningEnabled, string autoProvisioningApplicationId, UcmaServerVersion? serverVersion, string serverName, int? serverPort, int? listenPort, CertificateSearchCriteria certificate, bool? isGroupChatAutoProvisioningEnabled, string lookupServerAddress, bool? isActiveDirectoryAutodiscoveryEnabled, string activeDirectoryForestName, string activeDirectoryServerName, bool? useDefaultActiveDirectoryServerPort, int? activeDirectoryServerPort, int? activeDirectoryTimeout, bool? useDefaultActiveDirectoryNamingContext, string activeDirectoryNamingContext, string activeDirectorySearchFilter, string activeDirectoryDefaultDomain, bool? isActiveDirectoryRestrictByGroupEnabled, string activeDirectoryRestrictedGroupDistinguishedName, string localPreferencesRepositoryDirectory, string localServerHostName, bool? isDebugEnabled, bool? isDebugTransportSecure, SipAuthenticationProtocol? debugAuthenticationProtocol, bool? groupChatSdkLoggingEnabled, bool? isConversationHistorySavingEnabled, bool? isConversationHistoryLoadingEnabled)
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
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            this.ActiveDirectoryTimeout = activeDirectoryTimeout;
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter isActiveDirectoryRestrictByGroupEnabled is stored under the longer
            // name IsActiveDirectoryRestrictByGroupMembershipEnabled, so a search for one name
            // will not find the other.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            this.LocalServerHostname = localServerHostName;
            this.IsDebugEnabled = isDebugEnabled;
            this.IsDebugTransportSecure = isDebugTransportSecure;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
            this.IsConversationHistorySavingEnabled = isConversationHistorySavingEnabled;
            this.IsConversationHistoryLoadingEnabled = isConversationHistoryLoadingEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The two conversation history flags are independent: saving and loading can each be true,
        /// false or null regardless of the other.
        /// </summary>
        public bool? IsConversationHistoryLoadingEnabled
        {
            get;
            private set;
        }

        public bool? IsConversationHistorySavingEnabled
        {
            get;
            private set;
        }

        public bool? IsAutoProvisioningEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Stored even when IsAutoProvisioningEnabled is false or null.
        /// </summary>
        public string AutoProvisioningApplicationId
        {
            get;
            private set;
        }

        public bool? GroupChatSdkLoggingEnabled
        {
            get;
            private set;
        }

        public UcmaServerVersion? ServerVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// ServerName, ServerPort and ListenPort are kept as given. Ports are not range-checked, so
        /// 0 or a value above 65535 passes through.
        /// </summary>
        public string ServerName
        {
            get;
            private set;
        }

        public int? ServerPort
        {
            get;
            private set;
        }

        public int? ListenPort
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds search criteria rather than a loaded certificate; null here means the constructor
        /// received none.
        /// </summary>
        public CertificateSearchCriteria Certificate
        {
            get;
            private set;
        }

        public bool? IsGroupChatAutoProvisioningEnabled
        {
            get;
            private set;
        }

        public string LookupServerAddress
        {
            get;
            private set;
        }

        public bool? IsActiveDirectoryAutodiscoveryEnabled
        {
            get;
            private set;
        }

        public string ActiveDirectoryForestName
        {
            get;
            private set;
        }

        public string ActiveDirectoryServerName
        {
            get;
            private set;
        }

        public bool? UseDefaultActiveDirectoryServerPort
        {
            get;
            private set;
        }

        /// <summary>
        /// Held even when UseDefaultActiveDirectoryServerPort is true; this class does not pick
        /// between the default and the explicit port.
        /// </summary>
        public int? ActiveDirectoryServerPort
        {
            get;
            private set;
        }

        /// <summary>
        /// Raw int? with no unit conversion, so zero and negative values are stored unchanged.
        /// </summary>
        public int? ActiveDirectoryTimeout
        {
            get;
            private set;
        }

        public bool? UseDefaultActiveDirectoryNamingContext
        {
            get;
            private set;
        }

        /// <summary>
        /// Paired with UseDefaultActiveDirectoryNamingContext the same way the server port is
        /// paired with its default flag, and kept regardless of that flag.
        /// </summary>
        public string ActiveDirectoryNamingContext
        {
            get;
            private set;
        }

        public string ActiveDirectorySearchFilter
        {
            get;
            private set;
        }

        public string ActiveDirectoryDefaultDomain
        {
            get;
            private set;
        }

        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Kept whatever IsActiveDirectoryRestrictByGroupMembershipEnabled holds. An empty string
        /// is stored as empty, not turned into null.
        /// </summary>
        public string ActiveDirectoryRestrictedGroupDistinguishedName
        {
            get;
            private set;
        }

        public string LocalPreferencesRepositoryDirectory
        {
            get;
            private set;
        }

        public string LocalServerHostname
        {
            get;
            private set;
        }

        public bool? IsDebugEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// IsDebugTransportSecure and DebugAuthenticationProtocol are stored even when
        /// IsDebugEnabled is false or null.
        /// </summary>
        public bool? IsDebugTransportSecure
        {
            get;
            private set;
        }

        public SipAuthenticationProtocol? DebugAuthenticationProtocol
        {
            get;
            private set;
        }

        #endregion
    }
}
