/*
 * Holds the settings for the UCMA adaptor: the server connection and local listen port with a
 * certificate lookup, auto-provisioning, Active Directory discovery and lookup options, local
 * paths and host name, and debug and logging switches. Every member is a nullable value type or a
 * reference, assigned only in the constructor and not checked there. Null therefore travels
 * through unchanged, and any defaulting belongs to the code that reads this object.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
{
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// There are twenty-seven arguments, including runs of the same type such as serverPort and
        /// listenPort or the string Active Directory fields. A swapped positional argument still
        /// compiles, so pass arguments by name when changing calls.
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
                                           bool? groupChatSdkLoggingEnabled,
                                           bool? isConversationHistoryEnabled
            )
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
            // The autodiscovery flag and the explicit forest and server names are stored side by
            // side; nothing here clears the names when autodiscovery is on.
            IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            ActiveDirectoryForestName = activeDirectoryForestName;
            ActiveDirectoryServerName = activeDirectoryServerName;
            // Each use-default flag is stored beside the explicit value it would replace, and both
            // are kept even when the flag is true. For example,
            // UseDefaultActiveDirectoryServerPort true with a port also supplied leaves both
            // readable, so the consumer decides which applies.
            UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            ActiveDirectoryServerPort = activeDirectoryServerPort;
            UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The argument isActiveDirectoryRestrictByGroupEnabled fills
            // IsActiveDirectoryRestrictByGroupMembershipEnabled. The names differ, so search for
            // both when tracing this setting, and note that the restricted-group name is kept even
            // when the flag is off.
            IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // localServerHostName becomes LocalServerHostname, with a lower-case n.
            LocalServerHostname = localServerHostName;
            IsDebugEnabled = isDebugEnabled;
            IsDebugTransportSecure = isDebugTransportSecure;
            DebugAuthenticationProtocol = debugAuthenticationProtocol;
            GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
            IsConversationHistoryEnabled = isConversationHistoryEnabled;
        }

        /// <summary>
        /// This property is declared first but is the last constructor argument, so property order
        /// is no guide to argument position.
        /// </summary>
        public bool? IsConversationHistoryEnabled { get; private set; }

        public bool? IsAutoProvisioningEnabled { get; private set; }

        public string AutoProvisioningApplicationId { get; private set; }

        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        public UcmaServerVersion? ServerVersion { get; private set; }

        public string ServerName { get; private set; }

        public int? ServerPort { get; private set; }

        public int? ListenPort { get; private set; }

        /// <summary>
        /// Holds search criteria only; the certificate itself is located by whoever reads them.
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

        /// <summary>
        /// The three debug values are independent here: a secure-transport flag or authentication
        /// protocol is kept even when IsDebugEnabled is false or null.
        /// </summary>
        public bool? IsDebugEnabled { get; private set; }

        public bool? IsDebugTransportSecure { get; private set; }

        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
