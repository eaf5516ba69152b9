/*
 * Converts a configuration bundle from the V162 model into the V163 model. UpgradeAsync calls one
 * helper per section: general, UCMA adaptor, Foundation API, mobile chat, SharePoint, web client
 * and add-ins. Each helper reads the old values, sends enums and certificate criteria through
 * small mapping helpers, and passes the results to the new model's constructor. Each nullable enum
 * mapper turns null into null and throws ArgumentException for a value it does not know.
 * UpgradeAsync wraps an ArgumentException as UnrecognizedValue and any other exception as Unknown.
 * Settings the old schema lacks get fixed defaults, such as two true flags, an empty string and an
 * empty sequence in the general section, and false for the APNs revocation-check flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
    using PreviousModel = V162.Model;

    /// <summary>
    /// Has no fields, and every helper is static, so one instance carries no state from one call to
    /// the next and can be reused.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<PreviousModel.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <summary>
        /// Nothing here is awaited, and the bundle comes back through Task.FromResult. Because the
        /// method is not marked async, a DataUpgradeException is thrown directly from the call
        /// itself rather than being stored in a faulted task, so callers must be ready for it
        /// before they await.
        /// </summary>
        public Task<Model.ConfigurationBundle> UpgradeAsync(PreviousModel.ConfigurationBundle previous)
        {
            // The try block covers every section helper and the bundle constructor. A failure in
            // any one section aborts the whole upgrade, and no partial bundle is returned. A null
            // previous bundle or a null section throws NullReferenceException when a property is
            // read, and that is reported below as Unknown.
            try
            {
                // The sections do not depend on each other. Their order only decides which error
                // is raised first when several sections hold unrecognized values.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);

                // The arguments are positional, and the constructor takes the Foundation API
                // section before general, which differs from the order the sections were upgraded
                // above. Swapping two arguments of the same type would compile without error, so
                // this order must follow the constructor signature.
                var configurationBundle = new Model.ConfigurationBundle(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature,
                    sharePointFeature, webClientFeature, addIns);

                return Task.FromResult(configurationBundle);
            }
            catch (ArgumentException exception)
            {
                // The enum mappers signal an unknown value with ArgumentException, so this branch
                // is reported as UnrecognizedValue. ArgumentNullException and
                // ArgumentOutOfRangeException derive from ArgumentException, so either of them, if
                // thrown while building the models, would land here too.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.",
                    exception, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Any other failure, including a NullReferenceException from a missing section, is
                // wrapped with reason Unknown. The original exception is kept as the inner
                // exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.",
                    exception, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies every general setting unchanged except the logging level, which goes through
        /// UpgradeLoggingLevel. Old names such as MaximumUploadFileSizeInKb and
        /// MaximumMessageLength feed the renamed values with no unit conversion.
        /// </summary>
        private static Model.GeneralConfiguration UpgradeGeneralConfiguration(PreviousModel.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var infoServicePort = previous.InfoServicePort;
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumUploadFileSizeInKilobytes = previous.MaximumUploadFileSizeInKb;
            var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var maximumMessageLengthInCharacters = previous.MaximumMessageLength;
            var maximumStoryLengthInCharacters = previous.MaximumStoryLength;
            var licenseToken = previous.LicenseToken;
            // The last four arguments (true, true, string.Empty and an empty string sequence) fill
            // settings the V162 schema does not have. Every upgraded bundle receives these same
            // values no matter what the previous configuration held.
            var general = new Model.GeneralConfiguration(loggingLevel, logFileLocation, infoServicePort,
                maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKilobytes,
                isInstantMessagingDisabled, isComposingStateEnabled, maximumMessageLengthInCharacters,
                maximumStoryLengthInCharacters, licenseToken, true, true, string.Empty, Enumerable.Empty<string>());
            return general;
        }

        /// <summary>
        /// Copies the UCMA adaptor settings. Only three values are transformed: the server version
        /// and the debug authentication protocol go through their enum mappers, and the certificate
        /// goes through UpgradeCertificateSearchCriteria, which keeps null as null.
        /// </summary>
        private static Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(PreviousModel.UcmaAdaptorConfiguration previous)
        {
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            var listenPort = previous.ListenPort;
            var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var lookupServerAddress = previous.LookupServerAddress;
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
            var isDebugEnabled = previous.IsDebugEnabled;
            var isDebugTransportSecure = previous.IsDebugTransportSecure;
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);

            // The arguments are positional and are not in the order they were read:
            // activeDirectoryDefaultDomain comes before localPreferencesRepositoryDirectory, and
            // groupChatSdkLoggingEnabled comes last. Many of these values are strings or booleans,
            // so a misplaced argument would silently land in the wrong setting instead of failing
            // to compile.
            var ucmaAdaptor = new Model.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled, autoProvisioningApplicationId, serverVersion,
                serverName, serverPort, listenPort, certificate, isGroupChatAutoProvisioningEnabled,
                lookupServerAddress, isActiveDirectoryAutodiscoveryEnabled, activeDirectoryForestName,
                activeDirectoryServerName, useDefaultActiveDirectoryServerPort, activeDirectoryServerPort,
                useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext, activeDirectorySearchFilter,
                activeDirectoryDefaultDomain, isActiveDirectoryRestrictByGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName, localPreferencesRepositoryDirectory,
                localServerHostname,
                isDebugEnabled, isDebugTransportSecure, debugAuthenticationProtocol,
                groupChatSdkLoggingEnabled);
            return ucmaAdaptor;
        }

        /// <summary>
        /// Maps the authentication method and the HTTPS certificate criteria. The super user, port,
        /// useHttps flag and encryption key are passed through unchanged.
        /// </summary>
        private static Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(PreviousModel.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            var foundationApiFeature = new Model.FoundationApiFeatureConfiguration(superUser, authenticationMethod,
                port, httpsCertificate, useHttps, encryptionKey);

            return foundationApiFeature;
        }

        /// <summary>
        /// Builds the mobile chat section. After the first five positional arguments, the
        /// constructor is called with named arguments, so the order of the remaining values does
        /// not matter. Four certificate criteria are mapped, each keeping null as null.
        /// </summary>
        private static Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(PreviousModel.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var sessionServicePort = previous.SessionServicePort;
            var isSocketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            var identificationServicePort = previous.IdentificationServicePort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var isIdentificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            var isSessionServiceOverrideConfigurationEnabled = previous.SessionServiceOverrideConfiguration;
            var isSessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
            var isAppTunnelLongpollingEnabled = previous.IsAppTunnelLongpollingEnabled;
            // A null SupportedPlatforms stays null because of the null-conditional operator.
            // Otherwise each identifier is mapped, so [Android, Apple] becomes a list of the new
            // Android and Apple values. ToList runs the mapping right away, so an unknown platform
            // throws here, inside UpgradeAsync's try block, and not later when someone enumerates
            // the list.
            var supportedPlatforms =
                            previous.SupportedPlatforms?
                                .Select(UpgradeMobileChatPlatformIdentifier)
                                .Where(identifier => identifier != null)
                                .Select(identifier => identifier.Value)
                                .ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            // The previous schema has no option to turn off the APNs certificate revocation check,
            // so upgraded settings always start with it false.
            var isApnsCertificateRevocationCheckDisabled = false;
            var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            // A null connection type stays null. Bes and Bis map to the members of the same name,
            // and any other value throws.
            var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var isPoolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var isSessionExpirationEnabled = previous.SessionExpirationEnabled;
            // The old interval is passed through unchanged, with no unit conversion, even though
            // the local name says seconds.
            var sessionExpirationTimeoutIntervalInSeconds = previous.SessionExpirationTimeoutInterval;
            var isCopyPasteDisabled = previous.CopyPasteDisabled;
            var isNotificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var isNotificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;
            // Only hostname, socketServerPort, fileServerProxyBaseUrl, identificationServicePort
            // and sessionServicePort are positional. Note that identificationServicePort comes
            // before sessionServicePort here, although it was read after it.
            var mobileChatFeature = new Model.MobileChatFeatureConfiguration(hostname, socketServerPort, fileServerProxyBaseUrl,
                identificationServicePort,
                sessionServicePort, socketServerSecurityEnabled: isSocketServerSecurityEnabled,
                socketServerCertificate: socketServerCertificate,
                identificationServiceSecurityEnabled: isIdentificationServiceSecurityEnabled,
                identificationServiceCertificate: identificationServiceCertificate,
                sessionServiceOverrideConfiguration: isSessionServiceOverrideConfigurationEnabled,
                sessionServiceSecurityEnabled: isSessionServiceSecurityEnabled,
                sessionServiceCertificate: sessionServiceCertificate,
                supportedPlatforms: supportedPlatforms,
                apnsCertificate: apnsCertificate,
                apnsHostName: apnsHostname, apnsPort: apnsPort, isApnsCertificateRevocationCheckDisabled: isApnsCertificateRevocationCheckDisabled,
                blackBerry10MdsPushServiceUrl: blackBerry10MdsPushServiceUrl,
                blackBerry10PushConnectionType: blackBerry10PushConnectionType,
                androidPushServiceUrl: androidPushServiceUrl, poolingEnabled: isPoolingEnabled,
                poolingConnectionString: poolingConnectionString,
                sessionExpirationEnabled: isSessionExpirationEnabled,
                sessionExpirationTimeoutInterval: sessionExpirationTimeoutIntervalInSeconds,
                copyPasteDisabled: isCopyPasteDisabled,
                isLongpollingEnabled: isAppTunnelLongpollingEnabled,

                notificationMessagePreviewDisabled: isNotificationMessagePreviewDisabled,
                notificationConversationInformationDisabled: isNotificationConversationInformationDisabled
                );
            return mobileChatFeature;
        }

        /// <summary>
        /// Copies the SharePoint port and host list as they are and maps only the single sign-on
        /// certificate criteria. A null certificate stays null.
        /// </summary>
        private static Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(PreviousModel.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            var authorizedHosts = previous.AuthorizedHosts;

            var sharePointFeature = new Model.SharePointFeatureConfiguration(
                port, singleSignOnCertificate, authorizedHosts);

            return sharePointFeature;
        }

        /// <summary>
        /// Maps the authentication method, theme, view and HTTPS certificate through their helpers.
        /// All other web client values are copied unchanged, including the renamed LogoutWhenIdle,
        /// IdleTimeout, UseSso and Enable* properties.
        /// </summary>
        private static Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(PreviousModel.WebClientFeatureConfiguration previous)
        {
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            var isLogoutWhenIdleEnabled = previous.LogoutWhenIdle;
            var logoutWhenIdleTimeoutInSeconds = previous.IdleTimeout;
            var defaultUserName = previous.DefaultUserName;
            var isUseSsoEnabled = previous.UseSso;
            var helpUrl = previous.HelpUrl;
            var splashScreenUrl = previous.SplashScreenUrl;
            var productName = previous.ProductName;
            var platformName = previous.PlatformName;
            var useHttps = previous.UseHttps;
            var serverPort = previous.Port;
            var serverCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var isThreadingEnabled = previous.EnableThreading;
            var isProfilePicturesEnabled = previous.EnableProfilePictures;
            var isVersionSwitchingEnabled = previous.EnableVersionSwitching;
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);

            // The arguments are positional. The logout-when-idle flag and its timeout were read
            // early but are passed last, so this order must follow the constructor signature and
            // not the order of the reads above.
            var webClientFeature = new Model.WebClientFeatureConfiguration(authenticationMethod,
                chatRoomUserLimit, exampleUserName, savePreferenceIntervalInSeconds,
                longPollingTimeoutInSeconds, defaultUserName, isUseSsoEnabled, helpUrl,
                splashScreenUrl, productName, platformName, useHttps, serverPort,
                serverCertificate, isThreadingEnabled, isProfilePicturesEnabled, isVersionSwitchingEnabled,
                sessionTimeoutInSeconds, welcomeMessageText, welcomeMessageLink, theme, view,
                isLogoutWhenIdleEnabled, logoutWhenIdleTimeoutInSeconds);

            return webClientFeature;
        }

        /// <summary>
        /// Carries over the add-ins enabled flag and the rewrite rules with no transformation.
        /// </summary>
        private static Model.AddInsConfiguration UpgradeAddinsConfiguration(PreviousModel.AddInsConfiguration previous)
        {
            var addinsEnabled = previous.AreAddinsEnabled;
            var rewriteRules = previous.AddinRewriteRules;
            var addinsConfiguration = new Model.AddInsConfiguration(addinsEnabled, rewriteRules);
            return addinsConfiguration;
        }

        /// <summary>
        /// Every nullable enum mapper below follows the same pattern. Null returns null, each known
        /// member maps by name to its matching V163 member, and anything else throws
        /// ArgumentException. Mapping by name means the two enums need not share numeric values.
        /// For example, (WebAuthenticationMethod)99 reaches the default case and throws with '99'
        /// in the message.
        /// </summary>
        private static Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(PreviousModel.WebAuthenticationMethod? authenticationMethod)
        {
            if(!authenticationMethod.HasValue) { return null; }

            switch(authenticationMethod.Value)
            {
                case PreviousModel.WebAuthenticationMethod.Ntlm:
                    return Model.WebAuthenticationMethod.Ntlm;

                case PreviousModel.WebAuthenticationMethod.Windows:
                    return Model.WebAuthenticationMethod.Windows;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
            }
        }

        /// <summary>
        /// Maps the four logging levels by name. An undefined value, or a member added to the V162
        /// enum but not listed here, throws and ends up as UnrecognizedValue.
        /// </summary>
        private static Model.LoggingLevel? UpgradeLoggingLevel(PreviousModel.LoggingLevel? loggingLevel)
        {
            if(!loggingLevel.HasValue) { return null; }

            switch(loggingLevel.Value)
            {
                case PreviousModel.LoggingLevel.Error:
                    return Model.LoggingLevel.Error;

                case PreviousModel.LoggingLevel.Info:
                    return Model.LoggingLevel.Info;

                case PreviousModel.LoggingLevel.Verbose:
                    return Model.LoggingLevel.Verbose;

                case PreviousModel.LoggingLevel.Warning:
                    return Model.LoggingLevel.Warning;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
        }

        /// <summary>
        /// Maps the four known server versions by name, and keeps null as null. Any other value
        /// throws, which stops the whole bundle upgrade.
        /// </summary>
        private static Model.UcmaServerVersion? UpgradeUcmaServerVersion(PreviousModel.UcmaServerVersion? ucmaServerVersion)
        {
            if(!ucmaServerVersion.HasValue) { return null; }

            switch(ucmaServerVersion.Value)
            {
                case PreviousModel.UcmaServerVersion.Ocs2007R2:
                    return Model.UcmaServerVersion.Ocs2007R2;

                case PreviousModel.UcmaServerVersion.Lync2010:
                    return Model.UcmaServerVersion.Lync2010;

                case PreviousModel.UcmaServerVersion.Lync2013:
                    return Model.UcmaServerVersion.Lync2013;

                case PreviousModel.UcmaServerVersion.SkypeForBusiness2015:
                    return Model.UcmaServerVersion.SkypeForBusiness2015;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
            }
        }

        /// <summary>
        /// Only Kerberos and Ntlm are recognized. A null debug protocol stays null.
        /// </summary>
        private static Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(PreviousModel.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if(!sipAuthenticationProtocol.HasValue) { return null; }

            switch(sipAuthenticationProtocol.Value)
            {
                case PreviousModel.SipAuthenticationProtocol.Kerberos:
                    return Model.SipAuthenticationProtocol.Kerberos;

                case PreviousModel.SipAuthenticationProtocol.Ntlm:
                    return Model.SipAuthenticationProtocol.Ntlm;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// Shared pattern: null returns null, the listed members map by name, and anything else
        /// throws.
        /// </summary>
        private static Model.BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(PreviousModel.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if(!blackBerryPushConnectionType.HasValue) { return null; }

            switch(blackBerryPushConnectionType.Value)
            {
                case PreviousModel.BlackBerryPushConnectionType.Bes:
                    return Model.BlackBerryPushConnectionType.Bes;

                case PreviousModel.BlackBerryPushConnectionType.Bis:
                    return Model.BlackBerryPushConnectionType.Bis;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
            }
        }

        /// <summary>
        /// Unlike the enum mappers, this one works on a reference type: a null criteria object
        /// gives null. Otherwise it builds a new V163 object from the four properties. FindType,
        /// StoreLocation and StoreName are passed straight through without any mapping.
        /// </summary>
        private static Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(PreviousModel.CertificateSearchCriteria certificateSearchCriteria)
        {
            if(certificateSearchCriteria == null) { return null; }

            return new Model.CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType,
                certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps Manual, Ntlm and Windows by name. A null method stays null, and any other value
        /// throws.
        /// </summary>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(PreviousModel.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if(!foundationApiAuthenticationMethod.HasValue) { return null; }

            switch(foundationApiAuthenticationMethod.Value)
            {
                case PreviousModel.FoundationApiAuthenticationMethod.Manual:
                    return Model.FoundationApiAuthenticationMethod.Manual;

                case PreviousModel.FoundationApiAuthenticationMethod.Ntlm:
                    return Model.FoundationApiAuthenticationMethod.Ntlm;

                case PreviousModel.FoundationApiAuthenticationMethod.Windows:
                    return Model.FoundationApiAuthenticationMethod.Windows;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
        }

        /// <summary>
        /// Takes a non-nullable value because it is applied to each element of the supported
        /// platforms list, not to a nullable property. It returns the nullable type that the Where
        /// and Select chain in UpgradeMobileChatFeatureConfiguration works on. An unknown platform
        /// throws.
        /// </summary>
        private static Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(PreviousModel.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch(mobileChatPlatformIdentifier)
            {
                case PreviousModel.MobileChatPlatformIdentifier.Android:
                    return Model.MobileChatPlatformIdentifier.Android;

                case PreviousModel.MobileChatPlatformIdentifier.Apple:
                    return Model.MobileChatPlatformIdentifier.Apple;

                case PreviousModel.MobileChatPlatformIdentifier.BlackBerry10:
                    return Model.MobileChatPlatformIdentifier.BlackBerry10;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
            }
        }

        /// <summary>
        /// Maps the Classic and Lync themes by name. A null theme stays null, and any other value
        /// throws.
        /// </summary>
        private static Model.WebClientTheme? UpgradeWebClientTheme(PreviousModel.WebClientTheme? webClientTheme)
        {
            if(!webClientTheme.HasValue) { return null; }

            switch(webClientTheme.Value)
            {
                case PreviousModel.WebClientTheme.Classic:
                    return Model.WebClientTheme.Classic;

                case PreviousModel.WebClientTheme.Lync:
                    return Model.WebClientTheme.Lync;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
            }
        }

        /// <summary>
        /// Maps the Classic and Streams views. A null view stays null, and any other value throws
        /// ArgumentException, which UpgradeAsync reports as UnrecognizedValue like the other
        /// mappers.
        /// </summary>
        private static Model.WebClientView? UpgradeWebClientView(PreviousModel.WebClientView? webClientView)
        {
            if(!webClientView.HasValue) { return null; }

            switch(webClientView.Value)
            {
                case PreviousModel.WebClientView.Classic:
                    return Model.WebClientView.Classic;

                case PreviousModel.WebClientView.Streams:
                    return Model.WebClientView.Streams;

                default:
                    throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
            }
        }
    }
}
