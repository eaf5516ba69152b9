/*
 * Holds the UCMA adaptor settings: auto provisioning, the target server's version, name, ports and
 * certificate lookup, group chat options, Active Directory discovery and connection details, a
 * local preferences directory and debug transport options. The constructor takes twenty-three
 * arguments and copies each to a property with no checks, so every one may be null.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// The last parameter, groupChatSdkLoggingEnabled, fills a Mandatory property even though
        /// it comes after all the optional values, so positional callers must keep it at the end.
        /// </summary>
        public UcmaAdaptorConfiguration(
            Boolean? isAutoProvisioningEnabled,
            String autoProvisioningApplicationId,
            UcmaServerVersion? serverVersion,
            string serverName,
            int? serverPort,
            int? listenPort,
            CertificateSearchCriteria certificate,
            Boolean? isGroupChatAutoProvisioningEnabled,
            String lookupServerAddress,
            Boolean? isActiveDirectoryAutodiscoveryEnabled,
            String activeDirectoryForestName,
            String activeDirectoryServerName,
            Boolean? useDefaultActiveDirectoryServerPort,
            int? activeDirectoryServerPort,
            Boolean? useDefaultActiveDirectoryNamingContext,
            String activeDirectoryNamingContext,
            String activeDirectorySearchFilter,
            String activeDirectoryDefaultDomain,
            String localPreferencesRepositoryDirectory,
            Boolean? isDebugEnabled,
            Boolean? isDebugTransportSecure,
            SipAuthenticationProtocol? debugAuthenticationProtocol,
            Boolean? groupChatSdkLoggingEnabled)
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
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        #region Mandatory

        /// <summary>
        /// These values are nullable like the optional ones despite the region name, so null is
        /// possible here too.
        /// </summary>
        public Boolean? IsAutoProvisioningEnabled { get; private set; }

        public String AutoProvisioningApplicationId { get; private set; }

        public Boolean? GroupChatSdkLoggingEnabled { get; private set; }

        #endregion

        #region Optional

        public UcmaServerVersion? ServerVersion { get; private set; }
        public String ServerName { get; private set; }
        /// <summary>
        /// ServerPort and ListenPort are two distinct nullable ports. Nothing here checks that they
        /// differ or lie in the valid TCP range.
        /// </summary>
        public int? ServerPort { get; private set; }
        public int? ListenPort { get; private set; }
        public CertificateSearchCriteria Certificate { get; private set; }

        public Boolean? IsGroupChatAutoProvisioningEnabled { get; private set; }
        
        public String LookupServerAddress { get; private set; }


        /// <summary>
        /// The Active Directory values come in flag-and-value pairs:
        /// UseDefaultActiveDirectoryServerPort with ActiveDirectoryServerPort, and
        /// UseDefaultActiveDirectoryNamingContext with ActiveDirectoryNamingContext. Both members
        /// of each pair are stored whatever the flag says, so the reader decides which one applies.
        /// </summary>
        public Boolean? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }
        /// <summary>
        /// The forest name and server name are stored next to the autodiscovery switch and are not
        /// cleared when autodiscovery is on.
        /// </summary>
        public String ActiveDirectoryForestName { get; private set; }
        public String ActiveDirectoryServerName { get; private set; }
        public Boolean? UseDefaultActiveDirectoryServerPort { get; private set; }
        public int? ActiveDirectoryServerPort { get; private set; }
        public Boolean? UseDefaultActiveDirectoryNamingContext { get; private set; }
        public String ActiveDirectoryNamingContext { get; private set; }
        public String ActiveDirectorySearchFilter { get; private set; }
        public String ActiveDirectoryDefaultDomain { get; private set; }

        public String LocalPreferencesRepositoryDirectory { get; private set; }

        /// <summary>
        /// The three debug values are independent. IsDebugTransportSecure and
        /// DebugAuthenticationProtocol keep whatever was passed even when IsDebugEnabled is false
        /// or null.
        /// </summary>
        public Boolean? IsDebugEnabled { get; private set; }
        public Boolean? IsDebugTransportSecure { get; private set; }
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }

        #endregion
    }
}
