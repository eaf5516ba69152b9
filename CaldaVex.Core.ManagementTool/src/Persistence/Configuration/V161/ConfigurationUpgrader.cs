/*
 * Converts a configuration bundle of the V311Model shape into the V161Model shape, one section at
 * a time. UpgradeAsync calls a private static mapper for each of the seven sections. Those mappers
 * copy scalar settings across unchanged, translate each enum member through an explicit switch,
 * rebuild certificate search criteria, and set a few mobile chat policy settings to fixed values.
 * The class keeps no state, so the section mappers can run in any order, and the bundle
 * constructor receives only their results. Every failure leaves UpgradeAsync as a
 * DataUpgradeException whose reason separates argument errors, which the enum mappers raise for
 * unmapped members, from everything else.
 */
using CaldaVex.Core.Common.Data;
using System;
using System.Linq;
using System.Threading.Tasks;
using V161Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model;
using V311Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161
{
    /// <summary>
    /// Stateless implementation of IUpgrader from the V311Model bundle to the V161Model bundle. All
    /// helpers are static, so one instance can be reused or shared without extra care.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V311Model.ConfigurationBundle, V161Model.ConfigurationBundle>
    {
        /// <summary>
        /// Runs entirely on the calling thread and wraps the finished bundle in a completed task.
        /// The method is not async, so an upgrade failure is thrown straight out of this call
        /// instead of being stored in the returned task.
        /// </summary>
        public Task<V161Model.ConfigurationBundle> UpgradeAsync(V311Model.ConfigurationBundle previous)
        {
            // Every section mapper runs inside this try. That includes the lazy platform list in
            // the mobile chat mapper, because ToList forces it before the try ends. So any mapping
            // failure reaches one of the two catch blocks below.
            try
            {
                // A null section on the previous bundle makes its mapper dereference null. The
                // resulting NullReferenceException is not an ArgumentException, so it is reported
                // with the Unknown reason.
                V161Model.GeneralConfiguration general = UpgradeGeneralConfiguration(previous.General);

                V161Model.UcmaAdaptorConfiguration ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);

                // The four feature sections are independent of one another. Their order here only
                // decides which failure is reported first when several sections hold bad values.
                V161Model.FoundationApiFeatureConfiguration foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                V161Model.MobileChatFeatureConfiguration mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                V161Model.SharePointFeatureConfiguration sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                V161Model.WebClientFeatureConfiguration webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);

                // Add-in settings are carried over without any enum translation, so this mapper
                // raises no ArgumentException of its own.
                V161Model.AddInsConfiguration addIns = UpgradeAddinsConfiguration(previous.AddIns);

                // The constructor takes the foundation API section first and general second, which
                // differs from the order of the locals above. Keep this argument order in line
                // with the V161Model constructor signature when either one changes.
                var upgraded = new V161Model.ConfigurationBundle(
                    foundationApiFeature,
                    general,
                    ucmaAdaptor,
                    mobileChatFeature,
                    sharePointFeature,
                    webClientFeature,
                    addIns
                );

                return Task.FromResult(upgraded);
            }
            catch (ArgumentException ex)
            {
                // Catches every enum mapper's throw, and also any ArgumentNullException or other
                // ArgumentException subclass raised by a model constructor, and tags them all as
                // UnrecognizedValue. The original exception is kept as the inner exception for
                // diagnosis.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.UnrecognizedValue
                );
            }
            catch (Exception ex)
            {
                // Wrap and throw
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.Unknown
                );
            }
        }

        /// <summary>
        /// Copies each general setting across unchanged except the logging level, which is
        /// translated through UpgradeLoggingLevel. Nulls stay null, because every numeric and
        /// boolean setting is nullable on both sides.
        /// </summary>
        private static V161Model.GeneralConfiguration UpgradeGeneralConfiguration(V311Model.GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            // Throws ArgumentException for a level outside the four mapped members. For example, a
            // value cast from 9 produces a message containing '9', and UpgradeAsync then reports
            // UnrecognizedValue.
            V161Model.LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            string licenseToken = previous.LicenseToken;

            // The arguments are positional and several share a type, such as the six int? values.
            // Swapping two of them would still compile but would store the settings in the wrong
            // fields, so check the order against the V161Model constructor.
            V161Model.GeneralConfiguration upgraded = new V161Model.GeneralConfiguration(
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
                licenseToken
            );

            return upgraded;
        }

        /// <summary>
        /// Copies the adaptor settings, translating the server version and the debug authentication
        /// protocol enums. It rebuilds the certificate criteria and rewrites the local preferences
        /// directory through GetLocalPreferencesRepositoryDirectory. Every other value is passed
        /// through unchanged.
        /// </summary>
        private static V161Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V311Model.UcmaAdaptorConfiguration previous)
        {
            // The local name differs from the source property IsAutoProvisioningEnabled, but the
            // value is the same flag. It goes into the constructor's first argument.
            bool? adAutoprovisioningEnabled = previous.IsAutoProvisioningEnabled;
            string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            string serverName = previous.ServerName;
            int? serverPort = previous.ServerPort;
            // Only the four listed server versions are accepted. Any other member makes the whole
            // upgrade fail with UnrecognizedValue.
            V161Model.UcmaServerVersion? ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            bool? isDebugTransportSecure = previous.IsDebugTransportSecure;
            string lookupServerAddress = previous.LookupServerAddress;
            bool? isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            V161Model.SipAuthenticationProtocol? debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            bool? isDebugEnabled = previous.IsDebugEnabled;
            // A null certificate stays null, and a non-null one is rebuilt field by field.
            V161Model.CertificateSearchCriteria certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            int? listenPort = previous.ListenPort;
            bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            string activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            // This is the only value in the adaptor section whose content can change during the
            // upgrade. An empty string becomes null here, and one matching path suffix is
            // shortened.
            string localPreferencesRepositoryDirectoryPath = GetLocalPreferencesRepositoryDirectory(previous.LocalPreferencesRepositoryDirectory);
            bool? groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            string activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            bool? isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            string activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;

            // Twenty-five positional arguments in an order that differs from the order of the
            // locals above. Many are bool? or string, so a misplaced argument would still compile.
            V161Model.UcmaAdaptorConfiguration upgraded = new V161Model.UcmaAdaptorConfiguration(
                adAutoprovisioningEnabled,
                autoProvisioningApplicationId,
                ucmaServerVersion,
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
                localPreferencesRepositoryDirectoryPath,
                isDebugEnabled,
                isDebugTransportSecure,
                debugAuthenticationProtocol,
                groupChatSdkLoggingEnabled
            );

            return upgraded;
        }

        /// <summary>
        /// Returns null for null or empty input. A path ending with the exact suffix, compared
        /// ordinally and so case-sensitively, becomes "preferences". For example, "C:\Program
        /// Files\CaldaVex Software\Connector Service\preferences" becomes "preferences", while the
        /// same path in lower case is kept unchanged. A trailing backslash also prevents the match.
        /// </summary>
        private static string GetLocalPreferencesRepositoryDirectory(string previousLocalPreferencesRepositoryDirectory)
        {
            // Turning an empty string into null means a configuration with a blank directory and
            // one with no directory come out the same after the upgrade.
            if (string.IsNullOrEmpty(previousLocalPreferencesRepositoryDirectory))
            {
                return null;
            }

            // EndsWith compares only the tail, so any drive or parent folder in front of the
            // suffix still matches.
            return previousLocalPreferencesRepositoryDirectory.EndsWith(@"CaldaVex Software\Connector Service\preferences", StringComparison.Ordinal)
                ? @"preferences"
                : previousLocalPreferencesRepositoryDirectory;
        }

        /// <summary>
        /// Copies the foundation API settings, translating the authentication method enum and
        /// rebuilding the certificate criteria. The super user name, port, TLS flag and encryption
        /// key pass through unchanged.
        /// </summary>
        private static V161Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V311Model.FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            V161Model.FoundationApiAuthenticationMethod? authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            // The source properties are named HttpsCertificate and UseHttps, and their values feed
            // the constructor's TLS certificate and use-TLS arguments.
            V161Model.CertificateSearchCriteria tlsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? useTls = previous.UseHttps;
            // The key is copied as the same string, with no re-encryption or validation during the
            // upgrade.
            string encryptionKey = previous.EncryptionKey;

            V161Model.FoundationApiFeatureConfiguration upgraded = new V161Model.FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                tlsCertificate,
                useTls,
                encryptionKey
            );

            return upgraded;
        }

        /// <summary>
        /// Copies the mobile chat settings, translating the push connection type and the platform
        /// list, and rebuilding five separate certificate criteria. Three settings are set to fixed
        /// values here instead of being read from the previous configuration.
        /// </summary>
        private static V161Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V311Model.MobileChatFeatureConfiguration previous)
        {
            string hostName = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string proxyBaseUrl = previous.FileServerProxyBaseUrl;
            int? sessionServicePort = previous.SessionServicePort;
            bool? socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            int? identificationServicePort = previous.IdentificationServicePort;
            // The socket server, session service, identification service and APNs certificates are
            // each converted separately. Any of them can be null without affecting the others.
            V161Model.CertificateSearchCriteria certificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            V161Model.CertificateSearchCriteria sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            bool? identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            V161Model.CertificateSearchCriteria identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            bool? sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            // This value is not read from the previous configuration, so every upgraded
            // configuration has session service security switched on whatever it was before.
            bool? sessionServiceSecurityEnabled = true; // Default to true moving to v160.
            bool? isAppTunnelLongpollingEnabled = previous.IsAppTunnelLongpollingEnabled;
            // A null platform list stays null, and an empty list stays empty. Order and duplicates
            // are kept; for example, [Apple, Apple, Android] becomes the same three entries. An
            // unmapped platform throws while ToList runs, which fails the whole upgrade.
            System.Collections.Generic.List<V161Model.MobileChatPlatformIdentifier> supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            V161Model.CertificateSearchCriteria apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            string blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            // Accepts only Bes or Bis. Null stays null, and any other member throws
            // ArgumentException.
            V161Model.BlackBerryPushConnectionType? blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
            string androidPushServiceUrl = previous.AndroidPushServiceUrl;
            bool? poolingEnabled = previous.PoolingEnabled;
            string poolingConnectionString = previous.PoolingConnectionString;
            bool? sessionExpirationEnabled = previous.SessionExpirationEnabled;
            int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            // Both policy settings are fixed here and ignore the previous configuration. Copy and
            // paste is always disabled and notification message previews are always allowed after
            // the upgrade.
            bool? copyPasteDisabled = true; // Default to true moving to v160.2.0
            bool? notificationMessagePreviewDisabled = false; // Default to false moving to v160.2.0

            // Twenty-six positional arguments. The fixed security and policy values sit in
            // specific slots, so reordering the argument list could move a fixed true into a
            // different flag.
            V161Model.MobileChatFeatureConfiguration upgraded = new V161Model.MobileChatFeatureConfiguration(
                hostName,
                socketServerPort,
                proxyBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityEnabled,
                certificate,
                identificationServiceSecurityEnabled,
                identificationServiceCertificate,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityEnabled,
                sessionServiceCertificate,
                blackBerry10MdsPushServiceUrl,
                supportedPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                isAppTunnelLongpollingEnabled,
                blackBerry10PushConnectionType,
                androidPushServiceUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutInterval,
                copyPasteDisabled,
                notificationMessagePreviewDisabled
            );

            return upgraded;
        }

        /// <summary>
        /// Carries the port across, rebuilds the single sign-on certificate criteria, and passes
        /// the authorized hosts along.
        /// </summary>
        private static V161Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V311Model.SharePointFeatureConfiguration previous)
        {
            int? port = previous.Port;

            // The source property is SingleSignOnCertificate, and its value becomes the
            // constructor's SSL certificate argument.
            V161Model.CertificateSearchCriteria sslCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The authorized hosts value is handed to the new constructor as it is, with no
            // per-item conversion, so its element type must be usable by both models.
            var authorizedHosts = previous.AuthorizedHosts;

            V161Model.SharePointFeatureConfiguration upgraded = new V161Model.SharePointFeatureConfiguration(
                port,
                sslCertificate,
                authorizedHosts
            );

            return upgraded;
        }

        /// <summary>
        /// Copies the web client settings, translating the authentication method, theme and view
        /// enums and rebuilding the certificate criteria. Strings such as help and splash screen
        /// URLs pass through unchanged and are not validated.
        /// </summary>
        private static V161Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V311Model.WebClientFeatureConfiguration previous)
        {
            V161Model.WebAuthenticationMethod? authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            int? chatRoomUserLimit = previous.ChatRoomUserLimit;
            string exampleUserName = previous.ExampleUserName;
            int? savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            int? longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            bool? logoutWhenIdle = previous.LogoutWhenIdle;
            int? idleTimeout = previous.IdleTimeout;
            string defaultUserName = previous.DefaultUserName;
            bool? useSso = previous.UseSso;
            string helpUrl = previous.HelpUrl;
            string splashScreenUrl = previous.SplashScreenUrl;
            string productName = previous.ProductName;
            string platformName = previous.PlatformName;
            bool? useHttps = previous.UseHttps;
            int? port = previous.Port;
            V161Model.CertificateSearchCriteria tlsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? enableThreading = previous.EnableThreading;
            bool? enableProfilePictures = previous.EnableProfilePictures;
            bool? enableVersionSwitching = previous.EnableVersionSwitching;
            int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            string welcomeMessageText = previous.WelcomeMessageText;
            string welcomeMessageLink = previous.WelcomeMessageLink;
            // Theme and view are mapped by separate methods that each accept two members. Any
            // other member of either one fails the upgrade with UnrecognizedValue.
            V161Model.WebClientTheme? theme = UpgradeWebClientTheme(previous.Theme);
            V161Model.WebClientView? view = UpgradeWebClientView(previous.View);

            // The idle logout values are read early from the source but passed last here. Keep
            // this order matching the V161Model constructor, not the order of the locals.
            V161Model.WebClientFeatureConfiguration upgraded = new V161Model.WebClientFeatureConfiguration(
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
                tlsCertificate,
                enableThreading,
                enableProfilePictures,
                enableVersionSwitching,
                sessionTimeoutInSeconds,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view,
                logoutWhenIdle,
                idleTimeout
            );

            return upgraded;
        }

        /// <summary>
        /// Passes the enabled flag and the rewrite rules straight to the new section, with no
        /// conversion.
        /// </summary>
        private static V161Model.AddInsConfiguration UpgradeAddinsConfiguration(V311Model.AddInsConfiguration previous)
        {
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            // The rewrite rules are passed as they are, so both models must share the rule type
            // for this to compile.
            var addinRewriteRules = previous.AddinRewriteRules;

            V161Model.AddInsConfiguration upgraded = new V161Model.AddInsConfiguration(
                areAddinsEnabled,
                addinRewriteRules
            );

            return upgraded;
        }

        /// <summary>
        /// Follows the pattern shared by the nullable enum mappers below. Null gives null, each
        /// listed member maps to the member of the same name, and anything else falls out of the
        /// switch into an ArgumentException.
        /// </summary>
        private static V161Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V311Model.WebAuthenticationMethod? authenticationMethod)
        {
            if (!authenticationMethod.HasValue)
            {
                return null;
            }

            // Switching on the nullable value works because the check above has already ruled out
            // null. A member not named in a case skips the switch entirely.
            switch (authenticationMethod)
            {
                case V311Model.WebAuthenticationMethod.Ntlm:
                    return V161Model.WebAuthenticationMethod.Ntlm;
                case V311Model.WebAuthenticationMethod.Windows:
                    return V161Model.WebAuthenticationMethod.Windows;
            }

            // UpgradeAsync turns this exception into a DataUpgradeException with the
            // UnrecognizedValue reason. The message shows the unrecognized value as text, or as
            // its number if it has no name.
            throw new ArgumentException(
                $"Cannot upgrade unknown web authentication method '{authenticationMethod}'."
            );
        }

        /// <summary>
        /// Four levels are mapped one-to-one by name. A null level means the setting was absent and
        /// stays absent.
        /// </summary>
        private static V161Model.LoggingLevel? UpgradeLoggingLevel(V311Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                return null;
            }

            switch (loggingLevel)
            {
                case V311Model.LoggingLevel.Error:
                    return V161Model.LoggingLevel.Error;
                case V311Model.LoggingLevel.Info:
                    return V161Model.LoggingLevel.Info;
                case V311Model.LoggingLevel.Verbose:
                    return V161Model.LoggingLevel.Verbose;
                case V311Model.LoggingLevel.Warning:
                    return V161Model.LoggingLevel.Warning;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown logging level '{loggingLevel}'."
            );
        }

        /// <summary>
        /// Four server versions are mapped by name, from Ocs2007R2 to SkypeForBusiness2015. Adding
        /// a member to either model means adding a case here, or configurations using it will fail
        /// to upgrade.
        /// </summary>
        private static V161Model.UcmaServerVersion? UpgradeUcmaServerVersion(V311Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }

            switch (ucmaServerVersion)
            {
                case V311Model.UcmaServerVersion.Ocs2007R2:
                    return V161Model.UcmaServerVersion.Ocs2007R2;
                case V311Model.UcmaServerVersion.Lync2010:
                    return V161Model.UcmaServerVersion.Lync2010;
                case V311Model.UcmaServerVersion.Lync2013:
                    return V161Model.UcmaServerVersion.Lync2013;
                case V311Model.UcmaServerVersion.SkypeForBusiness2015:
                    return V161Model.UcmaServerVersion.SkypeForBusiness2015;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'."
            );
        }

        /// <summary>
        /// Kerberos and Ntlm are the only protocols carried across. Null stays null.
        /// </summary>
        private static V161Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V311Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }

            switch (sipAuthenticationProtocol)
            {
                case V311Model.SipAuthenticationProtocol.Kerberos:
                    return V161Model.SipAuthenticationProtocol.Kerberos;
                case V311Model.SipAuthenticationProtocol.Ntlm:
                    return V161Model.SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'."
            );
        }

        /// <summary>
        /// Bes and Bis are the only push connection types carried across.
        /// </summary>
        private static V161Model.BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(V311Model.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if (!blackBerryPushConnectionType.HasValue)
            {
                return null;
            }

            switch (blackBerryPushConnectionType)
            {
                case V311Model.BlackBerryPushConnectionType.Bes:
                    return V161Model.BlackBerryPushConnectionType.Bes;
                case V311Model.BlackBerryPushConnectionType.Bis:
                    return V161Model.BlackBerryPushConnectionType.Bis;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'."
            );
        }

        /// <summary>
        /// Null input returns null instead of throwing, so a missing certificate never fails the
        /// upgrade. Otherwise it builds a new criteria object from the find value, find type, store
        /// location and store name, in that order.
        /// </summary>
        private static V161Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(V311Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            // These four values are passed without an enum switch, so no ArgumentException comes
            // from this method itself. Any validation is left to the V161Model constructor.
            return new V161Model.CertificateSearchCriteria(
                certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType,
                certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName
            );
        }

        /// <summary>
        /// Manual, Ntlm and Windows are mapped by name. Null stays null.
        /// </summary>
        private static V161Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V311Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }

            switch (foundationApiAuthenticationMethod)
            {
                case V311Model.FoundationApiAuthenticationMethod.Manual:
                    return V161Model.FoundationApiAuthenticationMethod.Manual;
                case V311Model.FoundationApiAuthenticationMethod.Ntlm:
                    return V161Model.FoundationApiAuthenticationMethod.Ntlm;
                case V311Model.FoundationApiAuthenticationMethod.Windows:
                    return V161Model.FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'."
            );
        }

        /// <summary>
        /// Takes a non-nullable platform, because it is applied to each list element. It still
        /// returns a nullable type to fit the HasValue filter in the mobile chat mapper. On the
        /// paths shown it either returns a value or throws.
        /// </summary>
        private static V161Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V311Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V311Model.MobileChatPlatformIdentifier.Android:
                    return V161Model.MobileChatPlatformIdentifier.Android;
                case V311Model.MobileChatPlatformIdentifier.Apple:
                    return V161Model.MobileChatPlatformIdentifier.Apple;
                case V311Model.MobileChatPlatformIdentifier.BlackBerry10:
                    return V161Model.MobileChatPlatformIdentifier.BlackBerry10;
            }

            // Throws on the first unmapped platform in the list, so one bad entry fails the whole
            // upgrade instead of being dropped.
            throw new ArgumentException(
                $"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'."
            );
        }

        /// <summary>
        /// Classic and Lync are the only themes carried across. Null stays null.
        /// </summary>
        private static V161Model.WebClientTheme? UpgradeWebClientTheme(V311Model.WebClientTheme? webClientTheme)
        {
            if (!webClientTheme.HasValue)
            {
                return null;
            }

            switch (webClientTheme)
            {
                case V311Model.WebClientTheme.Classic:
                    return V161Model.WebClientTheme.Classic;
                case V311Model.WebClientTheme.Lync:
                    return V161Model.WebClientTheme.Lync;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown web client theme '{webClientTheme}'."
            );
        }

        /// <summary>
        /// Classic and Streams are the only views carried across. Null stays null.
        /// </summary>
        private static V161Model.WebClientView? UpgradeWebClientView(V311Model.WebClientView? webClientView)
        {
            if (!webClientView.HasValue)
            {
                return null;
            }

            switch (webClientView)
            {
                case V311Model.WebClientView.Classic:
                    return V161Model.WebClientView.Classic;
                case V311Model.WebClientView.Streams:
                    return V161Model.WebClientView.Streams;
            }

            // The message says convert instead of upgrade, but the exception type is the same, so
            // the UnrecognizedValue reason applies here too.
            throw new ArgumentException(
                $"Cannot convert unknown web client view '{webClientView}'."
            );
        }
    }
}
