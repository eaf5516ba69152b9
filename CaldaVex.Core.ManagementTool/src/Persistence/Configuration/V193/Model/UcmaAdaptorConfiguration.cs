/*
 * Holds the UCMA adaptor section: auto-provisioning, the server version, name and ports, the
 * adaptor certificate, a lookup server, Active Directory discovery and filtering, preference and
 * cache directories, untrusted-connection options, conversation-history flags, Exchange Web
 * Services discovery, session timeouts and away behaviour. Several settings come in pairs, a "use
 * default" flag next to an explicit value, and both halves are always stored; choosing between
 * them is left to whoever reads this object. Value types are nullable so each setting can be
 * absent, and no value is validated or defaulted here.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Takes thirty-seven positional parameters, with long runs of bool?, int? and string, so a
        /// misordered call still compiles; named arguments are the practical guard.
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
            int? activeDirectoryTimeout,
            bool? useDefaultActiveDirectoryNamingContext,
            string activeDirectoryNamingContext,
            string activeDirectorySearchFilter,
            string activeDirectoryDefaultDomain,
            bool? isActiveDirectoryRestrictByGroupEnabled,
            string activeDirectoryRestrictedGroupDistinguishedName,
            string localPreferencesRepositoryDirectory,
            string localServerHostName,
            bool? useUntrustedConnection,
            bool? isUntrustedConnectionTransportSecurityDisabled,
            SipAuthenticationProtocol? untrustedConnectionAuthenticationProtocol,
            bool? isConversationHistorySavingEnabled,
            bool? isConversationHistoryLoadingEnabled,
            string customPreferencesRepositoryDirectory,
            bool? isAutodiscoverExchangeWebServicesEnabled,
            bool? useDefaultExchangeAutodiscoverUrls,
            IEnumerable<string> exchangeAutodiscoverUrls,
            string exchangeWebServicesUrl,
            string privateFileTransferCacheDirectory,
            int? idleSessionTimeout,
            int? awaySessionTimeout,
            bool? declineIncomingConversationsWhileAway)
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
            // The autodiscovery flag and the explicit forest and server names are all kept; an
            // enabled flag does not blank the names.
            this.IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            this.ActiveDirectoryForestName = activeDirectoryForestName;
            this.ActiveDirectoryServerName = activeDirectoryServerName;
            // Paired settings: UseDefaultActiveDirectoryServerPort with ActiveDirectoryServerPort,
            // UseDefaultActiveDirectoryNamingContext with ActiveDirectoryNamingContext, and
            // UseDefaultExchangeAutodiscoverUrls with ExchangeAutodiscoverUrls; each explicit
            // value is kept even when its flag says to use the default.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            // The timeout is stored without a unit conversion or range check.
            this.ActiveDirectoryTimeout = activeDirectoryTimeout;
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter isActiveDirectoryRestrictByGroupEnabled becomes
            // IsActiveDirectoryRestrictByGroupMembershipEnabled, and localServerHostName below
            // becomes LocalServerHostname; search by both names when tracing a value.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            // The distinguished name is kept even when group restriction is off.
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            this.LocalServerHostname = localServerHostName;
            // The untrusted-connection group is UseUntrustedConnection, the
            // transport-security-disabled flag and the SIP authentication protocol; the latter two
            // are stored even when the first is false or null.
            this.UseUntrustedConnection = useUntrustedConnection;
            this.IsUntrustedConnectionTransportSecurityDisabled = isUntrustedConnectionTransportSecurityDisabled;
            this.UntrustedConnectionAuthenticationProtocol = untrustedConnectionAuthenticationProtocol;
            // Saving and loading of conversation history are separate flags, so either can be on
            // without the other.
            this.IsConversationHistorySavingEnabled = isConversationHistorySavingEnabled;
            this.IsConversationHistoryLoadingEnabled = isConversationHistoryLoadingEnabled;
            this.CustomPreferencesRepositoryDirectory = customPreferencesRepositoryDirectory;
            this.IsAutodiscoverExchangeWebServicesEnabled = isAutodiscoverExchangeWebServicesEnabled;
            this.UseDefaultExchangeAutodiscoverUrls = useDefaultExchangeAutodiscoverUrls;
            // The URL list is kept as the enumerable passed in, not copied or checked for
            // well-formed URLs.
            this.ExchangeAutodiscoverUrls = exchangeAutodiscoverUrls;
            this.ExchangeWebServicesUrl = exchangeWebServicesUrl;
            this.PrivateFileTransferCacheDirectory = privateFileTransferCacheDirectory;
            // The idle and away timeouts are stored as raw integers with no unit or ordering rule
            // between them.
            this.IdleSessionTimeout = idleSessionTimeout;
            this.AwaySessionTimeout = awaySessionTimeout;
            this.DeclineIncomingConversationsWhileAway = declineIncomingConversationsWhileAway;
        }

        /// <summary>
        /// The properties are declared in a different order from the constructor parameters; match
        /// them by name when editing either list.
        /// </summary>
        public bool? IsConversationHistoryLoadingEnabled
        {
            get;
        }

        public bool? IsConversationHistorySavingEnabled
        {
            get;
        }

        public bool? IsAutoProvisioningEnabled
        {
            get;
        }

        public string AutoProvisioningApplicationId
        {
            get;
        }

        public UcmaServerVersion? ServerVersion
        {
            get;
        }

        public string ServerName
        {
            get;
        }

        public int? ServerPort
        {
            get;
        }

        public int? ListenPort
        {
            get;
        }

        /// <summary>
        /// This is the only certificate in the section and is described by search criteria, not by
        /// a loaded certificate.
        /// </summary>
        public CertificateSearchCriteria Certificate 
        {
            get;
        }

        public bool? IsGroupChatAutoProvisioningEnabled
        {
            get;
        }

        public string LookupServerAddress
        {
            get;
        }

        public bool? IsActiveDirectoryAutodiscoveryEnabled
        {
            get;
        }

        public string ActiveDirectoryForestName
        {
            get;
        }

        public string ActiveDirectoryServerName
        {
            get;
        }

        public bool? UseDefaultActiveDirectoryServerPort
        {
            get;
        }

        public int? ActiveDirectoryServerPort
        {
            get;
        }

        public int? ActiveDirectoryTimeout
        {
            get;
        }

        public bool? UseDefaultActiveDirectoryNamingContext
        {
            get;
        }

        public string ActiveDirectoryNamingContext
        {
            get;
        }

        public string ActiveDirectorySearchFilter
        {
            get;
        }

        public string ActiveDirectoryDefaultDomain
        {
            get;
        }

        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled
        {
            get;
        }

        public string ActiveDirectoryRestrictedGroupDistinguishedName
        {
            get;
        }

        public string LocalPreferencesRepositoryDirectory
        {
            get;
        }

        public string PrivateFileTransferCacheDirectory
        {
            get;
        }

        public string LocalServerHostname
        {
            get;
        }

        public bool? UseUntrustedConnection
        {
            get;
        }

        public bool? IsUntrustedConnectionTransportSecurityDisabled
        {
            get;
        }

        public SipAuthenticationProtocol? UntrustedConnectionAuthenticationProtocol
        {
            get;
        }

        public string CustomPreferencesRepositoryDirectory
        {
            get;
        }

        public bool? IsAutodiscoverExchangeWebServicesEnabled
        {
            get;
        }

        public bool? UseDefaultExchangeAutodiscoverUrls
        {
            get;
        }

        public IEnumerable<string> ExchangeAutodiscoverUrls
        {
            get;
        }

        public string ExchangeWebServicesUrl
        {
            get;
        }

        public int? IdleSessionTimeout
        {
            get;
        }

        public int? AwaySessionTimeout
        {
            get;
        }

        public bool? DeclineIncomingConversationsWhileAway
        {
            get;
        }
    }
}
