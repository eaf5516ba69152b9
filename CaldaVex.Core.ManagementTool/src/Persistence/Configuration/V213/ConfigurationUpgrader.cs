/*
 * Converts a stored configuration bundle from the V29 model to the V213 model, one section at a
 * time. UpgradeAsync hands each V29 section to its own private helper. Each helper copies plain
 * values across and sends enum and certificate fields through small mapping helpers, and the
 * results are then put together into the new bundle. The class has no fields and every helper is
 * static, so nothing carries over between calls. Any exception raised during conversion is
 * rethrown as a DataUpgradeException. Its failure reason tells ArgumentException, which the
 * mapping helpers throw for enum values they do not recognise, apart from every other kind of
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using V213Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model;
using V29Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213
{
    /// <summary>
    /// Fills the shared upgrader contract for the single step from the V29 bundle to the V213
    /// bundle. It keeps no instance state, so an instance holds nothing between calls and each call
    /// depends only on its argument.
    /// </summary>
    internal sealed class ConfigurationUpgrader
        : Common.Data.IUpgrader<V29Model.ConfigurationBundle, V213Model.ConfigurationBundle>
    {
        /// <summary>
        /// Does all of its work synchronously and returns an already completed task. Because the
        /// method is not marked async, a failure is thrown straight to the caller at the call
        /// itself, before any await, rather than being stored in the returned task. A null
        /// argument, or a null section such as previous.General, causes a NullReferenceException
        /// inside the try block, and that is reported with reason Unknown.
        /// </summary>
        public Task<V213Model.ConfigurationBundle> UpgradeAsync(
            V29Model.ConfigurationBundle previous)
        {
            // The try block covers every section upgrade and the bundle construction, so callers
            // only ever see a DataUpgradeException and never a raw exception from the mapping.
            try
            {
                // Sections are upgraded one after another. The first section that throws ends the
                // whole upgrade, so a partly converted bundle is never returned.
                V213Model.GeneralConfiguration generalConfiguration =
                    UpgradeGeneralConfiguration(previous.General);
                V213Model.UcmaAdaptorConfiguration ucmaAdaptorConfiguration =
                    UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                V213Model.MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration =
                    UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                V213Model.FoundationApiFeatureConfiguration foundationApiFeatureConfiguration =
                    UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                V213Model.MobileChatFeatureConfiguration mobileChatFeatureConfiguration =
                    UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                V213Model.SharePointFeatureConfiguration sharePointFeatureConfiguration =
                    UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                V213Model.WebClientFeatureConfiguration webClientFeatureConfiguration =
                    UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);

                // Named arguments tie each upgraded section to its constructor parameter by name.
                // The order written here therefore has no effect and need not match the order of
                // the constructor's parameters.
                V213Model.ConfigurationBundle bundle =
                    new V213Model.ConfigurationBundle(
                        foundationApiFeatureConfiguration: foundationApiFeatureConfiguration,
                        generalConfiguration: generalConfiguration,
                        ucmaAdaptorConfiguration: ucmaAdaptorConfiguration,
                        mindAlignAdaptorConfiguration: mindAlignAdaptorConfiguration,
                        mobileChatFeatureConfiguration: mobileChatFeatureConfiguration,
                        sharePointFeatureConfiguration: sharePointFeatureConfiguration,
                        webClientFeatureConfiguration: webClientFeatureConfiguration);

                // Task.FromResult wraps the finished bundle without scheduling any work, so
                // awaiting the result completes at once.
                return Task.FromResult(bundle);
            }
            catch (ArgumentException e)
            {
                // This clause has to stay ahead of the general catch, because C# rejects a catch
                // for a derived type placed after one for its base type. It also catches
                // subclasses such as ArgumentNullException and ArgumentOutOfRangeException, so
                // those are reported as UnrecognizedValue too. The original exception is kept as
                // the inner exception for diagnosis.
                throw new Common.Data.DataUpgradeException<UpgradeConfigurationFailureReason>(
                    message: "Encountered an error upgrading configuration, see inner exception for "
                          + "details.",
                    innerException: e,
                    failureReason: UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Every other exception, for example a NullReferenceException from a missing
                // section or a null bundle, lands here with reason Unknown, and the original is
                // still kept as the inner exception.
                throw new Common.Data.DataUpgradeException<UpgradeConfigurationFailureReason>(
                    message: "Encountered an error upgrading configuration, see inner exception for "
                           + "details.",
                    innerException: e,
                    failureReason: UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general section field for field. Nullable values pass through unchanged, so
        /// null stays null and 8080 stays 8080. Only the logging level and the adaptor type need
        /// conversion, because they are enums that belong to the separate V29 and V213 models.
        /// </summary>
        private static V213Model.GeneralConfiguration UpgradeGeneralConfiguration(
            V29Model.GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            // Enum fields are mapped by member name through the switch helpers, not by casting.
            // The V213 enums therefore do not need the same numeric values as the V29 enums.
            V213Model.LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            V213Model.AdaptorType? adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            // The value is carried over as is, with no unit conversion. Only the name of the local
            // variable differs from the source property and the target parameter.
            int? maximumUploadFileSizeInKilobytes = previous.MaximumUploadFileSizeInKb;

            V213Model.GeneralConfiguration configuration =
                new V213Model.GeneralConfiguration(
                    adaptorType: adaptorType,
                    logFileLocation: logFileLocation,
                    loggingLevel: loggingLevel,
                    infoServicePort: infoServicePort,
                    maximumConcurrentDownloads: maximumConcurrentDownloads,
                    maximumConcurrentUploads: maximumConcurrentUploads,
                    maximumUploadFileSizeInKb: maximumUploadFileSizeInKilobytes,
                    isInstantMessagingDisabled: isInstantMessagingDisabled,
                    isComposingStateEnabled: isComposingStateEnabled,
                    maximumMessageLength: maximumMessageLength,
                    maximumStoryLength: maximumStoryLength);

            return configuration;
        }

        /// <summary>
        /// Converts the UCMA section. Most values are copied directly. Four fields go through
        /// helpers: server version, debug transport type, debug authentication protocol and
        /// certificate criteria. One V213 parameter has no V29 source and receives a fixed value
        /// instead.
        /// </summary>
        private static V213Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V29Model.UcmaAdaptorConfiguration previous)
        {
            bool? autoProvisionToAllUsers = previous.IsAutoProvisioningEnabled;
            string autoProvisionApplicationId = previous.AutoProvisioningApplicationId;
            string serverName = previous.ServerName;
            int? serverPort = previous.ServerPort;
            // Gives null for a null version. A version outside Ocs2007R2, Lync2010 and Lync2013
            // throws, and that makes the whole upgrade fail with reason UnrecognizedValue.
            V213Model.UcmaServerVersion? ucmaServerVersion =
                UpgradeUcmaServerVersion(previous.ServerVersion);
            V213Model.TransportType? debugTransportType =
                UpgradeTransportType(previous.DebugTransportType);
            string lookupServerAddress = previous.LookupServerAddress;
            bool? autoProvisionGroupChatProvider = previous.IsGroupChatAutoProvisioningEnabled;
            V213Model.SipAuthenticationProtocol? authenticationProtocol =
                UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            bool? debugEnabled = previous.IsDebugEnabled;
            // Builds a new V213 criteria object from the V29 one. A missing certificate stays null
            // rather than becoming an empty criteria object.
            V213Model.CertificateSearchCriteria certificateSearchCriteria =
                UpgradeCertificateSearchCriteria(previous.Certificate);
            bool? allowMultipleActiveDirectoryLogOnForests =
                previous.AllowMultipleActiveDirectoryLogOnForests;
            int? listenPort = previous.ListenPort;
            bool? isActiveDirectoryAutodiscoveryEnabled =
                previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            string namingContextSearchFilter = previous.ActiveDirectorySearchFilter;
            string localPreferencesRepositoryDirectory =
                previous.LocalPreferencesRepositoryDirectory;
            bool? groupChatSdkLoggingEnabled =
                previous.GroupChatSdkLoggingEnabled;

            // activeDirectoryDefaultDomain has no counterpart in the V29 model. Every upgraded
            // configuration therefore gets string.Empty for it, whatever the input contained.
            V213Model.UcmaAdaptorConfiguration ucmaConfguration =
                new V213Model.UcmaAdaptorConfiguration(
                    isAutoProvisioningEnabled: autoProvisionToAllUsers,
                    autoProvisioningApplicationId: autoProvisionApplicationId,
                    serverVersion: ucmaServerVersion,
                    serverName: serverName,
                    serverPort: serverPort,
                    listenPort: listenPort,
                    certificate: certificateSearchCriteria,
                    isGroupChatAutoProvisioningEnabled: autoProvisionGroupChatProvider,
                    lookupServerAddress: lookupServerAddress,
                    isActiveDirectoryAutodiscoveryEnabled:
                        isActiveDirectoryAutodiscoveryEnabled,
                    activeDirectoryForestName: activeDirectoryForestName,
                    activeDirectoryServerName: activeDirectoryServerName,
                    useDefaultActiveDirectoryServerPort: useDefaultActiveDirectoryServerPort,
                    activeDirectoryServerPort: activeDirectoryServerPort,
                    useDefaultActiveDirectoryNamingContext:
                        useDefaultActiveDirectoryNamingContext,
                    activeDirectoryNamingContext: activeDirectoryNamingContext,
                    allowMultipleActiveDirectoryLogOnForests:
                        allowMultipleActiveDirectoryLogOnForests,
                    activeDirectorySearchFilter: namingContextSearchFilter,
                    activeDirectoryDefaultDomain: string.Empty,
                    localPreferencesRepositoryDirectory: localPreferencesRepositoryDirectory,
                    isDebugEnabled: debugEnabled,
                    debugTransportType: debugTransportType,
                    debugAuthenticationProtocol: authenticationProtocol,
                    groupChatSdkLoggingEnabled: groupChatSdkLoggingEnabled);

            return ucmaConfguration;
        }

        /// <summary>
        /// Converts the MindAlign section by copying every field directly. It has no enum or
        /// certificate fields, so nothing here can raise an ArgumentException of its own.
        /// Credential and key strings are passed through exactly as stored, and null fields stay
        /// null.
        /// </summary>
        private static V213Model.MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(
            V29Model.MindAlignAdaptorConfiguration previous)
        {
            string loginServerHost = previous.LoginServerHost;
            int? loginServerPort = previous.LoginServerPort;
            string messagingServerHost = previous.MessagingServerHost;
            int? messagingServerPort = previous.MessagingServerPort;
            string tomcatHost = previous.TomcatHost;
            int? tomcatPort = previous.TomcatPort;
            bool? useHttps = previous.UseHttps;
            bool? useWebService = previous.UseWebService;
            string domain = previous.Domain;
            int? tokenLifetimeMinutes = previous.TokenLifetimeMinutes;
            string tokenGeneratingUserName = previous.TokenGeneratingUserName;
            string tokenGeneratingPassword = previous.TokenGeneratingPassword;
            string ssoIssuer = previous.SsoIssuer;
            string serverPrivateKey = previous.ServerPrivateKey;
            string databaseConnectionString = previous.DatabaseConnectionString;

            V213Model.MindAlignAdaptorConfiguration mindAlignConfiguration =
                new V213Model.MindAlignAdaptorConfiguration(
                    databaseConnectionString: databaseConnectionString,
                    domain: domain,
                    loginServerHost: loginServerHost,
                    loginServerPort: loginServerPort,
                    messagingServerHost: messagingServerHost,
                    messagingServerPort: messagingServerPort,
                    serverPrivateKey: serverPrivateKey,
                    ssoIssuer: ssoIssuer,
                    tokenGeneratingPassword: tokenGeneratingPassword,
                    tokenGeneratingUserName: tokenGeneratingUserName,
                    tokenLifetimeMinutes: tokenLifetimeMinutes,
                    tomcatHost: tomcatHost,
                    tomcatPort: tomcatPort,
                    useHttps: useHttps,
                    useWebService: useWebService);

            return mindAlignConfiguration;
        }

        /// <summary>
        /// Converts the Foundation API section. The authentication method is mapped by name and the
        /// HTTPS certificate criteria are rebuilt. The port, the HTTPS flag, the super user and the
        /// encryption key are copied exactly as stored.
        /// </summary>
        private static V213Model.FoundationApiFeatureConfiguration
            UpgradeFoundationApiFeatureConfiguration(V29Model.FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            V213Model.FoundationApiAuthenticationMethod? authenticationMethod =
                UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            V213Model.CertificateSearchCriteria httpsCertificateToUse =
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? useHttps = previous.UseHttps;
            string encryptionKey = previous.EncryptionKey;

            V213Model.FoundationApiFeatureConfiguration featureConfiguration =
                new V213Model.FoundationApiFeatureConfiguration(
                    superUser: superUser,
                    authenticationMethod: authenticationMethod,
                    port: port,
                    httpsCertificateSearchCriteria: httpsCertificateToUse,
                    useHttps: useHttps,
                    encryptionKey: encryptionKey);

            return featureConfiguration;
        }

        /// <summary>
        /// Converts the Mobile Chat section. It maps two certificate criteria and the list of
        /// supported platforms, and copies host names, URLs and ports directly. Two V213 parameters
        /// have no V29 source and are left null.
        /// </summary>
        private static V213Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V29Model.MobileChatFeatureConfiguration previous)
        {
            string hostname = previous.Hostname;
            int? socketServicePort = previous.SocketServerPort;
            string challengeResponseProxyBaseUrl = previous.ChallengeResponseProxyUrl;
            string fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            int? webServicePort = previous.WebServicePort;
            int? fileServerPort = previous.FileServerPort;
            bool? securityEnabled = previous.SecurityEnabled;
            V213Model.CertificateSearchCriteria securityCertificate =
                UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            string mdsPushServiceUrl = previous.MdsPushServiceUrl;
            int? deviceTargetPort = previous.DeviceTargetPort;
            string activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
            // The null-conditional operator keeps a null list null instead of turning it into an
            // empty list, and an empty list becomes a new empty list. ToList forces every element
            // to be mapped here, inside the try block, rather than later when the list is first
            // read. One unrecognised element throws and fails the whole upgrade. For example,
            // [Apple, BlackBerry] becomes a new list [Apple, BlackBerry] of V213 values.
            List<V213Model.MobileChatPlatformIdentifier> supportedPlatforms =
                previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
            V213Model.CertificateSearchCriteria apnsCertificate =
                UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;

            // The V29 MDS push URL and device target port feed the blackBerry-prefixed parameters.
            // The blackBerry10 pair has no V29 source and is set to null.
            V213Model.MobileChatFeatureConfiguration mobileChatConfiguration =
                new V213Model.MobileChatFeatureConfiguration(
                    hostName: hostname,
                    socketServerPort: socketServicePort,
                    challengeResponseProxyUrl: challengeResponseProxyBaseUrl,
                    fileServerProxyBaseUrl: fileServerProxyBaseUrl,
                    webServicePort: webServicePort,
                    fileServerPort: fileServerPort,
                    securityEnabled: securityEnabled,
                    securityCertificate: securityCertificate,
                    blackBerryMdsPushServiceUrl: mdsPushServiceUrl,
                    blackBerryDeviceTargetPort: deviceTargetPort,
                    blackBerry10MdsPushServiceUrl: null,
                    blackBerry10DeviceTargetPort: null,
                    activeDirectoryLdapPath: activeDirectoryLdapPath,
                    supportedPlatforms: supportedPlatforms,
                    apnsCertificate: apnsCertificate,
                    apnsHostName: apnsHostname,
                    apnsPort: apnsPort);

            return mobileChatConfiguration;
        }

        /// <summary>
        /// Converts the SharePoint section. The port is copied, the single sign-on certificate
        /// criteria are rebuilt, and the authorized host list is passed on.
        /// </summary>
        private static V213Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(
            V29Model.SharePointFeatureConfiguration previous)
        {
            int? port = previous.Port;
            V213Model.CertificateSearchCriteria ssoCertificate =
                UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The same enumerable reference is passed to the new constructor. It is not
            // enumerated, copied or checked here, so a null value stays null and any deferred
            // sequence is only evaluated by whoever reads it later.
            IEnumerable<string> authorizedHosts = previous.AuthorizedHosts;

            V213Model.SharePointFeatureConfiguration configuration =
                new V213Model.SharePointFeatureConfiguration(
                    port: port,
                    singleSignOnCertificate: ssoCertificate,
                    authorizedHosts: authorizedHosts);

            return configuration;
        }

        /// <summary>
        /// Converts the web client section. Three enum fields are mapped by name through helpers
        /// (authentication method, theme and view), along with the HTTPS certificate criteria.
        /// Every remaining value is copied directly, and null stays null.
        /// </summary>
        private static V213Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V29Model.WebClientFeatureConfiguration previous)
        {
            V213Model.WebAuthenticationMethod? authenticationMethod =
                UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            int? chatRoomUserLimit = previous.ChatRoomUserLimit;
            string exampleUserName = previous.ExampleUserName;
            int? savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            int? longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            string defaultUserName = previous.DefaultUserName;
            bool? useSso = previous.UseSso;
            string helpUrl = previous.HelpUrl;
            string splashScreenUrl = previous.SplashScreenUrl;
            string productName = previous.ProductName;
            string platformName = previous.PlatformName;
            bool? useHttps = previous.UseHttps;
            int? port = previous.Port;
            V213Model.CertificateSearchCriteria httpsCertificateToUse =
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? enableThreading = previous.EnableThreading;
            bool? enableProfilePictures = previous.EnableProfilePictures;
            bool? enableVersionSwitching = previous.EnableVersionSwitching;
            int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            string welcomeMessageText = previous.WelcomeMessageText;
            string welcomeMessageLink = previous.WelcomeMessageLink;
            // Theme and view each go through their own helper even though both enums have a member
            // called Classic. Each helper maps only its own enum type.
            V213Model.WebClientTheme? theme = UpgradeWebClientTheme(previous.Theme);
            V213Model.WebClientView? view = UpgradeWebClientView(previous.View);
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            // The same dictionary reference is passed to the constructor. It is not copied or
            // checked here.
            IDictionary<string, string> addinRewriteRules = previous.AddinRewriteRules;

            V213Model.WebClientFeatureConfiguration webClientConfiguration =
                new V213Model.WebClientFeatureConfiguration(
                    authenticationMethod: authenticationMethod,
                    chatRoomUserLimit: chatRoomUserLimit,
                    exampleUserName: exampleUserName,
                    savePreferencesIntervalInSeconds: savePreferenceIntervalInSeconds,
                    longPollingTimeoutInSeconds: longPollingTimeoutInSeconds,
                    defaultUserName: defaultUserName,
                    useSso: useSso,
                    helpUrl: helpUrl,
                    splashScreenUrl: splashScreenUrl,
                    productName: productName,
                    platformName: platformName,
                    useHttps: useHttps,
                    port: port,
                    httpsCertificate: httpsCertificateToUse,
                    enableThreading: enableThreading,
                    enableProfilePictures: enableProfilePictures,
                    enableVersionSwitching: enableVersionSwitching,
                    sessionTimeoutInSeconds: sessionTimeoutInSeconds,
                    welcomeMessageText: welcomeMessageText,
                    welcomeMessageLink: welcomeMessageLink,
                    theme: theme,
                    view: view,
                    areAddinsEnabled: areAddinsEnabled,
                    addinRewriteRules: addinRewriteRules);

            return webClientConfiguration;
        }

        /// <summary>
        /// Maps a nullable web authentication method. Null is checked first and returned as null,
        /// so the switch only ever sees a value.
        /// </summary>
        private static V213Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(
            V29Model.WebAuthenticationMethod? authenticationMethod)
        {
            if (authenticationMethod == null)
            {
                return null;
            }
            // The default branch catches values that are not Ntlm or Windows, such as a number
            // cast to the enum with no named member. For (V29Model.WebAuthenticationMethod)5 the
            // message would read 'Cannot upgrade unknown web authentication method '5'.', because
            // enum formatting falls back to the number.
            switch (authenticationMethod)
            {
                case V29Model.WebAuthenticationMethod.Ntlm:
                    return V213Model.WebAuthenticationMethod.Ntlm;
                case V29Model.WebAuthenticationMethod.Windows:
                    return V213Model.WebAuthenticationMethod.Windows;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
            }
        }

        /// <summary>
        /// Maps the four V29 logging levels (Error, Info, Verbose and Warning) to the V213 members
        /// with the same names. A null input returns null.
        /// </summary>
        private static V213Model.LoggingLevel? UpgradeLoggingLevel(
            V29Model.LoggingLevel? loggingLevel)
        {
            if (loggingLevel == null)
            {
                return null;
            }
            // Any value other than the four names, such as an undefined number read from storage,
            // reaches the default branch. The resulting ArgumentException is reported by
            // UpgradeAsync as UnrecognizedValue.
            switch (loggingLevel)
            {
                case V29Model.LoggingLevel.Error:
                    return V213Model.LoggingLevel.Error;
                case V29Model.LoggingLevel.Info:
                    return V213Model.LoggingLevel.Info;
                case V29Model.LoggingLevel.Verbose:
                    return V213Model.LoggingLevel.Verbose;
                case V29Model.LoggingLevel.Warning:
                    return V213Model.LoggingLevel.Warning;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
        }

        /// <summary>
        /// Maps the adaptor type. Lync and MindAlign carry over by name, null returns null, and any
        /// other value throws ArgumentException.
        /// </summary>
        private static V213Model.AdaptorType? UpgradeAdaptorType(V29Model.AdaptorType? adaptorType)
        {
            if (adaptorType == null)
            {
                return null;
            }
            switch (adaptorType)
            {
                case V29Model.AdaptorType.Lync:
                    return V213Model.AdaptorType.Lync;
                case V29Model.AdaptorType.MindAlign:
                    return V213Model.AdaptorType.MindAlign;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown adaptor type '{adaptorType}'.");
            }
        }

        /// <summary>
        /// Maps the UCMA server version by name for the three known versions. Null returns null.
        /// </summary>
        private static V213Model.UcmaServerVersion? UpgradeUcmaServerVersion(
            V29Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (ucmaServerVersion == null)
            {
                return null;
            }
            switch (ucmaServerVersion)
            {
                case V29Model.UcmaServerVersion.Ocs2007R2:
                    return V213Model.UcmaServerVersion.Ocs2007R2;
                case V29Model.UcmaServerVersion.Lync2010:
                    return V213Model.UcmaServerVersion.Lync2010;
                case V29Model.UcmaServerVersion.Lync2013:
                    return V213Model.UcmaServerVersion.Lync2013;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
            }
        }

        /// <summary>
        /// Maps the debug transport type. Tcp and Tls carry over by name, null returns null, and
        /// anything else throws ArgumentException.
        /// </summary>
        private static V213Model.TransportType? UpgradeTransportType(
            V29Model.TransportType? transportType)
        {
            if (transportType == null)
            {
                return null;
            }
            switch (transportType)
            {
                case V29Model.TransportType.Tcp:
                    return V213Model.TransportType.Tcp;
                case V29Model.TransportType.Tls:
                    return V213Model.TransportType.Tls;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown transport type '{transportType}'.");
            }
        }

        /// <summary>
        /// Maps the SIP authentication protocol. Kerberos and Ntlm carry over by name, null returns
        /// null, and any other value throws ArgumentException.
        /// </summary>
        private static V213Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V29Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null)
            {
                return null;
            }
            switch (sipAuthenticationProtocol)
            {
                case V29Model.SipAuthenticationProtocol.Kerberos:
                    return V213Model.SipAuthenticationProtocol.Kerberos;
                case V29Model.SipAuthenticationProtocol.Ntlm:
                    return V213Model.SipAuthenticationProtocol.Ntlm;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown SIP authentication protocol "
                      + $"'{sipAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// Copies certificate search criteria into a new V213 object. Unlike the enum helpers it
        /// has no default branch that can throw. Its only special case is null, which returns null.
        /// </summary>
        private static V213Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V29Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            // FindType, StoreLocation and StoreName are assigned directly, with no mapping helper.
            // The V213 constructor must accept the V29 property types as they are.
            return new V213Model.CertificateSearchCriteria(
                findValue: certificateSearchCriteria.FindValue,
                findType: certificateSearchCriteria.FindType,
                storeLocation: certificateSearchCriteria.StoreLocation,
                storeName: certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps the Foundation API authentication method. Manual, Ntlm and Windows carry over by
        /// name, null returns null, and any other value throws ArgumentException.
        /// </summary>
        private static V213Model.FoundationApiAuthenticationMethod? 
            UpgradeFoundationApiAuthenticationMethod(
                V29Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null)
            {
                return null;
            }
            switch (foundationApiAuthenticationMethod)
            {
                case V29Model.FoundationApiAuthenticationMethod.Manual:
                    return V213Model.FoundationApiAuthenticationMethod.Manual;
                case V29Model.FoundationApiAuthenticationMethod.Ntlm:
                    return V213Model.FoundationApiAuthenticationMethod.Ntlm;
                case V29Model.FoundationApiAuthenticationMethod.Windows:
                    return V213Model.FoundationApiAuthenticationMethod.Windows;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown Foundation API authentication method "
                      + $"'{foundationApiAuthenticationMethod}'.");
            }
        }

        /// <summary>
        /// Takes a non-nullable value because it is only called once per element of the supported
        /// platforms list. That is why it has no null check. Apple and BlackBerry carry over by
        /// name, and anything else throws ArgumentException, which fails the whole upgrade.
        /// </summary>
        private static V213Model.MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(
            V29Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V29Model.MobileChatPlatformIdentifier.Apple:
                    return V213Model.MobileChatPlatformIdentifier.Apple;
                case V29Model.MobileChatPlatformIdentifier.BlackBerry:
                    return V213Model.MobileChatPlatformIdentifier.BlackBerry;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown Mobile Chat platform "
                      + $"'{mobileChatPlatformIdentifier}'.");
            }
        }

        /// <summary>
        /// Maps the web client theme. Classic and Lync carry over by name, null returns null, and
        /// any other value throws ArgumentException.
        /// </summary>
        private static V213Model.WebClientTheme? UpgradeWebClientTheme(
            V29Model.WebClientTheme? webClientTheme)
        {
            if (webClientTheme == null)
            {
                return null;
            }
            switch (webClientTheme)
            {
                case V29Model.WebClientTheme.Classic:
                    return V213Model.WebClientTheme.Classic;
                case V29Model.WebClientTheme.Lync:
                    return V213Model.WebClientTheme.Lync;
                default:
                    throw new ArgumentException(
                        $"Cannot upgrade unknown web client theme '{webClientTheme}'.");
            }
        }

        /// <summary>
        /// Maps the web client view. Classic and Streams carry over by name and null returns null.
        /// An unknown value throws ArgumentException, so UpgradeAsync reports it as
        /// UnrecognizedValue like every other enum helper.
        /// </summary>
        private static V213Model.WebClientView? UpgradeWebClientView(
            V29Model.WebClientView? webClientView)
        {
            if (webClientView == null)
            {
                return null;
            }
            switch (webClientView)
            {
                case V29Model.WebClientView.Classic:
                    return V213Model.WebClientView.Classic;
                case V29Model.WebClientView.Streams:
                    return V213Model.WebClientView.Streams;
                default:
                    throw new ArgumentException(
                        $"Cannot convert unknown web client view '{webClientView}'.");
            }
        }
    }
}
