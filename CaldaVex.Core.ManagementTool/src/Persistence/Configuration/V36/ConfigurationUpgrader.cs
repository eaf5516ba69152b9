/*
 * Converts a version 3.1 configuration bundle into a version 3.6 bundle by rebuilding each of its
 * eight sections (general, two adaptors, four features and add-ins) in the 3.6 model. UpgradeAsync
 * calls one private method per section in a fixed order. Each section method copies plain settings
 * across unchanged and sends enums and certificate criteria through small converters that map each
 * member to the 3.6 member of the same name. Nulls pass through as nulls, but an enum value with
 * no listed case raises an ArgumentException, which UpgradeAsync turns into a DataUpgradeException
 * tagged UnrecognizedValue; any other exception is tagged Unknown. The class holds no fields, so
 * one instance can be reused for any number of bundles.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model;
using System;
using System.Linq;
using System.Threading.Tasks;

using CertificateSearchCriteria = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.CertificateSearchCriteria;
using FoundationApiAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.FoundationApiAuthenticationMethod;
using MobileChatPlatformIdentifier = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.MobileChatPlatformIdentifier;
using UcmaServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.UcmaServerVersion;
using WebAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.WebAuthenticationMethod;
using WebClientTheme = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.WebClientTheme;
using WebClientView = CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model.WebClientView;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36
{
    /// <summary>
    /// Upgrades a version 3.1 <see cref="V31.Model.ConfigurationBundle"/> instance to a version 3.6 <see cref="Model.ConfigurationBundle"/> instance.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V31.Model.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <inheritdoc/>
        public Task<Model.ConfigurationBundle> UpgradeAsync(V31.Model.ConfigurationBundle previous)
        {
            // The whole build runs inside one try block, so the first failure in any section
            // abandons the upgrade. No partly built 3.6 bundle is ever returned.
            try
            {
                // Sections are converted one after another, and the first one that throws stops
                // the rest. If previous is null, reading previous.General throws a
                // NullReferenceException, which is reported as Unknown. A null section fails the
                // same way, because every section method reads a property of its argument on its
                // first line.
                var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
                var ucmaConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var mindAlignConfiguration = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                var foundationApiConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointConfiguration = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addinsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

                // Named arguments bind each section to its constructor parameter by name, so the
                // order of the arguments here does not have to match the order in which the
                // sections were converted. The section methods below build their models the same
                // way.
                var configurationBundle = new Model.ConfigurationBundle(
                    foundationApiFeatureConfiguration: foundationApiConfiguration,
                    generalConfiguration: generalConfiguration,
                    ucmaAdaptorConfiguration: ucmaConfiguration,
                    mindAlignAdaptorConfiguration: mindAlignConfiguration,
                    mobileChatFeatureConfiguration: mobileChatConfiguration,
                    sharePointFeatureConfiguration: sharePointConfiguration,
                    webClientFeatureConfiguration: webClientConfiguration,
                    addInsConfiguration: addinsConfiguration);
                // The work is synchronous, and the result is wrapped in an already completed task.
                // Because the method is not marked async, a DataUpgradeException is thrown to the
                // caller at the moment of the call rather than stored in a faulted task.
                return Task.FromResult(configurationBundle);
            }
            catch (ArgumentException e)
            {
                // This catch takes the converters' unknown-enum errors, and also any subclass such
                // as ArgumentNullException or ArgumentOutOfRangeException thrown while the models
                // are built. All of them are reported as UnrecognizedValue, with the original kept
                // as the inner exception. It must stay above the general catch, because C# rejects
                // a catch clause that an earlier clause already covers.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Everything else lands here as Unknown, for example the NullReferenceException
                // raised by a missing section.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        #region General configuration

        /// <summary>
        /// Only the logging level and the adaptor type pass through converters. The log location,
        /// info service port, flags, concurrency limits, message and story lengths and upload size
        /// limit are carried over exactly as read.
        /// </summary>
        private static Model.GeneralConfiguration UpgradeGeneralConfiguration(V31.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            // A null level stays null. A 3.1 Warning becomes the 3.6 Warning, and an unlisted
            // value throws and aborts the whole upgrade.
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

            var generalConfiguration = new Model.GeneralConfiguration(
                loggingLevel: loggingLevel,
                logFileLocation: logFileLocation,
                adaptorType: adaptorType,
                infoServicePort: infoServicePort,
                maximumConcurrentDownloads: maximumConcurrentDownloads,
                maximumConcurrentUploads: maximumConcurrentUploads,
                maximumUploadFileSizeInKb: maximumUploadFileSizeInKb,
                isInstantMessagingDisabled: isInstantMessagingDisabled,
                isComposingStateEnabled: isComposingStateEnabled,
                maximumMessageLength: maximumMessageLength,
                maximumStoryLength: maximumStoryLength);
            return generalConfiguration;
        }

        #endregion

        #region UCMA adaptor configuration

        /// <summary>
        /// Four values are converted here: the server version, the certificate criteria, the debug
        /// transport type and the debug authentication protocol. The server, port, Active
        /// Directory, provisioning and directory settings are copied unchanged.
        /// </summary>
        private static Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V31.Model.UcmaAdaptorConfiguration previous)
        {
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            // The 3.1 property is named Certificate and goes to the 3.6 parameter certificate.
            // Null criteria stay null.
            var certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var lookupServerAddress = previous.LookupServerAddress;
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
            var isDebugEnabled = previous.IsDebugEnabled;
            var debugTransportType = UpgradeTransportType(previous.DebugTransportType);
            // The value read from the 3.1 DebugAuthenticationProtocol property is converted as a
            // SIP authentication protocol and passed as debugAuthenticationProtocol.
            var debugSipAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;

            // The reads above follow the 3.1 layout. The constructor call lists listenPort next to
            // serverPort and places the Active Directory arguments in a different order, and the
            // names keep each value on its own parameter.
            var ucmaAdaptorConfiguration = new Model.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled: isAutoProvisioningEnabled,
                autoProvisioningApplicationId: autoProvisioningApplicationId,
                serverVersion: serverVersion,
                serverName: serverName,
                serverPort: serverPort,
                listenPort: listenPort,
                certificate: certificateSearchCriteria,
                isGroupChatAutoProvisioningEnabled: isGroupChatAutoProvisioningEnabled,
                lookupServerAddress: lookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled: isActiveDirectoryAutodiscoveryEnabled,
                activeDirectoryForestName: activeDirectoryForestName,
                activeDirectoryServerName: activeDirectoryServerName,
                useDefaultActiveDirectoryServerPort: useDefaultActiveDirectoryServerPort,
                activeDirectoryServerPort: activeDirectoryServerPort,
                useDefaultActiveDirectoryNamingContext: useDefaultActiveDirectoryNamingContext,
                activeDirectoryNamingContext: activeDirectoryNamingContext,
                allowMultipleActiveDirectoryLogOnForests: allowMultipleActiveDirectoryLogOnForests,
                activeDirectorySearchFilter: activeDirectorySearchFilter,
                activeDirectoryDefaultDomain: activeDirectoryDefaultDomain,
                localPreferencesRepositoryDirectory: localPreferencesRepositoryDirectory,
                isDebugEnabled: isDebugEnabled,
                debugTransportType: debugTransportType,
                debugAuthenticationProtocol: debugSipAuthenticationProtocol,
                groupChatSdkLoggingEnabled: groupChatSdkLoggingEnabled);
            return ucmaAdaptorConfiguration;
        }

        #endregion

        #region MindAlign adaptor configuration

        /// <summary>
        /// Every MindAlign value is a plain copy, with no enum or certificate conversion, so this
        /// section can fail only if its argument is null or the 3.6 constructor throws. The token
        /// credentials, server private key and database connection string are passed on as read,
        /// with no transformation.
        /// </summary>
        private static Model.MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(V31.Model.MindAlignAdaptorConfiguration previous)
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

            var mindAlignAdaptorConfiguration = new Model.MindAlignAdaptorConfiguration(
                loginServerHost: loginServerHost,
                loginServerPort: loginServerPort,
                messagingServerHost: messagingServerHost,
                messagingServerPort: messagingServerPort,
                tomcatHost: tomcatHost,
                tomcatPort: tomcatPort,
                useHttps: useHttps,
                useWebService: useWebService,
                domain: domain,
                tokenLifetimeMinutes: tokenLifetimeMinutes,
                tokenGeneratingUserName: tokenGeneratingUserName,
                tokenGeneratingPassword: tokenGeneratingPassword,
                ssoIssuer: ssoIssuer,
                serverPrivateKey: serverPrivateKey,
                databaseConnectionString: databaseConnectionString);
            return mindAlignAdaptorConfiguration;
        }

        #endregion

        #region Foundation API feature configuration

        /// <summary>
        /// Two values are converted here, the authentication method and the HTTPS certificate
        /// criteria. The super user, port, HTTPS flag and encryption key are copied as read.
        /// </summary>
        private static Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V31.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            // Manual, Ntlm and Windows are the only members with a case. Null passes through.
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            // The 3.1 HttpsCertificate is passed as httpsCertificateSearchCriteria.
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            var foundationApiFeatureConfiguration = new Model.FoundationApiFeatureConfiguration(
                superUser: superUser,
                authenticationMethod: authenticationMethod,
                port: port,
                httpsCertificateSearchCriteria: httpsCertificate,
                useHttps: useHttps,
                encryptionKey: encryptionKey);
            return foundationApiFeatureConfiguration;
        }

        #endregion

        #region Mobile chat feature configuration

        /// <summary>
        /// This section does the most conversion of all: two sets of certificate criteria, the list
        /// of supported platforms and two BlackBerry push connection types. The host names, URLs,
        /// ports, security flag and LDAP path are copied unchanged.
        /// </summary>
        private static Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V31.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var webServicePort = previous.WebServicePort;
            var fileServerPort = previous.FileServerPort;
            var securityEnabled = previous.SecurityEnabled;
            // The security and APNS certificate criteria are converted on their own, so either one
            // may be null without affecting the other.
            var securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            var blackBerryMdsPushServiceUrl = previous.BlackBerryMdsPushServiceUrl;
            var blackBerryDeviceTargetPort = previous.BlackBerryDeviceTargetPort;
            var activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
            // The ?. operator leaves a null platform list null instead of throwing, and an empty
            // list gives an empty list. ToList runs the conversion at once, inside UpgradeAsync's
            // try block. A lazy Select would delay any unknown-platform ArgumentException until
            // the 3.6 list is first enumerated, outside that handler. For example, a list holding
            // Android followed by a value with no case throws on the second element.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            // The 3.1 property BlackBerry10DeviceTargetPort is passed to the 3.6 parameter named
            // blackBerry10DeviceTargetPort.
            var blackBerry10TargetPort = previous.BlackBerry10DeviceTargetPort;
            // Both connection types go through the same converter, which maps Bes and Bis and
            // throws for anything else.
            var blackBerryPushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerryPushConnectionType);
            var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;

            // The 3.1 Hostname and ApnsHostname are passed as hostName and apnsHostName. Pooling
            // has no 3.1 value read here, so every upgraded bundle starts with poolingEnabled and
            // poolingConnectionString both set to null.
            var mobileChatFeatureConfiguration = new Model.MobileChatFeatureConfiguration(
                hostName: hostname,
                socketServerPort: socketServerPort,
                challengeResponseProxyUrl: challengeResponseProxyUrl,
                fileServerProxyBaseUrl: fileServerProxyBaseUrl,
                webServicePort: webServicePort,
                fileServerPort: fileServerPort,
                securityEnabled: securityEnabled,
                securityCertificate: securityCertificate,
                blackBerryMdsPushServiceUrl: blackBerryMdsPushServiceUrl,
                blackBerryDeviceTargetPort: blackBerryDeviceTargetPort,
                blackBerry10MdsPushServiceUrl: blackBerry10MdsPushServiceUrl,
                blackBerry10DeviceTargetPort: blackBerry10TargetPort,
                activeDirectoryLdapPath: activeDirectoryLdapPath,
                supportedPlatforms: supportedPlatforms,
                apnsCertificate: apnsCertificate,
                apnsHostName: apnsHostname,
                apnsPort: apnsPort,
                blackBerryPushConnectionType: blackBerryPushConnectionType,
                blackBerry10PushConnectionType: blackBerry10PushConnectionType,
                androidPushServiceUrl: androidPushServiceUrl,
                poolingEnabled: null,
                poolingConnectionString: null);
            return mobileChatFeatureConfiguration;
        }

        #endregion

        #region SharePoint feature configuration

        /// <summary>
        /// Only the single sign-on certificate criteria are converted. The port and the authorized
        /// hosts are carried over as read.
        /// </summary>
        private static Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V31.Model.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The authorized hosts are handed to the 3.6 constructor as read, with no conversion
            // of individual entries.
            var authorizedHosts = previous.AuthorizedHosts;

            var sharePointFeatureConfiguration = new Model.SharePointFeatureConfiguration(
                port: port,
                singleSignOnCertificate: singleSignOnCertificate,
                authorizedHosts: authorizedHosts);
            return sharePointFeatureConfiguration;
        }

        #endregion

        #region Web client feature configuration

        /// <summary>
        /// Four values are converted here: the authentication method, the HTTPS certificate
        /// criteria, the theme and the view. All the timeouts, limits, URLs, names, flags and
        /// welcome message settings are copied unchanged.
        /// </summary>
        private static Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V31.Model.WebClientFeatureConfiguration previous)
        {
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            // The 3.1 SavePreferenceIntervalInSeconds is passed as
            // savePreferencesIntervalInSeconds.
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            // logoutWhenIdle and idleTimeout are read at this point but appear last in the
            // constructor call. The named arguments keep them on the right parameters.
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
            // Theme and view are separate enums with their own converters, even though both have a
            // Classic member.
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);

            var webClientFeatureConfiguration = new Model.WebClientFeatureConfiguration(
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
                httpsCertificate: httpsCertificate,
                enableThreading: enableThreading,
                enableProfilePictures: enableProfilePictures,
                enableVersionSwitching: enableVersionSwitching,
                sessionTimeoutInSeconds: sessionTimeoutInSeconds,
                welcomeMessageText: welcomeMessageText,
                welcomeMessageLink: welcomeMessageLink,
                theme: theme,
                view: view,
                logoutWhenIdle: logoutWhenIdle,
                idleTimeout: idleTimeout);
            return webClientFeatureConfiguration;
        }

        #endregion

        #region Add-ins configuration

        /// <summary>
        /// The 3.1 AreAddinsEnabled flag and AddinRewriteRules are handed on without conversion, as
        /// areAddinsEnabled and addinRewriteRules.
        /// </summary>
        private static Model.AddInsConfiguration UpgradeAddinsConfiguration(V31.Model.AddInsConfiguration previous)
        {
            var isEnabled = previous.AreAddinsEnabled;
            var rewriteRules = previous.AddinRewriteRules;

            var addinsConfiguration = new Model.AddInsConfiguration(
                areAddinsEnabled: isEnabled,
                addinRewriteRules: rewriteRules);
            return addinsConfiguration;
        }

        #endregion

        #region Enum conversion methods

        /// <summary>
        /// All the nullable enum converters below follow one pattern. Null returns null; otherwise
        /// the value is unwrapped and switched on, and each case returns the 3.6 member of the same
        /// name. A value that matches no case falls out of the switch to the throw. A numeric cast
        /// would map by underlying number, but matching by member means the two enums' numbering
        /// never has to agree. If a member is added to a 3.1 enum without a case here, every bundle
        /// that uses it fails as UnrecognizedValue.
        /// </summary>
        private static Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V31.Model.WebAuthenticationMethod? authenticationMethod)
        {
            // A missing value passes through as null rather than being treated as unknown.
            if (!authenticationMethod.HasValue)
            {
                return null;
            }

            // After the HasValue check, GetValueOrDefault returns the stored value, so the switch
            // works on the plain enum.
            switch (authenticationMethod.GetValueOrDefault())
            {
                case V31.Model.WebAuthenticationMethod.Ntlm:
                    return Model.WebAuthenticationMethod.Ntlm;

                case V31.Model.WebAuthenticationMethod.Windows:
                    return Model.WebAuthenticationMethod.Windows;
            }

            // This is reached for any value other than Ntlm or Windows, such as an integer cast
            // into the 3.1 enum. For a value with no named member, the interpolated text shows the
            // bare number.
            throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
        }

        /// <summary>
        /// The four logging levels Error, Info, Verbose and Warning map one to one.
        /// </summary>
        private static Model.LoggingLevel? UpgradeLoggingLevel(V31.Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                return null;
            }

            switch (loggingLevel.GetValueOrDefault())
            {
                case V31.Model.LoggingLevel.Error:
                    return Model.LoggingLevel.Error;

                case V31.Model.LoggingLevel.Info:
                    return Model.LoggingLevel.Info;

                case V31.Model.LoggingLevel.Verbose:
                    return Model.LoggingLevel.Verbose;

                case V31.Model.LoggingLevel.Warning:
                    return Model.LoggingLevel.Warning;
            }

            // Unlisted levels reach this throw, which UpgradeAsync reports as UnrecognizedValue.
            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Ucma and MindAlign are the only adaptor types with a case.
        /// </summary>
        private static Model.AdaptorType? UpgradeAdaptorType(V31.Model.AdaptorType? adaptorType)
        {
            if (!adaptorType.HasValue)
            {
                return null;
            }

            switch (adaptorType.GetValueOrDefault())
            {
                case V31.Model.AdaptorType.Ucma:
                    return Model.AdaptorType.Ucma;

                case V31.Model.AdaptorType.MindAlign:
                    return Model.AdaptorType.MindAlign;
            }

            throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
        }

        /// <summary>
        /// Each of the three listed server versions maps to the 3.6 member of the same name.
        /// </summary>
        private static Model.UcmaServerVersion? UpgradeUcmaServerVersion(V31.Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }

            switch (ucmaServerVersion.GetValueOrDefault())
            {
                case V31.Model.UcmaServerVersion.Ocs2007R2:
                    return Model.UcmaServerVersion.Ocs2007R2;

                case V31.Model.UcmaServerVersion.Lync2010:
                    return Model.UcmaServerVersion.Lync2010;

                case V31.Model.UcmaServerVersion.Lync2013:
                    return Model.UcmaServerVersion.Lync2013;
            }

            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Tcp and Tls are the only transport types with a case. This converter is used for the
        /// UCMA debug transport.
        /// </summary>
        private static Model.TransportType? UpgradeTransportType(V31.Model.TransportType? transportType)
        {
            if (!transportType.HasValue)
            {
                return null;
            }

            switch (transportType.GetValueOrDefault())
            {
                case V31.Model.TransportType.Tcp:
                    return Model.TransportType.Tcp;

                case V31.Model.TransportType.Tls:
                    return Model.TransportType.Tls;
            }

            throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
        }

        /// <summary>
        /// Kerberos and Ntlm are the only protocols with a case. This converter is used for the
        /// UCMA debug authentication setting.
        /// </summary>
        private static Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V31.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }

            switch (sipAuthenticationProtocol.GetValueOrDefault())
            {
                case V31.Model.SipAuthenticationProtocol.Kerberos:
                    return Model.SipAuthenticationProtocol.Kerberos;

                case V31.Model.SipAuthenticationProtocol.Ntlm:
                    return Model.SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// The mobile chat section uses this converter for both the BlackBerry and the BlackBerry
        /// 10 push connection type.
        /// </summary>
        private static Model.BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(V31.Model.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if (!blackBerryPushConnectionType.HasValue)
            {
                return null;
            }

            switch (blackBerryPushConnectionType.GetValueOrDefault())
            {
                case V31.Model.BlackBerryPushConnectionType.Bes:
                    return Model.BlackBerryPushConnectionType.Bes;

                case V31.Model.BlackBerryPushConnectionType.Bis:
                    return Model.BlackBerryPushConnectionType.Bis;
            }

            throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
        }

        /// <summary>
        /// Builds a new 3.6 criteria object holding the same find value, find type, store location
        /// and store name. Unlike the enum converters, nothing in this method itself throws for an
        /// unexpected value. The find type, store location and store name are assigned without
        /// conversion, so the 3.1 and 3.6 criteria must share those property types for this to
        /// compile.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V31.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // No match verification or transformation is required.
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            // CertificateSearchCriteria here is the 3.6 type, through the using alias at the top
            // of the file.
            return new CertificateSearchCriteria(
                findValue: certificateSearchCriteria.FindValue,
                findType: certificateSearchCriteria.FindType,
                storeLocation: certificateSearchCriteria.StoreLocation,
                storeName: certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Null passes through. The Manual, Ntlm and Windows members are mapped, and anything else
        /// throws.
        /// </summary>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V31.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }

            switch (foundationApiAuthenticationMethod.GetValueOrDefault())
            {
                case V31.Model.FoundationApiAuthenticationMethod.Manual:
                    // FoundationApiAuthenticationMethod without a namespace resolves to the 3.6
                    // enum through the using alias. The alias is needed because both model
                    // namespaces are imported and both define a type of this name.
                    // MobileChatPlatformIdentifier, WebClientTheme and WebClientView below rely on
                    // their aliases in the same way.
                    return FoundationApiAuthenticationMethod.Manual;

                case V31.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;

                case V31.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// This converter takes a non-nullable value because it is called once for each list
        /// element by Select. A null list is handled by the caller's ?. operator, not here.
        /// </summary>
        private static MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(V31.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // Android, Apple, BlackBerry and BlackBerry10 are the four platforms with a case.
            switch (mobileChatPlatformIdentifier)
            {
                case V31.Model.MobileChatPlatformIdentifier.Android:
                    return MobileChatPlatformIdentifier.Android;

                case V31.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;

                case V31.Model.MobileChatPlatformIdentifier.BlackBerry:
                    return MobileChatPlatformIdentifier.BlackBerry;

                case V31.Model.MobileChatPlatformIdentifier.BlackBerry10:
                    return MobileChatPlatformIdentifier.BlackBerry10;
            }

            // One unknown platform anywhere in the list aborts the whole upgrade, not just that
            // element.
            throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        /// <summary>
        /// Classic and Lync are the only themes with a case. Null passes through.
        /// </summary>
        private static WebClientTheme? UpgradeWebClientTheme(V31.Model.WebClientTheme? webClientTheme)
        {
            if (!webClientTheme.HasValue)
            {
                return null;
            }

            switch (webClientTheme.GetValueOrDefault())
            {
                case V31.Model.WebClientTheme.Classic:
                    return WebClientTheme.Classic;

                case V31.Model.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
            }

            throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
        }

        /// <summary>
        /// Classic and Streams are the only views with a case. Null passes through.
        /// </summary>
        private static WebClientView? UpgradeWebClientView(V31.Model.WebClientView? webClientView)
        {
            if (!webClientView.HasValue)
            {
                return null;
            }

            switch (webClientView.GetValueOrDefault())
            {
                case V31.Model.WebClientView.Classic:
                    return WebClientView.Classic;

                case V31.Model.WebClientView.Streams:
                    return WebClientView.Streams;
            }

            // As with the other converters, UpgradeAsync reports this ArgumentException as
            // UnrecognizedValue and keeps it as the inner exception.
            throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
        }

        #endregion
    }
}
