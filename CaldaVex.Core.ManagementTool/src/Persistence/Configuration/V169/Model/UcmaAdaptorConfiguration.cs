/*
 * Holds the UCMA adaptor settings as one object: auto provisioning; the server to connect to and
 * the local listen port with its certificate search criteria; group chat auto provisioning; a
 * lookup server address; Active Directory discovery, connection, search and group restriction
 * settings; local preferences storage and host name; and debug options. Properties are assigned
 * only by the constructor in the code shown. Every value type is nullable, and nothing is
 * validated or defaulted.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Original 16.9.21 (1) model changed to hide the configuration file details in the persistence layer.
    /// </summary>
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Twenty-six arguments are taken by position. Adjacent values of the same type swap
        /// silently: serverPort and listenPort, forest and server names, and the naming context,
        /// search filter and default domain strings.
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
            Certificate = certificate;
            IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            LookupServerAddress = lookupServerAddress;
            // IsActiveDirectoryAutodiscoveryEnabled is stored alongside the explicit forest and
            // server names, and nothing here clears one when the other is set.
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            // Each use-default flag and its explicit value are stored side by side without
            // cross-checks. ActiveDirectoryServerPort may hold a value while
            // UseDefaultActiveDirectoryServerPort is true, and the same holds for the naming
            // context pair.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The isActiveDirectoryRestrictByGroupEnabled argument feeds the longer-named
            // IsActiveDirectoryRestrictByGroupMembershipEnabled, and localServerHostName below
            // feeds LocalServerHostname.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            LocalServerHostname = localServerHostName;
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            // groupChatSdkLoggingEnabled is the last argument, but GroupChatSdkLoggingEnabled is
            // declared third among the properties. Declaration order is no guide to constructor
            // order.
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled { get; private set; }
        public string AutoProvisioningApplicationId { get; private set; }
        public bool? GroupChatSdkLoggingEnabled { get; private set; }
        public UcmaServerVersion? ServerVersion { get; private set; }
        public string ServerName { get; private set; }
        public int? ServerPort { get; private set; }
        public int? ListenPort { get; private set; }
        /// <summary>
        /// Certificate is a CertificateSearchCriteria, not a loaded certificate. It holds only the
        /// find value, find type, store location and store name.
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
        public string ActiveDirectorySearchFilter { get; private set; }
        public string ActiveDirectoryDefaultDomain { get; private set; }
        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; private set; }
        public string ActiveDirectoryRestrictedGroupDistinguishedName { get; private set; }
        public string LocalPreferencesRepositoryDirectory { get; private set; }
        public string LocalServerHostname { get; private set; }
        public bool? IsDebugEnabled { get; private set; }
        public bool? IsDebugTransportSecure { get; private set; }
        /// <summary>
        /// IsDebugEnabled, IsDebugTransportSecure and DebugAuthenticationProtocol are independent
        /// nullable values, so a protocol may be stored while IsDebugEnabled is false.
        /// </summary>
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
