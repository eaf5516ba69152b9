/*
 * Carries the UCMA adaptor section of configuration: auto-provisioning settings, the server
 * version, name and ports, certificate search criteria, a lookup server address, Active Directory
 * discovery and search settings, a local preferences directory and host name, and debug options.
 * Some settings are paired by name, such as UseDefaultActiveDirectoryServerPort with
 * ActiveDirectoryServerPort, and UseDefaultActiveDirectoryNamingContext with
 * ActiveDirectoryNamingContext. The class stores both members of each pair as given and checks no
 * relation between them. All 26 values are set through the constructor and exposed read-only.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// There are twenty-six positional parameters: eleven string, nine bool?, three int?, two
        /// enums and one certificate criteria. Adjacent arguments of the same type can be swapped
        /// without a compile error, so keep call sites in this exact order.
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
            IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            AutoProvisioningApplicationId = autoProvisioningApplicationId;
            ServerVersion = serverVersion;
            ServerName = serverName;
            ServerPort = serverPort;
            ListenPort = listenPort;
            // This holds search criteria, not a loaded certificate, and null is accepted.
            Certificate = certificate;
            IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            LookupServerAddress = lookupServerAddress;
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter is isActiveDirectoryRestrictByGroupEnabled, but the property adds
            // "Membership". Renaming one does not rename the other.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // localServerHostName becomes LocalServerHostname, with a lower-case n.
            LocalServerHostname = localServerHostName;
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            // GroupChatSdkLoggingEnabled is the last parameter but is declared third among the
            // properties below. Order here does not matter because each property is set by name.
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled { get; private set; }

        public string AutoProvisioningApplicationId { get; private set; }

        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        public UcmaServerVersion? ServerVersion { get; private set; }

        public string ServerName { get; private set; }

        /// <summary>
        /// ServerPort, ListenPort and ActiveDirectoryServerPort are nullable ints with no range
        /// check, so zero, negatives or values above 65535 are stored unchanged.
        /// </summary>
        public int? ServerPort { get; private set; }

        public int? ListenPort { get; private set; }

        public CertificateSearchCriteria Certificate { get; private set; }

        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

        public string LookupServerAddress { get; private set; }

        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        public string ActiveDirectoryForestName { get; private set; }

        public string ActiveDirectoryServerName { get; private set; }

        /// <summary>
        /// This switch and ActiveDirectoryServerPort are independent, so both can be set at once.
        /// The class does not choose between them.
        /// </summary>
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
