/*
 * Converts a configuration bundle from the earlier model into the version 26 model by rebuilding
 * each of its seven sections. UpgradeAsync calls one private method per section. Each of those
 * reads the old section's properties, passes most of them through unchanged, and sends enum and
 * certificate values through small mapping helpers that translate member by member. The helpers
 * return null for null input and throw ArgumentException for any value they have no case for.
 * UpgradeAsync wraps every failure in a DataUpgradeException whose reason tells unmapped values
 * apart from all other errors. The work is synchronous and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26
{
    /// <summary>
    /// Upgrade for version 26 release of the server configuration. 
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<PreV26.Model.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <summary>
        /// Upgrade the previous version and return the newly upgraded version.
        /// </summary>
        /// <param name="previous">The previous version.</param>
        public Task<Model.ConfigurationBundle> UpgradeAsync(PreV26.Model.ConfigurationBundle previous)
        {
            // Every section conversion runs inside this try, so a failure anywhere surfaces as one
            // DataUpgradeException. Because the method is not async, that exception is thrown
            // straight to the caller of UpgradeAsync rather than being stored in a faulted task.
            try
            {
                // The sections are converted in sequence, and the first one that throws stops the
                // rest. A null previous, or a null General, GroupChatAdaptor, MindAlignAdaptor or
                // other section, throws NullReferenceException on the first property read, which
                // ends up under the Unknown reason.
                var general = UpgradeGeneralConfiguration(previous.General);
                var groupChat = UpgradeGroupChatAdaptorConfiguration(previous.GroupChatAdaptor);
                var mindAlign = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                var foundationApi = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChat = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePoint = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClient = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);

                // The constructor takes its arguments in a different order from the locals above,
                // with foundationApi first. Since several sections could share parameter types, a
                // swapped argument may still compile, so check positions against the constructor
                // when editing.
                var newVersion = new Model.ConfigurationBundle(
                    foundationApi, 
                    general, 
                    groupChat, 
                    mindAlign,
                    mobileChat, 
                    sharePoint,
                    webClient);

                // The whole result is already computed, so it is wrapped in a completed task to
                // satisfy the asynchronous interface.
                return Task.FromResult(newVersion);
            }
            catch (ArgumentException ex)
            {
                // Reached for the ArgumentException thrown by the mapping helpers below, and for
                // any other ArgumentException or subclass, such as ArgumentNullException, raised
                // inside the try. This includes ones from the new model constructors. All of them
                // are reported as UnrecognizedValue.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex, 
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception ex)
            {
                // Everything that is not an ArgumentException is reported as Unknown, with the
                // original exception kept as the inner exception. This catch has to stay below the
                // ArgumentException catch, because C# rejects a general catch placed before a more
                // specific one.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex, 
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Only LoggingLevel and AdaptorType need conversion. Every other general setting is read
        /// as it stands and handed to the new constructor.
        /// </summary>
        private static GeneralConfiguration UpgradeGeneralConfiguration(PreV26.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            var infoServicePort = previous.InfoServicePort;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;

            // Parameter order here differs from the read order above: loggingLevel comes before
            // logFileLocation, and the upload size comes before the messaging flags. Keep
            // positions aligned with the constructor signature.
            var updated = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                adaptorType,
                infoServicePort,
                maximumConcurrentDownloads,
                maximumConcurrentUploads,
                maximumUploadFileSizeInKb,
                isInstantMessagingDisabled,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength);

            return updated;
        }

        /// <summary>
        /// OcsServerVersion, TransportType, SipAuthenticationProtocol and the single sign-on
        /// certificate go through helpers. The other group chat settings, including the add-in
        /// rewrite rules, are passed through as they are read.
        /// </summary>
        private static GroupChatAdaptorConfiguration UpgradeGroupChatAdaptorConfiguration(PreV26.Model.GroupChatAdaptorConfiguration previous)
        {
            var ocsServerName = previous.OcsServerName;
            var serverPort = previous.ServerPort;
            var ocsServerVersion = UpgradeOcsServerVersion(previous.OcsServerVersion);
            var transportType = UpgradeTransportType(previous.TransportType);
            var lookupServerAddress = previous.LookupServerAddress;
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;
            var ldapPath = previous.LdapPath;
            var useResourceForest = previous.UseResourceForest;
            var sipAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.SipAuthenticationProtocol);
            // The old IsSingleSignOnEnabled property feeds the isSsoEnabled argument.
            var isSsoEnabled = previous.IsSingleSignOnEnabled;
            var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            var ssoPort = previous.SsoPort;

            var updated = new GroupChatAdaptorConfiguration(
                ocsServerName,
                serverPort,
                ocsServerVersion,
                transportType,
                lookupServerAddress,
                areAddinsEnabled,
                addinRewriteRules,
                ldapPath,
                useResourceForest,
                sipAuthenticationProtocol,
                isSsoEnabled,
                singleSignOnCertificate,
                ssoPort);

            return updated;
        }

        /// <summary>
        /// Nothing in this section needs value conversion. The only change is that some old
        /// properties feed arguments with different names.
        /// </summary>
        private static MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(PreV26.Model.MindAlignAdaptorConfiguration previous)
        {
            var loginServerHost = previous.LoginServerHost;
            var loginServerPort = previous.LoginServerPort;
            var messagingServerHost = previous.MessagingServerHost;
            var messagingServerPort = previous.MessagingServerPort;
            // The old TomcatHost and TomcatPort values become the web services host and port
            // arguments.
            var webServicesHost = previous.TomcatHost;
            var webServicesPort = previous.TomcatPort;
            var useHttps = previous.UseHttps;
            var useWebService = previous.UseWebService;
            var domain = previous.Domain;
            // TokenLifetimeMinutes, TokenGeneratingUserName and TokenGeneratingPassword feed the
            // SAML token arguments, and ServerPrivateKey feeds privateKey. All of them are passed
            // on unchanged.
            var samlTokenLifetimeMinutes = previous.TokenLifetimeMinutes;
            var samlTokenGenerationUserName = previous.TokenGeneratingUserName;
            var samlTokenGenerationPassword = previous.TokenGeneratingPassword;
            var ssoIssuer = previous.SsoIssuer;
            var privateKey = previous.ServerPrivateKey;
            var databaseConnectionString = previous.DatabaseConnectionString;

            var updated = new MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                messagingServerHost,
                messagingServerPort,
                webServicesHost,
                webServicesPort,
                useHttps,
                useWebService,
                domain,
                samlTokenLifetimeMinutes,
                samlTokenGenerationUserName,
                samlTokenGenerationPassword,
                ssoIssuer,
                privateKey,
                databaseConnectionString);

            return updated;
        }

        /// <summary>
        /// The authentication method is mapped by enum member and the HTTPS certificate is rebuilt.
        /// Super user, port, HTTPS flag and encryption key carry over as read.
        /// </summary>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(PreV26.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            var updated = new FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                httpsCertificate,
                useHttps,
                encryptionKey);

            return updated;
        }

        /// <summary>
        /// The two certificate values and the supported platform list are converted. Every other
        /// mobile chat setting is passed through unchanged.
        /// </summary>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(PreV26.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var webServicePort = previous.WebServicePort;
            var fileServerPort = previous.FileServerPort;
            var securityEnabled = previous.SecurityEnabled;
            var securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            var mdsPushServiceUrl = previous.MdsPushServiceUrl;
            var deviceTargetPort = previous.DeviceTargetPort;
            var activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
            // A null list stays null, and an empty list becomes a new empty list rather than null.
            // Select is lazy, so each element is mapped while the List constructor enumerates it.
            // For example, [Apple, BlackBerry] becomes a new list [Apple, BlackBerry]. One
            // unmapped element throws ArgumentException there, which fails the whole upgrade.
            var supportedPlatforms = previous.SupportedPlatforms == null 
                ? null 
                : new List<MobileChatPlatformIdentifier>(previous.SupportedPlatforms.Select(UpgradeMobileChatPlatformIdentifier));
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;

            var updated = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                challengeResponseProxyUrl,
                fileServerProxyBaseUrl,
                webServicePort,
                fileServerPort,
                securityEnabled,
                securityCertificate,
                mdsPushServiceUrl,
                deviceTargetPort,
                activeDirectoryLdapPath,
                supportedPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort);

            return updated;
        }

        /// <summary>
        /// Only the single sign-on certificate is rebuilt. Port and authorized hosts are passed
        /// through as read.
        /// </summary>
        private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(PreV26.Model.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            var authorizedHosts = previous.AuthorizedHosts;

            var updated = new SharePointFeatureConfiguration(
                port,
                singleSignOnCertificate,
                authorizedHosts);

            return updated;
        }

        /// <summary>
        /// Theme, view and the HTTPS certificate are converted. The remaining web client settings
        /// carry over unchanged.
        /// </summary>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(PreV26.Model.WebClientFeatureConfiguration previous)
        {
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            var defaultUserName = previous.DefaultUserName;
            // The old DefaultEmail feeds defaultUserEmail, and further down, WelcomeMessageText
            // feeds welcomeMessage.
            var defaultUserEmail = previous.DefaultEmail;
            var showSip = previous.ShowSip;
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
            var welcomeMessage = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);

            // The arguments are mostly in read order, but some types surely repeat, such as
            // several integer limits and timeouts. A swapped pair would compile and silently
            // exchange settings, so match positions to the constructor.
            var updated = new WebClientFeatureConfiguration(
                chatRoomUserLimit,
                exampleUserName,
                savePreferenceIntervalInSeconds,
                longPollingTimeoutInSeconds,
                defaultUserName,
                defaultUserEmail,
                showSip,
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
                welcomeMessage,
                welcomeMessageLink,
                theme,
                view);

            return updated;
        }

        /// <summary>
        /// The nullable enum helpers that follow all share one pattern. A missing value stays
        /// missing; otherwise the old member is matched by name to the new member. Matching by name
        /// means the two enums do not need the same underlying numbers.
        /// </summary>
        private static LoggingLevel? UpgradeLoggingLevel(PreV26.Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                // Returning null keeps an unset logging level unset. No default is invented during
                // the upgrade.
                return null;
            }
            switch (loggingLevel)
            {
                case PreV26.Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case PreV26.Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case PreV26.Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case PreV26.Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
                default:
                    // Catches any value with no case above, including an undefined numeric value
                    // cast to the enum. For example, (LoggingLevel)42 reaches here and produces a
                    // message containing 42. UpgradeAsync reports it as UnrecognizedValue.
                    throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
        }

        /// <summary>
        /// Only GroupChat and MindAlign are mapped. Any other value, including members added to the
        /// old enum later, throws ArgumentException.
        /// </summary>
        private static AdaptorType? UpgradeAdaptorType(PreV26.Model.AdaptorType? adaptorType)
        {
            if (!adaptorType.HasValue)
            {
                return null;
            }
            switch (adaptorType)
            {
                case PreV26.Model.AdaptorType.GroupChat:
                    return AdaptorType.GroupChat;
                case PreV26.Model.AdaptorType.MindAlign:
                    return AdaptorType.MindAlign;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
            }
        }

        /// <summary>
        /// Mapped members are R2 and R2Qfe1. Null passes through as null.
        /// </summary>
        private static OcsServerVersion? UpgradeOcsServerVersion(PreV26.Model.OcsServerVersion? ocsServerVersion)
        {
            if (!ocsServerVersion.HasValue)
            {
                return null;
            }
            switch (ocsServerVersion)
            {
                case PreV26.Model.OcsServerVersion.R2:
                    return OcsServerVersion.R2;
                case PreV26.Model.OcsServerVersion.R2Qfe1:
                    return OcsServerVersion.R2Qfe1;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown OCS server version '{ocsServerVersion}'.");
            }
        }

        /// <summary>
        /// Tcp and Tls are the only transports with a case. Anything else throws.
        /// </summary>
        private static TransportType? UpgradeTransportType(PreV26.Model.TransportType? transportType)
        {
            if (!transportType.HasValue)
            {
                return null;
            }
            switch (transportType)
            {
                case PreV26.Model.TransportType.Tcp:
                    return TransportType.Tcp;
                case PreV26.Model.TransportType.Tls:
                    return TransportType.Tls;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
            }
        }

        /// <summary>
        /// Kerberos and Ntlm are mapped. An unset protocol stays null.
        /// </summary>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(PreV26.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }
            switch (sipAuthenticationProtocol)
            {
                case PreV26.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case PreV26.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// This is the one helper for reference values. Null criteria become null, which lets
        /// sections without a configured certificate upgrade without error.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(PreV26.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }
            // A new criteria object is built from the four search fields. FindType, StoreLocation
            // and StoreName are handed over without conversion, so their types must be accepted by
            // the new constructor as they are.
            return new CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Manual, Ntlm and Windows are the three authentication methods with a case. Any other
        /// value throws ArgumentException.
        /// </summary>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(PreV26.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }
            switch (foundationApiAuthenticationMethod)
            {
                case PreV26.Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case PreV26.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case PreV26.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
        }

        /// <summary>
        /// Unlike the other enum helpers, this one takes a non-nullable value, because it is
        /// applied to list elements. So there is no null branch, and every element must match a
        /// case or throw.
        /// </summary>
        private static MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(PreV26.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case PreV26.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
                case PreV26.Model.MobileChatPlatformIdentifier.BlackBerry:
                    return MobileChatPlatformIdentifier.BlackBerry;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
            }
        }

        /// <summary>
        /// Classic and Lync map to the same-named new themes. Null stays null.
        /// </summary>
        private static WebClientTheme? UpgradeWebClientTheme(PreV26.Model.WebClientTheme? webClientTheme)
        {
            if (!webClientTheme.HasValue)
            {
                return null;
            }
            switch (webClientTheme)
            {
                case PreV26.Model.WebClientTheme.Classic:
                    return WebClientTheme.Classic;
                case PreV26.Model.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
            }
        }

        /// <summary>
        /// Classic and Streams are mapped. An unmatched view throws ArgumentException, which
        /// UpgradeAsync reports as UnrecognizedValue like the other helpers.
        /// </summary>
        private static WebClientView? UpgradeWebClientView(PreV26.Model.WebClientView? webClientView)
        {
            if (!webClientView.HasValue)
            {
                return null;
            }
            switch (webClientView)
            {
                case PreV26.Model.WebClientView.Classic:
                    return WebClientView.Classic;
                case PreV26.Model.WebClientView.Streams:
                    return WebClientView.Streams;
                default:
                    throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
            }
        }
    }
}
