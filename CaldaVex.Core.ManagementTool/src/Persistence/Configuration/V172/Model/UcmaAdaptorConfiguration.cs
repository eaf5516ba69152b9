/*
 * Holds the UCMA adaptor settings: auto-provisioning, server name, version and ports, the
 * listening certificate, group chat options, Active Directory lookup, local storage and host name,
 * and debug transport options. Several settings come as a "use default" or "enabled" flag next to
 * the value it would govern; both halves are always stored, and no rule here decides which one
 * wins. All values are assigned unchanged, and nothing is checked or defaulted.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        #region Constructors

        /// <summary>
        /// Two parameter names differ from their properties:
        /// isActiveDirectoryRestrictByGroupEnabled fills
        /// IsActiveDirectoryRestrictByGroupMembershipEnabled, and localServerHostName fills
        /// LocalServerHostname. With 28 positional arguments, many of them bool? or string in a
        /// row, swapped neighbours compile silently, so callers must match this order exactly.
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
            bool? isConversationHistoryEnabled)
        {
            IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            AutoProvisioningApplicationId = autoProvisioningApplicationId;
            ServerVersion = serverVersion;
            ServerName = serverName;
            ServerPort = serverPort;
            // ServerPort and ListenPort are two separate ports, and neither is range-checked.
            ListenPort = listenPort;
            Certificate = certificate;
            IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            LookupServerAddress = lookupServerAddress;
            // The autodiscovery flag is kept together with the explicit forest and server names;
            // setting one does not clear the others.
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            // A server port value is kept even when UseDefaultActiveDirectoryServerPort is true;
            // the two are stored side by side.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            // No unit for the timeout is stated in this class; the raw nullable integer is passed
            // on.
            ActiveDirectoryTimeout = activeDirectoryTimeout;
            // The same pairing applies to the naming context: the explicit context string survives
            // alongside a true use-default flag.
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The restricted group's distinguished name is a plain string and is not parsed or
            // validated as a distinguished name here.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            LocalServerHostname = localServerHostName;
            // The debug flag, the secure-transport flag and the SIP authentication protocol are
            // three separate values, and the protocol is nullable, so it can be absent even while
            // debug is on.
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
            IsConversationHistoryEnabled = isConversationHistoryEnabled;
        }

        #endregion Constructors

        #region Properties

        public bool? IsConversationHistoryEnabled { get; private set; }

        public bool? IsAutoProvisioningEnabled { get; private set; }

        public string AutoProvisioningApplicationId { get; private set; }

        public bool? GroupChatSdkLoggingEnabled { get; private set; }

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

        #endregion Properties
    }
}
