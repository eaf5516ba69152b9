/*
 * Immutable holder for the UCMA adaptor settings. These cover auto-provisioning, the server
 * version, name and ports, certificate search criteria, the lookup server, Active Directory
 * discovery and connection options, a local preferences directory, and debug and SDK logging
 * switches. All twenty-three arguments are stored unchecked, and every value-type setting is
 * nullable, so an absent value stays null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// This is a long positional list with runs of same-typed neighbours, such as serverPort
        /// then listenPort and the several bool? Active Directory flags. A call that swaps two of
        /// them compiles and stores the values under the wrong properties. Naming the arguments at
        /// the call site lets the compiler match each one.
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
            bool? allowMultipleActiveDirectoryLogOnForests,
            string activeDirectorySearchFilter,
            string localPreferencesRepositoryDirectory,
            bool? isDebugEnabled,
            TransportType? debugTransportType,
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
            // Each UseDefault flag is stored beside the explicit value it pairs with. The class
            // does not reconcile them, so both may be set and the consumer decides which one
            // applies.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.AllowMultipleActiveDirectoryLogOnForests = allowMultipleActiveDirectoryLogOnForests;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            this.IsDebugEnabled = isDebugEnabled;
            // The two debug settings are stored regardless of IsDebugEnabled, and nothing here
            // clears them when that flag is false.
            this.DebugTransportType = debugTransportType;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled { get; private set; }
        public string AutoProvisioningApplicationId { get; private set; }
        /// <summary>
        /// This property is declared out of constructor order. Property order has no effect on
        /// construction, which depends only on the parameter list.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled { get; private set; }
        public UcmaServerVersion? ServerVersion { get; private set; }
        public string ServerName { get; private set; }
        public int? ServerPort { get; private set; }
        public int? ListenPort { get; private set; }
        /// <summary>
        /// Holds the criteria used to search a certificate store, not a loaded certificate.
        /// </summary>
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
        public bool? AllowMultipleActiveDirectoryLogOnForests { get; private set; }
        public string ActiveDirectorySearchFilter { get; private set; }
        /// <summary>
        /// The directory path is kept as given and is not checked for existence or normalised.
        /// </summary>
        public string LocalPreferencesRepositoryDirectory { get; private set; }
        public bool? IsDebugEnabled { get; private set; }
        public TransportType? DebugTransportType { get; private set; }
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
