namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Represents the values of the UCMA adaptor configuration.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Holds the connection and Active Directory settings for the adaptor. Null means a setting
        /// was absent, and the constructor does not enforce dependencies between settings.
        /// </summary>
        public UcmaAdaptorConfiguration(bool? isAutoProvisioningEnabled, string autoProvisioningApplicationId, UcmaServerVersion? serverVersion, string serverName, int? serverPort, int? listenPort, CertificateSearchCriteria certificate, bool? isGroupChatAutoProvisioningEnabled, string lookupServerAddress, bool? isActiveDirectoryAutodiscoveryEnabled, string activeDirectoryForestName, string activeDirectoryServerName, bool? useDefaultActiveDirectoryServerPort, int? activeDirectoryServerPort, bool? useDefaultActiveDirectoryNamingContext, string activeDirectoryNamingContext, bool? allowMultipleActiveDirectoryLogOnForests, string activeDirectorySearchFilter, string activeDirectoryDefaultDomain, string localPreferencesRepositoryDirectory, bool? isDebugEnabled, TransportType? debugTransportType, SipAuthenticationProtocol? debugAuthenticationProtocol, bool? groupChatSdkLoggingEnabled)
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
            this.AllowMultipleActiveDirectoryLogOnForests = allowMultipleActiveDirectoryLogOnForests;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            this.IsDebugEnabled = isDebugEnabled;
            this.DebugTransportType = debugTransportType;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether user auto provisioning is enabled.
        /// </summary>
        public bool? IsAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the auto provisioning application id only required if auto provisioning is enabled.
        /// </summary>
        public string AutoProvisioningApplicationId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether generation of the default log file for group chat related events is disabled/enabled.
        /// The logs are scrubbed of sensitive information.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        /// <summary>
        /// Gets the ucma server version to use when connecting to OCS.
        /// </summary>
        public UcmaServerVersion? ServerVersion { get; private set; }

        /// <summary>
        /// Gets the server name of the OCS server.
        /// </summary>
        public string ServerName { get; private set; }

        /// <summary>
        /// Gets the server port on which the OCS server is listening.
        /// </summary>
        public int? ServerPort { get; private set; }

        /// <summary>
        /// Gets the port on which to listen for incoming OCS connections. This port needs to be available for use and is the local UCMA port.
        /// </summary>
        public int? ListenPort { get; private set; }

        /// <summary>
        /// Gets the x509 client certificate.
        /// </summary>
        public CertificateSearchCriteria Certificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether group chat auto provisioning is enabled.
        /// </summary>
        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the lookup server's address.
        /// </summary>
        public string LookupServerAddress { get; private set; }

        /// <summary>
        /// Gets a value indicating whether autodiscovery of the Active Directory settings are enabled.
        /// </summary>
        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        /// <summary>
        /// Gets the active directory forest name. Required if autodiscovery is disabled.
        /// </summary>
        public string ActiveDirectoryForestName { get; private set; }

        /// <summary>
        /// Gets the active directory server name. Required if autodiscovery is disabled.
        /// </summary>
        public string ActiveDirectoryServerName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the active directory server should listen on the default port.
        /// </summary>
        public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets the active directory server port only required if UseActiveDirectoryServerPort is true.
        /// </summary>
        public int? ActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the active directory server should use the default naming context.
        /// </summary>
        public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets the active directory naming context only required if UseDefaultActiveDirectoryNamingContext is true.
        /// </summary>
        public string ActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets a value indicating whether multiple active directory log on forests are allowed.
        /// </summary>
        public bool? AllowMultipleActiveDirectoryLogOnForests { get; private set; }

        /// <summary>
        /// Gets the active directory search filter when querying for user's information. Note: A value of SipUri will be replaced with the user's actual URI at the time of query. This is the most common filter and should only be changed by advanced users.
        /// </summary>
        public string ActiveDirectorySearchFilter { get; private set; }

        /// <summary>
        /// Gets the active directory default domain.
        /// </summary>
        public string ActiveDirectoryDefaultDomain { get; private set; }

        /// <summary>
        /// Gets the local preferences repository directory.
        /// </summary>
        public string LocalPreferencesRepositoryDirectory { get; private set; }

        /// <summary>
        /// Gets a value indicating whether debug mode is enabled.
        /// </summary>
        public bool? IsDebugEnabled { get; private set; }

        /// <summary>
        /// Gets the transport type used when debug mode is enabled.
        /// </summary>
        public TransportType? DebugTransportType { get; private set; }

        /// <summary>
        /// Gets the authentication protocol used when debug mode is enabled.
        /// </summary>
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
