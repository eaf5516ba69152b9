/*
 * Converts a V167 configuration bundle into a V169 bundle, one section at a time. UpgradeAsync
 * calls one upgrade method per section. Each section method copies most values across unchanged
 * and sends enum values through small mapping methods. Those mapping methods pass null through and
 * throw ArgumentException for any value they do not map. Certificate criteria are rebuilt field by
 * field. The web client section also gains values derived from its own V167 data. Any failure
 * inside the upgrade is rethrown as a DataUpgradeException whose reason tells an unmapped value
 * apart from any other error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model;
using AddInsConfiguration_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.AddInsConfiguration;
using AddInsConfiguration_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.AddInsConfiguration;
using CertificateSearchCriteria_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.CertificateSearchCriteria;
using CertificateSearchCriteria_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.CertificateSearchCriteria;
using ConfigurationBundle_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.ConfigurationBundle;
using ConfigurationBundle_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.ConfigurationBundle;
using FoundationApiAuthenticationMethod_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.FoundationApiAuthenticationMethod;
using FoundationApiAuthenticationMethod_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.FoundationApiAuthenticationMethod;
using FoundationApiFeatureConfiguration_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.FoundationApiFeatureConfiguration;
using FoundationApiFeatureConfiguration_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.FoundationApiFeatureConfiguration;
using GeneralConfiguration_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.GeneralConfiguration;
using GeneralConfiguration_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.GeneralConfiguration;
using LoggingLevel_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.LoggingLevel;
using LoggingLevel_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.LoggingLevel;
using MobileChatFeatureConfiguration_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.MobileChatFeatureConfiguration;
using MobileChatFeatureConfiguration_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.MobileChatFeatureConfiguration;
using MobileChatPlatformIdentifier_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.MobileChatPlatformIdentifier;
using MobileChatPlatformIdentifier_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.MobileChatPlatformIdentifier;
using SipAuthenticationProtocol_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.SipAuthenticationProtocol;
using SipAuthenticationProtocol_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.SipAuthenticationProtocol;
using UcmaAdaptorConfiguration_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.UcmaAdaptorConfiguration;
using UcmaAdaptorConfiguration_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.UcmaAdaptorConfiguration;
using UcmaServerVersion_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.UcmaServerVersion;
using UcmaServerVersion_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.UcmaServerVersion;
using WebAuthenticationMethod_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebAuthenticationMethod;
using WebAuthenticationMethod_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.WebAuthenticationMethod;
using WebClientFeatureConfiguration_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebClientFeatureConfiguration;
using WebClientFeatureConfiguration_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.WebClientFeatureConfiguration;
using WebClientTheme_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebClientTheme;
using WebClientTheme_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.WebClientTheme;
using WebClientView_V167 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebClientView;
using WebClientView_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.WebClientView;
using WindowsAuthenticationProtocol_V169 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model.WindowsAuthenticationProtocol;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169
{
	/// <summary>
	/// Stateless upgrader with no fields; every helper is static and works only on its arguments,
	/// so one instance can serve any number of upgrades, including at the same time.
	/// </summary>
	internal sealed class ConfigurationUpgrader : IUpgrader<ConfigurationBundle_V167, ConfigurationBundle_V169>
	{
		/// <summary>
		/// Builds the V169 bundle synchronously and wraps it in an already completed task. Because
		/// the method is not async, a failure is thrown to the caller directly rather than stored
		/// in the returned task.
		/// </summary>
		public Task<ConfigurationBundle_V169> UpgradeAsync(ConfigurationBundle_V167 previous)
		{
			// Everything that can fail is inside this try, so callers only ever see
			// DataUpgradeException from this method. The catch blocks check the exception's type,
			// and order of the catches matters: ArgumentException must be tested before the
			// general Exception, or every failure would be reported as Unknown.
			try
			{
				// The sections share no state, so the order of these calls only decides which
				// error surfaces first when several sections are bad. A null section in the V167
				// bundle throws NullReferenceException when its first property is read, which ends
				// up in the second catch as Unknown.
				GeneralConfiguration_V169 general = UpgradeGeneralConfiguration(previous.General);
				UcmaAdaptorConfiguration_V169 ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
				FoundationApiFeatureConfiguration_V169 foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
				MobileChatFeatureConfiguration_V169 mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
				WebClientFeatureConfiguration_V169 webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
				// The add-ins section is upgraded last here but passed last to the bundle
				// constructor as well; the other arguments below are in a different order from
				// these calls.
				AddInsConfiguration_V169 addins = UpgradeAddinsConfiguration(previous.AddIns);

				// Arguments are matched by position to the V169 bundle constructor, which takes
				// the Foundation API section first. Any ArgumentException thrown by this
				// constructor is also reported as UnrecognizedValue.
				ConfigurationBundle_V169 current = new ConfigurationBundle_V169(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature, webClientFeature, addins);
				return Task.FromResult(current);
			}
			catch (ArgumentException ex)
			{
				// Catches ArgumentException and its subclasses, such as ArgumentNullException and
				// ArgumentOutOfRangeException. The enum mappers below throw it for values they do
				// not map, so this branch reports UnrecognizedValue with the original exception
				// kept as the inner exception.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.",
				                                                                  ex,
				                                                                  UpgradeConfigurationFailureReason.UnrecognizedValue);
			}
			catch (Exception ex)
			{
				// Any other failure, including a NullReferenceException from a missing section, is
				// reported as Unknown with the cause kept as the inner exception.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.",
				                                                                  ex,
				                                                                  UpgradeConfigurationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Copies the general section; the logging level is the only value that goes through a
		/// mapper. A null property stays null in the V169 object.
		/// </summary>
		private static GeneralConfiguration_V169 UpgradeGeneralConfiguration(GeneralConfiguration_V167 previous)
		{
			string logFileLocation = previous.LogFileLocation;
			// Throws ArgumentException for a level outside the four mapped ones, which fails the
			// whole upgrade.
			LoggingLevel_V169? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
			int? infoServicePort = previous.InfoServicePort;
			bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
			bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
			int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
			int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
			int? maximumMessageLength = previous.MaximumMessageLength;
			int? maximumStoryLength = previous.MaximumStoryLength;
			int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
			string licenseToken = previous.LicenseToken;
			bool? isHttpProxyEnabled = previous.IsHttpProxyEnabled;
			bool? useSystemDefaultProxy = previous.UseSystemDefaultProxy;
			string proxyAddress = previous.ProxyAddress;
			// The bypass list is passed on as the same enumerable reference, without enumerating
			// or filtering it.
			IEnumerable<string> proxyBypassList = previous.ProxyBypassList;

			// Arguments are passed by position and their order differs from the order they were
			// read above. Many share the types int? or bool?, so swapping two of them would still
			// compile. When changing either model, check each position against the V169
			// constructor.
			GeneralConfiguration_V169 current = new GeneralConfiguration_V169(
				loggingLevel,
				logFileLocation,
				infoServicePort,
				maximumConcurrentDownloads,
				maximumConcurrentUploads,
				maximumUploadFileSizeInKb,
				isInstantMessagingDisabled,
				isComposingStateEnabled,
				maximumMessageLength,
				maximumStoryLength,
				licenseToken,
				isHttpProxyEnabled,
				useSystemDefaultProxy,
				proxyAddress,
				proxyBypassList);
			return current;
		}

		/// <summary>
		/// Copies the UCMA adaptor section. The server version and the debug SIP protocol go
		/// through enum mappers, the certificate criteria are rebuilt, and every other value is
		/// copied unchanged.
		/// </summary>
		private static UcmaAdaptorConfiguration_V169 UpgradeUcmaAdaptorConfiguration(UcmaAdaptorConfiguration_V167 previous)
		{
			bool? isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
			string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
			string serverName = previous.ServerName;
			int? serverPort = previous.ServerPort;
			UcmaServerVersion_V169? serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
			bool? isDebugTransportSecure = previous.IsDebugTransportSecure;
			string lookupServerAddress = previous.LookupServerAddress;
			bool? isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
			SipAuthenticationProtocol_V169? debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
			bool? isDebugEnabled = previous.IsDebugEnabled;
			// A null certificate in V167 stays null in V169 rather than becoming an empty criteria
			// object.
			CertificateSearchCriteria_V169 certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
			int? listenPort = previous.ListenPort;
			bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
			string activeDirectoryForestName = previous.ActiveDirectoryForestName;
			string activeDirectoryServerName = previous.ActiveDirectoryServerName;
			bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
			int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
			bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
			string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
			string activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
			string localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
			bool? groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
			string activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
			bool? isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
			string activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
			string localServerHostname = previous.LocalServerHostname;

			// Positional arguments again, with many consecutive string and bool? parameters. A
			// misplaced argument would silently move a value such as a server name into another
			// string setting.
			UcmaAdaptorConfiguration_V169 current = new UcmaAdaptorConfiguration_V169(
				isAutoProvisioningEnabled,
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
				isDebugTransportSecure,
				debugAuthenticationProtocol,
				groupChatSdkLoggingEnabled);
			return current;
		}

		/// <summary>
		/// Copies the Foundation API section. The authentication method is mapped, the HTTPS
		/// certificate criteria are rebuilt, and the super user, port, HTTPS flag and encryption
		/// key are copied unchanged.
		/// </summary>
		private static FoundationApiFeatureConfiguration_V169 UpgradeFoundationApiFeatureConfiguration(FoundationApiFeatureConfiguration_V167 previous)
		{
			string superUser = previous.SuperUser;
			FoundationApiAuthenticationMethod_V169? authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
			int? port = previous.Port;
			CertificateSearchCriteria_V169 httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
			bool? useHttps = previous.UseHttps;
			string encryptionKey = previous.EncryptionKey;

			FoundationApiFeatureConfiguration_V169 current = new FoundationApiFeatureConfiguration_V169(superUser, authenticationMethod, port, httpsCertificate, useHttps, encryptionKey);
			return current;
		}

		/// <summary>
		/// Copies the mobile chat section. It rebuilds four certificate criteria and maps the list
		/// of supported platforms; the remaining values are copied unchanged.
		/// </summary>
		private static MobileChatFeatureConfiguration_V169 UpgradeMobileChatFeatureConfiguration(MobileChatFeatureConfiguration_V167 previous)
		{
			string hostname = previous.Hostname;
			int? socketServerPort = previous.SocketServerPort;
			string fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
			int? sessionServicePort = previous.SessionServicePort;
			bool? socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
			int? identificationServicePort = previous.IdentificationServicePort;
			CertificateSearchCriteria_V169 socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
			CertificateSearchCriteria_V169 sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
			bool? identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
			CertificateSearchCriteria_V169 identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
			bool? sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
			bool? isLongpollingEnabled = previous.IsLongpollingEnabled;
			// A null platform list stays null because of the null-conditional call, and an empty
			// list becomes an empty List. Each element is mapped, and an unmapped element throws
			// ArgumentException, failing the whole upgrade. ToList runs the query here, inside the
			// try, so the error is caught and wrapped. Example: [Android, Apple] becomes a V169
			// list [Android, Apple]. The Where and Value steps turn the nullable mapper results
			// into non-nullable identifiers.
			List<MobileChatPlatformIdentifier_V169> supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier)
			                                                                    .Where(identifier => identifier.HasValue)
			                                                                    .Select(identifier => identifier.Value)
			                                                                    .ToList();
			CertificateSearchCriteria_V169 apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
			string apnsHostname = previous.ApnsHostname;
			int? apnsPort = previous.ApnsPort;
			bool? isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
			string androidPushServiceUrl = previous.AndroidPushServiceUrl;
			bool? poolingEnabled = previous.PoolingEnabled;
			string poolingConnectionString = previous.PoolingConnectionString;
			bool? sessionExpirationEnabled = previous.SessionExpirationEnabled;
			int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
			bool? sessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
			bool? copyPasteDisabled = previous.CopyPasteDisabled;
			bool? notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
			bool? notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

			// Positional constructor call. Note that identificationServicePort comes before
			// sessionServicePort here, the reverse of the order they were read above.
			MobileChatFeatureConfiguration_V169 current = new MobileChatFeatureConfiguration_V169(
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
			return current;
		}

		/// <summary>
		/// Copies the web client section and adds two values that V167 did not store: the allowed
		/// authentication mechanisms and the Windows authentication protocol. Both are derived from
		/// settings already read in this method.
		/// </summary>
		private static WebClientFeatureConfiguration_V169 UpgradeWebClientFeatureConfiguration(WebClientFeatureConfiguration_V167 previous)
		{
			// This upgraded value is used twice: it is stored as the section's authentication
			// method and also fed to UpgradeWindowsAuthenticationProtocol in the constructor call.
			WebAuthenticationMethod_V169? authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
			int? chatRoomUserLimit = previous.ChatRoomUserLimit;
			string exampleUserName = previous.ExampleUserName;
			int? savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
			int? longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
			bool? logoutWhenIdle = previous.LogoutWhenIdle;
			int? idleTimeout = previous.IdleTimeout;
			string defaultUserName = previous.DefaultUserName;
			// useSso is stored as is and also drives UpgradeAuthenticationMechanisms below.
			bool? useSso = previous.UseSso;
			string helpUrl = previous.HelpUrl;
			string splashScreenUrl = previous.SplashScreenUrl;
			string productName = previous.ProductName;
			string platformName = previous.PlatformName;
			bool? useHttps = previous.UseHttps;
			int? port = previous.Port;
			CertificateSearchCriteria_V169 httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
			bool? enableThreading = previous.EnableThreading;
			bool? enableProfilePictures = previous.EnableProfilePictures;
			bool? enableVersionSwitching = previous.EnableVersionSwitching;
			int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
			string welcomeMessageText = previous.WelcomeMessageText;
			string welcomeMessageLink = previous.WelcomeMessageLink;
			WebClientTheme_V169? theme = UpgradeWebClientTheme(previous.Theme);
			WebClientView_V169? view = UpgradeWebClientView(previous.View);

			// The last three arguments are computed here rather than read. For example, useSso
			// true with method Windows gives mechanisms [Password, Windows] and protocol Kerberos.
			// useSso null with method null gives [Password] and a null protocol. The final
			// argument is always null; nothing from the V167 section feeds it.
			WebClientFeatureConfiguration_V169 current = new WebClientFeatureConfiguration_V169(
				authenticationMethod,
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
				idleTimeout,
				UpgradeAuthenticationMechanisms(useSso),
				UpgradeWindowsAuthenticationProtocol(authenticationMethod),
				null);
			return current;
		}

		/// <summary>
		/// Copies the add-ins section. The enable flag and the rewrite-rule dictionary reference
		/// are passed straight to the V169 constructor.
		/// </summary>
		private static AddInsConfiguration_V169 UpgradeAddinsConfiguration(AddInsConfiguration_V167 previous)
		{
			bool? areAddinsEnabled = previous.AreAddinsEnabled;
			IDictionary<string, string> addinRewriteRules = previous.AddinRewriteRules;

			AddInsConfiguration_V169 current = new AddInsConfiguration_V169(areAddinsEnabled, addinRewriteRules);
			return current;
		}

		/// <summary>
		/// Maps a V167 web authentication method to V169, where null maps to null, Ntlm to Ntlm and
		/// Windows to Windows. Any other value, such as an integer cast to the enum that matches no
		/// named member, reaches the default case and throws.
		/// </summary>
		private static WebAuthenticationMethod_V169? UpgradeWebAuthenticationMethod(WebAuthenticationMethod_V167? authenticationMethod)
		{
			if (authenticationMethod == null)
				return null;

			// Switching on the nullable itself works because the null case has already returned.
			// Each case compares against the underlying enum value.
			switch (authenticationMethod)
			{
				case WebAuthenticationMethod_V167.Ntlm:
					return WebAuthenticationMethod_V169.Ntlm;
				case WebAuthenticationMethod_V167.Windows:
					return WebAuthenticationMethod_V169.Windows;
				default:
					// The interpolated value shows the enum name, or its number if it has no name.
					// The ArgumentException is reported to the caller of UpgradeAsync as
					// UnrecognizedValue.
					throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
			}
		}

		/// <summary>
		/// Maps logging levels one to one across Error, Info, Verbose and Warning. Null stays null,
		/// and any other value throws ArgumentException.
		/// </summary>
		private static LoggingLevel_V169? UpgradeLoggingLevel(LoggingLevel_V167? loggingLevel)
		{
			if (loggingLevel == null)
				return null;

			switch (loggingLevel)
			{
				case LoggingLevel_V167.Error:
					return LoggingLevel_V169.Error;
				case LoggingLevel_V167.Info:
					return LoggingLevel_V169.Info;
				case LoggingLevel_V167.Verbose:
					return LoggingLevel_V169.Verbose;
				case LoggingLevel_V167.Warning:
					return LoggingLevel_V169.Warning;
				default:
					throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
			}
		}

		/// <summary>
		/// Maps UCMA server versions one to one across the four listed server versions. Null stays
		/// null, and anything else throws ArgumentException.
		/// </summary>
		private static UcmaServerVersion_V169? UpgradeUcmaServerVersion(UcmaServerVersion_V167? ucmaServerVersion)
		{
			if (ucmaServerVersion == null)
				return null;

			switch (ucmaServerVersion)
			{
				case UcmaServerVersion_V167.Ocs2007R2:
					return UcmaServerVersion_V169.Ocs2007R2;
				case UcmaServerVersion_V167.Lync2010:
					return UcmaServerVersion_V169.Lync2010;
				case UcmaServerVersion_V167.Lync2013:
					return UcmaServerVersion_V169.Lync2013;
				case UcmaServerVersion_V167.SkypeForBusiness2015:
					return UcmaServerVersion_V169.SkypeForBusiness2015;
				default:
					throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
			}
		}

		/// <summary>
		/// Derives the Windows authentication protocol from the already upgraded V169 web
		/// authentication method. Windows maps to Kerberos, Ntlm maps to Ntlm, and null gives null.
		/// Because it takes the V169 type, it must run after UpgradeWebAuthenticationMethod.
		/// </summary>
		private static WindowsAuthenticationProtocol_V169? UpgradeWindowsAuthenticationProtocol(WebAuthenticationMethod_V169? webAuthenticationMethod)
		{
			if (webAuthenticationMethod == null)
				return null;

			switch (webAuthenticationMethod)
			{
				case WebAuthenticationMethod_V169.Windows:
					return WindowsAuthenticationProtocol_V169.Kerberos;
				case WebAuthenticationMethod_V169.Ntlm:
					return WindowsAuthenticationProtocol_V169.Ntlm;
				default:
					throw new ArgumentException($"Cannot upgrade unknown web authentication method '{webAuthenticationMethod}'.");
			}
		}

		/// <summary>
		/// Password is always allowed. Windows is added only when useSso is true, so null and false
		/// both give the single-item list [Password], while true gives [Password, Windows].
		/// </summary>
		private static IEnumerable<AuthenticationMechanism> UpgradeAuthenticationMechanisms(bool? useSso)
		{
			return (useSso == null || !useSso.Value) ? EnumerableUtilities.ToEnumerable(AuthenticationMechanism.Password) 
			                                         : EnumerableUtilities.CreateEnumerable(AuthenticationMechanism.Password, AuthenticationMechanism.Windows);
		}

		/// <summary>
		/// Maps the debug SIP authentication protocol one to one for Kerberos and Ntlm. Null stays
		/// null, and any other value throws ArgumentException.
		/// </summary>
		private static SipAuthenticationProtocol_V169? UpgradeSipAuthenticationProtocol(SipAuthenticationProtocol_V167? sipAuthenticationProtocol)
		{
			if (sipAuthenticationProtocol == null)
				return null;

			switch (sipAuthenticationProtocol)
			{
				case SipAuthenticationProtocol_V167.Kerberos:
					return SipAuthenticationProtocol_V169.Kerberos;
				case SipAuthenticationProtocol_V167.Ntlm:
					return SipAuthenticationProtocol_V169.Ntlm;
				default:
					throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
			}
		}

		/// <summary>
		/// Null criteria give null. Otherwise a new V169 object is built from FindValue, FindType,
		/// StoreLocation and StoreName in that order. No value is checked here; only the V169
		/// constructor could reject one.
		/// </summary>
		private static CertificateSearchCriteria_V169 UpgradeCertificateSearchCriteria(CertificateSearchCriteria_V167 certificateSearchCriteria)
		{
			return certificateSearchCriteria == null ? null : new CertificateSearchCriteria_V169(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
		}

		/// <summary>
		/// Maps the Foundation API authentication method one to one for Manual, Ntlm and Windows.
		/// Null stays null, and any other value throws ArgumentException.
		/// </summary>
		private static FoundationApiAuthenticationMethod_V169? UpgradeFoundationApiAuthenticationMethod(FoundationApiAuthenticationMethod_V167? foundationApiAuthenticationMethod)
		{
			if (foundationApiAuthenticationMethod == null)
				return null;

			switch (foundationApiAuthenticationMethod)
			{
				case FoundationApiAuthenticationMethod_V167.Manual:
					return FoundationApiAuthenticationMethod_V169.Manual;
				case FoundationApiAuthenticationMethod_V167.Ntlm:
					return FoundationApiAuthenticationMethod_V169.Ntlm;
				case FoundationApiAuthenticationMethod_V167.Windows:
					return FoundationApiAuthenticationMethod_V169.Windows;
				default:
					throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
			}
		}

		/// <summary>
		/// Takes a non-nullable value because it maps the elements of the supported-platforms list,
		/// so there is no null check. It returns a nullable value so it fits the Select and Where
		/// chain in UpgradeMobileChatFeatureConfiguration. Android and Apple map one to one, and
		/// anything else throws ArgumentException.
		/// </summary>
		private static MobileChatPlatformIdentifier_V169? UpgradeMobileChatPlatformIdentifier(MobileChatPlatformIdentifier_V167 mobileChatPlatformIdentifier)
		{
			switch (mobileChatPlatformIdentifier)
			{
				case MobileChatPlatformIdentifier_V167.Android:
					return MobileChatPlatformIdentifier_V169.Android;
				case MobileChatPlatformIdentifier_V167.Apple:
					return MobileChatPlatformIdentifier_V169.Apple;
				default:
					throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
			}
		}

		/// <summary>
		/// Maps the web client theme one to one for Classic and Lync. Null stays null, and any
		/// other value throws ArgumentException.
		/// </summary>
		private static WebClientTheme_V169? UpgradeWebClientTheme(WebClientTheme_V167? webClientTheme)
		{
			if (webClientTheme == null)
				return null;

			switch (webClientTheme)
			{
				case WebClientTheme_V167.Classic:
					return WebClientTheme_V169.Classic;
				case WebClientTheme_V167.Lync:
					return WebClientTheme_V169.Lync;
				default:
					throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
			}
		}

		/// <summary>
		/// Maps the web client view one to one for Classic and Streams. Null stays null, and any
		/// other value throws ArgumentException, which the caller reports as UnrecognizedValue.
		/// </summary>
		private static WebClientView_V169? UpgradeWebClientView(WebClientView_V167? webClientView)
		{
			if (webClientView == null)
				return null;

			switch (webClientView)
			{
				case WebClientView_V167.Classic:
					return WebClientView_V169.Classic;
				case WebClientView_V167.Streams:
					return WebClientView_V169.Streams;
				default:
					throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
			}
		}
	}
}
