using System;
using CaldaVex.Core.Common.Data;
using System.Linq;
using System.Threading.Tasks;
using UcmaServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.UcmaServerVersion;
using SipAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.SipAuthenticationProtocol;
using MobileChatPlatformIdentifier = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.MobileChatPlatformIdentifier;
using CertificateSearchCriteria = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.CertificateSearchCriteria;
using BlackBerryPushConnectionType = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.BlackBerryPushConnectionType;
using FoundationApiAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.FoundationApiAuthenticationMethod;
using WebAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.WebAuthenticationMethod;
using LoggingLevel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.LoggingLevel;
using WebClientTheme = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.WebClientTheme;
using WebClientView = CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model.WebClientView;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311
{
    /// <summary>Upgrades the management tool configuration.</summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V310.Model.ConfigurationBundle, V311.Model.ConfigurationBundle>
    {
        /// <summary>Upgrades a management tools configuration to the latest schema.</summary>
        /// <param name="previous">The configuration to be upgraded.</param>
        /// <returns>The upgraded configuration.</returns>
        public Task<V311.Model.ConfigurationBundle> UpgradeAsync(V310.Model.ConfigurationBundle previous)
        {
            // Everything runs synchronously, so any failure is thrown directly from this call
            // rather than returned as a faulted task. Callers that only observe the returned task
            // will not see it.
            try
            {
                // Sections are upgraded in a fixed order, and the first one that throws stops the
                // rest. No partial bundle is ever produced. A null previous or a null section
                // dereferences null, and that ends up under the Unknown reason.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);
                // The constructor takes the API feature first and the general settings second,
                // which differs from the order the sections were upgraded in. Match arguments by
                // type, not by the sequence above.
                var configuration = new V311.Model.ConfigurationBundle(foundationApiFeature, general, ucmaAdaptor,
                    mobileChatFeature,
                    sharePointFeature, webClientFeature, addIns);
                // The work is already done, so the result is wrapped in a completed task to
                // satisfy the asynchronous interface.
                return Task.FromResult(configuration);
            }
            catch (ArgumentException e)
            {
                // The value mappers signal a value they cannot map by throwing ArgumentException,
                // which becomes UnrecognizedValue here. ArgumentNullException also derives from
                // ArgumentException, so it lands in this category too. This catch must stay ahead
                // of the general one, or every failure would be reported as Unknown.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.", e,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Any other failure, such as a null section, is wrapped with the Unknown reason.
                // The original exception stays available as the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.", e,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>Upgrades the General configuration.</summary>
        /// <param name="previous">The General configuration to be upgraded.</param>
        /// <returns>The upgraded General configuration.</returns>
        private static V311.Model.GeneralConfiguration UpgradeGeneralConfiguration(
            V310.Model.GeneralConfiguration previous)
        {
            // In the general settings, every value except the logging level is carried across
            // unchanged. The logging level is the only value here that can make this section fail.
            var logFileDirectory = previous.LogFileLocation;
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var infoServicePort = previous.InfoServicePort;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            var licenseToken = previous.LicenseToken;
            // The constructor order differs from the order the values were read in: logging level
            // before log directory, and the upload size before the messaging flags. Keep the
            // arguments aligned with the parameters, not with the lines above.
            var general = new V311.Model.GeneralConfiguration(loggingLevel, logFileDirectory, infoServicePort,
                maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb, isInstantMessagingDisabled,
                isComposingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken);
            return general;
        }

        /// <summary>Upgrades the UCMA Adaptor configuration.</summary>
        /// <param name="previous">The UCMA Adaptor configuration to be upgraded.</param>
        /// <returns>The upgraded UCMA Adaptor configuration.</returns>
        private static V311.Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V310.Model.UcmaAdaptorConfiguration previous)
        {
            var autoProvisionUser = previous.IsAutoProvisioningEnabled;
            var autoProvisionApplicationId = previous.AutoProvisioningApplicationId;
            // The server version is nullable, and null passes through as null. A value outside the
            // four known versions throws, and the whole upgrade then fails as UnrecognizedValue.
            var ucmaVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var ucmaServerName = previous.ServerName;
            var ucmaServerPort = previous.ServerPort;
            var ucmaListenPort = previous.ListenPort;
            // A missing certificate criteria stays null rather than failing.
            var ucmaCertificateCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
            var autoProvisionChatRoom = previous.IsGroupChatAutoProvisioningEnabled;
            var ucmaLookupServer = previous.LookupServerAddress;
            var ucmaAutodiscovery = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var ucmaForest = previous.ActiveDirectoryForestName;
            var ucmaDirectoryServer = previous.ActiveDirectoryServerName;
            var ucmaDefaultDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            var ucmaDirectoryServerPort = previous.ActiveDirectoryServerPort;
            var ucmaDefaultLdapPath = previous.UseDefaultActiveDirectoryNamingContext;
            var ucmaLdapPath = previous.ActiveDirectoryNamingContext;
            var ucmaLdapQueryFilter = previous.ActiveDirectorySearchFilter;
            var ucmaDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            var restrictToLdapGroup = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            var ldapGroup = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            var preferenceStore = previous.LocalPreferencesRepositoryDirectory;
            var isLoggingEnabled = previous.IsDebugEnabled;
            var isTlsEncryptionEnabled = previous.IsDebugTransportSecure;
            // The debug authentication protocol follows the same rule: null is kept, and only
            // Kerberos and Ntlm are accepted.
            var sipAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var isChatRoomLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            // Twenty-five positional arguments follow. Several neighbouring ones share a type
            // (bool, int, string), so a swap would compile silently. Check each position against
            // the V311 constructor.
            var ucma = new V311.Model.UcmaAdaptorConfiguration(autoProvisionUser, autoProvisionApplicationId, ucmaVersion,
                ucmaServerName, ucmaServerPort, ucmaListenPort, ucmaCertificateCriteria, autoProvisionChatRoom, ucmaLookupServer,
                ucmaAutodiscovery, ucmaForest, ucmaDirectoryServer, ucmaDefaultDirectoryServerPort, ucmaDirectoryServerPort,
                ucmaDefaultLdapPath, ucmaLdapPath, ucmaLdapQueryFilter, ucmaDefaultDomain, restrictToLdapGroup,
                ldapGroup, preferenceStore, isLoggingEnabled, isTlsEncryptionEnabled,
                sipAuthenticationProtocol, isChatRoomLoggingEnabled);
            return ucma;
        }

        /// <summary>Upgrades the Foundation API feature configuration.</summary>
        /// <param name="previous">The Foundation API feature configuration to be upgraded.</param>
        /// <returns>The upgraded Foundation API feature configuration.</returns>
        private static V311.Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V310.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            // A null method is kept as null. Manual, Ntlm and Windows are mapped, and anything
            // else aborts the upgrade.
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var sslCriteria = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            // The encryption key is carried over as is, with no re-encryption or transformation in
            // this step.
            var encryptionKey = previous.EncryptionKey;
            var foundationApiFeature = new V311.Model.FoundationApiFeatureConfiguration(superUser, authenticationMethod, port,
                sslCriteria, useHttps, encryptionKey);
            return foundationApiFeature;
        }

        /// <summary>Upgrades the Mobile Chat feature configuration.</summary>
        /// <param name="previous">The Mobile Chat feature configuration to be upgraded.</param>
        /// <returns>The upgraded Mobile Chat feature configuration.</returns>
        private static V311.Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V310.Model.MobileChatFeatureConfiguration previous)
        {
            var hostName = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var fileDownloadProxyBaseUrl = previous.FileServerProxyBaseUrl;
            // The identification service port has no source in the previous schema, so it starts as
            // null.
            var identificationServicePort = null as Int32?;
            var sessionServicePort = previous.FileServerPort;
            var socketServerSecurityEnabled = previous.SecurityEnabled;
            var socketServerCertificateCriteria = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            // Identification service security is off and has no certificate, because the previous
            // schema holds no values for either.
            var identificationServiceSecurityEnabled = false;
            var identificationServiceCertificateCriteria = null as V311.Model.CertificateSearchCriteria;
            // The session service configuration override is switched on for every upgraded
            // configuration, whatever the old settings were.
            var sessionServiceOverrideConfiguration = true;
            // This value is read from SecurityEnabled, the same source as
            // socketServerSecurityEnabled above, so both always start out equal.
            var sessionServiceSecurityEnabled = previous.SecurityEnabled;
            // The session service criteria is the same object reference as the socket server
            // criteria, not a separate copy. It is null whenever the socket server criteria is null.
            var sessionServiceCertificateCriteria = socketServerCertificateCriteria;
            var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            // When the platform list is null, the result stays null instead of becoming an empty
            // list. An empty list upgrades to an empty list. An unrecognised platform throws out
            // of the projection and fails the whole upgrade. Duplicates are neither removed nor
            // merged, and the original order is kept.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            var apnsCertificateCriteria = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            // App tunnel long polling always starts as false, because there is no value to carry over.
            var isAppTunnelLongpollingEnabled = false;
            // A null connection type stays null. Only Bes and Bis are accepted.
            var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeout = previous.SessionExpirationTimeoutInterval;
            // Constant defaults and copied values are mixed positionally here. Several adjacent
            // parameters are nullable ints or bools, so an argument in the wrong slot would still
            // compile.
            var mobileChat = new V311.Model.MobileChatFeatureConfiguration(hostName,
                socketServerPort, fileDownloadProxyBaseUrl, identificationServicePort, sessionServicePort,
                socketServerSecurityEnabled, socketServerCertificateCriteria, identificationServiceSecurityEnabled,
                identificationServiceCertificateCriteria, sessionServiceOverrideConfiguration, sessionServiceSecurityEnabled,
                sessionServiceCertificateCriteria, blackBerry10MdsPushServiceUrl,
                supportedPlatforms, apnsCertificateCriteria, apnsHostname, apnsPort, isAppTunnelLongpollingEnabled,
                blackBerry10PushConnectionType, androidPushServiceUrl, poolingEnabled, poolingConnectionString,
                sessionExpirationEnabled, sessionExpirationTimeout);
            return mobileChat;
        }

        /// <summary>Upgrades the SharePoint Unified feature configuration.</summary>
        /// <param name="previous">The SharePoint Unified feature configuration to be upgraded.</param>
        /// <returns>The upgraded SharePoint Unified feature configuration.</returns>
        private static V311.Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(
            V310.Model.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            // The single sign-on certificate of the previous schema becomes the identity provider
            // certificate criteria. Null stays null.
            var identityProviderCertificateCriteria = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The authorized hosts collection is passed on as the same reference, not copied into
            // a new collection.
            var authorizedHosts = previous.AuthorizedHosts;
            var sharePoint = new V311.Model.SharePointFeatureConfiguration(port, identityProviderCertificateCriteria,
                authorizedHosts);
            return sharePoint;
        }

        /// <summary>Upgrades the Web Client feature configuration.</summary>
        /// <param name="previous">The Web Client feature configuration to be upgraded.</param>
        /// <returns>The upgraded Web Client feature configuration.</returns>
        private static V311.Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V310.Model.WebClientFeatureConfiguration previous)
        {
            // A null authentication method stays null. Only Ntlm and Windows can be mapped.
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            // The old example user name becomes the new default username. The old default user
            // name becomes the web client user, just below.
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceInterval = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeout = previous.LongPollingTimeoutInSeconds;
            var webClientUser = previous.DefaultUserName;
            var useSso = previous.UseSso;
            var helpUri = previous.HelpUrl;
            // The splash screen URL feeds the logo image URL.
            var logoImageUrl = previous.SplashScreenUrl;
            var productName = previous.ProductName;
            var platformName = previous.PlatformName;
            var useHttps = previous.UseHttps;
            var port = previous.Port;
            var certificateCriteria = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var enableThreading = previous.EnableThreading;
            var enableProfilePictures = previous.EnableProfilePictures;
            var enableVersionSwitching = previous.EnableVersionSwitching;
            var sessionTimeout = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            // A null theme or view stays null. A value other than Classic or Lync for the theme,
            // or Classic or Streams for the view, aborts the upgrade.
            var defaultTheme = UpgradeWebClientTheme(previous.Theme);
            var defaultView = UpgradeWebClientView(previous.View);
            // The idle logout flag and the idle timeout become the automatic logout pair. The
            // timeout is copied without any change of unit.
            var isAutomaticLogoutEnabled = previous.LogoutWhenIdle;
            var automaticLogoutTimeout = previous.IdleTimeout;
            // The interval and timeout values are passed as they are. Values named in seconds in
            // the previous schema are not converted.
            var webClient = new V311.Model.WebClientFeatureConfiguration(authenticationMethod, chatRoomUserLimit,
                exampleUserName, savePreferenceInterval,
                longPollingTimeout, webClientUser,
                useSso, helpUri, logoImageUrl, productName, platformName, useHttps, port, certificateCriteria,
                enableThreading, enableProfilePictures, enableVersionSwitching, sessionTimeout, welcomeMessageText,
                welcomeMessageLink, defaultTheme, defaultView, isAutomaticLogoutEnabled, automaticLogoutTimeout);
            return webClient;
        }

        /// <summary>Upgrades the add-in configuration.</summary>
        /// <param name="previous">The add-in configuration to be upgraded.</param>
        /// <returns>The upgraded add-in configuration.</returns>
        private static V311.Model.AddInsConfiguration UpgradeAddinsConfiguration(V310.Model.AddInsConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            // The rewrite rules are passed on as the same reference.
            var addinRewriteRules = previous.AddinRewriteRules;
            var addInsConfiguration = new V311.Model.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
            return addInsConfiguration;
        }

        /// <summary>Upgrades a web authentication method.</summary>
        /// <param name="authenticationMethod">The web authentication method to be upgraded.</param>
        /// <returns>The upgraded web authentication method.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="authenticationMethod"/> is an unknown or
        /// unsupported value.
        /// </exception>
        private static WebAuthenticationMethod? UpgradeWebAuthenticationMethod(
            V310.Model.WebAuthenticationMethod? authenticationMethod)
        {
            // Null means "not set" and is preserved, not treated as an error.
            if (!authenticationMethod.HasValue)
            {
                return null;
            }
            switch (authenticationMethod)
            {
                case V310.Model.WebAuthenticationMethod.Ntlm:
                    return WebAuthenticationMethod.Ntlm;
                case V310.Model.WebAuthenticationMethod.Windows:
                    return WebAuthenticationMethod.Windows;
            }
            // Reached for any value that is neither Ntlm nor Windows, including numeric values
            // cast to the enum that have no name. The outer catch reports it as UnrecognizedValue.
            throw new ArgumentException(string.Format("Cannot upgrade unknown web authentication method '{0}'.",
                authenticationMethod));
        }

        /// <summary>Upgrades a logging level.</summary>
        /// <param name="loggingLevel">The logging level to be upgraded.</param>
        /// <returns>The upgraded logging level.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="loggingLevel"/> is an unknown or
        /// unsupported value.
        /// </exception>
        private static LoggingLevel? UpgradeLoggingLevel(V310.Model.LoggingLevel? loggingLevel)
        {
            // An unset logging level stays unset.
            if (!loggingLevel.HasValue)
            {
                return null;
            }
            switch (loggingLevel)
            {
                case V310.Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case V310.Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case V310.Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case V310.Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
            }
            // Only Error, Info, Verbose and Warning map across. Any other underlying number ends
            // up here.
            throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.", loggingLevel));
        }

        /// <summary>Upgrades a UCMA Server version value.</summary>
        /// <param name="ucmaServerVersion">The UCMA Server version value to be upgraded.</param>
        /// <returns>The upgraded UCMA Server version value.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="ucmaServerVersion"/> is an unknown or
        /// unsupported value.
        /// </exception>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(V310.Model.UcmaServerVersion? ucmaServerVersion)
        {
            // An unset server version stays unset.
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }
            switch (ucmaServerVersion)
            {
                case V310.Model.UcmaServerVersion.Ocs2007R2:
                    return UcmaServerVersion.Ocs2007R2;
                case V310.Model.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case V310.Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case V310.Model.UcmaServerVersion.SkypeForBusiness2015:
                    return UcmaServerVersion.SkypeForBusiness2015;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown UCMA server version '{0}'.", ucmaServerVersion));
        }

        /// <summary>Upgrades a SIP authentication protocol value.</summary>
        /// <param name="sipAuthenticationProtocol">The SIP authentication protocol value to be upgraded.</param>
        /// <returns>The upgraded SIP authentication protocol value.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="sipAuthenticationProtocol"/> is an unknown
        /// or unsupported value.
        /// </exception>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V310.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            // This check has the same effect as testing HasValue on the nullable.
            if (sipAuthenticationProtocol == null)
            {
                return null;
            }
            switch (sipAuthenticationProtocol)
            {
                case V310.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V310.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown SIP authentication protocol '{0}'.", sipAuthenticationProtocol));
        }

        /// <summary>Upgrades a BlackBerry push connection type value.</summary>
        /// <param name="blackBerryPushConnectionType">The BlackBerry push connection type value to be upgraded.</param>
        /// <returns>The upgraded BlackBerry push connection type value.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="blackBerryPushConnectionType"/> is an unknown
        /// or unsupported value.
        /// </exception>
        private static BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(
            V310.Model.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if (!blackBerryPushConnectionType.HasValue)
            {
                return null;
            }
            switch (blackBerryPushConnectionType)
            {
                case V310.Model.BlackBerryPushConnectionType.Bes:
                    return BlackBerryPushConnectionType.Bes;
                case V310.Model.BlackBerryPushConnectionType.Bis:
                    return BlackBerryPushConnectionType.Bis;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown BlackBerry push connection type '{0}'.",
                blackBerryPushConnectionType));
        }

        /// <summary>Upgrades an X509 certificate search criteria value.</summary>
        /// <param name="certificateSearchCriteria">The X509 certificate search criteria value to be upgraded.</param>
        /// <returns>The upgraded X509 certificate search criteria.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when a <em>supplied</em> item within <paramref name="certificateSearchCriteria"/>
        /// is an unknown or unsupported value.
        /// </exception>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V310.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // Null criteria map to null, so a missing certificate never fails the upgrade.
            if (certificateSearchCriteria == null)
            {
                return null;
            }
            // The find value, find type, store location and store name are copied without
            // validation. Nothing in this mapping can throw ArgumentException itself, although the
            // constructor is not shown.
            return new V311.Model.CertificateSearchCriteria(certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>Upgrades a Foundation API authentication method.</summary>
        /// <param name="foundationApiAuthenticationMethod">The Foundation API Aauthentication method to be upgraded.</param>
        /// <returns>The upgraded Foundation API authentication method.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="foundationApiAuthenticationMethod"/> is an unknown
        /// or unsupported value.
        /// </exception>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            V310.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }
            switch (foundationApiAuthenticationMethod)
            {
                case V310.Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case V310.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case V310.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown Foundation API authentication method '{0}'.",
                foundationApiAuthenticationMethod));
        }

        /// <summary>Upgrades a Mobile Chat platform identifier.</summary>
        /// <param name="mobileChatPlatformIdentifier">The Mobile Chat platform identifier to be upgraded.</param>
        /// <returns>The upgraded Mobile Chat platform identifier.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="mobileChatPlatformIdentifier"/> is an unknown or
        /// unsupported value.
        /// </exception>
        private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(
            V310.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // The parameter is not nullable, so every element must be one of the three known
            // platforms. The nullable return type is only there for the filtering step in the
            // caller.
            switch (mobileChatPlatformIdentifier)
            {
                case V310.Model.MobileChatPlatformIdentifier.Android:
                    return MobileChatPlatformIdentifier.Android;
                case V310.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
                case V310.Model.MobileChatPlatformIdentifier.BlackBerry10:
                    return MobileChatPlatformIdentifier.BlackBerry10;
            }
            // One unknown platform anywhere in the list fails the entire configuration upgrade.
            throw new ArgumentException(string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.", mobileChatPlatformIdentifier));
        }

        /// <summary>Upgrades a Web Client theme value.</summary>
        /// <param name="webClientTheme">The Web Client theme value to be upgraded.</param>
        /// <returns>The upgraded Web Client theme value.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="webClientTheme"/> is an unknown or
        /// unsupported value.
        /// </exception>
        private static WebClientTheme? UpgradeWebClientTheme(V310.Model.WebClientTheme? webClientTheme)
        {
            // An unset theme stays unset.
            if (!webClientTheme.HasValue)
            {
                return null;
            }
            switch (webClientTheme)
            {
                case V310.Model.WebClientTheme.Classic:
                    return WebClientTheme.Classic;
                case V310.Model.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown web client theme '{0}'.", webClientTheme));
        }

        /// <summary>Converts a Web Client view value.</summary>
        /// <param name="webClientView">The Web Client view value to be upgraded.</param>
        /// <returns>The upgraded Web Client view value.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="webClientView"/> is an unknown or
        /// unsupported value.
        /// </exception>
        private static WebClientView? UpgradeWebClientView(V310.Model.WebClientView? webClientView)
        {
            // An unset view stays unset.
            if (!webClientView.HasValue)
            {
                return null;
            }
            switch (webClientView)
            {
                case V310.Model.WebClientView.Classic:
                    return WebClientView.Classic;
                case V310.Model.WebClientView.Streams:
                    return WebClientView.Streams;
            }
            // Any view other than Classic or Streams ends up here and is reported as
            // UnrecognizedValue.
            throw new ArgumentException(string.Format("Cannot convert unknown web client view '{0}'.", webClientView));
        }
    }
}
