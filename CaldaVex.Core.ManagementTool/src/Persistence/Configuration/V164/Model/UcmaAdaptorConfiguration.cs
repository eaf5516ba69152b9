/*
 * Carries the UCMA adaptor settings. These cover auto-provisioning, the target server version,
 * name and port, the local listen port and certificate, and group chat auto-provisioning with its
 * lookup server. They also cover Active Directory discovery, connection, search and
 * group-restriction options, the local preferences directory and host name, and debug transport
 * options. Value types are nullable and reference types may be null, so every setting can be
 * absent. The class validates nothing and keeps no rule between related values, such as a flag and
 * the value it enables. Setters are private, so all values come from the constructor.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// There are twenty-six positional parameters with many adjacent bool?, string and int?
        /// values. Swapping two of the same type still compiles, so callers must keep this exact
        /// order.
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
            this.IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            this.AutoProvisioningApplicationId = autoProvisioningApplicationId;
            this.ServerVersion = serverVersion;
            this.ServerName = serverName;
            this.ServerPort = serverPort;
            this.ListenPort = listenPort;
            this.Certificate = certificate;
            this.IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            this.LookupServerAddress = lookupServerAddress;
            // The Active Directory block is stored as independent values. Autodiscovery, forest
            // and server name are not checked against each other.
            this.IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            this.ActiveDirectoryForestName = activeDirectoryForestName;
            this.ActiveDirectoryServerName = activeDirectoryServerName;
            // Each UseDefault flag and its explicit value, port or naming context, are stored
            // independently. Both may be set at once, and this class does not choose between them.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter name says RestrictByGroup, while the property name says
            // RestrictByGroupMembership. This is the same setting.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // The parameter localServerHostName maps to the property LocalServerHostname, which
            // uses a lowercase n.
            this.LocalServerHostname = localServerHostName;
            // The debug settings are a flag, whether the debug transport is secure, and the SIP
            // authentication protocol to use. They are stored with no dependency between them.
            this.IsDebugEnabled = isDebugEnabled;
            this.IsDebugTransportSecure = isDebugTransportSecure;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled { get; private set; }
        
        public string AutoProvisioningApplicationId { get; private set; }
        
        /// <summary>
        /// This property is declared early but is the last constructor parameter. Declaration order
        /// does not follow constructor order.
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
