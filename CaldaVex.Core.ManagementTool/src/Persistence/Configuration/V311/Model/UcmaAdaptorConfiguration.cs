/*
 * Holds the UCMA adaptor settings fixed at construction. These cover auto-provisioning, the
 * server's version, name and ports with certificate criteria, and group chat lookup. They also
 * cover Active Directory discovery, connection and filtering, a local preferences directory, and
 * debug and logging switches. Nothing is validated or defaulted here; each value is stored exactly
 * as passed.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// All twenty-five arguments are positional, and many neighbours share a type (bool? flags,
        /// String names, int? ports). Swapping two of them still compiles and silently stores the
        /// wrong setting.
        /// </summary>
        public UcmaAdaptorConfiguration(
            bool? isAutoProvisioningEnabled,
            String autoProvisioningApplicationId,
            UcmaServerVersion? serverVersion,
            String serverName,
            int? serverPort,
            int? listenPort,
            CertificateSearchCriteria certificate,
            bool? isGroupChatAutoProvisioningEnabled,
            String lookupServerAddress,
            bool? isActiveDirectoryAutodiscoveryEnabled,
            String activeDirectoryForestName,
            String activeDirectoryServerName,
            bool? useDefaultActiveDirectoryServerPort,
            int? activeDirectoryServerPort,
            bool? useDefaultActiveDirectoryNamingContext,
            String activeDirectoryNamingContext,
            String activeDirectorySearchFilter,
            String activeDirectoryDefaultDomain,
            bool? isActiveDirectoryRestrictByGroupEnabled,
            String activeDirectoryRestrictedGroupDistinguishedName,
            String localPreferencesRepositoryDirectory,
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
            // The autodiscovery flag is stored alongside the explicit forest and server names.
            // Both are kept regardless of the flag's value.
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            // The default-port flag and the explicit port are stored independently; the explicit
            // port is not cleared when the flag is true. The naming context pair that follows
            // works the same way.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter isActiveDirectoryRestrictByGroupEnabled is exposed under the longer
            // name IsActiveDirectoryRestrictByGroupMembershipEnabled.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            // The restricted group distinguished name is kept whether or not group restriction is
            // enabled.
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // The debug transport flag and authentication protocol are stored even when
            // IsDebugEnabled is false or null.
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        public bool? IsAutoProvisioningEnabled { get; private set; }

        public String AutoProvisioningApplicationId { get; private set; }

        /// <summary>
        /// Declared near the top, but its value arrives as the last constructor argument.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        public UcmaServerVersion? ServerVersion { get; private set; }

        public String ServerName { get; private set; }

        public int? ServerPort { get; private set; }

        public int? ListenPort { get; private set; }

        public CertificateSearchCriteria Certificate { get; private set; }

        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

        public String LookupServerAddress { get; private set; }

        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        public String ActiveDirectoryForestName { get; private set; }

        public String ActiveDirectoryServerName { get; private set; }

        public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

        public int? ActiveDirectoryServerPort { get; private set; }

        public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }

        public String ActiveDirectoryNamingContext { get; private set; }

        public String ActiveDirectorySearchFilter { get; private set; }

        public String ActiveDirectoryDefaultDomain { get; private set; }

        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; private set; }

        public String ActiveDirectoryRestrictedGroupDistinguishedName { get; private set; }

        public String LocalPreferencesRepositoryDirectory { get; private set; }

        public bool? IsDebugEnabled { get; private set; }

        public bool? IsDebugTransportSecure { get; private set; }

        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
