/*
 * Converts a stored configuration bundle from the V37 model into the V39 model. UpgradeAsync calls
 * one private method per section: general, UCMA adaptor, Foundation API, Mobile Chat, SharePoint,
 * web client and add-ins. Each section method reads every property of the old section and passes
 * most values through unchanged. Enum values go through small per-enum mapping methods and
 * certificate criteria through a copy method, and the results are passed positionally to the V39
 * constructor. The mapping methods throw ArgumentException for values they do not recognize, and
 * UpgradeAsync turns that, or any other failure, into a DataUpgradeException with a failure
 * reason.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39 {
	using V39 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model;
	/// <summary>
	/// Stateless, with all helpers static. Unqualified model types in the signatures resolve to the
	/// imported V37 model namespace, while the V39 alias names the target types.
	/// </summary>
	internal sealed class ConfigurationUpgrader :
		IUpgrader<ConfigurationBundle, V39.ConfigurationBundle> {
		/// <summary>
		/// Two search filters treated as defaults: an upgraded UCMA adaptor section whose filter
		/// equals either one, ignoring case, gets null instead. Each contains a {0} placeholder, so
		/// they are format strings rather than ready-to-run filters.
		/// </summary>
		public const string DefaultActiveDirectorySearchFilterMultipleForest =
			"(&(objectCategory=person)(msRTCSIP-OriginatorSID={0}))";
		public const string DefaultActiveDirectorySearchFilterSingleForest =
			"(&(objectCategory=person)(sAMAccountName={0}))";

		/// <summary>
		/// All work runs synchronously and the result is wrapped in an already-completed task.
		/// Because the method is not async, a failure surfaces as an exception thrown from this
		/// call itself rather than as a faulted task. A null previous bundle fails on the first
		/// property access and is reported with the Unknown reason.
		/// </summary>
		public Task<V39.ConfigurationBundle> UpgradeAsync(ConfigurationBundle previous) {
			try {
				var upgradedGeneralConfiguration = UpgradeGeneralConfiguration(previous.General);
				var upgradedUcmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
				var upgradedFoundationApiFeatureConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
				var upgradedMobileChatFeatureConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
				var upgradedSharePointFeatureConfiguration = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
				var upgradedWebClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
				var upgradedAddinsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

				// The V39 constructor takes the Foundation API section first and the general
				// section second, unlike the order in which the sections are upgraded above.
				// Arguments here are matched by position and must follow the constructor's order.
				var upgraded = new V39.ConfigurationBundle(
					upgradedFoundationApiFeatureConfiguration,
					upgradedGeneralConfiguration,
					upgradedUcmaAdaptorConfiguration,
					upgradedMobileChatFeatureConfiguration,
					upgradedSharePointFeatureConfiguration,
					upgradedWebClientFeatureConfiguration,
					upgradedAddinsConfiguration);

				return Task.FromResult(upgraded);
			} catch (ArgumentException exception) {
				// ArgumentException comes from the enum mapping helpers when a stored value has no
				// V39 counterpart, so it is reported as UnrecognizedValue. This catch must stay
				// ahead of the general one, which would otherwise take it. ArgumentNullException
				// derives from ArgumentException, so it would land here as well.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
					"Encountered an error upgrading configuration, see inner exception for details.",
					exception, UpgradeConfigurationFailureReason.UnrecognizedValue);
			} catch (Exception exception) {
				// Anything else, such as a null section reaching one of the section upgraders, is
				// reported as Unknown. In both cases the original exception is kept as the inner
				// exception.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
					"Encountered an error upgrading configuration, see inner exception for details.",
					exception, UpgradeConfigurationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Copies the general section field by field. Only the logging level is remapped, and a
		/// null level stays null.
		/// </summary>
		private static V39.GeneralConfiguration UpgradeGeneralConfiguration(
			GeneralConfiguration previous) {
			var logFileLocation = previous.LogFileLocation;
			var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
			var infoServicePort = previous.InfoServicePort;
			var isComposingStateEnabled = previous.IsComposingStateEnabled;
			var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
			var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
			var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
			var maximumMessageLength = previous.MaximumMessageLength;
			var maximumStoryLength = previous.MaximumStoryLength;
			var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
			var licenseToken = previous.LicenseToken;

			// Logging level comes before log file location here, the reverse of the reading order
			// above. The constructor arguments are positional, so their order must follow the V39
			// constructor, not the order in which the values were read.
			var upgraded = new V39.GeneralConfiguration(
				loggingLevel, logFileLocation, infoServicePort, maximumConcurrentDownloads,
				maximumConcurrentUploads, maximumUploadFileSizeInKb, isInstantMessagingDisabled,
				isComposingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken);

			return upgraded;
		}

		/// <summary>
		/// Copies the UCMA adaptor section, remapping server version, debug transport type and
		/// debug authentication protocol. It also copies the certificate criteria and clears the
		/// search filter when it matches a default.
		/// </summary>
		private static V39.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
			UcmaAdaptorConfiguration previous) {
			var autoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
			var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
			var ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
			var ucmaServerName = previous.ServerName;
			var ucmaServerPort = previous.ServerPort;
			var listenPort = previous.ListenPort;
			var certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
			var groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
			var groupChatLookupServerAddress = previous.LookupServerAddress;
			var activeDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
			var activeDirectoryForestName = previous.ActiveDirectoryForestName;
			var activeDirectoryServerName = previous.ActiveDirectoryServerName;
			var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
			var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
			var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
			var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
			var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
			// The comparison is called on the constant, so a null stored filter fails both checks
			// and stays null. For example, "(&(OBJECTCATEGORY=person)(sAMAccountName={0}))"
			// matches the single-forest default under OrdinalIgnoreCase and becomes null. The same
			// filter with an added space does not match and is kept as is.
			if (DefaultActiveDirectorySearchFilterMultipleForest.Equals(activeDirectorySearchFilter, StringComparison.OrdinalIgnoreCase) ||
				DefaultActiveDirectorySearchFilterSingleForest.Equals(activeDirectorySearchFilter, StringComparison.OrdinalIgnoreCase)) {
				activeDirectorySearchFilter = null;
			}
			var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
			var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
			var isDebugEnabled = previous.IsDebugEnabled;
			// The V37 transport enum becomes a nullable bool here: Tcp maps to false, Tls to true,
			// and null stays null.
			var debugTransportType = UpgradeTransportType(previous.DebugTransportType);
			var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(
				previous.DebugAuthenticationProtocol);
			var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;

			var upgraded = new V39.UcmaAdaptorConfiguration(
				autoProvisioningEnabled, autoProvisioningApplicationId, ucmaServerVersion,
				ucmaServerName, ucmaServerPort, listenPort, certificateSearchCriteria,
				groupChatAutoProvisioningEnabled, groupChatLookupServerAddress,
				activeDirectoryAutodiscoveryEnabled, activeDirectoryForestName,
				activeDirectoryServerName, useDefaultActiveDirectoryServerPort,
				activeDirectoryServerPort, useDefaultActiveDirectoryNamingContext,
				activeDirectoryNamingContext, activeDirectorySearchFilter,
				activeDirectoryDefaultDomain, localPreferencesRepositoryDirectory, isDebugEnabled,
				debugTransportType, debugAuthenticationProtocol, groupChatSdkLoggingEnabled);

			return upgraded;
		}

		/// <summary>
		/// Copies the Foundation API section, remapping the authentication method and copying the
		/// HTTPS certificate criteria into a V39 instance. Super user, port, HTTPS flag and
		/// encryption key pass through as read.
		/// </summary>
		private static V39.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
			FoundationApiFeatureConfiguration previous) {
			var superUser = previous.SuperUser;
			var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
			var port = previous.Port;
			var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
			var useHttps = previous.UseHttps;
			var encryptionKey = previous.EncryptionKey;

			var upgraded = new V39.FoundationApiFeatureConfiguration(
				superUser, authenticationMethod, port, httpsCertificate, useHttps, encryptionKey);

			return upgraded;
		}

		/// <summary>
		/// Copies the Mobile Chat section. Three certificate criteria are copied, both BlackBerry
		/// push connection types go through the same mapper, and the supported platform list is
		/// mapped entry by entry.
		/// </summary>
		private static V39.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
			MobileChatFeatureConfiguration previous) {
			var hostname = previous.Hostname;
			var socketServerPort = previous.SocketServerPort;
			var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
			var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
			var webServicePort = previous.WebServicePort;
			var fileServerPort = previous.FileServerPort;
			var securityEnabled = previous.SecurityEnabled;
			var securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
			var blackBerryMdsPushServiceUrl = previous.BlackBerryMdsPushServiceUrl;
			var blackBerryDeviceTargetPort = previous.BlackBerryDeviceTargetPort;
			var activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
			// A null platform list stays null because of the null-conditional operator; otherwise
			// every entry is mapped. ToList forces the mapping now, so an unknown platform throws
			// inside the try block of UpgradeAsync. Without it, the exception would come later,
			// when the lazy sequence was first enumerated.
			var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier)
				.ToList();
			var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
			var apnsHostname = previous.ApnsHostname;
			var apnsPort = previous.ApnsPort;
			var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
			var blackBerryPushConnectionType = UpgradeBlackBerryPushConnectionType(
				previous.BlackBerryPushConnectionType);
			var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(
				previous.BlackBerry10PushConnectionType);
			var androidPushServiceUrl = previous.AndroidPushServiceUrl;
			var poolingEnabled = previous.PoolingEnabled;
			var poolingConnectionString = previous.PoolingConnectionString;

			// The last two arguments, false and 604800, are fixed values not read from the
			// previous section, so every upgraded bundle gets them whatever was stored. The
			// BlackBerry 10 push service URL is also passed before the LDAP path, out of the
			// reading order.
			var upgraded = new V39.MobileChatFeatureConfiguration(
				hostname, socketServerPort, challengeResponseProxyUrl, fileServerProxyBaseUrl,
				webServicePort, fileServerPort, securityEnabled, securityCertificate,
				blackBerryMdsPushServiceUrl, blackBerryDeviceTargetPort, blackBerry10MdsPushServiceUrl,
				activeDirectoryLdapPath, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort,
				blackBerryPushConnectionType,
				blackBerry10PushConnectionType, androidPushServiceUrl, poolingEnabled,
				poolingConnectionString, false, 604800);

			return upgraded;
		}

		/// <summary>
		/// Copies the SharePoint section, converting only the single sign-on certificate criteria.
		/// The authorized hosts value is handed over as read.
		/// </summary>
		private static V39.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(
			SharePointFeatureConfiguration previous) {
			var port = previous.Port;
			var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
			var authorizedHosts = previous.AuthorizedHosts;

			var upgraded = new V39.SharePointFeatureConfiguration(
				port, singleSignOnCertificate, authorizedHosts);

			return upgraded;
		}

		/// <summary>
		/// Copies the web client section, remapping authentication method, theme and view and
		/// copying the HTTPS certificate criteria.
		/// </summary>
		private static V39.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
			WebClientFeatureConfiguration previous) {

			var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
			var chatRoomUserLimit = previous.ChatRoomUserLimit;
			var exampleUserName = previous.ExampleUserName;
			var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
			var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
			var logoutWhenIdle = previous.LogoutWhenIdle;
			var idleTimeout = previous.IdleTimeout;
			var defaultUserName = previous.DefaultUserName;
			var useSso = previous.UseSso;
			var helpUrl = previous.HelpUrl;
			var splashScreenUrl = previous.SplashScreenUrl;
			var productName = previous.ProductName;
			var platformName = previous.PlatformName;
			var useHttps = previous.UseHttps;
			var port = previous.Port;
			var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
			var enableThreading = previous.EnableThreading;
			var enableProfilePictures = previous.EnableProfilePictures;
			var enableVersionSwitching = previous.EnableVersionSwitching;
			var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
			var welcomeMessageText = previous.WelcomeMessageText;
			var welcomeMessageLink = previous.WelcomeMessageLink;
			var theme = UpgradeWebClientTheme(previous.Theme);
			var view = UpgradeWebClientView(previous.View);

			// Logout-when-idle and idle timeout are read near the top but are the final two
			// constructor arguments. Keep this positional order in step with the V39 constructor.
			var upgraded = new V39.WebClientFeatureConfiguration(
				authenticationMethod, chatRoomUserLimit, exampleUserName,
				savePreferenceIntervalInSeconds, longPollingTimeoutInSeconds, defaultUserName, useSso,
				helpUrl, splashScreenUrl, productName, platformName, useHttps, port,
				httpsCertificate, enableThreading, enableProfilePictures, enableVersionSwitching,
				sessionTimeoutInSeconds, welcomeMessageText, welcomeMessageLink, theme, view,
				logoutWhenIdle, idleTimeout);

			return upgraded;
		}

		/// <summary>
		/// Copies the add-ins section unchanged: the enabled flag and the rewrite rules are passed
		/// straight through.
		/// </summary>
		private static V39.AddInsConfiguration UpgradeAddinsConfiguration(
			AddInsConfiguration previous) {

			var areAddinsEnabled = previous.AreAddinsEnabled;
			var addinRewriteRules = previous.AddinRewriteRules;

			var upgraded = new V39.AddInsConfiguration(
				areAddinsEnabled, addinRewriteRules);

			return upgraded;
		}

		/// <summary>
		/// Each enum mapper has the same shape: null in gives null out, and each known V37 member
		/// maps to the like-named V39 member. Any other value, such as an integer cast to the enum
		/// that names no member, falls out of the switch and throws ArgumentException. A V37 member
		/// with no case here therefore makes the whole upgrade fail with UnrecognizedValue.
		/// </summary>
		private static V39.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(
			WebAuthenticationMethod? authenticationMethod) {
			if (authenticationMethod == null) {
				return null;
			}

			switch (authenticationMethod) {
			case WebAuthenticationMethod.Ntlm:
				return V39.WebAuthenticationMethod.Ntlm;
			case WebAuthenticationMethod.Windows:
				return V39.WebAuthenticationMethod.Windows;
			}

			// Reached for any non-null value other than Ntlm and Windows.
			throw new ArgumentException(
				$"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
		}

		/// <summary>
		/// Maps the four known logging levels. For example, (LoggingLevel)42 matches no case and
		/// throws, which UpgradeAsync reports as UnrecognizedValue.
		/// </summary>
		private static V39.LoggingLevel? UpgradeLoggingLevel(LoggingLevel? loggingLevel) {
			if (loggingLevel == null) {
				return null;
			}

			switch (loggingLevel) {
			case LoggingLevel.Error:
				return V39.LoggingLevel.Error;
			case LoggingLevel.Info:
				return V39.LoggingLevel.Info;
			case LoggingLevel.Verbose:
				return V39.LoggingLevel.Verbose;
			case LoggingLevel.Warning:
				return V39.LoggingLevel.Warning;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown logging level '{loggingLevel}'.");
		}

		/// <summary>
		/// Maps the four recognized server versions one to one; anything else throws.
		/// </summary>
		private static V39.UcmaServerVersion? UpgradeUcmaServerVersion(UcmaServerVersion? ucmaServerVersion) {
			if (ucmaServerVersion == null) {
				return null;
			}

			switch (ucmaServerVersion) {
			case UcmaServerVersion.Ocs2007R2:
				return V39.UcmaServerVersion.Ocs2007R2;
			case UcmaServerVersion.Lync2010:
				return V39.UcmaServerVersion.Lync2010;
			case UcmaServerVersion.Lync2013:
				return V39.UcmaServerVersion.Lync2013;
			case UcmaServerVersion.SkypeForBusiness2015:
				return V39.UcmaServerVersion.SkypeForBusiness2015;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
		}

		/// <summary>
		/// Returns bool? rather than an enum because the V39 constructor receives the debug
		/// transport as a flag, true for Tls and false for Tcp.
		/// </summary>
		private static bool? UpgradeTransportType(TransportType? transportType) {
			if (transportType == null) {
				return null;
			}

			switch (transportType) {
			case TransportType.Tcp:
				return false;
			case TransportType.Tls:
				return true;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown transport type '{transportType}'.");
		}

		/// <summary>
		/// Only Kerberos and Ntlm are recognized; other non-null values throw.
		/// </summary>
		private static V39.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
			SipAuthenticationProtocol? sipAuthenticationProtocol) {
			if (sipAuthenticationProtocol == null) {
				return null;
			}

			switch (sipAuthenticationProtocol) {
			case SipAuthenticationProtocol.Kerberos:
				return V39.SipAuthenticationProtocol.Kerberos;
			case SipAuthenticationProtocol.Ntlm:
				return V39.SipAuthenticationProtocol.Ntlm;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
		}

		/// <summary>
		/// Shared by the BlackBerry and BlackBerry 10 connection types. Only Bes and Bis are
		/// recognized.
		/// </summary>
		private static V39.BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(
			BlackBerryPushConnectionType? blackBerryPushConnectionType) {
			if (blackBerryPushConnectionType == null) {
				return null;
			}

			switch (blackBerryPushConnectionType) {
			case BlackBerryPushConnectionType.Bes:
				return V39.BlackBerryPushConnectionType.Bes;
			case BlackBerryPushConnectionType.Bis:
				return V39.BlackBerryPushConnectionType.Bis;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
		}

		/// <summary>
		/// Unlike the enum mappers, this has no throw of its own. Null gives null; otherwise the
		/// four search fields (find value, find type, store location, store name) are passed into a
		/// new V39 instance as read.
		/// </summary>
		private static V39.CertificateSearchCriteria UpgradeCertificateSearchCriteria(
			CertificateSearchCriteria certificateSearchCriteria) {
			if (certificateSearchCriteria == null) {
				return null;
			}

			return new V39.CertificateSearchCriteria(
				certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType,
				certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
		}

		/// <summary>
		/// Maps Manual, Ntlm and Windows; anything else throws.
		/// </summary>
		private static V39.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
			FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod) {
			if (foundationApiAuthenticationMethod == null) {
				return null;
			}

			switch (foundationApiAuthenticationMethod) {
			case FoundationApiAuthenticationMethod.Manual:
				return V39.FoundationApiAuthenticationMethod.Manual;
			case FoundationApiAuthenticationMethod.Ntlm:
				return V39.FoundationApiAuthenticationMethod.Ntlm;
			case FoundationApiAuthenticationMethod.Windows:
				return V39.FoundationApiAuthenticationMethod.Windows;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
		}

		/// <summary>
		/// Takes a non-nullable value, so there is no null check. It is applied to each list entry
		/// through Select, and an unrecognized entry aborts the whole upgrade rather than being
		/// dropped.
		/// </summary>
		private static V39.MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(
			MobileChatPlatformIdentifier mobileChatPlatformIdentifier) {
			switch (mobileChatPlatformIdentifier) {
			case MobileChatPlatformIdentifier.Android:
				return V39.MobileChatPlatformIdentifier.Android;
			case MobileChatPlatformIdentifier.Apple:
				return V39.MobileChatPlatformIdentifier.Apple;
			case MobileChatPlatformIdentifier.BlackBerry:
				return V39.MobileChatPlatformIdentifier.BlackBerry;
			case MobileChatPlatformIdentifier.BlackBerry10:
				return V39.MobileChatPlatformIdentifier.BlackBerry10;
			}

			throw new ArgumentException(
				$"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
		}

		/// <summary>
		/// Maps the Classic and Lync themes; other non-null values throw.
		/// </summary>
		private static V39.WebClientTheme? UpgradeWebClientTheme(WebClientTheme? webClientTheme) {
			if (webClientTheme == null) {
				return null;
			}

			switch (webClientTheme) {
			case WebClientTheme.Classic:
				return V39.WebClientTheme.Classic;
			case WebClientTheme.Lync:
				return V39.WebClientTheme.Lync;
			}

			throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
		}

		/// <summary>
		/// Maps the Classic and Streams views; other non-null values throw, with a message worded
		/// as a conversion rather than an upgrade.
		/// </summary>
		private static V39.WebClientView? UpgradeWebClientView(WebClientView? webClientView) {
			if (webClientView == null) {
				return null;
			}

			switch (webClientView) {
			case WebClientView.Classic:
				return V39.WebClientView.Classic;
			case WebClientView.Streams:
				return V39.WebClientView.Streams;
			}

			throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
		}
	}
}
