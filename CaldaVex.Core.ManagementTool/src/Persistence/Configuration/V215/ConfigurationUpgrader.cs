/*
 * Converts a V214 configuration bundle into a V215 bundle one section at a time. UpgradeAsync
 * calls one static helper per section. Each helper reads the V214 properties, maps enum values
 * through small switch helpers and certificate criteria through a rebuilding helper, and passes
 * every other value as read into the positional V215 constructor. The add-in settings are lifted
 * out of the V214 web client section into a separate V215 section. Any exception a helper throws
 * is caught in UpgradeAsync and rethrown as a DataUpgradeException that carries a reason code.
 */
using System.Linq;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model;
using CaldaVex.Core.Common.Data;
using System;
using System.Threading.Tasks;
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    using V214 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model;
    using V215 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model;

    /// <summary>
    /// Holds no fields, and every helper is static and reads only its V214 argument, so one
    /// instance can run any number of upgrades.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V214.ConfigurationBundle, V215.ConfigurationBundle>
    {
        /// <summary>
        /// The work runs synchronously and the finished bundle is wrapped with Task.FromResult.
        /// Because the method is not marked async, a failure is thrown from the call itself and is
        /// never stored in a returned task.
        /// </summary>
        public System.Threading.Tasks.Task<V215.ConfigurationBundle> UpgradeAsync(V214.ConfigurationBundle previous)
        {
            // Every section is upgraded before the bundle is built. The first helper to throw ends
            // the upgrade, so a partly converted V215 bundle is never returned.
            try
            {
                // If previous or one of its sections is null, reading a property from it raises
                // NullReferenceException, and the general catch below reports that as Unknown.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var mindAlignAdaptor = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                var foundationApi = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChat = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePoint = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClient = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                // The V214 web client section is passed a second time here, because in V214 the
                // add-in settings live inside it, while V215 has a separate AddInsConfiguration.
                var addins = UpgradeAddinsConfiguration(previous.WebClientFeature);
                // Arguments are positional and follow the V215 constructor, not the order of the
                // reads above: foundationApi comes first here although it was upgraded fourth.
                var result = new V215.ConfigurationBundle(foundationApi, general, ucmaAdaptor, mindAlignAdaptor, mobileChat, sharePoint, webClient, addins);
                return Task.FromResult(result);
            }
            catch (ArgumentException e)
            {
                // The enum helpers' default branches throw ArgumentException, for example for a
                // LoggingLevel cast from an integer outside its members. Any ArgumentException
                // from a V215 constructor, including ArgumentNullException, which derives from it,
                // lands here as well. All of these become UnrecognizedValue. This catch has to
                // stay above the Exception catch, because C# rejects a catch that follows one for
                // its base type.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.", e,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Every other failure, such as a NullReferenceException from a missing section, is
                // reported as Unknown. In both branches the original exception is kept as the
                // inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                   "Encountered an error upgrading configuration, see inner exception for details.", e,
                   UpgradeConfigurationFailureReason.Unknown);
            }
        }
        /// <summary>
        /// Only the logging level and the adaptor type pass through mapping helpers. Every other
        /// general value goes to the constructor as read.
        /// </summary>
        private static V215.GeneralConfiguration UpgradeGeneralConfiguration(V214.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            // V214.AdaptorType.Lync becomes V215.AdaptorType.Ucma. This is the only enum member in
            // the file whose name changes during the upgrade.
            var adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            var infoServicePort = previous.InfoServicePort;
            var composingStateEnabled = previous.IsComposingStateEnabled;
            var instantMessagingDisabled = previous.IsInstantMessagingDisabled;
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            // The constructor order differs from the read order: loggingLevel comes before
            // logFileLocation, and the upload size comes before the messaging flags. Two
            // neighbouring arguments of the same type would still compile if swapped, so check
            // each position against the V215 signature.
            var result = new V215.GeneralConfiguration(loggingLevel, logFileLocation, adaptorType, infoServicePort, maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb, instantMessagingDisabled, composingStateEnabled, maximumMessageLength, maximumStoryLength);
            return result;
        }
        /// <summary>
        /// The server version, the server certificate, the debug transport type and the debug
        /// authentication protocol are mapped. All other UCMA adaptor values pass through
        /// unchanged.
        /// </summary>
        private static V215.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V214.UcmaAdaptorConfiguration previous)
        {
            var autoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            // A null certificate criteria object stays null instead of failing the upgrade.
            var serverAuthenticationCertificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var lookupServerAddress = previous.LookupServerAddress;
            // The V214 AllowMultipleActiveDirectoryLogOnForests value fills the V215 argument at
            // the allowMultipleSameDomainLogOns position.
            var allowMultipleSameDomainLogOns = previous.AllowMultipleActiveDirectoryLogOnForests;
            var listenPort = previous.ListenPort;
            var activeDirectoryServerAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var activeDirectoryForestName = previous.ActiveDirectoryForestName;
            var activeDirectoryServerName = previous.ActiveDirectoryServerName;
            var activeDirectoryServerDefaultPortEnabled = previous.UseDefaultActiveDirectoryServerPort;
            var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            var activeDirectoryServerDefaultNamingContextEnabled = previous.UseDefaultActiveDirectoryNamingContext;
            var activeDirectoryServerNamingContext = previous.ActiveDirectoryNamingContext;
            var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            var debugModeEnabled = previous.IsDebugEnabled;
            var debugTransportType = UpgradeTransportType(previous.DebugTransportType);
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            // listenPort sits directly after serverPort, and allowMultipleSameDomainLogOns sits
            // after the naming context. Neither is where it was read, so keep the positions
            // aligned when editing.
            var result = new V215.UcmaAdaptorConfiguration(autoProvisioningEnabled, autoProvisioningApplicationId, serverVersion, serverName, serverPort, listenPort, serverAuthenticationCertificate, groupChatAutoProvisioningEnabled, lookupServerAddress, activeDirectoryServerAutodiscoveryEnabled, activeDirectoryForestName, activeDirectoryServerName, activeDirectoryServerDefaultPortEnabled, activeDirectoryServerPort, activeDirectoryServerDefaultNamingContextEnabled, activeDirectoryServerNamingContext, allowMultipleSameDomainLogOns, activeDirectorySearchFilter, activeDirectoryDefaultDomain, localPreferencesRepositoryDirectory, debugModeEnabled, debugTransportType, debugAuthenticationProtocol, groupChatSdkLoggingEnabled);
            return result;
        }
        /// <summary>
        /// No value in this section goes through a helper. Each V214 property reaches the V215
        /// constructor exactly as read, in the same order it was read.
        /// </summary>
        private static V215.MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(V214.MindAlignAdaptorConfiguration previous)
        {
            var loginServerHost = previous.LoginServerHost;
            var loginServerPort = previous.LoginServerPort;
            var messagingServerHost = previous.MessagingServerHost;
            var messagingServerPort = previous.MessagingServerPort;
            var tomcatHost = previous.TomcatHost;
            var tomcatPort = previous.TomcatPort;
            var useHttps = previous.UseHttps;
            var useWebService = previous.UseWebService;
            var domain = previous.Domain;
            var tokenLifetimeMinutes = previous.TokenLifetimeMinutes;
            var tokenGeneratingUserName = previous.TokenGeneratingUserName;
            var tokenGeneratingPassword = previous.TokenGeneratingPassword;
            var ssoIssuer = previous.SsoIssuer;
            var serverPrivateKey = previous.ServerPrivateKey;
            var databaseConnectionString = previous.DatabaseConnectionString;
            // The token credentials, the server private key and the connection string are handed
            // over as read; nothing in this file changes them.
            var result = new V215.MindAlignAdaptorConfiguration(loginServerHost, loginServerPort, messagingServerHost, messagingServerPort, tomcatHost, tomcatPort, useHttps, useWebService, domain, tokenLifetimeMinutes, tokenGeneratingUserName, tokenGeneratingPassword, ssoIssuer, serverPrivateKey, databaseConnectionString);
            return result;
        }
        /// <summary>
        /// The authentication method and the HTTPS certificate are mapped. The V214 UseHttps flag
        /// becomes the httpsEnabled argument.
        /// </summary>
        private static V215.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V214.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var httpsEnabled = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;
            var result = new V215.FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, httpsCertificate, httpsEnabled, encryptionKey);
            return result;
        }
        /// <summary>
        /// Three certificate criteria, the supported platform list and two push connection types go
        /// through helpers. Every other mobile chat value passes through unchanged.
        /// </summary>
        private static V215.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V214.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var webServicePort = previous.WebServicePort;
            var fileServerPort = previous.FileServerPort;
            var secured = previous.SecurityEnabled;
            var securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            var blackBerryMdsPushServiceUrl = previous.BlackBerryMdsPushServiceUrl;
            var blackBerryDeviceTargetPort = previous.BlackBerryDeviceTargetPort;
            var ldapPath = previous.ActiveDirectoryLdapPath;
            // The null-conditional operator keeps a null platform list null. Otherwise each
            // identifier is mapped, and ToList runs the Select immediately, so an unknown platform
            // throws inside the try rather than later when the list is read. For example, [Apple,
            // BlackBerry10] becomes a new list holding the two V215 members, and an empty list
            // becomes a new empty list.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            var blackBerry10DeviceTargetPort = previous.BlackBerry10DeviceTargetPort;
            // Both push connection types use the same helper, and each one can be null
            // independently of the other.
            var blackBerryMdsPushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerryPushConnectionType);
            var blackBerry10MdsPushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
            // The BlackBerry10 push URL and port come before ldapPath here even though they were
            // read after it. The two connection types come last.
            var result = new V215.MobileChatFeatureConfiguration(hostname, socketServerPort, challengeResponseProxyUrl, fileServerProxyBaseUrl, webServicePort, fileServerPort, secured, securityCertificate, blackBerryMdsPushServiceUrl, blackBerryDeviceTargetPort, blackBerry10MdsPushServiceUrl, blackBerry10DeviceTargetPort, ldapPath, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort, blackBerryMdsPushConnectionType, blackBerry10MdsPushConnectionType);
            return result;
        }
        /// <summary>
        /// The V214 SingleSignOnCertificate becomes the V215 authentication certificate. The port
        /// and authorizedHosts are passed on without mapping.
        /// </summary>
        private static V215.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V214.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            var authenticationCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            var authorizedHosts = previous.AuthorizedHosts;
            var result = new V215.SharePointFeatureConfiguration(port, authenticationCertificate, authorizedHosts);
            return result;
        }
        /// <summary>
        /// Converts the web client section without its add-in fields, which
        /// UpgradeAddinsConfiguration handles. The authentication method, the HTTPS certificate,
        /// the theme and the view are mapped.
        /// </summary>
        private static V215.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V214.WebClientFeatureConfiguration previous)
        {
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            var logoutWhenIdle = previous.LogoutWhenIdle;
            var idleTimeout = previous.IdleTimeout;
            var defaultUserName = previous.DefaultUserName;
            var ssoEnabled = previous.UseSso;
            var helpUrl = previous.HelpUrl;
            var splashScreenUrl = previous.SplashScreenUrl;
            var productName = previous.ProductName;
            var platformName = previous.PlatformName;
            var useHttps = previous.UseHttps;
            var port = previous.Port;
            var serverAuthenticationCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var threadingEnabled = previous.EnableThreading;
            var profilePicturesEnabled = previous.EnableProfilePictures;
            var versionSwitchingEnabled = previous.EnableVersionSwitching;
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);
            // logoutWhenIdle and idleTimeout are read early but go last in the constructor call.
            var result = new V215.WebClientFeatureConfiguration(authenticationMethod, chatRoomUserLimit, exampleUserName, savePreferenceIntervalInSeconds, longPollingTimeoutInSeconds, defaultUserName, ssoEnabled, helpUrl, splashScreenUrl, productName, platformName, useHttps, port, serverAuthenticationCertificate, threadingEnabled, profilePicturesEnabled, versionSwitchingEnabled, sessionTimeoutInSeconds, welcomeMessageText, welcomeMessageLink, theme, view, logoutWhenIdle, idleTimeout);
            return result;
        }
        /// <summary>
        /// Takes the V214 web client section, not a separate add-ins section, and builds the new
        /// V215 section from its two add-in values.
        /// </summary>
        private static V215.AddInsConfiguration UpgradeAddinsConfiguration(V214.WebClientFeatureConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;
            var result = new V215.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
            return result;
        }
        /// <summary>
        /// The nullable enum helpers share one pattern. Null maps to null. Each known V214 member
        /// maps to the V215 member of the same name, except the adaptor type rename. Anything else,
        /// such as an integer cast to the enum, throws ArgumentException, which UpgradeAsync
        /// reports as UnrecognizedValue. A V214 member without a case here fails the whole upgrade.
        /// </summary>
        private static V215.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V214.WebAuthenticationMethod? authenticationMethod)
        {
            // Without this early return, a null value would fall into the switch's default branch
            // and be treated as an unknown value.
            if (authenticationMethod == null)
                return null;
            switch (authenticationMethod)
            {
                case V214.WebAuthenticationMethod.Ntlm:
                    return V215.WebAuthenticationMethod.Ntlm;
                case V214.WebAuthenticationMethod.Windows:
                    return V215.WebAuthenticationMethod.Windows;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
            }
        }
        /// <summary>
        /// Error, Info, Verbose and Warning map by name. The case order has no effect.
        /// </summary>
        private static V215.LoggingLevel? UpgradeLoggingLevel(V214.LoggingLevel? loggingLevel)
        {
            if (loggingLevel == null)
                return null;
            switch (loggingLevel)
            {
                case V214.LoggingLevel.Error:
                    return V215.LoggingLevel.Error;
                case V214.LoggingLevel.Info:
                    return V215.LoggingLevel.Info;
                case V214.LoggingLevel.Verbose:
                    return V215.LoggingLevel.Verbose;
                case V214.LoggingLevel.Warning:
                    return V215.LoggingLevel.Warning;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
        }
        /// <summary>
        /// Unlike the other enum helpers, this one renames a member as well as converting it.
        /// </summary>
        private static V215.AdaptorType? UpgradeAdaptorType(V214.AdaptorType? adaptorType)
        {
            if (adaptorType == null)
                return null;
            switch (adaptorType)
            {
                case V214.AdaptorType.Lync:
                    return V215.AdaptorType.Ucma;
                case V214.AdaptorType.MindAlign:
                    return V215.AdaptorType.MindAlign;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
            }
        }
        /// <summary>
        /// Ocs2007R2, Lync2010 and Lync2013 are the only server versions accepted. Any other stored
        /// value stops the upgrade.
        /// </summary>
        private static V215.UcmaServerVersion? UpgradeUcmaServerVersion(V214.UcmaServerVersion? ucmaServerVersion)
        {
            if (ucmaServerVersion == null)
                return null;
            switch (ucmaServerVersion)
            {
                case V214.UcmaServerVersion.Ocs2007R2:
                    return V215.UcmaServerVersion.Ocs2007R2;
                case V214.UcmaServerVersion.Lync2010:
                    return V215.UcmaServerVersion.Lync2010;
                case V214.UcmaServerVersion.Lync2013:
                    return V215.UcmaServerVersion.Lync2013;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
            }
        }
        /// <summary>
        /// Tcp and Tls map by name. A null debug transport type stays null.
        /// </summary>
        private static V215.TransportType? UpgradeTransportType(V214.TransportType? transportType)
        {
            if (transportType == null)
                return null;
            switch (transportType)
            {
                case V214.TransportType.Tcp:
                    return V215.TransportType.Tcp;
                case V214.TransportType.Tls:
                    return V215.TransportType.Tls;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
            }
        }
        /// <summary>
        /// Kerberos and Ntlm map by name. A null debug protocol stays null.
        /// </summary>
        private static V215.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V214.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null)
                return null;
            switch (sipAuthenticationProtocol)
            {
                case V214.SipAuthenticationProtocol.Kerberos:
                    return V215.SipAuthenticationProtocol.Kerberos;
                case V214.SipAuthenticationProtocol.Ntlm:
                    return V215.SipAuthenticationProtocol.Ntlm;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
        }
        /// <summary>
        /// Bes and Bis map by name. The helper serves both the BlackBerry and BlackBerry10 push
        /// settings.
        /// </summary>
        private static V215.BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(V214.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if (blackBerryPushConnectionType == null)
                return null;
            switch (blackBerryPushConnectionType)
            {
                case V214.BlackBerryPushConnectionType.Bes:
                    return V215.BlackBerryPushConnectionType.Bes;
                case V214.BlackBerryPushConnectionType.Bis:
                    return V215.BlackBerryPushConnectionType.Bis;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
            }
        }
        /// <summary>
        /// This is not an enum switch. It builds a new V215 object from the four V214 search
        /// fields, which go into the constructor without conversion. Null returns null, which keeps
        /// every certificate setting optional across the upgrade.
        /// </summary>
        private static V215.CertificateSearchCriteria UpgradeCertificateSearchCriteria(V214.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
                return null;
            return new V215.CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }
        /// <summary>
        /// Manual, Ntlm and Windows map by name. A null method stays null.
        /// </summary>
        private static V215.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V214.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null)
                return null;
            switch (foundationApiAuthenticationMethod)
            {
                case V214.FoundationApiAuthenticationMethod.Manual:
                    return V215.FoundationApiAuthenticationMethod.Manual;
                case V214.FoundationApiAuthenticationMethod.Ntlm:
                    return V215.FoundationApiAuthenticationMethod.Ntlm;
                case V214.FoundationApiAuthenticationMethod.Windows:
                    return V215.FoundationApiAuthenticationMethod.Windows;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
        }
        /// <summary>
        /// Takes a non-nullable value and has no null branch, because it is only called per element
        /// of the platform list through Select. An undefined value still throws ArgumentException.
        /// </summary>
        private static V215.MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(V214.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V214.MobileChatPlatformIdentifier.Apple:
                    return V215.MobileChatPlatformIdentifier.Apple;
                case V214.MobileChatPlatformIdentifier.BlackBerry:
                    return V215.MobileChatPlatformIdentifier.BlackBerry;
                case V214.MobileChatPlatformIdentifier.BlackBerry10:
                    return V215.MobileChatPlatformIdentifier.BlackBerry10;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
            }
        }
        /// <summary>
        /// Classic and Lync map by name. A null theme stays null.
        /// </summary>
        private static V215.WebClientTheme? UpgradeWebClientTheme(V214.WebClientTheme? webClientTheme)
        {
            if (webClientTheme == null)
                return null;
            switch (webClientTheme)
            {
                case V214.WebClientTheme.Classic:
                    return V215.WebClientTheme.Classic;
                case V214.WebClientTheme.Lync:
                    return V215.WebClientTheme.Lync;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
            }
        }
        /// <summary>
        /// Classic and Streams map by name. A null view stays null, and any other value throws
        /// ArgumentException.
        /// </summary>
        private static V215.WebClientView? UpgradeWebClientView(V214.WebClientView? webClientView)
        {
            if (webClientView == null)
                return null;
            switch (webClientView)
            {
                case V214.WebClientView.Classic:
                    return V215.WebClientView.Classic;
                case V214.WebClientView.Streams:
                    return V215.WebClientView.Streams;
                default:
                    throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
            }
        }
    }
}
