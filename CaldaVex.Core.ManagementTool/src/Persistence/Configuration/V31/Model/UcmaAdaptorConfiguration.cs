/*
 * Holds the UCMA adaptor settings: auto-provisioning, server version, name and ports, certificate
 * criteria, the lookup server, Active Directory discovery and connection options, a local
 * preferences directory, and debug and logging switches. Every member is a string, a nullable
 * value or a criteria object, so absent settings stay null, and the class checks no combination of
 * values.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
	internal sealed class UcmaAdaptorConfiguration
	{
		/// <summary>
		/// Takes twenty-four positional arguments and stores them unchanged; serverPort and
		/// listenPort are adjacent int? values, as are several Active Directory strings, so
		/// swapping them compiles and silently exchanges the settings.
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
            bool? allowMultipleActiveDirectoryLogOnForests, 
            string activeDirectorySearchFilter, 
            string activeDirectoryDefaultDomain, 
            string localPreferencesRepositoryDirectory, 
            bool? isDebugEnabled, 
            TransportType? debugTransportType, 
            SipAuthenticationProtocol? debugAuthenticationProtocol,
            bool? groupChatSdkLoggingEnabled)
		{
			IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
			// AutoProvisioningApplicationId is kept even when IsAutoProvisioningEnabled is false
			// or null.
			AutoProvisioningApplicationId = autoProvisioningApplicationId;
			ServerVersion = serverVersion;
			ServerName = serverName;
			ServerPort = serverPort;
			ListenPort = listenPort;
			Certificate = certificate;
			IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
			LookupServerAddress = lookupServerAddress;
			// The autodiscovery flag is stored beside the explicit forest and server names, and
			// both names are kept whatever the flag's value.
			IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
			ActiveDirectoryForestName = activeDirectoryForestName;
			ActiveDirectoryServerName = activeDirectoryServerName;
			// UseDefaultActiveDirectoryServerPort and ActiveDirectoryServerPort are stored
			// independently, so a port can be present while the default flag is true; the class
			// does not reconcile them.
			UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
			ActiveDirectoryServerPort = activeDirectoryServerPort;
			// The same holds for the naming-context flag and ActiveDirectoryNamingContext.
			UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
			ActiveDirectoryNamingContext = activeDirectoryNamingContext;
			// This is a nullable flag like the others; null is kept as null, not turned into
			// false.
			AllowMultipleActiveDirectoryLogOnForests = allowMultipleActiveDirectoryLogOnForests;
			ActiveDirectorySearchFilter = activeDirectorySearchFilter;
			ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
			LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
			// The debug transport type and authentication protocol are kept even when
			// IsDebugEnabled is false or null.
			IsDebugEnabled = isDebugEnabled;
			DebugTransportType = debugTransportType;
			DebugAuthenticationProtocol = debugAuthenticationProtocol;
			// groupChatSdkLoggingEnabled is the last parameter, although its property is declared
			// third.
			GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
		}

		public bool? IsAutoProvisioningEnabled { get; private set; }

		public string AutoProvisioningApplicationId { get; private set; }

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

		public bool? AllowMultipleActiveDirectoryLogOnForests { get; private set; }

		public string ActiveDirectorySearchFilter { get; private set; }

		public string ActiveDirectoryDefaultDomain { get; private set; }

		public string LocalPreferencesRepositoryDirectory { get; private set; }

		public bool? IsDebugEnabled { get; private set; }

		public TransportType? DebugTransportType { get; private set; }

		public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
	}
}
