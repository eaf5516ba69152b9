/*
 * Holds the UCMA adaptor settings: auto-provisioning, server address and ports, certificate
 * lookup, directory lookup options, local paths and debug switches. Several directory settings
 * come as pairs, a "use default" flag next to an explicit value, and both halves are kept without
 * being resolved against each other. Every value is stored as passed, and only the constructor
 * sets the properties.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// The twenty-six arguments are positional, and many share the type bool? or string.
        /// Swapping two of the same type still compiles, so callers must match this order exactly.
        /// Two names change on assignment: isActiveDirectoryRestrictByGroupEnabled becomes
        /// IsActiveDirectoryRestrictByGroupMembershipEnabled, and localServerHostName becomes
        /// LocalServerHostname.
        /// </summary>
        public UcmaAdaptorConfiguration(bool? isAutoProvisioningEnabled,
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
            bool? groupChatSdkLoggingEnabled)
        {
            IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            AutoProvisioningApplicationId = autoProvisioningApplicationId;
            ServerVersion = serverVersion;
            ServerName = serverName;
            // ServerPort and ListenPort are separate values, and neither is range-checked. Zero or
            // negative numbers are kept unchanged.
            ServerPort = serverPort;
            ListenPort = listenPort;
            Certificate = certificate;
            IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            LookupServerAddress = lookupServerAddress;
            // The autodiscovery flag is stored alongside the explicit forest and server names.
            // Both are kept whatever the flag's value, and any choice between them happens in
            // whatever code reads the object.
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            // Each "use default" flag and its explicit value (port, naming context) are kept
            // together. For example, UseDefaultActiveDirectoryServerPort true with
            // ActiveDirectoryServerPort 1234 stores both, and nothing here decides which one wins.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The group restriction flag and the group's distinguished name are independent, so
            // the name may be null while the flag is true.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            LocalServerHostname = localServerHostName;
            // The three debug values are stored independently. DebugAuthenticationProtocol and
            // IsDebugTransportSecure are kept even when IsDebugEnabled is false or null.
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled { get; private set; }
        public string AutoProvisioningApplicationId { get; private set; }
        /// <summary>
        /// This property is declared out of constructor order. Its argument is the last parameter
        /// of the constructor, not the third.
        /// </summary>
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
    }
}
