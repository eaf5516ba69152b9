namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Class representing the UCMA Adaptor configuration.
    /// </summary>
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaAdaptorConfiguration"/> class.
        /// </summary>
        /// <param name="isAutoProvisioningEnabled">Whether auto provisioning should be enabled.</param>
        /// <param name="autoProvisioningApplicationId">Application ID to use for auto provisioning.</param>
        /// <param name="serverVersion">Version of server to connect to.</param>
        /// <param name="serverName">Name of DNS/UCMA server name.</param>
        /// <param name="serverPort">Port to connect to DNS/UCMA server.</param>
        /// <param name="listenPort">Port to listen to DNS/UCMA server.</param>
        /// <param name="certificate">Certificate to use to connect to DNS/UCMA server.</param>
        /// <param name="isGroupChatAutoProvisioningEnabled">Whether group chat can automatically be provisioned.</param>
        /// <param name="lookupServerAddress">Address of lookup server.</param>
        /// <param name="isActiveDirectoryAutodiscoveryEnabled">Should an active directory server automatically be found</param>
        /// <param name="activeDirectoryForestName">Active directory forest name.</param>
        /// <param name="activeDirectoryServerName">Active directory server name.</param>
        /// <param name="useDefaultActiveDirectoryServerPort">Should the default AD server port be used.</param>
        /// <param name="activeDirectoryServerPort">Active directory server port.</param>
        /// <param name="useDefaultActiveDirectoryNamingContext">Should the default AD naming context be used.</param>
        /// <param name="activeDirectoryNamingContext">Active directory naming context.</param>
        /// <param name="activeDirectorySearchFilter">Active directory search filter.</param>
        /// <param name="activeDirectoryDefaultDomain">Active directory default domain.</param>
        /// <param name="isActiveDirectoryRestrictByGroupEnabled">Is active directory restrict by group membership enabled.</param>
        /// <param name="activeDirectoryRestrictedGroupDistinguishedName">Active directory restricted group distinguished name.</param>
        /// <param name="localPreferencesRepositoryDirectory">Directory where local preferences (when not available in AD) are stored.</param>
        /// <param name="isDebugEnabled">Whether debug is enabled.</param>
        /// <param name="isDebugTransportSecure">Whether debug transport is secure.</param>
        /// <param name="debugAuthenticationProtocol">SIP authentication protocol to use for debug connection.</param>
        /// <param name="groupChatSdkLoggingEnabled">Indicates whether the Group Chat platform logging should be enabled or not.</param>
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
            bool? useDefaultActiveDirectoryNamingContext,
            string activeDirectoryNamingContext,
            string activeDirectorySearchFilter,
            string activeDirectoryDefaultDomain,
            bool? isActiveDirectoryRestrictByGroupEnabled,
            string activeDirectoryRestrictedGroupDistinguishedName,
            string localPreferencesRepositoryDirectory,
            bool? isDebugEnabled,
            bool? isDebugTransportSecure,
            SipAuthenticationProtocol? debugAuthenticationProtocol,
            bool? groupChatSdkLoggingEnabled)
        {
            // Every member is nullable or a reference type, and null means the file did not supply
            // it. Nothing checks the dependent pairs, such as a port given while the default port
            // is in use.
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
            // The flag and ActiveDirectoryServerPort are independent; nothing here requires a port
            // when this is false.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            // Likewise, nothing requires ActiveDirectoryNamingContext when this is false.
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter is isActiveDirectoryRestrictByGroupEnabled, but the property adds
            // "Membership" to its name.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            // Used together with the restrict-by-group flag above. Both are stored whatever the
            // flag's value.
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            this.IsDebugEnabled = isDebugEnabled;
            this.IsDebugTransportSecure = isDebugTransportSecure;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            // This is the last parameter, but the property is declared near the top. Keep the
            // positional argument order when adding fields.
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether the UCMA Adaptor should auto-provision.
        /// </summary>
        public bool? IsAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the Application ID to use when auto-provisioning.
        /// </summary>
        public string AutoProvisioningApplicationId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether group chat SDK logging is enabled.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        /// <summary>
        /// Gets the UCMA/Server version.
        /// </summary>
        public UcmaServerVersion? ServerVersion { get; private set; }

        /// <summary>
        /// Gets the UCMA/Server name
        /// </summary>
        public string ServerName { get; private set; }

        /// <summary>
        /// Gets the UCMA/Server port.
        /// </summary>
        public int? ServerPort { get; private set; }

        /// <summary>
        /// Gets the port the adaptor should listen on for the SIP.
        /// </summary>
        public int? ListenPort { get; private set; }

        /// <summary>
        /// Gets the certificate to use
        /// </summary>
        public CertificateSearchCriteria Certificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the adaptor should automatically provision Group Chat.
        /// </summary>
        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the lookup server (3rd party DNS server) to use
        /// </summary>
        public string LookupServerAddress { get; private set; }

        /// <summary>
        /// Gets a value indicating whether active directory autodiscovery should be enabled.
        /// </summary>
        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        /// <summary>
        /// Gets the active directory forest to use.
        /// </summary>
        public string ActiveDirectoryForestName { get; private set; }

        /// <summary>
        /// Gets the active directory server name.
        /// </summary>
        public string ActiveDirectoryServerName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the default active directory server port should be used.
        /// </summary>
        public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets the active directory server port to use.
        /// </summary>
        public int? ActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the default naming context should be used.
        /// </summary>
        public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets the active directory naming context to use.
        /// </summary>
        public string ActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets the active directory LDAP search filter.
        /// </summary>
        public string ActiveDirectorySearchFilter { get; private set; }

        /// <summary>
        /// Gets the default active directory domain.
        /// </summary>
        public string ActiveDirectoryDefaultDomain { get; private set; }

        /// <summary>
        /// Gets a value indicating whether users should be restricted by group membership.
        /// </summary>
        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; private set; }

        /// <summary>
        /// Gets the active directory restricted group to use (from distinguished name).
        /// </summary>
        public string ActiveDirectoryRestrictedGroupDistinguishedName { get; private set; }

        /// <summary>
        /// Gets the local preferences repository directory.
        /// </summary>
        public string LocalPreferencesRepositoryDirectory { get; private set; }

        /// <summary>
        /// Gets a value indicating whether debugging should be enabled.
        /// </summary>
        public bool? IsDebugEnabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether debug connection should be secured.
        /// </summary>
        public bool? IsDebugTransportSecure { get; private set; }

        /// <summary>
        /// Gets the authentication protocol to use for debugging.
        /// </summary>
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
