namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    /// <summary>
    /// Configuration associated with the Ucma adaptor component. The Ucma adaptor component allows CaldaVex to communicate with Skype for Business servers e.g. FE servers.
    /// </summary>
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Long list of nullable settings. A null value means the value was not supplied, and no
        /// rules between the settings are checked here.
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
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter isActiveDirectoryRestrictByGroupEnabled maps to a property with a
            // longer name, IsActiveDirectoryRestrictByGroupMembershipEnabled.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // The parameter localServerHostName maps to the property LocalServerHostname, which
            // uses a lower-case 'n'.
            this.LocalServerHostname = localServerHostName;
            this.IsDebugEnabled = isDebugEnabled;
            this.IsDebugTransportSecure = isDebugTransportSecure;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            // This value is stored even when IsDebugEnabled is false or null; the two are not
            // linked here.
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        /// <summary>
        /// Gets a flag indicating whether auto-provisioning of conversations is enabled or disabled.
        /// </summary>
        public bool? IsAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the auto provisioning application ID.
        /// </summary>
        public string AutoProvisioningApplicationId { get; private set; }

        /// <summary>
        /// Nullable like the other settings; null means the logging flag was not supplied.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        /// <summary>
        /// Gets the server version e.g. FE version.
        /// </summary>
        public UcmaServerVersion? ServerVersion { get; private set; }

        /// <summary>
        /// Gets the server name e.g. the SIP hostname of the server we are communicating to e.g. FE hostname.
        /// </summary>
        public string ServerName { get; private set; }

        /// <summary>
        /// Gets the server port e.g. the port of the server we are communicating to e.g. FE host.
        /// </summary>
        public int? ServerPort { get; private set; }

        /// <summary>
        /// Gets the listen port on which we will be listening for connection on the Ucma adaptor.
        /// </summary>
        public int? ListenPort { get; private set; }

        /// <summary>
        /// Gets the certificate used to authenticate with the server.
        /// </summary>
        public CertificateSearchCriteria Certificate { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether group chat auto-provisioning is enabled or disabled.
        /// </summary>
        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the lookup server IP address.
        /// </summary>
        public string LookupServerAddress { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether Active Directory autodiscovery is enabled or disabled.
        /// </summary>
        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        /// <summary>
        /// Gets the Active Directory forest name.
        /// </summary>
        public string ActiveDirectoryForestName { get; private set; }

        /// <summary>
        /// Gets the Active Directory server name.
        /// </summary>
        public string ActiveDirectoryServerName { get; private set; }

        /// <summary>
        /// Gets the flag indicating whether to use the default Active Directory server port.
        /// </summary>
        public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets the Active Directory server port if <see cref="UseDefaultActiveDirectoryServerPort"/> is false.
        /// </summary>
        public int? ActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether to use the default Active Directory naming context.
        /// </summary>
        public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets the Active Directory naming context if the <see cref="UseDefaultActiveDirectoryNamingContext"/> is false.
        /// </summary>
        public string ActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets the Active Directory search filter.
        /// </summary>
        public string ActiveDirectorySearchFilter { get; private set; }

        /// <summary>
        /// Gets the Active Directory default domain.
        /// </summary>
        public string ActiveDirectoryDefaultDomain { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether Active Directory restrict by group membership is enabled or disabled.
        /// </summary>
        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; private set; }

        /// <summary>
        /// Gets the Active Directory restricted group distinguished name.
        /// </summary>
        public string ActiveDirectoryRestrictedGroupDistinguishedName { get; private set; }

        /// <summary>
        /// Gets the local directory used to save local preferences.
        /// </summary>
        public string LocalPreferencesRepositoryDirectory { get; private set; }

        /// <summary>
        /// Gets the hostname for our local server.
        /// </summary>
        public string LocalServerHostname { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether debug is enabled or disabled.
        /// </summary>
        public bool? IsDebugEnabled { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether the debug communication via the <see cref="LocalServerHostname"/> should use a secure TLS transport.
        /// </summary>
        public bool? IsDebugTransportSecure { get; private set; }

        /// <summary>
        /// Gets the authentication protocol used to communicate with the server.
        /// </summary>
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
