/*
 * Holds the UCMA adaptor settings. These cover auto-provisioning, the server to connect to, the
 * local listen port and certificate, group chat provisioning and the lookup server. They also
 * cover Active Directory discovery, connection and search options, group-based restriction, local
 * preference directories, debug transport options, conversation history switches and Exchange Web
 * Services discovery. Unlike the sibling classes with private setters, every property here is
 * getter-only, so it can be assigned only in the constructor and is fixed afterwards. Values are
 * nullable and stored as given, with no defaults or checks.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// There are thirty-four positional parameters, most of them bool?, int? or string, so two
        /// swapped arguments of the same type compile without error. Callers must follow this
        /// order, which the body also follows.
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
                                        int? activeDirectoryTimeout,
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
                                        bool? groupChatSdkLoggingEnabled,
                                        bool? isConversationHistorySavingEnabled,
                                        bool? isConversationHistoryLoadingEnabled,
                                        string customPreferencesRepositoryDirectory,
                                        bool? isAutodiscoverExchangeWebServicesEnabled,
                                        bool? useDefaultExchangeAutodiscoverUrls,
                                        IEnumerable<string> exchangeAutodiscoverUrls,
                                        string exchangeWebServicesUrl)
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
            // The use-default switch and the explicit port are both stored. Nothing here chooses
            // between them, so ActiveDirectoryServerPort is kept even when
            // UseDefaultActiveDirectoryServerPort is true.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            // No unit is given for the timeout, and no range check is made.
            ActiveDirectoryTimeout = activeDirectoryTimeout;
            // The naming context follows the same pattern as the port: the use-default switch and
            // the explicit value are both kept.
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter isActiveDirectoryRestrictByGroupEnabled feeds the property
            // IsActiveDirectoryRestrictByGroupMembershipEnabled. The names differ, so search by
            // either one when tracing this value.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // The localServerHostName parameter becomes LocalServerHostname, with a lower-case n.
            LocalServerHostname = localServerHostName;
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
            IsConversationHistorySavingEnabled = isConversationHistorySavingEnabled;
            IsConversationHistoryLoadingEnabled = isConversationHistoryLoadingEnabled;
            CustomPreferencesRepositoryDirectory = customPreferencesRepositoryDirectory;
            IsAutodiscoverExchangeWebServicesEnabled = isAutodiscoverExchangeWebServicesEnabled;
            // As with the Active Directory pairs, the use-default switch and the explicit URL list
            // are both kept. The list is stored by reference without being enumerated.
            UseDefaultExchangeAutodiscoverUrls = useDefaultExchangeAutodiscoverUrls;
            ExchangeAutodiscoverUrls = exchangeAutodiscoverUrls;
            ExchangeWebServicesUrl = exchangeWebServicesUrl;
        }

        /// <summary>
        /// The two conversation history switches are declared first, ahead of the "General" group,
        /// although the constructor assigns them near the end.
        /// </summary>
        public bool? IsConversationHistoryLoadingEnabled { get; }
        public bool? IsConversationHistorySavingEnabled { get; }

        // General

        public bool? IsAutoProvisioningEnabled { get; }
        public string AutoProvisioningApplicationId { get; }
        public bool? GroupChatSdkLoggingEnabled { get; }

        public UcmaServerVersion? ServerVersion { get; }
        public string ServerName { get; }
        public int? ServerPort { get; }
        public int? ListenPort { get; }
        /// <summary>
        /// The certificate is held as search criteria, not as a loaded certificate, so no store is
        /// opened when this object is built.
        /// </summary>
        public CertificateSearchCriteria Certificate { get; }

        public bool? IsGroupChatAutoProvisioningEnabled { get; }
        public string LookupServerAddress { get; }

        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; }
        public string ActiveDirectoryForestName { get; }
        public string ActiveDirectoryServerName { get; }
        public bool? UseDefaultActiveDirectoryServerPort { get; }
        public int? ActiveDirectoryServerPort { get; }
        public int? ActiveDirectoryTimeout { get; }
        public bool? UseDefaultActiveDirectoryNamingContext { get; }
        public string ActiveDirectoryNamingContext { get; }
        public string ActiveDirectorySearchFilter { get; }
        public string ActiveDirectoryDefaultDomain { get; }

        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; }
        public string ActiveDirectoryRestrictedGroupDistinguishedName { get; }

        public string LocalPreferencesRepositoryDirectory { get; }
        public string LocalServerHostname { get; }

        /// <summary>
        /// The debug transport security and authentication protocol are stored independently of
        /// IsDebugEnabled; nothing here clears them when debugging is off.
        /// </summary>
        public bool? IsDebugEnabled { get; }
        public bool? IsDebugTransportSecure { get; }
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; }

        public string CustomPreferencesRepositoryDirectory { get; }

        // Exchange Web Services

        public bool? IsAutodiscoverExchangeWebServicesEnabled { get; }
        public bool? UseDefaultExchangeAutodiscoverUrls { get; }
        public IEnumerable<string> ExchangeAutodiscoverUrls { get; }
        public string ExchangeWebServicesUrl { get; }
    }
}
