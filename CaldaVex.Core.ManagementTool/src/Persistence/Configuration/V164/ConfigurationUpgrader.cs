/*
 * Converts a V163 configuration bundle into a V164 one, section by section. UpgradeAsync runs one
 * private static upgrader per section (general, UCMA adaptor, Foundation API, Mobile Chat,
 * SharePoint, web client, add-ins) and passes the results to the V164 bundle constructor. Each
 * section upgrader reads the old values, sends enum values through a switch-based mapper and
 * certificate criteria through a copier, then calls the V164 constructor positionally. The mappers
 * keep null as null and throw ArgumentException for values they have no case for; UpgradeAsync
 * wraps that as a DataUpgradeException with reason UnrecognizedValue, and wraps any other
 * exception with reason Unknown. No state is shared between calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164
	{
	/// <summary>
	/// Upgrades a <see cref="ConfigurationBundle"/> from the previous version to the current version.
	/// </summary>
	/// <seealso cref="IUpgrader{TOld,TNew}"/>
	internal sealed class ConfigurationUpgrader : IUpgrader<V163.Model.ConfigurationBundle, V164.Model.ConfigurationBundle>
		{
		/// <see cref="IUpgrader{TOld,TNew}.UpgradeAsync"/>
		public Task<V164.Model.ConfigurationBundle> UpgradeAsync(V163.Model.ConfigurationBundle previous)
			{
			// The try covers every section upgrade and the bundle construction, so any exception
			// is wrapped. That includes a NullReferenceException when previous or one of its
			// section properties is null, which gets reason Unknown.
			try
				{
				// The sections do not depend on each other, so their order only decides which
				// failure surfaces first: the first exception stops the remaining upgrades.
				var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
				var ucmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
				var foundationApiFeatureConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
				var mobileChatFeatureConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
				var sharepointFeatureConfiguration = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
				var webClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
				var addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

				// Arguments are positional and follow the V164 constructor's order, which differs
				// from the order computed above: the Foundation API section comes first, then the
				// general section.
				ConfigurationBundle upgraded = new ConfigurationBundle(foundationApiFeatureConfiguration,
					generalConfiguration,
					ucmaAdaptorConfiguration,
					mobileChatFeatureConfiguration,
					sharepointFeatureConfiguration,
					webClientFeatureConfiguration,
					addInsConfiguration);

				// All work is synchronous, so the result is wrapped in an already completed task.
				// Because the method is not async, the wrapped exceptions below are thrown
				// directly to the caller rather than returned as a faulted task.
				return Task.FromResult(upgraded);
				}
			catch (ArgumentException e)
				{
				// Every enum mapper in this class signals an unmapped value with
				// ArgumentException, so this branch reports UnrecognizedValue. Any
				// ArgumentException subclass, such as ArgumentNullException, raised anywhere in
				// the try also lands here. This catch must stay before the general one.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.UnrecognizedValue);
				}
			catch (Exception e)
				{
				// Everything that is not an ArgumentException is reported with reason Unknown. The
				// original exception is kept as the inner exception.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.Unknown);
				}
			}

		/// <summary>
		/// Copies the V163 general values unchanged except the logging level, which is mapped. The
		/// last four constructor parameters have no V163 source and are filled with fixed values:
		/// true, true, an empty string and an empty sequence.
		/// </summary>
		private static GeneralConfiguration UpgradeGeneralConfiguration(V163.Model.GeneralConfiguration previous)
			{
			var logFileLocation = previous.LogFileLocation;
			// A null level stays null. An unmapped level throws and aborts the whole upgrade.
			var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
			var infoServerPort = previous.InfoServicePort;
			var isComposingStateEnabled = previous.IsComposingStateEnabled;
			var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
			var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
			var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
			var maximumMessageLength = previous.MaximumMessageLength;
			var maximumStoryLength = previous.MaximumStoryLength;
			var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
			// The license token is copied as is, with no transformation or check.
			var licenseToken = previous.LicenseToken;
			// Parameter order here differs from the order the values were read in, so a new field
			// has to be placed by matching the V164 constructor's signature, not by following the
			// reads above.
			GeneralConfiguration configuration = new GeneralConfiguration(loggingLevel,
				logFileLocation,
				infoServerPort,
				maximumConcurrentDownloads,
				maximumConcurrentUploads,
				maximumUploadFileSizeInKb,
				isInstantMessagingDisabled,
				isComposingStateEnabled,
				maximumMessageLength,
				maximumStoryLength,
				licenseToken,
				true,
				true,
				string.Empty,
				Enumerable.Empty<string>());
			return configuration;
			}

		/// <summary>
		/// Copies the UCMA adaptor values. The server version and the debug authentication protocol
		/// go through their enum mappers, and the certificate criteria are rebuilt as V164 objects.
		/// Everything else passes through unchanged.
		/// </summary>
		private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V163.Model.UcmaAdaptorConfiguration previous)
			{
			var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
			var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
			var serverName = previous.ServerName;
			var serverPort = previous.ServerPort;
			// A null version stays null. A version without a mapping case throws
			// ArgumentException.
			var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
			var iIsDebugTransportSecure = previous.IsDebugTransportSecure;
			var lookupServerAddress = previous.LookupServerAddress;
			var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
			// Only Kerberos and Ntlm are mapped. Any other value fails the upgrade.
			var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
			var isDebugEnabled = previous.IsDebugEnabled;
			// A null certificate criterion stays null, so an unset certificate remains unset.
			var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
			var listenPort = previous.ListenPort;
			var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
			var activeDirectoryForestName = previous.ActiveDirectoryForestName;
			var activeDirectoryServerName = previous.ActiveDirectoryServerName;
			var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
			var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
			var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
			var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
			var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
			var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
			var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
			var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
			var isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
			var activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
			var localServerHostname = previous.LocalServerHostname;
			// Arguments are positional. Several neighbouring ones, such as the Active Directory
			// strings and the use-default flags, probably share types, so a swap here could
			// compile yet put values in the wrong fields.
			UcmaAdaptorConfiguration configuration = new UcmaAdaptorConfiguration(isAutoProvisioningEnabled,
				autoProvisioningApplicationId,
				serverVersion,
				serverName,
				serverPort,
				listenPort,
				certificate,
				isGroupChatAutoProvisioningEnabled,
				lookupServerAddress,
				isActiveDirectoryAutodiscoveryEnabled,
				activeDirectoryForestName,
				activeDirectoryServerName,
				useDefaultActiveDirectoryServerPort,
				activeDirectoryServerPort,
				useDefaultActiveDirectoryNamingContext,
				activeDirectoryNamingContext,
				activeDirectorySearchFilter,
				activeDirectoryDefaultDomain,
				isActiveDirectoryRestrictByGroupMembershipEnabled,
				activeDirectoryRestrictedGroupDistinguishedName,
				localPreferencesRepositoryDirectory,
				localServerHostname,
				isDebugEnabled,
				iIsDebugTransportSecure,
				debugAuthenticationProtocol,
				groupChatSdkLoggingEnabled);
			return configuration;
			}

		/// <summary>
		/// Maps the authentication method and rebuilds the HTTPS certificate criteria. The super
		/// user, port, HTTPS flag and encryption key pass through without transformation.
		/// </summary>
		private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V163.Model.FoundationApiFeatureConfiguration previous)
			{
			var superUser = previous.SuperUser;
			var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
			var port = previous.Port;
			var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
			var useHttps = previous.UseHttps;
			var encryptionKey = previous.EncryptionKey;

			FoundationApiFeatureConfiguration configuration = new FoundationApiFeatureConfiguration(
				superUser,
				authenticationMethod,
				port,
				httpsCertificate,
				useHttps,
				encryptionKey);
			return configuration;
			}

		/// <summary>
		/// Rebuilds four certificate criteria (socket server, session service, identification
		/// service, APNs) and maps the supported platform list. All other Mobile Chat values are
		/// carried over unchanged.
		/// </summary>
		private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V163.Model.MobileChatFeatureConfiguration previous)
			{
			var hostname = previous.Hostname;
			var socketServerPort = previous.SocketServerPort;
			var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
			var sessionServicePort = previous.SessionServicePort;
			var socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
			var identificationServicePort = previous.IdentificationServicePort;
			var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
			var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
			var identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
			var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
			var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
			var isLongpollingEnabled = previous.IsLongpollingEnabled;
			// A null list stays null through the null-conditional operator. Each entry is mapped,
			// for example [Android, Apple] becomes [Android, Apple]. An unknown entry throws
			// rather than being dropped, which fails the whole upgrade. ToList forces the mapping
			// to run here, inside the try in UpgradeAsync; a lazy sequence would throw later,
			// outside that handler.
			var supportedPlatforms = previous.SupportedPlatforms?
				.Select(UpgradeMobileChatPlatformIdentifier)
				.Where(identifier => identifier.HasValue)
				.Select(identifier => identifier.Value)
				.ToList();
			var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
			var apnsHostname = previous.ApnsHostname;
			var apnsPort = previous.ApnsPort;
			var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
			var androidPushServiceUrl = previous.AndroidPushServiceUrl;
			var poolingEnabled = previous.PoolingEnabled;
			var poolingConnectionString = previous.PoolingConnectionString;
			var sessionExpirationEnabled = previous.SessionExpirationEnabled;
			var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
			var sessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
			var copyPasteDisabled = previous.CopyPasteDisabled;
			var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
			var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

			// The identification service port is passed before the session service port, the
			// reverse of the read order above. Keep this order aligned with the constructor so
			// that the two ports are not exchanged.
			MobileChatFeatureConfiguration configuration = new MobileChatFeatureConfiguration(
				hostname,
				socketServerPort,
				fileServerProxyBaseUrl,
				identificationServicePort,
				sessionServicePort,
				socketServerSecurityEnabled,
				socketServerCertificate,
				identificationServiceSecurityEnabled,
				identificationServiceCertificate,
				sessionServiceOverrideConfiguration,
				sessionServiceSecurityEnabled,
				sessionServiceCertificate,
				supportedPlatforms,
				apnsCertificate,
				apnsHostname,
				apnsPort,
				isApnsCertificateRevocationCheckDisabled,
				isLongpollingEnabled,
				androidPushServiceUrl,
				poolingEnabled,
				poolingConnectionString,
				sessionExpirationEnabled,
				sessionExpirationTimeoutInterval,
				copyPasteDisabled,
				notificationMessagePreviewDisabled,
				notificationConversationInformationDisabled);
			return configuration;
			}

		/// <summary>
		/// Only the single sign-on certificate criteria are rebuilt. The port and the authorized
		/// hosts pass through without transformation.
		/// </summary>
		private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V163.Model.SharePointFeatureConfiguration previous)
			{
			var port = previous.Port;
			var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
			var authorizedHosts = previous.AuthorizedHosts;

			SharePointFeatureConfiguration configuration = new SharePointFeatureConfiguration(port,
				singleSignOnCertificate,
				authorizedHosts);
			return configuration;
			}

		/// <summary>
		/// Maps the authentication method, theme and view through their enum mappers and rebuilds
		/// the HTTPS certificate criteria. The other web client values are copied unchanged.
		/// </summary>
		private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V163.Model.WebClientFeatureConfiguration previous)
			{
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

			// logoutWhenIdle and idleTimeout are read early but go last in the constructor call,
			// matching its parameter order.
			WebClientFeatureConfiguration configuration = new WebClientFeatureConfiguration(authenticationMethod,
				chatRoomUserLimit,
				exampleUserName,
				savePreferenceIntervalInSeconds,
				longPollingTimeoutInSeconds,
				defaultUserName,
				useSso,
				helpUrl,
				splashScreenUrl,
				productName,
				platformName,
				useHttps,
				port,
				httpsCertificate,
				enableThreading,
				enableProfilePictures,
				enableVersionSwitching,
				sessionTimeoutInSeconds,
				welcomeMessageText,
				welcomeMessageLink,
				theme,
				view,
				logoutWhenIdle,
				idleTimeout);
			return configuration;
			}

		/// <summary>
		/// The add-ins section has no enums or certificates, so both values are carried over
		/// unchanged.
		/// </summary>
		private static AddInsConfiguration UpgradeAddinsConfiguration(V163.Model.AddInsConfiguration previous)
			{
			var areAddinsEnabled = previous.AreAddinsEnabled;
			var addinRewriteRules = previous.AddinRewriteRules;

			AddInsConfiguration configuration = new AddInsConfiguration(areAddinsEnabled,
				addinRewriteRules);
			return configuration;
			}

		/// <summary>
		/// Every nullable enum mapper below follows this pattern: a null check, then a switch.
		/// Without the null check, a null value would match no case, fall to default and throw,
		/// turning an unset value into an upgrade failure.
		/// </summary>
		private static WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V163.Model.WebAuthenticationMethod? authenticationMethod)
			{
			if (authenticationMethod == null)
				{
				return null;
				}

			switch (authenticationMethod)
				{
				case V163.Model.WebAuthenticationMethod.Ntlm:
					return V164.Model.WebAuthenticationMethod.Ntlm;
				case V163.Model.WebAuthenticationMethod.Windows:
					return V164.Model.WebAuthenticationMethod.Windows;
				default:
					// The message embeds the unmapped value. An enum value with no named member
					// prints as its number, for example '7'. UpgradeAsync turns this into reason
					// UnrecognizedValue.
					throw new ArgumentException(string.Format("Cannot upgrade unknown web authentication method '{0}'.", authenticationMethod));
				}
			}

		/// <summary>
		/// Maps four levels one to one: Error, Info, Verbose, Warning. Adding a level to V163
		/// without a case here makes upgrades that use it fail.
		/// </summary>
		private static LoggingLevel? UpgradeLoggingLevel(V163.Model.LoggingLevel? loggingLevel)
			{
			if (loggingLevel == null)
				{
				return null;
				}

			switch (loggingLevel)
				{
				case V163.Model.LoggingLevel.Error:
					return V164.Model.LoggingLevel.Error;
				case V163.Model.LoggingLevel.Info:
					return V164.Model.LoggingLevel.Info;
				case V163.Model.LoggingLevel.Verbose:
					return V164.Model.LoggingLevel.Verbose;
				case V163.Model.LoggingLevel.Warning:
					return V164.Model.LoggingLevel.Warning;
				default:
					throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.", loggingLevel));
				}
			}

		/// <summary>
		/// Maps four server versions one to one. Any other value throws.
		/// </summary>
		private static UcmaServerVersion? UpgradeUcmaServerVersion(V163.Model.UcmaServerVersion? ucmaServerVersion)
			{
			if (ucmaServerVersion == null)
				{
				return null;
				}

			switch (ucmaServerVersion)
				{
				case V163.Model.UcmaServerVersion.Ocs2007R2:
					return V164.Model.UcmaServerVersion.Ocs2007R2;
				case V163.Model.UcmaServerVersion.Lync2010:
					return V164.Model.UcmaServerVersion.Lync2010;
				case V163.Model.UcmaServerVersion.Lync2013:
					return V164.Model.UcmaServerVersion.Lync2013;
				case V163.Model.UcmaServerVersion.SkypeForBusiness2015:
					return V164.Model.UcmaServerVersion.SkypeForBusiness2015;
				default:
					throw new ArgumentException(string.Format("Cannot upgrade unknown UCMA server version '{0}'.", ucmaServerVersion));
				}
			}

		private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V163.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
			{
			if (sipAuthenticationProtocol == null)
				{
				return null;
				}

			switch (sipAuthenticationProtocol)
				{
				case V163.Model.SipAuthenticationProtocol.Kerberos:
					return V164.Model.SipAuthenticationProtocol.Kerberos;
				case V163.Model.SipAuthenticationProtocol.Ntlm:
					return V164.Model.SipAuthenticationProtocol.Ntlm;
				default:
					throw new ArgumentException(string.Format("Cannot upgrade unknown SIP authentication protocol '{0}'.", sipAuthenticationProtocol));
				}
			}

		/// <summary>
		/// Returns null for null input. Otherwise it builds a new V164 criteria object from the
		/// four search fields, copied without transformation, so the V163 object is not reused in
		/// the new bundle.
		/// </summary>
		private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V163.Model.CertificateSearchCriteria certificateSearchCriteria)
			{
			if (certificateSearchCriteria == null)
				{
				return null;
				}

			var findValue = certificateSearchCriteria.FindValue;
			var findType = certificateSearchCriteria.FindType;
			var storeLocation = certificateSearchCriteria.StoreLocation;
			var storeName = certificateSearchCriteria.StoreName;

			return new CertificateSearchCriteria(findValue,
				findType,
				storeLocation,
				storeName);
			}

		/// <summary>
		/// Maps Manual, Ntlm and Windows one to one. A null method stays null.
		/// </summary>
		private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V163.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
			{
			if (foundationApiAuthenticationMethod == null)
				{
				return null;
				}

			switch (foundationApiAuthenticationMethod)
				{
				case V163.Model.FoundationApiAuthenticationMethod.Manual:
					return V164.Model.FoundationApiAuthenticationMethod.Manual;
				case V163.Model.FoundationApiAuthenticationMethod.Ntlm:
					return V164.Model.FoundationApiAuthenticationMethod.Ntlm;
				case V163.Model.FoundationApiAuthenticationMethod.Windows:
					return V164.Model.FoundationApiAuthenticationMethod.Windows;
				default:
					throw new ArgumentException(string.Format("Cannot upgrade unknown Foundation API authentication method '{0}'.", foundationApiAuthenticationMethod));
				}
			}

		/// <summary>
		/// The input is not nullable, so there is no null check. The nullable return type lets the
		/// result fit the HasValue filter in the list query, but every path here either returns a
		/// value or throws.
		/// </summary>
		private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V163.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
			{
			switch (mobileChatPlatformIdentifier)
				{
				case V163.Model.MobileChatPlatformIdentifier.Android:
					return V164.Model.MobileChatPlatformIdentifier.Android;
				case V163.Model.MobileChatPlatformIdentifier.Apple:
					return V164.Model.MobileChatPlatformIdentifier.Apple;
				default:
					throw new ArgumentException(string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.", mobileChatPlatformIdentifier));
				}
			}

		/// <summary>
		/// Maps the Classic and Lync themes. A null theme stays null, and any other theme fails the
		/// upgrade.
		/// </summary>
		private static WebClientTheme? UpgradeWebClientTheme(V163.Model.WebClientTheme? webClientTheme)
			{
			if (webClientTheme == null)
				{
				return null;
				}

			switch (webClientTheme)
				{
				case V163.Model.WebClientTheme.Classic:
					return V164.Model.WebClientTheme.Classic;
				case V163.Model.WebClientTheme.Lync:
					return V164.Model.WebClientTheme.Lync;
				default:
					throw new ArgumentException(string.Format("Cannot upgrade unknown web client theme '{0}'.", webClientTheme));
				}
			}

		/// <summary>
		/// Maps the Classic and Streams views. A null view stays null, and any other view throws
		/// ArgumentException, which UpgradeAsync reports as UnrecognizedValue.
		/// </summary>
		private static WebClientView? UpgradeWebClientView(V163.Model.WebClientView? webClientView)
			{
			if (webClientView == null)
				{
				return null;
				}

			switch (webClientView)
				{
				case V163.Model.WebClientView.Classic:
					return V164.Model.WebClientView.Classic;
				case V163.Model.WebClientView.Streams:
					return V164.Model.WebClientView.Streams;
				default:
					throw new ArgumentException(string.Format("Cannot convert unknown web client view '{0}'.", webClientView));
				}
			}
		}
	}
