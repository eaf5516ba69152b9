
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Contains the configuration for the UCMA adaptor.
	/// </summary>
	internal sealed class UcmaAdaptorConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="UcmaAdaptorConfiguration"/> class.
		/// </summary>
		/// <param name="isAutoProvisioningEnabled">
		/// A value determining whether auto provisioning is enabled for standard communications.
		/// </param>
		/// <param name="autoProvisioningApplicationId">
		/// The application ID to use when provisioning (which should be a new GUID).
		/// </param>
		/// <param name="serverVersion">
		/// The version of LYNC or OCS that we are targeting.
		/// </param>
		/// <param name="serverName">
		/// The server that the UCMA / OCS adaptor will login to.
		/// </param>
		/// <param name="serverPort">
		/// The port on which the server can be found.
		/// </param>
		/// <param name="listenPort">
		/// The port on which the application will run.
		/// </param>
		/// <param name="certificate">
		/// The certificate that will be used to authenticate this adaptor with the UCMA SDK.
		/// </param>
		/// <param name="isGroupChatAutoProvisioningEnabled">
		/// A value determining whether auto provisioning is enabled for group chat.
		/// </param>
		/// <param name="lookupServerAddress">
		/// The lookup server address (FQDN) for the CWA lookup service.
		/// </param>
		/// <param name="isActiveDirectoryAutodiscoveryEnabled">
		/// A value determining whether Active Directory server autodiscovery is enabled.
		/// This will make the system attempt to use other information to find another information.
		/// </param>
		/// <param name="activeDirectoryForestName">
		/// The Active Directory forest that is used to look up other users.
		/// </param>
		/// <param name="activeDirectoryServerName">
		/// The Active Directory server to use.
		/// </param>
		/// <param name="useDefaultActiveDirectoryServerPort">
		/// A value determining whether we should attempt to use a default server port.
		/// </param>
		/// <param name="activeDirectoryServerPort">
		/// The port of the Active Directory server.
		/// </param>
		/// <param name="useDefaultActiveDirectoryNamingContext">
		/// A value determining whether to use a default naming context.
		/// </param>
		/// <param name="activeDirectoryNamingContext">
		/// The Active Directory naming context to use.
		/// </param>
		/// <param name="allowMultipleActiveDirectoryLogOnForests">
		/// A value determining whether we should allow multiple Active Directory log on forests.
		/// </param>
		/// <param name="activeDirectorySearchFilter">
		/// The filter we should use when searching Active Directory.
		/// </param>
		/// <param name="activeDirectoryDefaultDomain">
		/// The default domain when signing in using Active Directory.
		/// </param>
		/// <param name="localPreferencesRepositoryDirectory">
		/// The local preferences repository directory to use.
		/// </param>
		/// <param name="isDebugEnabled">
		/// Value determining whether debug logging is enabled in the UCMA adaptor.
		/// </param>
		/// <param name="groupChatSdkLoggingEnabled">
		/// Value determining whether group chat SDK logging is enabled in the UCMA adaptor.
		/// </param>
		/// <param name="debugTransportType">
		/// The debug transport type to use for debugging. e.g. TCP, TLS.
		/// </param>
		/// <param name="debugAuthenticationProtocol">
		/// The debug authentication protocol to use for debugging. e.g. Negotiate, Kerberos.
		/// </param>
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
			bool? allowMultipleActiveDirectoryLogOnForests,
			string activeDirectorySearchFilter,
			string activeDirectoryDefaultDomain,
			string localPreferencesRepositoryDirectory,
			bool? isDebugEnabled,
			TransportType? debugTransportType,
			SipAuthenticationProtocol? debugAuthenticationProtocol,
			bool? groupChatSdkLoggingEnabled)
		{
			// All values are stored as given. The default port and naming context flags are not
			// checked against the explicit port and context, so both may be set at once.
			this.IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
			this.AutoProvisioningApplicationId = autoProvisioningApplicationId;
			this.ServerVersion = serverVersion;
			this.ServerName = serverName;
			this.ServerPort = serverPort;
			this.ListenPort = listenPort;
			// The certificate criteria may be null. No search is run here.
			this.Certificate = certificate;
			this.IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
			this.LookupServerAddress = lookupServerAddress;
			this.IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
			this.ActiveDirectoryForestName = activeDirectoryForestName;
			this.ActiveDirectoryServerName = activeDirectoryServerName;
			this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
			this.ActiveDirectoryServerPort = activeDirectoryServerPort;
			this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
			this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
			this.AllowMultipleActiveDirectoryLogOnForests = allowMultipleActiveDirectoryLogOnForests;
			this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
			this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
			this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
			this.IsDebugEnabled = isDebugEnabled;
			// The debug transport and protocol are kept whether or not debug is enabled.
			this.DebugTransportType = debugTransportType;
			this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
			this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets a value determining whether auto provisioning is enabled for standard communications.
		/// </summary>
		public bool? IsAutoProvisioningEnabled { get; private set; }

		/// <summary>
		/// Gets the application ID to use when provisioning (which should be a new GUID).
		/// </summary>
		public string AutoProvisioningApplicationId { get; private set; }

		/// <summary>
		/// Value determining whether group chat SDK logging is enabled in the UCMA adaptor.
		/// </summary>
		public bool? GroupChatSdkLoggingEnabled { get; private set; }

		/// <summary>
		/// Gets the version of LYNC or OCS that we are targeting.
		/// </summary>
		public UcmaServerVersion? ServerVersion { get; private set; }

		/// <summary>
		/// Gets the server that the UCMA / OCS adaptor will login to.
		/// </summary>
		public string ServerName { get; private set; }

		/// <summary>
		/// Gets the port on which the server can be found.
		/// </summary>
		public int? ServerPort { get; private set; }

		/// <summary>
		/// Gets the port on which the application will run.
		/// </summary>
		public int? ListenPort { get; private set; }

		/// <summary>
		/// Gets the certificate values that will be used to authenticate this adaptor with the UCMA SDK.
		/// </summary>
		public CertificateSearchCriteria Certificate { get; private set; }

		/// <summary>
		/// Gets a value determining whether auto provisioning is enabled for group chat.
		/// </summary>
		public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }

		/// <summary>
		/// Gets the lookup server address (FQDN) for the CWA lookup service.
		/// </summary>
		public string LookupServerAddress { get; private set; }

		/// <summary>
		/// Gets a value determining whether Active Directory server autodiscovery is enabled.
		/// This will make the system attempt to use other information to find another information.
		/// </summary>
		public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

		/// <summary>
		/// Gets the Active Directory forest that is used to look up other users.
		/// </summary>
		public string ActiveDirectoryForestName { get; private set; }

		/// <summary>
		/// Gets the Active Directory server to use.
		/// </summary>
		public string ActiveDirectoryServerName { get; private set; }

		/// <summary>
		/// Gets a value determining whether we should attempt to use a default server port.
		/// </summary>
		public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

		/// <summary>
		/// Gets the port of the Active Directory server.
		/// </summary>
		public int? ActiveDirectoryServerPort { get; private set; }

		/// <summary>
		/// Gets a value determining whether to use a default naming context.
		/// </summary>
		public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }

		/// <summary>
		/// The Active Directory naming context to use.
		/// </summary>
		public string ActiveDirectoryNamingContext { get; private set; }

		/// <summary>
		/// Gets a value determining whether we should allow multiple Active Directory log on forests.
		/// </summary>
		public bool? AllowMultipleActiveDirectoryLogOnForests { get; private set; }

		/// <summary>
		/// Gets the filter we should use when searching Active Directory.
		/// </summary>
		public string ActiveDirectorySearchFilter { get; private set; }

		/// <summary>
		/// Gets the default domain when signing in using Active Directory.
		/// </summary>
		public string ActiveDirectoryDefaultDomain { get; private set; }

		/// <summary>
		/// Gets the local preferences repository directory to use.
		/// </summary>
		public string LocalPreferencesRepositoryDirectory { get; private set; }

		/// <summary>
		/// Value determining whether debug logging is enabled in the UCMA adaptor.
		/// </summary>
		public bool? IsDebugEnabled { get; private set; }

		/// <summary>
		/// Gets the debug transport type to use for debugging. e.g. TCP, TLS.
		/// </summary>
		public TransportType? DebugTransportType { get; private set; }

		/// <summary>
		/// Gets the debug authentication protocol to use for debugging. e.g. Negotiate, Kerberos.
		/// </summary>
		public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
		#endregion
		#endregion
	}
}
