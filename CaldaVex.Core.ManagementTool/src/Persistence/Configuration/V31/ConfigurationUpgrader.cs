/*
 * Converts a V30 configuration bundle into a V31 bundle by rebuilding each section field by field.
 * UpgradeAsync calls one static helper per section, and each helper copies plain values unchanged
 * and sends enum values and certificate search criteria through small converters. Each enum
 * converter maps every listed V30 member to the V31 member of the same name, passes null through
 * as null, and throws ArgumentException for any other value. UpgradeAsync wraps every failure in a
 * DataUpgradeException: ArgumentException becomes UnrecognizedValue and anything else becomes
 * Unknown. No state is kept between calls, and all the work is synchronous.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.Data;
    using OldLoggingLevel = V30.Model.LoggingLevel;
    using V31.Model;
    using NewLoggingLevel = V31.Model.LoggingLevel;

    /// <summary>
    /// Implements the V30-to-V31 step of IUpgrader. The class has no fields, so one instance can be
    /// reused for any number of upgrades.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V30.Model.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <inheritdoc />
        public Task<Model.ConfigurationBundle> UpgradeAsync(V30.Model.ConfigurationBundle previous)
        {
            // All section conversions run inside this try. The first section that fails stops the
            // whole upgrade, so no partly upgraded bundle is ever returned.
            try
            {
                // A null bundle, or a null General section, fails on member access with a
                // NullReferenceException. That exception reaches the general catch below and is
                // reported as Unknown, not UnrecognizedValue.
                var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
                var ucmaConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                // A null MindAlignAdaptor section fails the same way as a null General section.
                var mindAlignConfiguration = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                // Sections are converted in this order, but the V31 constructor below takes the
                // Foundation API section first. Arguments are matched by position, not by the
                // order of these lines.
                var foundationApiConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                // The mobile chat conversion also converts each element of the supported-platforms
                // list, so an unknown platform value makes it throw.
                var mobileChatConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointConfiguration = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                // The add-ins section is converted last, so an error in any earlier section stops
                // the upgrade before it runs.
                var addinsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);
                // Arguments follow the V31 constructor's parameter order, not the order of the
                // conversions above. A new section must be inserted where that constructor expects
                // it.
                var upgradedConfigurationBundle = new Model.ConfigurationBundle(
                    foundationApiConfiguration,
                    generalConfiguration,
                    ucmaConfiguration,
                    mindAlignConfiguration,
                    mobileChatConfiguration,
                    sharePointConfiguration,
                    webClientConfiguration,
                    addinsConfiguration);
                // The method is not marked async, so any exception is thrown straight to the
                // caller at the call. It is never stored in a faulted task. On success, the
                // returned task is already complete.
                return Task.FromResult(upgradedConfigurationBundle);
            }
            catch (ArgumentException argumentException)
            {
                // This catch also receives subclasses such as ArgumentNullException and
                // ArgumentOutOfRangeException, including any thrown by the V31 model constructors,
                // not only the converters' own errors. It has to stay before the catch for
                // Exception, because C# rejects a catch that an earlier, broader catch already
                // covers.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    argumentException,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Every other failure, such as a NullReferenceException from a missing section, is
                // reported as Unknown. The original exception is kept as the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Upgrade a GeneralConfiguration.
        /// </summary>
        /// <param name="previous">The previous General configuration.</param>
        /// <returns>An upgraded GeneralConfiguration</returns>
        private static GeneralConfiguration UpgradeGeneralConfiguration(V30.Model.GeneralConfiguration previous)
        {
            // The log file location is copied unchanged. Only the logging level and the adaptor
            // type need converting, because each version defines its own enum types for them.
            var logFileLocation = previous.LogFileLocation;
            // A null logging level stays null, so an unset level remains unset in V31.
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            // The logging level comes before the log file location here, although it is read
            // second. Arguments are positional, so any new field must be placed where the V31
            // constructor expects it.
            var newGeneralConfiguration = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                adaptorType,
                previous.InfoServicePort,
                previous.MaximumConcurrentDownloads,
                previous.MaximumConcurrentUploads,
                previous.MaximumUploadFileSizeInKb,
                previous.IsInstantMessagingDisabled,
                previous.IsComposingStateEnabled,
                previous.MaximumMessageLength,
                previous.MaximumStoryLength);
            return newGeneralConfiguration;
        }

        /// <summary>
        /// Upgrades a UcmaAdaptorConfiguration.
        /// </summary>
        /// <param name="previous">The previous UCMA adaptor configuration.</param>
        /// <returns> An upgraded <see cref="UcmaAdaptorConfiguration" />.</returns>
        private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V30.Model.UcmaAdaptorConfiguration previous)
        {
            // Most UCMA settings are copied as read. Only the server version, debug transport
            // type, debug authentication protocol and certificate go through converters.
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            // Only the three server versions listed in UpgradeUcmaServerVersion are accepted. Any
            // other value throws, and the whole upgrade is reported as UnrecognizedValue.
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var debugTransportType = UpgradeTransportType(previous.DebugTransportType);
            var lookupServerAddress = previous.LookupServerAddress;
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var isDebugEnabled = previous.IsDebugEnabled;
            // The certificate converter returns null for a null V30 certificate. Otherwise it
            // builds a new V31 object from the find value, find type, store location and store
            // name.
            var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var allowMultipleActiveDirectoryLogOnForests = previous.AllowMultipleActiveDirectoryLogOnForests;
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
            // The argument order here differs from the read order above. For example, listenPort
            // is passed sixth, right after serverPort, and the debug settings come last. Keep the
            // order of the V31 constructor's parameters when adding a field.
            return new UcmaAdaptorConfiguration(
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
                allowMultipleActiveDirectoryLogOnForests,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                localPreferencesRepositoryDirectory,
                isDebugEnabled,
                debugTransportType,
                debugAuthenticationProtocol,
                groupChatSdkLoggingEnabled);
        }

        /// <summary>
        /// Upgrades a MindAlignAdaptorConfiguation.
        /// </summary>
        /// <param name="previous">The previous MindAlign adaptor configuration.</param>
        /// <returns> An upgraded <see cref="MindAlignAdaptorConfiguration" />.</returns>
        private static MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(V30.Model.MindAlignAdaptorConfiguration previous)
        {
            // No converter is called for this section, so it fails only if the section is null or
            // if the V31 constructor throws.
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
            // The token-generating password is passed through exactly as read and is not
            // transformed here.
            var tokenGeneratingPassword = previous.TokenGeneratingPassword;
            var ssoIssuer = previous.SsoIssuer;
            // The server private key and the database connection string are also handed over as
            // read, with no conversion.
            var serverPrivateKey = previous.ServerPrivateKey;
            var databaseConnectionString = previous.DatabaseConnectionString;
            return new MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                messagingServerHost,
                messagingServerPort,
                tomcatHost,
                tomcatPort,
                useHttps,
                useWebService,
                domain,
                tokenLifetimeMinutes,
                tokenGeneratingUserName,
                tokenGeneratingPassword,
                ssoIssuer,
                serverPrivateKey,
                databaseConnectionString);
        }

        /// <summary>
        /// Upgrades a FoundationApiFeatureConfiguration.
        /// </summary>
        /// <param name="previous">The previous Foundation API feature configuration.</param>
        /// <returns> An upgraded <see cref="FoundationApiFeatureConfiguration" />.</returns>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V30.Model.FoundationApiFeatureConfiguration previous)
        {
            // Only the authentication method and the HTTPS certificate are converted. The super
            // user, port, HTTPS flag and encryption key are copied as read.
            var superUser = previous.SuperUser;
            // The authentication method accepts Manual, Ntlm, Windows or null. Any other value
            // throws ArgumentException.
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;
            return new FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                httpsCertificate,
                useHttps,
                encryptionKey);
        }

        /// <summary>
        /// Upgrades a MobileChatFeatureConfiguration.
        /// </summary>
        /// <param name="previous">The previous Mobile Chat feature configuration.</param>
        /// <returns>An upgraded <see cref="MobileChatFeatureConfiguration" />.</returns>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V30.Model.MobileChatFeatureConfiguration previous)
        {
            // Three certificates are converted here: security, APNs, and the one used for the
            // connection settings. So are the platform list and two push connection types. All
            // other values are copied as read.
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
            // A null list stays null through the null-conditional operator. Otherwise each element
            // is converted and ToList runs the conversion right away. That way an unknown platform
            // throws here, inside UpgradeAsync's try, and not later when someone enumerates the
            // list. For example, [Android, Apple] becomes a new V31 list [Android, Apple].
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            var blackBerry10DeviceTargetPort = previous.BlackBerry10DeviceTargetPort;
            // The same converter handles both the BlackBerry and the BlackBerry 10 connection
            // types, each accepting Bes, Bis or null.
            var blackBerryPushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerryPushConnectionType);
            var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);

            // The last constructor argument is always null, whatever the V30 input holds.
            return new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                challengeResponseProxyUrl,
                fileServerProxyBaseUrl,
                webServicePort,
                fileServerPort,
                securityEnabled,
                securityCertificate,
                blackBerryMdsPushServiceUrl,
                blackBerryDeviceTargetPort,
                blackBerry10MdsPushServiceUrl,
                blackBerry10DeviceTargetPort,
                activeDirectoryLdapPath,
                supportedPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                blackBerryPushConnectionType,
                blackBerry10PushConnectionType, null);
        }

        /// <summary>
        /// Upgrades a SharePointFeatureConfiguration.
        /// </summary>
        /// <param name="previous">The previous SharePoint feature configuration.</param>
        /// <returns>An upgraded <see cref="SharePointFeatureConfiguration" />.</returns>
        private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V30.Model.SharePointFeatureConfiguration previous)
        {
            // The SharePoint section needs only its single sign-on certificate converted.
            var port = previous.Port;
            var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The authorized hosts value is handed to the V31 constructor as read, with no
            // per-element conversion.
            var authorizedHosts = previous.AuthorizedHosts;
            return new SharePointFeatureConfiguration(
                port,
                singleSignOnCertificate,
                authorizedHosts);
        }

        /// <summary>
        /// Upgrades a WebClientFeatureConfiguration.
        /// </summary>
        /// <param name="previous">The previous WebClient feature configuration.</param>
        /// <returns>An upgraded <see cref="WebClientFeatureConfiguration" />.</returns>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V30.Model.WebClientFeatureConfiguration previous)
        {
            // In the web client section, the authentication method, HTTPS certificate, theme and
            // view are converted. Everything else is copied as read.
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            // logoutWhenIdle and idleTimeout are read early but passed as the last two constructor
            // arguments.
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
            // The theme and view converters each accept two named values or null. Any other value
            // throws and stops the upgrade.
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);

            // Arguments follow the V31 constructor's parameter order, so the idle settings go last
            // even though they are read near the top.
            return new WebClientFeatureConfiguration(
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
                idleTimeout);
        }

        /// <summary>
        /// Upgrades a AddInsConfiguration.
        /// </summary>
        /// <param name="previous">The previous addins configuration.</param>
        /// <returns>An upgraded <see cref="AddInsConfiguration" />.</returns>
        private static AddInsConfiguration UpgradeAddinsConfiguration(V30.Model.AddInsConfiguration previous)
        {
            // Add-ins need no conversion. Both values go straight into the V31 object.
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;

#pragma warning disable 436
            // Suppressing warning 436 silences the compiler's notice that a type defined in source
            // conflicts with an imported type of the same name. The restore right after keeps the
            // suppression to this one statement.
            return new AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
#pragma warning restore 436
        }

        /// <summary>
        /// Converts a web authentication method from V30 to V31
        /// </summary>
        /// <param name="authenticationMethod">The web authentication method</param>
        /// <returns>A V31 web authentication method</returns>
        private static WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V30.Model.WebAuthenticationMethod? authenticationMethod)
        {
            // The mapping is by member name, not by numeric value, so a different ordering of
            // either enum's members does not change the result. For example, V30 Windows maps to
            // V31 Windows.
            switch (authenticationMethod)
            {
                case V30.Model.WebAuthenticationMethod.Ntlm:
                    return WebAuthenticationMethod.Ntlm;
                case V30.Model.WebAuthenticationMethod.Windows:
                    return WebAuthenticationMethod.Windows;
                // Null means the setting was never set, and it stays unset in V31 rather than
                // falling to the default branch.
                case null:
                    return null;
                // This branch is reached by any value that is not a named member listed above,
                // such as an integer cast into the enum. The ArgumentException is reported by
                // UpgradeAsync as UnrecognizedValue.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
            }
        }

        /// <summary>
        /// Converts a logging level from OldLoggingLevel to NewLoggingLevel
        /// </summary>
        /// <param name="loggingLevel">The logging level</param>
        /// <returns>A NewLoggingLevel</returns>
        private static NewLoggingLevel? UpgradeLoggingLevel(OldLoggingLevel? loggingLevel)
        {
            // All four V30 levels map to V31 levels of the same name. For example, V30 Warning
            // becomes V31 Warning.
            switch (loggingLevel)
            {
                case OldLoggingLevel.Error:
                    return NewLoggingLevel.Error;
                case OldLoggingLevel.Info:
                    return NewLoggingLevel.Info;
                case OldLoggingLevel.Verbose:
                    return NewLoggingLevel.Verbose;
                case OldLoggingLevel.Warning:
                    return NewLoggingLevel.Warning;
                case null:
                    return null;
                // Any level outside the four listed, such as a numeric value cast into the enum,
                // throws here.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
        }

        /// <summary>
        /// Converts an adaptor type from V30 to V31
        /// </summary>
        /// <param name="adaptorType">The adaptor type</param>
        /// <returns>A V31 adaptor type</returns>
        private static AdaptorType? UpgradeAdaptorType(V30.Model.AdaptorType? adaptorType)
        {
            // Only the Ucma and MindAlign adaptor types are recognized. Null passes through.
            switch (adaptorType)
            {
                case V30.Model.AdaptorType.Ucma:
                    return AdaptorType.Ucma;
                case V30.Model.AdaptorType.MindAlign:
                    return AdaptorType.MindAlign;
                case null:
                    return null;
                // Any other adaptor type value throws, and the whole upgrade is reported as
                // UnrecognizedValue.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
            }
        }

        /// <summary>
        /// Converts a UCMA server version from V30 to V31
        /// </summary>
        /// <param name="ucmaServerVersion">The UCMA server version</param>
        /// <returns>A V31 UCMA server version</returns>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(V30.Model.UcmaServerVersion? ucmaServerVersion)
        {
            // Exactly three UCMA server versions are mapped, each to the V31 member of the same
            // name.
            switch (ucmaServerVersion)
            {
                case V30.Model.UcmaServerVersion.Ocs2007R2:
                    return UcmaServerVersion.Ocs2007R2;
                case V30.Model.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case V30.Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case null:
                    return null;
                // A server version outside those three, including a numeric value cast into the
                // enum, throws ArgumentException.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
            }
        }

        /// <summary>
        /// Converts a transport type from V30 to V31
        /// </summary>
        /// <param name="transportType">The transport type</param>
        /// <returns>A V31 transport type</returns>
        private static TransportType? UpgradeTransportType(V30.Model.TransportType? transportType)
        {
            // The debug transport type maps Tcp and Tls by name. Null stays null.
            switch (transportType)
            {
                case V30.Model.TransportType.Tcp:
                    return TransportType.Tcp;
                case V30.Model.TransportType.Tls:
                    return TransportType.Tls;
                case null:
                    return null;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
            }
        }

        /// <summary>
        /// Converts a SIP authentication protocol from V30 to V31
        /// </summary>
        /// <param name="sipAuthenticationProtocol">The SIP authentication protocol</param>
        /// <returns>A V31 SIP authentication protocol</returns>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V30.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            // The debug authentication protocol maps Kerberos and Ntlm by name. Null stays null.
            switch (sipAuthenticationProtocol)
            {
                case V30.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V30.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
                case null:
                    return null;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// Converts a BlackBerry push connection type from V30 to V31
        /// </summary>
        /// <param name="blackBerryPushConnectionType">The BlackBerry push connection type</param>
        /// <returns>A V31 BlackBerry push connection type</returns>
        private static BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(V30.Model.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            // Called twice per mobile chat section, once for each BlackBerry generation, so an
            // unknown value in either one fails the upgrade.
            switch (blackBerryPushConnectionType)
            {
                case V30.Model.BlackBerryPushConnectionType.Bes:
                    return BlackBerryPushConnectionType.Bes;
                case V30.Model.BlackBerryPushConnectionType.Bis:
                    return BlackBerryPushConnectionType.Bis;
                case null:
                    return null;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
            }
        }

        /// <summary>
        /// Converts a CertificateSearchCriteria from V30 to New
        /// </summary>
        /// <param name="certificateSearchCriteria">The certificate search criteria</param>
        /// <returns>A CertificateSearchCriteria</returns>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V30.Model.CertificateSearchCriteria certificateSearchCriteria)
            => certificateSearchCriteria == null
                   ? null
                   : new CertificateSearchCriteria(
                       certificateSearchCriteria.FindValue,
                       certificateSearchCriteria.FindType,
                       certificateSearchCriteria.StoreLocation,
                       certificateSearchCriteria.StoreName);

        /// <summary>
        /// Converts a Foundation API authentication method from V30 to New
        /// </summary>
        /// <param name="foundationApiAuthenticationMethod">Foundation API authenticationMethod</param>
        /// <returns>A Foundation API authenticationMethod</returns>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            V30.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            // Three authentication methods are mapped by name. Null is returned unchanged, so an
            // unset method remains unset.
            switch (foundationApiAuthenticationMethod)
            {
                case V30.Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case V30.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case V30.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
                case null:
                    return null;
                // Any value other than Manual, Ntlm, Windows or null ends the upgrade with
                // UnrecognizedValue.
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
        }

        /// <summary>
        /// Converts a Mobile Chat Platform identifier from V30 to V31.
        /// </summary>
        /// <param name="mobileChatPlatformIdentifier">A v30 Mobile Chat Platform identifier.</param>
        /// <returns>A v31 Mobile Chat Platform identifier.</returns>
        private static MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(V30.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // The parameter is not nullable, so there is no null case. This converter is called
            // once for each element of the supported-platforms list and throws on the first
            // unknown element.
            switch (mobileChatPlatformIdentifier)
            {
                case V30.Model.MobileChatPlatformIdentifier.Android:
                    return MobileChatPlatformIdentifier.Android;
                case V30.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
                case V30.Model.MobileChatPlatformIdentifier.BlackBerry:
                    return MobileChatPlatformIdentifier.BlackBerry;
                case V30.Model.MobileChatPlatformIdentifier.BlackBerry10:
                    return MobileChatPlatformIdentifier.BlackBerry10;
                // An unrecognized platform stops the whole list conversion, and the upgrade is
                // reported as UnrecognizedValue.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
            }
        }
        
        /// <summary>
        /// Converts a WebClientTheme from V30 to New
        /// </summary>
        /// <param name="webClientTheme">The Web Client Theme</param>
        /// <returns>A WebClientTheme</returns>
        private static WebClientTheme? UpgradeWebClientTheme(V30.Model.WebClientTheme? webClientTheme)
        {
            // The theme maps Classic and Lync by name. Null stays null.
            switch (webClientTheme)
            {
                case V30.Model.WebClientTheme.Classic:
                    return WebClientTheme.Classic;
                case V30.Model.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
                case null:
                    return null;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
            }
        }

        /// <summary>
        /// Convert v30 web client view type to the v31 type
        /// </summary>
        /// <param name="webClientView">The v30 web clieen view</param>
        /// <returns>The equivalent v31 web client view</returns>
        /// <exception cref="ArgumentException">An unknown v30 web client view was specified</exception>
        private static WebClientView? UpgradeWebClientView(V30.Model.WebClientView? webClientView)
        {
            // The view maps Classic and Streams by name. Null stays null.
            switch (webClientView)
            {
                case V30.Model.WebClientView.Classic:
                    return WebClientView.Classic;
                case V30.Model.WebClientView.Streams:
                    return WebClientView.Streams;
                case null:
                    return null;
                // Any other view value throws ArgumentException, which UpgradeAsync reports as
                // UnrecognizedValue.
                default:
                    throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
            }
        }
    }
}
