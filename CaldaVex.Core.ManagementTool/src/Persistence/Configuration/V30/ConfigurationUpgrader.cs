/*
 * Converts a stored V2.15 configuration bundle into the V3.0 model by rebuilding each section
 * (general settings, two adaptor sections, four feature sections and add-ins) through one private
 * helper per section. Each section helper reads the old properties, sends enum and certificate
 * values through small mapping helpers, and passes everything positionally to the new type's
 * constructor. The mapping helpers keep null as null and throw ArgumentException for any value
 * they do not list. UpgradeAsync turns every exception into a DataUpgradeException whose reason
 * separates an unrecognized value from any other failure. The class has no fields, so calls share
 * no state and need no particular order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model;
    using AdaptorType = V30.Model.AdaptorType;
    using AddinsConfiguration = V30.Model.AddInsConfiguration;
    using BlackBerryPushConnectionType = V30.Model.BlackBerryPushConnectionType;
    using CertificateSearchCriteria = V30.Model.CertificateSearchCriteria;
    using ConfigurationBundle = V30.Model.ConfigurationBundle;
    using FoundationApiAuthenticationMethod = V30.Model.FoundationApiAuthenticationMethod;
    using FoundationApiFeatureConfiguration = V30.Model.FoundationApiFeatureConfiguration;
    using GeneralConfiguration = V30.Model.GeneralConfiguration;
    using LoggingLevel = V30.Model.LoggingLevel;
    using MindAlignAdaptorConfiguration = V30.Model.MindAlignAdaptorConfiguration;
    using MobileChatFeatureConfiguration = V30.Model.MobileChatFeatureConfiguration;
    using MobileChatPlatformIdentifier = V30.Model.MobileChatPlatformIdentifier;
    using SharePointFeatureConfiguration = V30.Model.SharePointFeatureConfiguration;
    using SipAuthenticationProtocol = V30.Model.SipAuthenticationProtocol;
    using TransportType = V30.Model.TransportType;
    using UcmaAdaptorConfiguration = V30.Model.UcmaAdaptorConfiguration;
    using UcmaServerVersion = V30.Model.UcmaServerVersion;
    using WebAuthenticationMethod = V30.Model.WebAuthenticationMethod;
    using WebClientFeatureConfiguration = V30.Model.WebClientFeatureConfiguration;
    using WebClientTheme = V30.Model.WebClientTheme;
    using WebClientView = V30.Model.WebClientView;

    /// <summary>
    /// Upgrades V2.15 configuration objects to V3.0 configuration objects.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V215.Model.ConfigurationBundle, ConfigurationBundle>
    {
        /// <inheritdoc />
        public Task<ConfigurationBundle> UpgradeAsync(V215.Model.ConfigurationBundle previous)
        {
            // Nothing inside the try awaits, so all of the work happens before the task is
            // returned. Any failure therefore reaches the caller as a thrown DataUpgradeException
            // at the call itself, not as a faulted task.
            try
            {
                // General
                var generalConfigurationUpgrade = UpgradeGeneralConfiguration(previous.General);

                // Adaptor
                var ucmaAdaptorConfigurationUpgrade = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                // Both adaptor sections are upgraded whatever AdaptorType says is in use. If
                // either section is null, its helper dereferences it, throws
                // NullReferenceException, and the whole upgrade fails with the Unknown reason.
                var mindAlignAdaptorConfiguration = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);

                // Features
                var foundationApiFeatureConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                // Among the feature sections, only this one turns a collection, the supported
                // platform list, into a new list of V3.0 values.
                var mobileChatFeatureConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                // The same certificate helper is used by this section and by the other feature
                // sections, so a null certificate anywhere stays null instead of failing the
                // upgrade.
                var sharePointFeatureConfiguration = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                // The web client section maps its theme and view enums. An unlisted value in
                // either one surfaces as the UnrecognizedValue reason.
                var webClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);

                // Add-ins
                var addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

                // Create result
                var result = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfigurationUpgrade,
                    ucmaAdaptorConfigurationUpgrade,
                    mindAlignAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    sharePointFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration);
                // The bundle is already complete at this point, so Task.FromResult returns an
                // already-completed task; the method satisfies the asynchronous interface without
                // doing any asynchronous work.
                return Task.FromResult(result);
            }
            catch (ArgumentException exception)
            {
                // Every mapping helper reports an unlisted enum value with ArgumentException. This
                // catch also takes the derived ArgumentNullException and
                // ArgumentOutOfRangeException, including any thrown by the V3.0 constructors, and
                // tags them UnrecognizedValue. It has to come before the general catch, or the
                // general catch would take these exceptions first.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Everything else lands here with the Unknown reason, for example a
                // NullReferenceException when previous or one of its sections is null. The
                // original exception is kept as the inner exception, so its details remain
                // available.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general settings one for one. Only the logging level and the adaptor type go
        /// through mapping helpers; all other values are passed through without validation here.
        /// </summary>
        private static GeneralConfiguration UpgradeGeneralConfiguration(V215.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            // A null logging level stays null. A value that is not one of Error, Info, Verbose or
            // Warning throws and stops the whole upgrade.
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            // Only Ucma and MindAlign are recognized. Any other adaptor type value makes the
            // upgrade fail with the UnrecognizedValue reason.
            var adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            var infoServicePort = previous.InfoServicePort;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            // The download and upload limits share a type and sit next to each other in the
            // constructor call. Swapping them there would still compile, so the argument order
            // below has to be checked by hand.
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            // The old property is named in kilobytes. The value is passed unchanged to the upload
            // size argument, and this method does no unit conversion.
            var maximumUploadFileSize = previous.MaximumUploadFileSizeInKb;

            // Create bundle
            var result = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                adaptorType,
                infoServicePort,
                maximumConcurrentDownloads,
                maximumConcurrentUploads,
                maximumUploadFileSize,
                isInstantMessagingDisabled,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength);
            // The constructor arguments are positional and in a different order from the reads
            // above; logFileLocation, for example, is read first but passed second.
            return result;
        }

        /// <summary>
        /// Rebuilds the adaptor section that has server, directory-lookup and debug settings. Three
        /// enums and one certificate are mapped; the remaining values are renamed locals copied
        /// across unchanged.
        /// </summary>
        private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V215.Model.UcmaAdaptorConfiguration previous)
        {
            var autoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningAppId = previous.AutoProvisioningApplicationId;
            // A null server version stays null. Only Ocs2007R2, Lync2010 and Lync2013 are
            // recognized; anything else throws.
            var ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var hostname = previous.ServerName;
            var port = previous.ServerPort;
            var lookupServerAddress = previous.LookupServerAddress;
            var groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            // The debug transport type and debug authentication protocol are mapped even when
            // IsDebugEnabled is false. An unlisted value in either one still fails the upgrade.
            var debugTransportType = UpgradeTransportType(previous.DebugTransportType);
            var debugSipAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var debugEnabled = previous.IsDebugEnabled;
            // A null certificate stays null; otherwise the new criteria object is built from the
            // same four search fields.
            var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            // AllowMultipleActiveDirectoryLogOnForests feeds the useMultipleActiveDirectoryForests
            // argument under a new name, with the same value.
            var useMultipleActiveDirectoryForests = previous.AllowMultipleActiveDirectoryLogOnForests;
            var listenPort = previous.ListenPort;
            var autoDiscoverActiveDirectoryForest = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var activeDirectoryForestName = previous.ActiveDirectoryForestName;
            var activeDirectoryServerName = previous.ActiveDirectoryServerName;
            var useDefaultActiveDirectoryPort = previous.UseDefaultActiveDirectoryServerPort;
            var activeDirectoryPort = previous.ActiveDirectoryServerPort;
            var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            // LocalPreferencesRepositoryDirectory becomes the idCacheLocation argument; the
            // directory value is passed through unchanged.
            var idCacheLocation = previous.LocalPreferencesRepositoryDirectory;
            var groupChatLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            // ActiveDirectoryDefaultDomain becomes the activeDirectoryUserDomain argument.
            var activeDirectoryUserDomain = previous.ActiveDirectoryDefaultDomain;

            // Create result
            var result = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningAppId,
                ucmaServerVersion,
                hostname,
                port,
                listenPort,
                certificate,
                groupChatAutoProvisioningEnabled,
                lookupServerAddress,
                autoDiscoverActiveDirectoryForest,
                activeDirectoryForestName,
                activeDirectoryServerName,
                useDefaultActiveDirectoryPort,
                activeDirectoryPort,
                useDefaultActiveDirectoryNamingContext,
                activeDirectoryNamingContext,
                useMultipleActiveDirectoryForests,
                activeDirectorySearchFilter,
                activeDirectoryUserDomain,
                idCacheLocation,
                debugEnabled,
                debugTransportType,
                debugSipAuthenticationProtocol,
                groupChatLoggingEnabled);
            // This constructor takes twenty-four positional arguments, several of them bools or
            // ports of the same type. The order of the call above is the only thing that ties each
            // value to its setting.
            return result;
        }

        /// <summary>
        /// Rebuilds the other adaptor section by copying all fifteen values directly. There are no
        /// enums or certificates to map, so the only failures here are a null section or a
        /// constructor that rejects a value.
        /// </summary>
        private static MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(V215.Model.MindAlignAdaptorConfiguration previous)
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
            // The token-generating password is read from TokenGeneratingPassword and passed as
            // tokenGeneratingUserPassword; it is not transformed.
            var tokenGeneratingUserPassword = previous.TokenGeneratingPassword;
            var ssoIssuer = previous.SsoIssuer;
            // ServerPrivateKey feeds the serverSigningKey argument under the new name, with the
            // same value.
            var serverSigningKey = previous.ServerPrivateKey;
            var databaseConnectionString = previous.DatabaseConnectionString;

            // Create result
            var result = new MindAlignAdaptorConfiguration(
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
                tokenGeneratingUserPassword,
                ssoIssuer,
                serverSigningKey,
                databaseConnectionString);
            return result;
        }

        /// <summary>
        /// Rebuilds the API feature section. The authentication method and the HTTPS certificate
        /// are mapped, and the other four values are copied.
        /// </summary>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V215.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            // Manual, Ntlm and Windows are the only recognized values, and null stays null.
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var certificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            // The encryption key is passed through exactly as read.
            var encryptionKey = previous.EncryptionKey;

            // Create result
            var result = new FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, certificate, useHttps, encryptionKey);
            return result;
        }

        /// <summary>
        /// Rebuilds the mobile chat section, which has two certificates, two push connection types
        /// and a list of supported platforms to map.
        /// </summary>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V215.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var webServicePort = previous.WebServicePort;
            var fileServerPort = previous.FileServerPort;
            var securityEnabled = previous.SecurityEnabled;
            // SecurityCertificate and ApnsCertificate each go through the certificate helper
            // separately, so either one can be null on its own.
            var certificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            var blackBerryProxyUrl = previous.BlackBerryMdsPushServiceUrl;
            var blackBerrypushTargetPort = previous.BlackBerryDeviceTargetPort;
            var activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
            // The null-conditional keeps a null list null, and an empty list becomes an empty
            // list. ToList forces every element to be mapped here, inside the try, so an unknown
            // platform throws now rather than when the list is later enumerated. Duplicates and
            // order are kept, so [Apple, Apple] becomes [Apple, Apple].
            var mobileChatPlatformIdentifiers = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var blackBerry10ProxyUrl = previous.BlackBerry10MdsPushServiceUrl;
            var blackBerry10PushTargetPort = previous.BlackBerry10DeviceTargetPort;
            // The same helper maps both push connection types, and each can independently be null,
            // Bes or Bis.
            var blackBerryPushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerryPushConnectionType);
            var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);

            // Create result.
            var result = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                challengeResponseProxyUrl,
                fileServerProxyBaseUrl,
                webServicePort,
                fileServerPort,
                securityEnabled,
                certificate,
                blackBerryProxyUrl,
                blackBerrypushTargetPort,
                blackBerry10ProxyUrl,
                blackBerry10PushTargetPort,
                activeDirectoryLdapPath,
                mobileChatPlatformIdentifiers,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                blackBerryPushConnectionType,
                blackBerry10PushConnectionType);
            // In this section too, the arguments do not follow the read order;
            // activeDirectoryLdapPath, for example, is read before the platform list and the push
            // settings but is passed after the second push target port.
            return result;
        }

        /// <summary>
        /// Rebuilds the section that has only a port, a single sign-on certificate and the
        /// authorized hosts.
        /// </summary>
        private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V215.Model.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            var certificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // AuthorizedHosts is handed to the new constructor as read; this method does not map
            // or filter the entries.
            var authorizedHosts = previous.AuthorizedHosts;

            // Create result
            var result = new SharePointFeatureConfiguration(port, certificate, authorizedHosts);
            return result;
        }

        /// <summary>
        /// Rebuilds the web client section. The authentication method, certificate, theme and view
        /// are mapped, and the other twenty values are copied.
        /// </summary>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V215.Model.WebClientFeatureConfiguration previous)
        {
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            // LogoutWhenIdle and IdleTimeout are read here but are the last two constructor
            // arguments, after theme and view.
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
            var certificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var threadingEnabled = previous.EnableThreading;
            var profilePictureEnabled = previous.EnableProfilePictures;
            var versionSwitchingEnabled = previous.EnableVersionSwitching;
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            // Theme and view have separate helpers, even though both recognize a member named
            // Classic.
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);

            // Create result
            var result = new WebClientFeatureConfiguration(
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
                certificate,
                threadingEnabled,
                profilePictureEnabled,
                versionSwitchingEnabled,
                sessionTimeoutInSeconds,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view,
                logoutWhenIdle,
                idleTimeout);
            // Every value read above is passed into the constructor, and the call depends entirely
            // on argument position.
            return result;
        }

        /// <summary>
        /// Copies the add-in settings: the enabled flag and the rewrite rules.
        /// </summary>
        private static AddinsConfiguration UpgradeAddinsConfiguration(V215.Model.AddInsConfiguration previous)
        {
            var addinsEnabled = previous.AreAddinsEnabled;
            // The rewrite rules are passed on as read; this method does not map or check the
            // individual rules.
            var addinsRewriteRules = previous.AddinRewriteRules;

            // Create result
            var result = new AddinsConfiguration(addinsEnabled, addinsRewriteRules);
            return result;
        }

        /// <summary>
        /// The enum helpers from here down share one pattern. Null returns null, each listed old
        /// member returns the new member of the same name, and anything else falls out of the
        /// switch to an ArgumentException.
        /// </summary>
        private static WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V215.Model.WebAuthenticationMethod? authenticationMethod)
        {
            // This check is what keeps null as null. A null value matches no case in the switch
            // below, so without the check it would reach the throw.
            if (!authenticationMethod.HasValue)
            {
                return null;
            }

            switch (authenticationMethod)
            {
                case V215.Model.WebAuthenticationMethod.Ntlm:
                    return WebAuthenticationMethod.Ntlm;
                case V215.Model.WebAuthenticationMethod.Windows:
                    return WebAuthenticationMethod.Windows;
            }

            // For example, an out-of-range value such as (V215.Model.WebAuthenticationMethod)7
            // matches no case and ends up here, which UpgradeAsync reports as UnrecognizedValue.
            throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
        }

        private static LoggingLevel? UpgradeLoggingLevel(V215.Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                return null;
            }

            // The cases map each member by name, not by numeric value, so the new enum's numbering
            // does not have to match the old one.
            switch (loggingLevel)
            {
                case V215.Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case V215.Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case V215.Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case V215.Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
            }

            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        private static AdaptorType? UpgradeAdaptorType(V215.Model.AdaptorType? adaptorType)
        {
            if (!adaptorType.HasValue)
            {
                return null;
            }

            // Adding a member to the old enum requires a new case here; otherwise stored
            // configurations using that member can no longer be upgraded.
            switch (adaptorType)
            {
                case V215.Model.AdaptorType.Ucma:
                    return AdaptorType.Ucma;
                case V215.Model.AdaptorType.MindAlign:
                    return AdaptorType.MindAlign;
            }

            throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
        }

        private static UcmaServerVersion? UpgradeUcmaServerVersion(V215.Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }

            // The interpolated message includes the unmapped value, which is the detail visible in
            // the inner exception.
            switch (ucmaServerVersion)
            {
                case V215.Model.UcmaServerVersion.Ocs2007R2:
                    return UcmaServerVersion.Ocs2007R2;
                case V215.Model.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case V215.Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
            }

            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        private static TransportType? UpgradeTransportType(V215.Model.TransportType? transportType)
        {
            if (!transportType.HasValue)
            {
                return null;
            }

            // Only Tcp and Tls are recognized.
            switch (transportType)
            {
                case V215.Model.TransportType.Tcp:
                    return TransportType.Tcp;
                case V215.Model.TransportType.Tls:
                    return TransportType.Tls;
            }

            throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
        }

        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V215.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }

            // Only Kerberos and Ntlm are recognized.
            switch (sipAuthenticationProtocol)
            {
                case V215.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V215.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        private static BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(V215.Model.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if (!blackBerryPushConnectionType.HasValue)
            {
                return null;
            }

            // Only Bes and Bis are recognized.
            switch (blackBerryPushConnectionType)
            {
                case V215.Model.BlackBerryPushConnectionType.Bes:
                    return BlackBerryPushConnectionType.Bes;
                case V215.Model.BlackBerryPushConnectionType.Bis:
                    return BlackBerryPushConnectionType.Bis;
            }

            throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
        }

        /// <summary>
        /// This is a reference-type helper, so null is checked with == rather than HasValue and is
        /// returned as null.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V215.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            // The four search fields are passed to the new type without conversion, so FindType,
            // StoreLocation and StoreName must already have the types the V3.0 constructor
            // expects.
            var result = new CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
            return result;
        }

        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V215.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }

            // The mapping is the same as for the web authentication method, plus a Manual member.
            switch (foundationApiAuthenticationMethod)
            {
                case V215.Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case V215.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case V215.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// This helper takes a non-nullable value and has no null check, because it is only applied
        /// to individual list elements through Select.
        /// </summary>
        private static MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(V215.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V215.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
                case V215.Model.MobileChatPlatformIdentifier.BlackBerry:
                    return MobileChatPlatformIdentifier.BlackBerry;
                case V215.Model.MobileChatPlatformIdentifier.BlackBerry10:
                    return MobileChatPlatformIdentifier.BlackBerry10;
            }

            // A throw here from inside the Select is reached while ToList runs, so it is still
            // caught by UpgradeAsync.
            throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        private static WebClientTheme? UpgradeWebClientTheme(V215.Model.WebClientTheme? webClientTheme)
        {
            if (!webClientTheme.HasValue)
            {
                return null;
            }

            // Only Classic and Lync are recognized.
            switch (webClientTheme)
            {
                case V215.Model.WebClientTheme.Classic:
                    return WebClientTheme.Classic;
                case V215.Model.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
            }

            throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
        }

        private static WebClientView? UpgradeWebClientView(V215.Model.WebClientView? webClientView)
        {
            if (!webClientView.HasValue)
            {
                return null;
            }

            // Only Classic and Streams are recognized.
            switch (webClientView)
            {
                case V215.Model.WebClientView.Classic:
                    return WebClientView.Classic;
                case V215.Model.WebClientView.Streams:
                    return WebClientView.Streams;
            }

            // Although this message says "convert" rather than "upgrade", it is still an
            // ArgumentException and is reported as UnrecognizedValue like the others.
            throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
        }
    }
}
