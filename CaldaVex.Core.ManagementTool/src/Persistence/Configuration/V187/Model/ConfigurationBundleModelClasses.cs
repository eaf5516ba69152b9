/*
 * Holds one staged configuration as plain objects whose values are fixed once built.
 * ConfigurationBundle groups seven section objects: general, foundation API, UCMA adaptor, mobile
 * chat, web client, add-ins and call routing. Each section takes every value through its
 * constructor and exposes it through a getter whose setter is private. Most scalar settings are
 * nullable value types or strings, so a section can record "no value" apart from false or zero.
 * Certificates are described by CertificateSearchCriteria rather than held as loaded certificates.
 * No class here validates, defaults or copies its inputs, and sequence and dictionary references
 * are kept exactly as given.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187.Model
{
	/// <summary>
	/// Holds all of the available configuration options and their staged values.
	/// </summary>
	internal sealed class ConfigurationBundle
	{
		/// <summary>
		/// The parameter order differs from the assignment and property order: foundation API comes
		/// first and general second. Positional callers must follow this signature, and each
		/// argument, null included, is stored as passed.
		/// </summary>
		public ConfigurationBundle(
			FoundationApiFeatureConfiguration foundationApiFeatureConfiguration,
			GeneralConfiguration generalConfiguration,
			UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
			MobileChatFeatureConfiguration mobileChatFeatureConfiguration,
			WebClientFeatureConfiguration webClientFeatureConfiguration,
			AddInsConfiguration addInsConfiguration,
			CallRoutingConfiguration callRoutingConfiguration)
		{
			General = generalConfiguration;
			FoundationApiFeature = foundationApiFeatureConfiguration;
			UcmaAdaptor = ucmaAdaptorConfiguration;
			MobileChatFeature = mobileChatFeatureConfiguration;
			WebClientFeature = webClientFeatureConfiguration;
			AddIns = addInsConfiguration;
			CallRouting = callRoutingConfiguration;
		}

		#region Properties

		/// <summary>
		/// Only the constructor assigns these private setters, so a bundle cannot be repointed at
		/// another section after construction. A section's contents are whatever that section
		/// object holds.
		/// </summary>
		internal AddInsConfiguration AddIns { get; private set; }

		internal FoundationApiFeatureConfiguration FoundationApiFeature { get; private set; }

		internal GeneralConfiguration General { get; private set; }

		internal UcmaAdaptorConfiguration UcmaAdaptor { get; private set; }

		internal MobileChatFeatureConfiguration MobileChatFeature { get; private set; }

		internal WebClientFeatureConfiguration WebClientFeature { get; private set; }

		internal CallRoutingConfiguration CallRouting { get; private set; }

		#endregion
	}

	#region Configuration

	/// <summary>
	/// Holds staged settings for general configuration options.
	/// </summary>
	internal sealed class GeneralConfiguration
	{
		/// <summary>
		/// Seventeen settings are taken positionally, and several neighbours share a type: two
		/// modality sequences and runs of int? and bool?. Swapping two of them still compiles, so
		/// keep the parameter list and the assignment block aligned when adding one.
		/// </summary>
		public GeneralConfiguration(
			LoggingLevel? loggingLevel,
			string logFileLocation,
			int? infoServicePort,
			int? maximumConcurrentDownloads,
			int? maximumConcurrentUploads,
			int? maximumUploadFileSizeInKb,
			IEnumerable<SupportedModalitiesIdentifier> supportedModalities,
			IEnumerable<SupportedModalitiesIdentifier> optionalModalities,
			bool? isComposingStateEnabled,
			int? maximumMessageLength,
			int? maximumStoryLength,
			string licenseToken,
			bool? isHttpProxyEnabled,
			bool? useSystemDefaultProxy,
			string proxyAddress,
			IEnumerable<string> proxyBypassList,
			bool? isSetUserPhotoEnabled)
		{
			LoggingLevel = loggingLevel;
			LogFileLocation = logFileLocation;
			InfoServicePort = infoServicePort;
			MaximumConcurrentDownloads = maximumConcurrentDownloads;
			MaximumConcurrentUploads = maximumConcurrentUploads;
			MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
			// Both sequences are kept by reference, neither copied nor enumerated here. A lazy
			// query passed in is evaluated again each time a consumer enumerates the property.
			SupportedModalities = supportedModalities;
			OptionalModalities = optionalModalities;
			IsComposingStateEnabled = isComposingStateEnabled;
			MaximumMessageLength = maximumMessageLength;
			MaximumStoryLength= maximumStoryLength;
			LicenseToken = licenseToken;
			IsHttpProxyEnabled = isHttpProxyEnabled;
			UseSystemDefaultProxy = useSystemDefaultProxy;
			ProxyAddress = proxyAddress;
			ProxyBypassList = proxyBypassList;
			IsSetUserPhotoEnabled = isSetUserPhotoEnabled;
		}

		#region Properties

		/// <summary>
		/// Because it is nullable, this can hold no level at all, which is distinct from every
		/// LoggingLevel member, including the enum's zero value.
		/// </summary>
		public LoggingLevel? LoggingLevel { get; private set; }

		public string LogFileLocation { get; private set; }

		/// <summary>
		/// Stored without a range check, so any int, such as 0, -1 or 70000, is kept as given. The
		/// same holds for every int? setting in this file.
		/// </summary>
		public int? InfoServicePort { get; private set; }

		public int? MaximumConcurrentDownloads { get; private set; }

		public int? MaximumConcurrentUploads { get; private set; }

		/// <summary>
		/// Stored exactly as passed; this class applies no unit conversion, so an argument of 2048
		/// reads back as 2048.
		/// </summary>
		public int? MaximumUploadFileSizeInKb { get; private set; }

		public IEnumerable<SupportedModalitiesIdentifier> SupportedModalities { get; private set; }

		public IEnumerable<SupportedModalitiesIdentifier> OptionalModalities { get; private set; }

		public bool? IsComposingStateEnabled { get; private set; }

		public int? MaximumMessageLength { get; private set; }

		public int? MaximumStoryLength { get; private set; }

		public string LicenseToken { get; private set; }

		/// <summary>
		/// IsHttpProxyEnabled, UseSystemDefaultProxy, ProxyAddress and ProxyBypassList are
		/// independent values. Nothing here clears the address or bypass list when the proxy flag
		/// is false, or requires them when it is true.
		/// </summary>
		public bool? IsHttpProxyEnabled { get; private set; }

		public bool? UseSystemDefaultProxy { get; private set; }

		public string ProxyAddress { get; private set; }

		/// <summary>
		/// A null list and an empty list are different states, and the class preserves whichever it
		/// was given.
		/// </summary>
		public IEnumerable<string> ProxyBypassList { get; private set; }

		public bool? IsSetUserPhotoEnabled { get; private set; }

		#endregion
	}

	/// <summary>
	/// Holds staged settings for the Foundation API feature.
	/// </summary>
	internal sealed class FoundationApiFeatureConfiguration
	{
		/// <summary>
		/// The httpsCertificateSearchCriteria argument is stored as HttpsCertificate.
		/// searchChannelsTimeoutSeconds comes last in the signature although its property is fourth
		/// in the list below.
		/// </summary>
		public FoundationApiFeatureConfiguration(
			string superUser,
			FoundationApiAuthenticationMethod? authenticationMethod,
			int? port,
			CertificateSearchCriteria httpsCertificateSearchCriteria,
			bool? securityDisabled,
			string encryptionKey,
			int? searchChannelsTimeoutSeconds)
		{
			SuperUser = superUser;
			AuthenticationMethod = authenticationMethod;
			Port = port;
			HttpsCertificate = httpsCertificateSearchCriteria;
			SecurityDisabled = securityDisabled;
			EncryptionKey = encryptionKey;
			SearchChannelsTimeoutSeconds = searchChannelsTimeoutSeconds;
		}

		#region Properties

		public string SuperUser { get; private set; }
		public FoundationApiAuthenticationMethod? AuthenticationMethod { get; private set; }
		public int? Port { get; private set; }
		public int? SearchChannelsTimeoutSeconds { get; private set; }
		public CertificateSearchCriteria HttpsCertificate { get; private set; }
		/// <summary>
		/// Three states are possible: true, false, or null when no value was supplied. Nothing in
		/// this class links it to HttpsCertificate.
		/// </summary>
		public bool? SecurityDisabled { get; private set; }
		/// <summary>
		/// Kept as the string passed in; this class neither transforms nor checks it, and null is
		/// accepted.
		/// </summary>
		public string EncryptionKey { get; private set; }

		#endregion
	}

	/// <summary>
	/// Holds staged settings for the UCMA adaptor.
	/// </summary>
	internal sealed class UcmaAdaptorConfiguration
	{
		/// <summary>
		/// Thirty-five positional parameters feed this section, and 27 of them are nullable
		/// booleans or strings, so the compiler cannot catch two same-typed arguments being
		/// swapped. The assignment block follows parameter order, which differs from the property
		/// order below.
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
			bool? groupChatSdkLoggingEnabled,
			bool? isConversationHistorySavingEnabled,
			bool? isConversationHistoryLoadingEnabled,
			string customPreferencesRepositoryDirectory,
			bool? isAutodiscoverExchangeWebServicesEnabled,
			bool? useDefaultExchangeAutodiscoverUrls,
			IEnumerable<string> exchangeAutodiscoverUrls,
			string exchangeWebServicesUrl,
			string privateFileTransferCacheDirectory)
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
			// UseDefaultActiveDirectoryServerPort and ActiveDirectoryServerPort are stored
			// independently, so a port value is kept even when the use-default flag is true. The
			// naming-context flag and value pair behave the same way.
			UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
			ActiveDirectoryServerPort = activeDirectoryServerPort;
			ActiveDirectoryTimeout = activeDirectoryTimeout;
			UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
			ActiveDirectoryNamingContext = activeDirectoryNamingContext;
			ActiveDirectorySearchFilter = activeDirectorySearchFilter;
			ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
			// The isActiveDirectoryRestrictByGroupEnabled parameter lands in a property whose name
			// adds "Membership", so searching by one name will not find the other.
			IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
			ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
			LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
			// The localServerHostName argument is stored as LocalServerHostname; the two names
			// differ only in the case of "name".
			LocalServerHostname = localServerHostName;
			UseUntrustedConnection = useUntrustedConnection;
			IsUntrustedConnectionTransportSecurityDisabled = isUntrustedConnectionTransportSecurityDisabled;
			UntrustedConnectionAuthenticationProtocol = untrustedConnectionAuthenticationProtocol;
			GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
			IsConversationHistorySavingEnabled = isConversationHistorySavingEnabled;
			IsConversationHistoryLoadingEnabled = isConversationHistoryLoadingEnabled;
			CustomPreferencesRepositoryDirectory = customPreferencesRepositoryDirectory;
			IsAutodiscoverExchangeWebServicesEnabled = isAutodiscoverExchangeWebServicesEnabled;
			UseDefaultExchangeAutodiscoverUrls = useDefaultExchangeAutodiscoverUrls;
			// The URL list is stored by reference regardless of
			// UseDefaultExchangeAutodiscoverUrls, so both the flag and an explicit list can be set
			// at once.
			ExchangeAutodiscoverUrls = exchangeAutodiscoverUrls;
			ExchangeWebServicesUrl = exchangeWebServicesUrl;
			PrivateFileTransferCacheDirectory = privateFileTransferCacheDirectory;
		}

		#region Properties

		/// <summary>
		/// The properties are listed in a different order from the constructor.
		/// PrivateFileTransferCacheDirectory, last in the signature, sits among the directory
		/// settings further down.
		/// </summary>
		public bool? IsConversationHistoryLoadingEnabled { get; private set; }
		public bool? IsConversationHistorySavingEnabled { get; private set; }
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
		public int? ActiveDirectoryTimeout { get; private set; }
		public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }
		public string ActiveDirectoryNamingContext { get; private set; }
		public string ActiveDirectorySearchFilter { get; private set; }
		public string ActiveDirectoryDefaultDomain { get; private set; }
		public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled { get; private set; }
		public string ActiveDirectoryRestrictedGroupDistinguishedName { get; private set; }
		public string LocalPreferencesRepositoryDirectory { get; private set; }
		public string PrivateFileTransferCacheDirectory { get; private set; }
		public string LocalServerHostname { get; private set; }
		public bool? UseUntrustedConnection { get; private set; }
		public bool? IsUntrustedConnectionTransportSecurityDisabled { get; private set; }
		/// <summary>
		/// Nullable, so "not set" stays distinct from the SipAuthenticationProtocol member whose
		/// value is zero.
		/// </summary>
		public SipAuthenticationProtocol? UntrustedConnectionAuthenticationProtocol { get; private set; }
		public string CustomPreferencesRepositoryDirectory { get; private set; }
		public bool? IsAutodiscoverExchangeWebServicesEnabled { get; private set; }
		public bool? UseDefaultExchangeAutodiscoverUrls { get; private set; }
		public IEnumerable<string> ExchangeAutodiscoverUrls { get; private set; }
		public string ExchangeWebServicesUrl { get; private set; }

		#endregion
	}

	/// <summary>
	/// Holds staged settings for the Mobile Chat Service.
	/// </summary>
	internal sealed class MobileChatFeatureConfiguration
	{
		/// <summary>
		/// The inline labels group the parameters, but the groups come in a different order from
		/// the assignments below: both service ports come before any security flag or certificate.
		/// Each value lands in its same-named property, except that hostName and apnsHostName
		/// become Hostname and ApnsHostname.
		/// </summary>
		public MobileChatFeatureConfiguration(
			// Common
			string hostName,
			int? socketServerPort,
			string externalFileDownloadServiceProxyBaseUrl,
			string sessionServiceProxyBaseUrl,

			// Identification Service
			int? identificationServicePort,
			int? sessionServicePort,

			// Mobile Chat Socket Server
			bool? socketServerSecurityDisabled,
			CertificateSearchCriteria socketServerCertificate,

			// Identification Service
			bool? identificationServiceSecurityDisabled,
			CertificateSearchCriteria identificationServiceCertificate,

			// Session Service
			bool? sessionServiceOverrideConfiguration,
			bool? sessionServiceSecurityDisabled,
			CertificateSearchCriteria sessionServiceCertificate,
			CertificateSearchCriteria authenticationTokenSigningCertificate,
			IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,

			// APNS Service
			CertificateSearchCriteria apnsCertificate,
			string apnsHostName,
			int? apnsPort,
			bool? isApnsCertificateRevocationCheckDisabled,
			bool? isApnsDisabled,
			
			// Polling
			bool? isLongpollingEnabled,
			string androidPushServiceUrl,
			bool? poolingEnabled,
			string poolingConnectionString,
			bool? sessionExpirationEnabled,
			int? sessionExpirationTimeoutInterval,

			// Mobile client Feature Settings 
			bool? copyPasteDisabled,
			bool? notificationMessagePreviewDisabled,
			bool? notificationConversationInformationDisabled	
			)
		{
			// The assignments are grouped by service rather than by parameter order. For example,
			// socketServerPort, passed second, is set together with the other socket server
			// values.
			this.Hostname = hostName;
			this.ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
			this.SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;

			this.SocketServerSecurityDisabled = socketServerSecurityDisabled;
			this.SocketServerCertificate = socketServerCertificate;
			this.SocketServerPort = socketServerPort;

			this.IdentificationServiceCertificate = identificationServiceCertificate;
			this.IdentificationServicePort = identificationServicePort;
			this.IdentificationServiceSecurityDisabled = identificationServiceSecurityDisabled;

			this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
			this.SessionServicePort = sessionServicePort;
			this.SessionServiceSecurityDisabled = sessionServiceSecurityDisabled;
			this.SessionServiceCertificate = sessionServiceCertificate;
			this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
			// The platform sequence is kept by reference, so null and an empty sequence stay
			// distinct, and duplicate entries are not removed.
			this.SupportedPlatforms = supportedPlatforms;

			this.ApnsCertificate = apnsCertificate;
			this.ApnsHostname = apnsHostName;
			this.ApnsPort = apnsPort;
			this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
			this.IsApnsDisabled = isApnsDisabled;

			// The pooling flag and its connection string, and the session expiration flag and its
			// interval, are stored as separate values. Nothing checks that one accompanies the
			// other.
			this.IsLongpollingEnabled = isLongpollingEnabled;
			this.AndroidPushServiceUrl = androidPushServiceUrl;
			this.PoolingEnabled = poolingEnabled;
			this.PoolingConnectionString = poolingConnectionString;
			this.SessionExpirationEnabled = sessionExpirationEnabled;
			this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;

			this.CopyPasteDisabled = copyPasteDisabled;
			this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
			this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
		}

		#region Properties

		public string AndroidPushServiceUrl { get; private set; }
		/// <summary>
		/// Each service has its own CertificateSearchCriteria reference. Passing one instance for
		/// several services is allowed, and they then share that single object.
		/// </summary>
		public CertificateSearchCriteria ApnsCertificate { get; private set; }
		public string ApnsHostname { get; private set; }
		public int? ApnsPort { get; private set; }
		public bool? IsApnsCertificateRevocationCheckDisabled { get; private set; }
		public bool? IsApnsDisabled { get; private set; }
		public bool? CopyPasteDisabled { get; private set; }
		public string ExternalFileDownloadServiceProxyBaseUrl { get; private set; }
		public string SessionServiceProxyBaseUrl { get; private set; }
		public string Hostname { get; private set; }
		public CertificateSearchCriteria IdentificationServiceCertificate { get; private set; }
		public int? IdentificationServicePort { get; private set; }
		public bool? IdentificationServiceSecurityDisabled { get; private set; }
		public bool? IsLongpollingEnabled { get; private set; }
		public bool? NotificationConversationInformationDisabled { get; private set; }
		public bool? NotificationMessagePreviewDisabled { get; private set; }
		public string PoolingConnectionString { get; private set; }
		public bool? PoolingEnabled { get; private set; }
		public bool? SessionExpirationEnabled { get; private set; }
		public int? SessionExpirationTimeoutInterval { get; private set; }
		public CertificateSearchCriteria SessionServiceCertificate { get; private set; }
		/// <summary>
		/// This flag is only stored; within this class it has no effect on the other session
		/// service values.
		/// </summary>
		public bool? SessionServiceOverrideConfiguration { get; private set; }
		public int? SessionServicePort { get; private set; }
		public bool? SessionServiceSecurityDisabled { get; private set; }
		public CertificateSearchCriteria SocketServerCertificate { get; private set; }
		public int? SocketServerPort { get; private set; }
		public bool? SocketServerSecurityDisabled { get; private set; }
		public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }
		public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

		#endregion
	}

	/// <summary>
	/// Holds staged settings for the Web Client Service.
	/// </summary>
	internal sealed class WebClientFeatureConfiguration
	{
		/// <summary>
		/// Thirteen positional settings are taken here. The two redirect URL strings are adjacent
		/// and share a type, so swapping them would compile unnoticed.
		/// </summary>
		public WebClientFeatureConfiguration(
			int? longPollingSessionTimeoutInSeconds,
			bool? disableHttps,
			int? port,
			CertificateSearchCriteria httpsCertificate,
			int? sessionTimeoutInSeconds,
			IEnumerable<AuthenticationMechanism> authenticationMechanisms,
			WindowsAuthenticationProtocol? windowsAuthenticationProtocol,
			string preAuthenticatedHttpHeaderName,
			CertificateSearchCriteria authenticationTokenSigningCertificate,
			string logOffRedirectUrl,
			string authenticationFailureRedirectUrl,
			bool? isAuthenticationMechanismSelectionEnabled,
			string webServiceBasePath)
		{
			this.LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
			this.DisableHttps = disableHttps;
			this.Port = port;
			this.HttpsCertificate = httpsCertificate;
			this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
			this.AuthenticationMechanisms = authenticationMechanisms;
			this.WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
			this.PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
			this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
			this.LogOffRedirectUrl = logOffRedirectUrl;
			this.AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
			this.IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
			this.WebServiceBasePath = webServiceBasePath;
		}

		#region Properties

		/// <summary>
		/// Kept separately from SessionTimeoutInSeconds; this class does not relate the two
		/// timeouts, so 30 and 1200, or the reverse, are both accepted.
		/// </summary>
		public int? LongPollingSessionTimeoutInSeconds { get; private set; }

		// Common
		public bool? DisableHttps { get; private set; }
		public int? Port { get; private set; }
		/// <summary>
		/// Kept even when DisableHttps is true; no relation between the two is enforced here.
		/// </summary>
		public CertificateSearchCriteria HttpsCertificate { get; private set; }
		public int? SessionTimeoutInSeconds { get; private set; }
		/// <summary>
		/// Stored as given with no deduplication, so the same AuthenticationMechanism may appear
		/// twice and an empty sequence is accepted.
		/// </summary>
		public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms { get; private set; }
		public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol { get; private set; }
		public string PreAuthenticatedHttpHeaderName { get; private set; }
		public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }
		public string LogOffRedirectUrl { get; private set; }
		public string AuthenticationFailureRedirectUrl { get; private set; }
		public bool? IsAuthenticationMechanismSelectionEnabled { get; private set; }
		public string WebServiceBasePath { get; private set; }
		#endregion
	}

	/// <summary>
	/// Unlike the other classes in this file, this one is public. It carries one entry of
	/// CallRoutingConfiguration.IceServers, with all three strings stored as given, null included.
	/// </summary>
	public sealed class IceServerConfiguration
	{
		public IceServerConfiguration(string serverAddress, string userName, string password)
		{
			ServerAddress = serverAddress;
			UserName = userName;
			Password = password;
		}

		public string ServerAddress { get; private set; }
		public string UserName { get; private set; }
		public string Password { get; private set; }
	}

	/// <summary>
	/// Holds the configured add-in settings
	/// </summary>
	internal sealed class AddInsConfiguration
	{
		/// <summary>
		/// The dictionary reference is kept without copying, so later changes made through the
		/// caller's reference show up in AddinRewriteRules. A null dictionary is accepted.
		/// </summary>
		public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
		{
			AreAddinsEnabled = areAddinsEnabled;
			AddinRewriteRules = addinRewriteRules;
		}

		#region Properties

		public bool? AreAddinsEnabled { get; private set; }

		public IDictionary<string, string> AddinRewriteRules { get; private set; }

		#endregion
	}

	/// <summary>
	/// Holds the configured call routing settings.
	/// </summary>
	internal sealed class CallRoutingConfiguration
	{
		/// <summary>
		/// The ICE server sequence is stored unchanged; enumerating IceServers walks the caller's
		/// sequence, so its order and any nulls inside it are preserved.
		/// </summary>
		public CallRoutingConfiguration(IEnumerable<IceServerConfiguration> iceServers)
		{
			IceServers = iceServers;
		}

		#region Properties

		public IEnumerable<IceServerConfiguration> IceServers { get; private set; }

		#endregion
	}

	#endregion

	#region Configuration Classes

	/// <summary>
	/// Houses the search criteria details for certificates.
	/// </summary>
	internal sealed class CertificateSearchCriteria
	{
		/// <summary>
		/// The four values match the arguments taken by the .NET X509Store constructor (StoreName,
		/// StoreLocation) and by X509Certificate2Collection.Find (X509FindType and a find value).
		/// Only FindValue can be null, since the others are enums.
		/// </summary>
		public CertificateSearchCriteria(
			string findValue,
			System.Security.Cryptography.X509Certificates.X509FindType findType,
			System.Security.Cryptography.X509Certificates.StoreLocation storeLocation,
			System.Security.Cryptography.X509Certificates.StoreName storeName)
		{
			FindValue = findValue;
			FindType = findType;
			StoreLocation = storeLocation;
			StoreName = storeName;
		}

		#region Properties

		public string FindValue { get; private set; }

		public System.Security.Cryptography.X509Certificates.X509FindType FindType { get; private set; }

		public System.Security.Cryptography.X509Certificates.StoreLocation StoreLocation { get; private set; }

		public System.Security.Cryptography.X509Certificates.StoreName StoreName { get; private set; }

		#endregion

		#region Support

		/// <summary>
		/// Renders all four criteria on one line. For example, FindValue "abc", FindBySubjectName,
		/// LocalMachine and My produce [Certificate Search Criteria: FindValue='abc',
		/// FindType='FindBySubjectName', StoreLocation='LocalMachine', StoreName='My'].
		/// </summary>
		public override string ToString()
		{
			// string.Format renders a null FindValue as empty text, giving FindValue=''. Enum
			// values appear by member name, or as a number when the value matches no member.
			return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", FindValue, FindType, StoreLocation, StoreName);
		}

		#endregion
	}

	#endregion
}
