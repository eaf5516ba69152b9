/*
 * Holds the UCMA adaptor settings for the server connection, certificate, auto-provisioning,
 * Active Directory lookup, local preferences storage and debug transport. Each is a nullable or
 * reference value assigned once by the constructor. No rules between related values are enforced
 * here; for example, a debug transport type may be set while IsDebugEnabled is false. Consumers
 * must apply any such rules themselves.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// The constructor takes twenty-four positional parameters, many of them adjacent bool? or
        /// string values. A swapped pair compiles without error, so keep the order exactly as
        /// declared here.
        /// </summary>
        public UcmaAdaptorConfiguration(bool? isAutoProvisioningEnabled, string autoProvisioningApplicationId, UcmaServerVersion? serverVersion, string serverName, int? serverPort, int? listenPort, CertificateSearchCriteria certificate, bool? isGroupChatAutoProvisioningEnabled, string lookupServerAddress, bool? isActiveDirectoryAutodiscoveryEnabled, string activeDirectoryForestName, string activeDirectoryServerName, bool? useDefaultActiveDirectoryServerPort, int? activeDirectoryServerPort, bool? useDefaultActiveDirectoryNamingContext, string activeDirectoryNamingContext, bool? allowMultipleActiveDirectoryLogOnForests, string activeDirectorySearchFilter, string activeDirectoryDefaultDomain, string localPreferencesRepositoryDirectory, bool? isDebugEnabled, TransportType? debugTransportType, SipAuthenticationProtocol? debugAuthenticationProtocol, bool? groupChatSdkLoggingEnabled)
        {
            IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            AutoProvisioningApplicationId = autoProvisioningApplicationId;
            ServerVersion = serverVersion;
            ServerName = serverName;
            // ServerPort and ListenPort are independent values, and nothing checks their range or
            // that they differ.
            ServerPort = serverPort;
            ListenPort = listenPort;
            Certificate = certificate;
            IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            LookupServerAddress = lookupServerAddress;
            // The autodiscovery flag and the forest and server names are stored together, with no
            // rule that one excludes the others.
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            // Each UseDefault flag is stored beside the explicit value it relates to, and neither
            // clears the other. A port or naming context can therefore be present while its flag
            // is true, or null while its flag is false.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            AllowMultipleActiveDirectoryLogOnForests = allowMultipleActiveDirectoryLogOnForests;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The preferences directory is kept as a raw path string, not normalised and not
            // checked for existence.
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            IsDebugEnabled = isDebugEnabled;
            DebugTransportType = debugTransportType;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled
        {
            get;
            private set;
        }

        public string AutoProvisioningApplicationId
        {
            get;
            private set;
        }

        /// <summary>
        /// This property is declared near the top even though it is the last constructor parameter,
        /// so property order is no guide to argument order.
        /// </summary>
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
        /// This holds search criteria for the certificate, not the certificate itself, and nothing
        /// here opens a certificate store.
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

        public int? ActiveDirectoryServerPort
        {
            get;
            private set;
        }

        public bool? UseDefaultActiveDirectoryNamingContext
        {
            get;
            private set;
        }

        public string ActiveDirectoryNamingContext
        {
            get;
            private set;
        }

        public bool? AllowMultipleActiveDirectoryLogOnForests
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

        public string LocalPreferencesRepositoryDirectory
        {
            get;
            private set;
        }

        /// <summary>
        /// The debug flag, transport type and authentication protocol form one group. The enums are
        /// nullable, so each can be unset regardless of IsDebugEnabled.
        /// </summary>
        public bool? IsDebugEnabled
        {
            get;
            private set;
        }

        public TransportType? DebugTransportType
        {
            get;
            private set;
        }

        public SipAuthenticationProtocol? DebugAuthenticationProtocol
        {
            get;
            private set;
        }
    }
}
