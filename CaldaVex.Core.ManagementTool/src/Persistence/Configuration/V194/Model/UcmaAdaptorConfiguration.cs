namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides configuration data read in from a local configuration file for the UCMA adaptor.
	/// </summary>
	internal sealed class UcmaAdaptorConfiguration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UcmaAdaptorConfiguration"/> class.
		/// </summary>
		/// <param name="isAutoProvisioningEnabled">Whether auto-provisioning is enabled.</param>
		/// <param name="autoProvisioningApplicationId">The SIP resource ID of the auto-provisioning application.</param>
		/// <param name="serverVersion">The version of OCS Management server which is running.</param>
		/// <param name="serverName">The name of the server the UCMA adaptor should connect to.</param>
		/// <param name="serverPort">The port on the OCS Management server the UCMA adaptor should connect to.</param>
		/// <param name="listenPort">The destination port to claim for SIP signalling.</param>
		/// <param name="certificate">Represents the certificate which this endpoint presents when accepting connections.</param>
		/// <param name="isGroupChatAutoProvisioningEnabled">Whether group-chat auto-provisioning is enabled.</param>
		/// <param name="lookupServerAddress">The web address of the host web component.</param>
		/// <param name="isActiveDirectoryAutodiscoveryEnabled">Whether Active Directory auto-discovery is enabled.</param>
		/// <param name="activeDirectoryForestName">The forest of the Active Directory instance which should be used.</param>
		/// <param name="activeDirectoryServerName">The hostname of the Active Directory instance.</param>
		/// <param name="useDefaultActiveDirectoryServerPort">Whether to use the default Active Directory server port.</param>
		/// <param name="activeDirectoryServerPort">The port on which to communicate with the Active Directory instance.</param>
		/// <param name="activeDirectoryTimeout">How long to wait, in seconds, for a search response from Active Directory before timing out.</param>
		/// <param name="useDefaultActiveDirectoryNamingContext">Whether to use the default Active Directory naming context.</param>
		/// <param name="activeDirectoryNamingContext">The Active Directory naming context for Host users.</param>
		/// <param name="activeDirectorySearchFilter">The Active Directory search filter to use when searching for Host users.</param>
		/// <param name="activeDirectoryDefaultDomain">The Active Directory default domain to assume for SIP addresses which do not specify a domain.</param>
		/// <param name="isActiveDirectoryRestrictByGroupEnabled">Whether to indicate whether provisioning and lookup are restricted to a particular group.</param>
		/// <param name="activeDirectoryRestrictedGroupDistinguishedName">The distinguished name of the group to which provisioning and lookup are restricted.</param>
		/// <param name="localPreferencesRepositoryDirectory">The directory containing preferences files which can be used to initialise adaptor instances.</param>
		/// <param name="localServerHostName">
		/// The name by which the local computer is known to UCMA.
		/// Must match part of the Subject Name or one of the Subject Alternative Names of the certificate.
		/// </param>
		/// <param name="useUntrustedConnection">
		/// Whether to use an untrusted connection to the server.
		/// Exposes the UntrustedConnection property of ProvisioningPolicy.
		/// </param>
		/// <param name="isUntrustedConnectionTransportSecurityDisabled">
		/// Whether transport security is disabled when using an untrusted connection.
		/// Only has an effect if UseUntrustedConnection is true.
		/// </param>
		/// <param name="untrustedConnectionAuthenticationProtocol">
		/// The authentication protocol to use when using an untrusted connection.
		/// Only has an effect if UseUntrustedConnection is true.
		/// </param>
		/// <param name="isConversationHistorySavingEnabled">Whether archiving of conversation data should be enabled.</param>
		/// <param name="isConversationHistoryLoadingEnabled">Whether archived conversation data should be exposed in reporting.</param>
		/// <param name="customPreferencesRepositoryDirectory">The directory in which the user's UCMA preferences file can be found.</param>
		/// <param name="isAutodiscoverExchangeWebServicesEnabled">Whether auto-discovery of Exchange Web Services should be enabled.</param>
		/// <param name="useDefaultExchangeAutodiscoverUrls">Whether to use default Exchange auto-discovery URLs.</param>
		/// <param name="exchangeAutodiscoverUrls">The URLs at which to auto-discover Exchange Web Services instances.</param>
		/// <param name="exchangeWebServicesUrl">The URL at which the Exchange Web Services instance should be found.</param>
		/// <param name="privateFileTransferCacheDirectory">The directory in which to create files for incoming file-transfers.</param>
		/// <param name="idleSessionTimeout">The time, in minutes, that an inactive session can remain open before being closed due to a lack of user activity.</param>
		/// <param name="awaySessionTimeout">The time, in minutes, that a session can remain idle with an away status before being closed.</param>
		/// <param name="declineIncomingConversationsWhileAway">Whether to decline any conversation requests made to the bridge facility during periods of inactivity.</param>
		/// <param name="useMultipleGroupChatPools">Whether to use alternative group-chat pools if one group-chat pool is overloaded.</param>
		/// <param name="poolAddresses">The addresses of group chat pools to use.</param>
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
			bool? declineIncomingConversationsWhileAway,
			bool? useMultipleGroupChatPools,
			IEnumerable<string> poolAddresses)
		{
			// Every value is nullable, so null means the setting was absent from the file; the
			// values are stored as given, with no defaults, checks or copies made here.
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
			this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
			this.ActiveDirectoryServerPort = activeDirectoryServerPort;
			this.ActiveDirectoryTimeout = activeDirectoryTimeout;
			this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
			this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
			this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
			this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
			// The parameter is isActiveDirectoryRestrictByGroupEnabled, but the property is
			// IsActiveDirectoryRestrictByGroupMembershipEnabled, so a search for one name will not
			// find the other.
			this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
			this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
			this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
			// The parameter spells HostName, but the property spells Hostname.
			this.LocalServerHostname = localServerHostName;
			this.UseUntrustedConnection = useUntrustedConnection;
			this.IsUntrustedConnectionTransportSecurityDisabled = isUntrustedConnectionTransportSecurityDisabled;
			this.UntrustedConnectionAuthenticationProtocol = untrustedConnectionAuthenticationProtocol;
			this.IsConversationHistorySavingEnabled = isConversationHistorySavingEnabled;
			this.IsConversationHistoryLoadingEnabled = isConversationHistoryLoadingEnabled;
			this.CustomPreferencesRepositoryDirectory = customPreferencesRepositoryDirectory;
			this.IsAutodiscoverExchangeWebServicesEnabled = isAutodiscoverExchangeWebServicesEnabled;
			this.UseDefaultExchangeAutodiscoverUrls = useDefaultExchangeAutodiscoverUrls;
			// The sequence is kept by reference rather than copied, so a lazy or mutable source is
			// seen as it is when it is read later.
			this.ExchangeAutodiscoverUrls = exchangeAutodiscoverUrls;
			this.ExchangeWebServicesUrl = exchangeWebServicesUrl;
			this.PrivateFileTransferCacheDirectory = privateFileTransferCacheDirectory;
			this.IdleSessionTimeout = idleSessionTimeout;
			this.AwaySessionTimeout = awaySessionTimeout;
			this.DeclineIncomingConversationsWhileAway = declineIncomingConversationsWhileAway;
			// PoolAddresses is set before UseMultipleGroupChatPools, unlike the parameter order;
			// the order does not matter because each assignment is independent.
			this.PoolAddresses = poolAddresses;
			this.UseMultipleGroupChatPools = useMultipleGroupChatPools;
		}

		/// <summary>
		/// The two conversation-history flags are declared first, out of step with the constructor
		/// order; declaration order has no effect on behaviour.
		/// </summary>
		public bool? IsConversationHistoryLoadingEnabled { get; }

		public bool? IsConversationHistorySavingEnabled { get; }

		public bool? IsAutoProvisioningEnabled { get; }

		public string AutoProvisioningApplicationId { get; }

		/// <summary>
		/// This is null when the file gives no server version, so callers must handle the missing
		/// case rather than assume a default enum value.
		/// </summary>
		public UcmaServerVersion? ServerVersion { get; }

		public string ServerName { get; }

		public int? ServerPort { get; }

		public int? ListenPort { get; }

		/// <summary>
		/// This holds criteria for finding a certificate, not the certificate itself, and it may be
		/// null.
		/// </summary>
		public CertificateSearchCriteria Certificate { get; }

		public bool? IsGroupChatAutoProvisioningEnabled { get; }

		public string LookupServerAddress { get; }

		public bool? IsActiveDirectoryAutodiscoveryEnabled { get; }

		public string ActiveDirectoryForestName { get; }

		public string ActiveDirectoryServerName { get; }

		public bool? UseDefaultActiveDirectoryServerPort { get; }

		public int? ActiveDirectoryServerPort { get; }

		/// <summary>
		/// The value is in seconds, per the constructor documentation.
		/// </summary>
		public int? ActiveDirectoryTimeout { get; }

		public bool? UseDefaultActiveDirectoryNamingContext { get; }

		public string ActiveDirectoryNamingContext { get; }

		public string ActiveDirectorySearchFilter { get; }

		public string ActiveDirectoryDefaultDomain { get; }

		/// <summary>
		/// See the constructor for how the parameter name differs from this property name.
		/// </summary>
		public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; }

		public string ActiveDirectoryRestrictedGroupDistinguishedName { get; }

		public string LocalPreferencesRepositoryDirectory { get; }

		public string PrivateFileTransferCacheDirectory { get; }

		public string LocalServerHostname { get; }

		public bool? UseUntrustedConnection { get; }

		/// <summary>
		/// This only has an effect when UseUntrustedConnection is true, so both must be read
		/// together.
		/// </summary>
		public bool? IsUntrustedConnectionTransportSecurityDisabled { get; }

		/// <summary>
		/// Like the transport flag, this only has an effect when UseUntrustedConnection is true.
		/// </summary>
		public SipAuthenticationProtocol? UntrustedConnectionAuthenticationProtocol { get; }

		public string CustomPreferencesRepositoryDirectory { get; }

		public bool? IsAutodiscoverExchangeWebServicesEnabled { get; }

		public bool? UseDefaultExchangeAutodiscoverUrls { get; }

		/// <summary>
		/// This may be null or empty, and it holds whatever sequence the caller passed in.
		/// </summary>
		public IEnumerable<string> ExchangeAutodiscoverUrls { get; }

		public string ExchangeWebServicesUrl { get; }

		/// <summary>
		/// Both session timeouts are in minutes, unlike the Active Directory timeout, which is in
		/// seconds.
		/// </summary>
		public int? IdleSessionTimeout { get; }

		public int? AwaySessionTimeout { get; }

		public bool? DeclineIncomingConversationsWhileAway { get; }

		public bool? UseMultipleGroupChatPools { get; }

		/// <summary>
		/// This may be null or empty, and it holds whatever sequence the caller passed in.
		/// </summary>
		public IEnumerable<string> PoolAddresses { get; }
	}
}
