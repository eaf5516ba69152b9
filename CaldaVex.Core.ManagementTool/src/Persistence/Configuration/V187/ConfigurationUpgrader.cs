/*
 * Converts a configuration bundle read in the V181 model into an equivalent V187 bundle, one
 * section at a time. UpgradeAsync calls a dedicated method for each section, and each of those
 * copies plain values and sends enums and certificate criteria through small mapping helpers. Each
 * enum helper either maps a known member one to one or throws ArgumentException. UpgradeAsync
 * catches every exception and rethrows it as a DataUpgradeException whose reason says whether an
 * unrecognised value caused it. The work runs synchronously and no state is kept between calls, so
 * the order of the section calls does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V181;
using V181Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model;
using V187Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V187.Model;
using static CaldaVex.Core.ManagementTool.Persistence.Configuration.V187.Model.LoggingLevel;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187
{
	/// <summary>
	/// Implements the V181-to-V187 step of IUpgrader. Every method is static, so one instance can
	/// be reused for any number of bundles.
	/// </summary>
	internal sealed class ConfigurationUpgrader : IUpgrader<V181Model.ConfigurationBundle, V187Model.ConfigurationBundle>
	{
		/// <summary>
		/// The whole conversion runs synchronously and its result is wrapped in a completed task.
		/// Any failure reaches the caller as a DataUpgradeException, not as the exception that was
		/// raised, but only if it is raised inside the try block.
		/// </summary>
		public Task<V187Model.ConfigurationBundle> UpgradeAsync(V181Model.ConfigurationBundle previous)
		{
			try
			{
				// A null section, such as previous.General, throws NullReferenceException inside
				// the section method, and the catch-all below reports it as Unknown.
				var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
				var ucmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
				var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
				var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
				var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
				var addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);
				// This section is not read from previous at all. The V187 bundle always starts
				// with a call routing section that holds an empty ICE server sequence.
				var callRoutingConfiguration = new V187Model.CallRoutingConfiguration(Enumerable.Empty<V187Model.IceServerConfiguration>());

				// The constructor takes the sections in its own order, which starts with the
				// Foundation API feature, not in the order they were upgraded above.
				var upgraded = new V187Model.ConfigurationBundle(foundationApiFeature, generalConfiguration, 
					ucmaAdaptorConfiguration, mobileChatFeature, webClientFeature, addInsConfiguration, callRoutingConfiguration);

				return Task.FromResult(upgraded);
			}
			catch (ArgumentException exception)
			{
				// ArgumentNullException derives from ArgumentException, so a null list handed to a
				// LINQ call such as Select is also reported as UnrecognizedValue, not as Unknown.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
					"Encountered an error upgrading configuration, see inner exception for details.", exception, UpgradeConfigurationFailureReason.UnrecognizedValue);
			}
			catch (Exception exception)
			{
				// Any other failure, such as a null section object, is reported as Unknown. The
				// original exception is kept as the inner exception.
				throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
					"Encountered an error upgrading configuration, see inner exception for details.", exception, UpgradeConfigurationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Copies the general settings field by field. Only the logging level and the modality
		/// identifiers need mapping to V187 enums.
		/// </summary>
		private static V187Model.GeneralConfiguration UpgradeGeneralConfiguration(V181Model.GeneralConfiguration previous)
		{
			var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
			var logFileLocation = previous.LogFileLocation;
			var infoServicePort = previous.InfoServicePort;
			var isComposingStateEnabled = previous.IsComposingStateEnabled;
			// Select checks its source at once, so a null list throws here. The identifiers
			// themselves are mapped lazily, though: an unknown modality throws only when the
			// resulting sequence is enumerated, not on this line.
			var supportedModalities = previous.SupportedModalities.Select(UpgradeSupportedModalitiesIdentifier);
			var optionalModalities = previous.OptionalModalities.Select(UpgradeSupportedModalitiesIdentifier);
			var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
			var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
			var maximumMessageLength = previous.MaximumMessageLength;
			var maximumStoryLength = previous.MaximumStoryLength;
			var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
			string licenseToken = previous.LicenseToken;
			// These nullable values and strings are passed through unchanged, so an unset proxy
			// setting stays unset in V187.
			bool? isHttpProxyEnabled = previous.IsHttpProxyEnabled;
			bool? useSystemDefaultProxy = previous.UseSystemDefaultProxy;
			string proxyAddress = previous.ProxyAddress;
			var proxyBypassList = previous.ProxyBypassList;

			// Arguments follow the V187 constructor's positional order, which differs from the
			// order the locals are read above. The final argument is always null, because nothing
			// in previous supplies it.
			return new V187Model.GeneralConfiguration(loggingLevel, logFileLocation, infoServicePort, 
				maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb,
				supportedModalities, optionalModalities, isComposingStateEnabled, maximumMessageLength, maximumStoryLength,
				licenseToken, isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList, null);
		}

		/// <summary>
		/// Copies the UCMA adaptor section. Three fields need conversion: server version,
		/// certificate criteria and the untrusted-connection SIP protocol. The rest are copied as
		/// they are.
		/// </summary>
		private static V187Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V181Model.UcmaAdaptorConfiguration previous)
		{
			var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
			var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
			var ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
			var ucmaServerName = previous.ServerName;
			var ucmaServerPort = previous.ServerPort;
			var listenPort = previous.ListenPort;
			var certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
			var groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
			var lookupServerAddress = previous.LookupServerAddress;
			var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
			var activeDirectoryForestName = previous.ActiveDirectoryForestName;
			var activeDirectoryServerName = previous.ActiveDirectoryServerName;
			bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
			var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
			var activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
			bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
			var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
			var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
			var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
			var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
			var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
			var isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
			var activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
			var localServerHostname = previous.LocalServerHostname;
			var isConversationHistorySavingEnabled = previous.IsConversationHistorySavingEnabled;
			var isConversationHistoryLoadingEnabled = previous.IsConversationHistoryLoadingEnabled;
			var customPreferencesRepositoryDirectory = previous.CustomPreferencesRepositoryDirectory;
			var isAutodiscoverExchangeWebServicesEnabled = previous.IsAutodiscoverExchangeWebServicesEnabled;
			var useDefaultExchangeAutodiscoverUrls = previous.UseDefaultExchangeAutodiscoverUrls;
			var exchangeAutodiscoverUrls = previous.ExchangeAutodiscoverUrls;
			var exchangeWebServicesUrl = previous.ExchangeWebServicesUrl;
			var useUntrustedConnection = previous.UseUntrustedConnection;
			var isUntrustedConnectionTransportSecurityDisabled = previous.IsUntrustedConnectionTransportSecurityDisabled;
			// A null protocol stays null. Only Kerberos and Ntlm can be converted; any other value
			// throws ArgumentException.
			var untrustedConnectionAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.UntrustedConnectionAuthenticationProtocol);

			// The long positional list does not match the read order, so check each argument
			// against the constructor when adding a field. The final argument is always an empty
			// string, not a value taken from previous.
			return new V187Model.UcmaAdaptorConfiguration(isAutoProvisioningEnabled, autoProvisioningApplicationId, ucmaServerVersion, 
				ucmaServerName, ucmaServerPort, listenPort, certificateSearchCriteria, groupChatAutoProvisioningEnabled,
				lookupServerAddress, isActiveDirectoryAutodiscoveryEnabled, activeDirectoryForestName, activeDirectoryServerName, 
				useDefaultActiveDirectoryServerPort, activeDirectoryServerPort, activeDirectoryTimeout, 
				useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext, activeDirectorySearchFilter, 
				activeDirectoryDefaultDomain, isActiveDirectoryRestrictByGroupMembershipEnabled, activeDirectoryRestrictedGroupDistinguishedName, 
				localPreferencesRepositoryDirectory, localServerHostname, useUntrustedConnection, isUntrustedConnectionTransportSecurityDisabled,
				untrustedConnectionAuthenticationProtocol, groupChatSdkLoggingEnabled, isConversationHistorySavingEnabled, 
				isConversationHistoryLoadingEnabled, customPreferencesRepositoryDirectory, isAutodiscoverExchangeWebServicesEnabled, 
				useDefaultExchangeAutodiscoverUrls, exchangeAutodiscoverUrls, exchangeWebServicesUrl, string.Empty);
		}

		/// <summary>
		/// Copies the Foundation API section. The authentication method and the HTTPS certificate
		/// criteria are converted; the other values, including the encryption key string, are
		/// passed through.
		/// </summary>
		private static V187Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V181Model.FoundationApiFeatureConfiguration previous)
		{
			string superUser = previous.SuperUser;
			V187Model.FoundationApiAuthenticationMethod? authMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
			int? port = previous.Port;
			V187Model.CertificateSearchCriteria certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
			bool? securityDisabled = previous.SecurityDisabled;
			string encryptionKey = previous.EncryptionKey;

			// The last constructor argument is always null here.
			return new V187Model.FoundationApiFeatureConfiguration(superUser, authMethod, port, certificateSearchCriteria, securityDisabled, encryptionKey, null);
		}

		/// <summary>
		/// Copies the mobile chat section. Each of its five certificate criteria is converted
		/// separately, and the supported platform list is converted eagerly.
		/// </summary>
		private static V187Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V181Model.MobileChatFeatureConfiguration previous)
		{
			string hostname = previous.Hostname;
			int? port = previous.SocketServerPort;
			string externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
			string sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
			int? sessionServicePort = previous.SessionServicePort;
			bool? securityDisabled = previous.SocketServerSecurityDisabled;
			int? identificationServicePort = previous.IdentificationServicePort;
			V187Model.CertificateSearchCriteria certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
			var sessionServiceCertificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
			bool? identificationServiceSecurityDisabled = previous.IdentificationServiceSecurityDisabled;
			V187Model.CertificateSearchCriteria identificationServiceCertificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
			bool? sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
			bool? isLongpollingEnabled = previous.IsLongpollingEnabled;
			var authTokenSigningCert = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
			// When the list is null, the result stays null. Otherwise ToList forces every platform
			// to be mapped now, inside the try block, so an unknown platform is reported as
			// UnrecognizedValue. The Where and Select steps turn the nullable results into plain
			// values.
			var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
			var apnsCertificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
			var apnsHostname = previous.ApnsHostname;
			var apnsPort = previous.ApnsPort;
			var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
			var isApnsDisabled = previous.IsApnsDisabled;
			var androidPushServiceUrl = previous.AndroidPushServiceUrl;
			var poolingEnabled = previous.PoolingEnabled;
			var poolingConnectionString = previous.PoolingConnectionString;
			var sessionExpirationEnabled = previous.SessionExpirationEnabled;
			var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
			var sessionServiceSecurityDisabled = previous.SessionServiceSecurityDisabled;
			var copyPasteDisabled = previous.CopyPasteDisabled;
			var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
			var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

			// The arguments are positional and ordered differently from the reads above. For
			// example, identificationServicePort comes before sessionServicePort, and
			// sessionServiceSecurityDisabled sits between the override flag and the session
			// certificate. A swap of two values of the same type would compile without complaint.
			return new V187Model.MobileChatFeatureConfiguration(
				hostname,
				port,
				externalFileDownloadServiceProxyBaseUrl,
				sessionServiceProxyBaseUrl,
				identificationServicePort,
				sessionServicePort,
				securityDisabled,
				certificateSearchCriteria,
				identificationServiceSecurityDisabled,
				identificationServiceCertificateSearchCriteria,
				sessionServiceOverrideConfiguration,
				sessionServiceSecurityDisabled,
				sessionServiceCertificateSearchCriteria,
				authTokenSigningCert,
				supportedPlatforms,
				apnsCertificateSearchCriteria,
				apnsHostname,
				apnsPort,
				isApnsCertificateRevocationCheckDisabled,
				isApnsDisabled,
				isLongpollingEnabled,
				androidPushServiceUrl,
				poolingEnabled,
				poolingConnectionString,
				sessionExpirationEnabled,
				sessionExpirationTimeoutInterval,
				copyPasteDisabled,
				notificationMessagePreviewDisabled,
				notificationConversationInformationDisabled);
		}

		/// <summary>
		/// Builds the web client section directly from previous. The Windows protocol, the
		/// authentication mechanism list and both certificate criteria are converted; the other
		/// values are passed through.
		/// </summary>
		private static V187Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V181Model.WebClientFeatureConfiguration previous)
		{
			// This is converted before the constructor call, so an unknown protocol throws before
			// the constructor runs.
			V187Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);

			return new V187Model.WebClientFeatureConfiguration(
				previous.LongPollingSessionTimeoutInSeconds,
				previous.DisableHttps,
				previous.Port,
				UpgradeCertificateSearchCriteria(previous.HttpsCertificate),
				previous.SessionTimeoutInSeconds,
				UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms),
				windowsAuthenticationProtocol,
				previous.PreAuthenticatedHttpHeaderName,
				UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate),
				previous.LogOffRedirectUrl,
				previous.AuthenticationFailureRedirectUrl,
				previous.IsAuthenticationMechanismSelectionEnabled,
				previous.WebServiceBasePath);
		}

		/// <summary>
		/// The add-ins flag and rewrite rules are passed through with no conversion, so the V187
		/// constructor must accept the V181 rule values as they are.
		/// </summary>
		private static V187Model.AddInsConfiguration UpgradeAddinsConfiguration(V181Model.AddInsConfiguration previous)
		{
			return new V187Model.AddInsConfiguration(previous.AreAddinsEnabled, previous.AddinRewriteRules);
		}

		/// <summary>
		/// Maps a nullable V181 logging level onto the V187 members, which are imported statically
		/// at the top of the file.
		/// </summary>
		private static V187Model.LoggingLevel? UpgradeLoggingLevel(V181Model.LoggingLevel? loggingLevel)
		{
			// A missing level stays missing instead of being given a default.
			if (!loggingLevel.HasValue)
			{
				return null;
			}

			// Matching a nullable against constant cases compares its underlying value. An integer
			// cast into the enum that has no named member, such as (V181Model.LoggingLevel)99,
			// falls to the default case.
			switch (loggingLevel)
			{
				case V181Model.LoggingLevel.Error:
					return Error;
				case V181Model.LoggingLevel.Info:
					return Info;
				case V181Model.LoggingLevel.Verbose:
					return Verbose;
				case V181Model.LoggingLevel.Warning:
					return Warning;
				// The ArgumentException reaches UpgradeAsync and becomes a DataUpgradeException
				// with reason UnrecognizedValue.
				default:
					throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
			}
		}

		/// <summary>
		/// Maps the server version one to one for the three named releases. Null stays null, and
		/// any other value throws ArgumentException.
		/// </summary>
		private static V187Model.UcmaServerVersion? UpgradeUcmaServerVersion(V181Model.UcmaServerVersion? ucmaServerVersion)
		{
			if (!ucmaServerVersion.HasValue)
			{
				return null;
			}

			switch (ucmaServerVersion)
			{
				case V181Model.UcmaServerVersion.Lync2010:
					return V187Model.UcmaServerVersion.Lync2010;
				case V181Model.UcmaServerVersion.Lync2013:
					return V187Model.UcmaServerVersion.Lync2013;
				case V181Model.UcmaServerVersion.SkypeForBusiness2015:
					return V187Model.UcmaServerVersion.SkypeForBusiness2015;
				default:
					throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
			}
		}

		/// <summary>
		/// Only Kerberos and Ntlm are recognised. Null returns null, and any other value throws,
		/// which UpgradeAsync reports as UnrecognizedValue.
		/// </summary>
		private static V187Model.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(V181Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
		{
			if (!windowsAuthenticationProtocol.HasValue)
			{
				return null;
			}

			switch (windowsAuthenticationProtocol)
			{
				case V181Model.WindowsAuthenticationProtocol.Kerberos:
					return V187Model.WindowsAuthenticationProtocol.Kerberos;
				case V181Model.WindowsAuthenticationProtocol.Ntlm:
					return V187Model.WindowsAuthenticationProtocol.Ntlm;
				default:
					throw new ArgumentException($"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol.");
			}
		}

		/// <summary>
		/// Returns null for a null list, not an empty one. ToList maps every element right away, so
		/// an unknown mechanism throws inside UpgradeAsync's try block, not later when the list is
		/// enumerated.
		/// </summary>
		private static IEnumerable<V187Model.AuthenticationMechanism> UpgradeAuthenticationMechanisms(IEnumerable<V181Model.AuthenticationMechanism> authenticationMechanisms)
		{
			return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();
		}

		/// <summary>
		/// The input is not nullable, so there is no null case. Password,
		/// PreAuthenticatedHttpHeader and Windows are mapped; any other value throws
		/// ArgumentException.
		/// </summary>
		private static V187Model.AuthenticationMechanism UpgradeAuthenticationMechanism(V181Model.AuthenticationMechanism authenticationMechanism)
		{
			switch (authenticationMechanism)
			{
				case V181Model.AuthenticationMechanism.Password:
					return V187Model.AuthenticationMechanism.Password;
				case V181Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
					return V187Model.AuthenticationMechanism.PreAuthenticatedHttpHeader;
				case V181Model.AuthenticationMechanism.Windows:
					return V187Model.AuthenticationMechanism.Windows;
				default:
					throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'.");
			}
		}
		/// <summary>
		/// Same pattern as the Windows protocol helper: null stays null, Kerberos and Ntlm are
		/// mapped, and anything else throws.
		/// </summary>
		private static V187Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V181Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
		{
			if (!sipAuthenticationProtocol.HasValue)
			{
				return null;
			}

			switch (sipAuthenticationProtocol)
			{
				case V181Model.SipAuthenticationProtocol.Kerberos:
					return V187Model.SipAuthenticationProtocol.Kerberos;
				case V181Model.SipAuthenticationProtocol.Ntlm:
					return V187Model.SipAuthenticationProtocol.Ntlm;
				default:
					throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
			}
		}
		/// <summary>
		/// Builds a new V187 criteria object from the four lookup properties of the V181 one. This
		/// is shared by every section that holds a certificate.
		/// </summary>
		private static V187Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(V181Model.CertificateSearchCriteria certificateSearchCriteria)
		{
			// An absent certificate stays absent in the upgraded section, and no empty criteria
			// object is created.
			if (certificateSearchCriteria == null)
			{
				return null;
			}

			// FindType, StoreLocation and StoreName are passed as they are, without a mapping
			// switch, so their types must already match what the V187 constructor expects.
			return new V187Model.CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
		}

		/// <summary>
		/// Converts Manual, Ntlm and Windows one to one. A null method returns null; any other
		/// value throws ArgumentException.
		/// </summary>
		private static V187Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V181Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
		{
			if (!foundationApiAuthenticationMethod.HasValue)
			{
				return null;
			}

			switch (foundationApiAuthenticationMethod)
			{
				case V181Model.FoundationApiAuthenticationMethod.Manual:
					return V187Model.FoundationApiAuthenticationMethod.Manual;
				case V181Model.FoundationApiAuthenticationMethod.Ntlm:
					return V187Model.FoundationApiAuthenticationMethod.Ntlm;
				case V181Model.FoundationApiAuthenticationMethod.Windows:
					return V187Model.FoundationApiAuthenticationMethod.Windows;
				default:
					throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
			}
		}

		/// <summary>
		/// The return type is nullable, but this method either returns one of the two platforms or
		/// throws; it never returns null.
		/// </summary>
		private static V187Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V181Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
		{
			switch (mobileChatPlatformIdentifier)
			{
				case V181Model.MobileChatPlatformIdentifier.Android:
					return V187Model.MobileChatPlatformIdentifier.Android;
				case V181Model.MobileChatPlatformIdentifier.Apple:
					return V187Model.MobileChatPlatformIdentifier.Apple;
				default:
					throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
			}
		}

		/// <summary>
		/// The source enum comes from the V181 namespace, not the V181 model namespace. GroupChat
		/// and InstantMessaging are mapped, and anything else throws when the lazy sequences built
		/// in UpgradeGeneralConfiguration are enumerated.
		/// </summary>
		private static SupportedModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(V181.SupportedModalitiesIdentifier supportedModalitiesIdentifier)
		{
			switch (supportedModalitiesIdentifier)
			{
				case V181.SupportedModalitiesIdentifier.GroupChat:
					return SupportedModalitiesIdentifier.GroupChat;
				case V181.SupportedModalitiesIdentifier.InstantMessaging:
					return SupportedModalitiesIdentifier.InstantMessaging;
				default:
					throw new ArgumentException($"Cannot upgrade unknown supported modalities identifier '{supportedModalitiesIdentifier}'.");
			}
		}
	}
}
