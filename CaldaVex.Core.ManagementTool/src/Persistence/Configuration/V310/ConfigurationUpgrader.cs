/*
 * Converts a V39 configuration bundle into a V310 bundle. UpgradeAsync calls one private method
 * per section (general, UCMA adaptor, Foundation API, mobile chat, SharePoint, web client and
 * add-ins). Each section method reads every field it needs from the old section and passes it to
 * the matching V310 constructor. Enum values go through small mapping helpers that return null for
 * null and throw ArgumentException for any value they do not list. UpgradeAsync turns every
 * exception into a DataUpgradeException whose reason tells an unrecognized value apart from any
 * other failure. The class holds no state, and every helper is static.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model;

using SourceModel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model.ConfigurationBundle;
using DestinationModel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model.ConfigurationBundle;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310
{
    /// <summary>
    /// Stateless upgrader from the V39 model to the V310 model. Nothing in this class returns a V39
    /// object or keeps a reference to the source bundle.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<SourceModel, DestinationModel>
    {
        /// <summary>
        /// Stored Active Directory search filters equal to this string or to the single-forest one,
        /// ignoring case, are cleared to null during the UCMA section upgrade. The {0} is a format
        /// placeholder that is left in the text, not filled in here.
        /// </summary>
        public const string DefaultActiveDirectorySearchFilterMultipleForest = "(&(objectCategory=person)(msRTCSIP-OriginatorSID={0}))";
        /// <summary>
        /// Single-forest counterpart of the filter above, matching on sAMAccountName instead of the
        /// SIP originator SID.
        /// </summary>
        public const string DefaultActiveDirectorySearchFilterSingleForest = "(&(objectCategory=person)(sAMAccountName={0}))";

        /// <summary>
        /// Runs synchronously and wraps the finished bundle in Task.FromResult. Because the method
        /// is not async, a failure throws straight out of this call instead of being stored in the
        /// returned task.
        /// </summary>
        public Task<DestinationModel> UpgradeAsync(SourceModel previous)
        {
            try
            {
                // Sections are upgraded one at a time in this order, and the first one that throws
                // stops the rest. A null bundle or a null section surfaces as a
                // NullReferenceException, because each section method dereferences its argument
                // without a check.
                Persistence.Configuration.V310.Model.GeneralConfiguration general = UpgradeGeneralConfiguration(previous.General);
                Persistence.Configuration.V310.Model.UcmaAdaptorConfiguration ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                Persistence.Configuration.V310.Model.FoundationApiFeatureConfiguration foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                Persistence.Configuration.V310.Model.MobileChatFeatureConfiguration mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                Persistence.Configuration.V310.Model.SharePointFeatureConfiguration sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                Persistence.Configuration.V310.Model.WebClientFeatureConfiguration webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                Persistence.Configuration.V310.Model.AddInsConfiguration addIns = UpgradeAddinsConfiguration(previous.AddIns);

                // The constructor takes the Foundation API section first, which is not the order
                // the sections were computed in, so match arguments by name when adding a section.
                DestinationModel bundle = new DestinationModel(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature, sharePointFeature, webClientFeature, addIns);
                return Task.FromResult(bundle);
            }
            catch (ArgumentException e)
            {
                // ArgumentException is thrown by the mapping helpers for enum values they don't
                // list. Its subclasses, such as ArgumentNullException or
                // ArgumentOutOfRangeException raised by any V310 constructor, also land here and
                // are reported as UnrecognizedValue.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Every other exception, including the NullReferenceException from a missing
                // section, is reported as Unknown. The original exception is kept as the inner
                // exception in both branches.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general settings one to one, except the logging level, which goes through the
        /// enum mapping and can throw for an unlisted value.
        /// </summary>
        private static Persistence.Configuration.V310.Model.GeneralConfiguration UpgradeGeneralConfiguration(GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            Model.LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            int? infoServicePort = previous.InfoServicePort;
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            string licenseToken = previous.LicenseToken;

            // The V310 constructor takes loggingLevel before logFileLocation, the reverse of the
            // order the values are read in above.
            var general = new Persistence.Configuration.V310.Model.GeneralConfiguration(
                loggingLevel, logFileLocation, infoServicePort, maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb, isInstantMessagingDisabled, isComposingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken);

            return general;
        }

        /// <summary>
        /// Copies the UCMA adaptor settings, mapping the server version, certificate and debug
        /// authentication protocol. Any stored search filter that equals one of the two default
        /// filters is dropped, and the two new group restriction settings are set to null.
        /// </summary>
        private static Persistence.Configuration.V310.Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(UcmaAdaptorConfiguration previous)
        {
            bool? isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            // An unlisted server version throws here, which UpgradeAsync reports as
            // UnrecognizedValue.
            Model.UcmaServerVersion? serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            string serverName = previous.ServerName;
            int? serverPort = previous.ServerPort;
            int? listenPort = previous.ListenPort;
            Model.CertificateSearchCriteria certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            bool? isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            string lookupServerAddress = previous.LookupServerAddress;
            bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            string activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            // For example, a stored "(&(objectCategory=person)(SAMACCOUNTNAME={0}))" matches the
            // single-forest constant when case is ignored, so it becomes null. A filter that
            // differs only in spacing does not match and is kept as written. A null filter fails
            // both Equals calls and simply stays null.
            if (Persistence.Configuration.V310.ConfigurationUpgrader.DefaultActiveDirectorySearchFilterMultipleForest.Equals(activeDirectorySearchFilter, StringComparison.OrdinalIgnoreCase) || Persistence.Configuration.V310.ConfigurationUpgrader.DefaultActiveDirectorySearchFilterSingleForest.Equals(activeDirectorySearchFilter, StringComparison.OrdinalIgnoreCase))
            {
                activeDirectorySearchFilter = null;
            }
            string activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            // These group restriction settings have no source value to copy, so they always start
            // unset.
            bool? isActiveDirectoryRestrictByGroupEnabled = null;
            string activeDirectoryRestrictedGroupDistinguishedName = null;
            string localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            bool? debugEnabled = previous.IsDebugEnabled;
            bool? debugTransportSecure = previous.IsDebugTransportSecure;
            // Maps the debug SIP authentication protocol. Only Kerberos and Ntlm are accepted, and
            // anything else throws.
            Model.SipAuthenticationProtocol? debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            bool? isGroupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;

            // The argument order here follows the order the values are read in above, with the two
            // group restriction values placed after the default domain.
            var ucmaAdaptor = new Model.UcmaAdaptorConfiguration(isAutoProvisioningEnabled, autoProvisioningApplicationId, serverVersion, serverName, serverPort, listenPort, certificate, isGroupChatAutoProvisioningEnabled, lookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled, activeDirectoryForestName, activeDirectoryServerName, useDefaultActiveDirectoryServerPort, activeDirectoryServerPort, useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext, activeDirectorySearchFilter, activeDirectoryDefaultDomain,
                isActiveDirectoryRestrictByGroupEnabled, activeDirectoryRestrictedGroupDistinguishedName, localPreferencesRepositoryDirectory, debugEnabled, debugTransportSecure, debugAuthenticationProtocol, isGroupChatSdkLoggingEnabled);

            return ucmaAdaptor;
        }

        /// <summary>
        /// Copies the Foundation API settings and maps the authentication method and HTTPS
        /// certificate. The super user and encryption key are passed through unchanged.
        /// </summary>
        private static Persistence.Configuration.V310.Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            Model.FoundationApiAuthenticationMethod? authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            Model.CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? useHttps = previous.UseHttps;
            string encryptionKey = previous.EncryptionKey;

            var foundationApiFeature = new Persistence.Configuration.V310.Model.FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, httpsCertificate, useHttps, encryptionKey);

            return foundationApiFeature;
        }

        /// <summary>
        /// Copies the mobile chat settings and maps three certificates, the BlackBerry 10 push
        /// connection type and the list of supported platforms.
        /// </summary>
        private static Persistence.Configuration.V310.Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(MobileChatFeatureConfiguration previous)
        {
            string hostname = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            int? webServicePort = previous.WebServicePort;
            int? fileServerPort = previous.FileServerPort;
            bool? securityEnabled = previous.SecurityEnabled;
            Model.CertificateSearchCriteria securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            // A null list stays null. Otherwise each entry is mapped, entries mapped to null are
            // removed and the rest are unwrapped. For example, [Android, BlackBerry, BlackBerry10]
            // becomes [Android, BlackBerry10], and [BlackBerry] becomes an empty list rather than
            // null. ToList runs the query right away, so an unlisted platform throws here, inside
            // UpgradeAsync's try block.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier != null).Select(identifier => identifier.Value).ToList();
            string blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            Model.CertificateSearchCriteria apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            // Only Bes and Bis are accepted, and a null value stays null.
            Model.BlackBerryPushConnectionType? blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
            string androidPushServiceUrl = previous.AndroidPushServiceUrl;
            bool? poolingEnabled = previous.PoolingEnabled;
            string poolingConnectionString = previous.PoolingConnectionString;
            bool? sessionExpirationEnabled = previous.SessionExpirationEnabled;
            int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;

            // The constructor takes blackBerry10MdsPushServiceUrl before supportedPlatforms, which
            // is not the order the values are read in above.
            var mobileChatFeature = new Persistence.Configuration.V310.Model.MobileChatFeatureConfiguration(hostname, socketServerPort, fileServerProxyBaseUrl, webServicePort, fileServerPort, securityEnabled, securityCertificate, blackBerry10MdsPushServiceUrl, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort,
                blackBerry10PushConnectionType, androidPushServiceUrl, poolingEnabled, poolingConnectionString, sessionExpirationEnabled, sessionExpirationTimeoutInterval);

            return mobileChatFeature;
        }

        /// <summary>
        /// Copies the SharePoint settings and maps only the single sign-on certificate. The
        /// authorized hosts collection goes to the constructor as it was read, with no per-item
        /// conversion.
        /// </summary>
        private static Persistence.Configuration.V310.Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(SharePointFeatureConfiguration previous)
        {
            int? port = previous.Port;
            Model.CertificateSearchCriteria singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            var authorizedHosts = previous.AuthorizedHosts;

            var sharePointFeature = new Persistence.Configuration.V310.Model.SharePointFeatureConfiguration(port, singleSignOnCertificate, authorizedHosts);

            return sharePointFeature;
        }

        /// <summary>
        /// Copies the web client settings and maps the authentication method, HTTPS certificate,
        /// theme and view. Each mapping can throw for an unlisted value.
        /// </summary>
        private static Persistence.Configuration.V310.Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(WebClientFeatureConfiguration previous)
        {
            Model.WebAuthenticationMethod? authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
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
            Model.CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? enableThreading = previous.EnableThreading;
            bool? enableProfilePictures = previous.EnableProfilePictures;
            bool? enableVersionSwitching = previous.EnableVersionSwitching;
            int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            string welcomeMessageText = previous.WelcomeMessageText;
            string welcomeMessageLink = previous.WelcomeMessageLink;
            Model.WebClientTheme? theme = UpgradeWebClientTheme(previous.Theme);
            Model.WebClientView? view = UpgradeWebClientView(previous.View);

            // The constructor takes logoutWhenIdle and idleTimeout last, even though they are read
            // right after longPollingTimeoutInSeconds. Keep the arguments matched by meaning when
            // editing.
            Persistence.Configuration.V310.Model.WebClientFeatureConfiguration webClientFeature = new Persistence.Configuration.V310.Model.WebClientFeatureConfiguration(authenticationMethod, chatRoomUserLimit, exampleUserName, savePreferenceIntervalInSeconds, longPollingTimeoutInSeconds, defaultUserName, useSso, helpUrl, splashScreenUrl, productName, platformName, useHttps, port,
                httpsCertificate, enableThreading, enableProfilePictures, enableVersionSwitching, sessionTimeoutInSeconds, welcomeMessageText, welcomeMessageLink, theme, view, logoutWhenIdle, idleTimeout);

            return webClientFeature;
        }

        /// <summary>
        /// Copies the add-in switch and passes the rewrite rules to the constructor as they were
        /// read, with no per-rule conversion.
        /// </summary>
        private static Persistence.Configuration.V310.Model.AddInsConfiguration UpgradeAddinsConfiguration(AddInsConfiguration previous)
        {
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;

            var addins = new Persistence.Configuration.V310.Model.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);

            return addins;
        }

        /// <summary>
        /// Uses "== null" rather than HasValue, but the check works the same way on a nullable
        /// enum. Only Ntlm and Windows are mapped, so any other value, such as an integer cast to
        /// the enum, reaches the throw.
        /// </summary>
        private static Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(WebAuthenticationMethod? authenticationMethod)
        {
            if (authenticationMethod == null)
            {
                return null;
            }

            switch (authenticationMethod)
            {
                case WebAuthenticationMethod.Ntlm:
                    return Model.WebAuthenticationMethod.Ntlm;
                case WebAuthenticationMethod.Windows:
                    return Model.WebAuthenticationMethod.Windows;
            }

            // Reached only when the switch matched no case. The ArgumentException makes
            // UpgradeAsync report UnrecognizedValue.
            throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
        }

        /// <summary>
        /// Maps all four logging levels by name. Null stays null, and any other value throws.
        /// </summary>
        private static Model.LoggingLevel? UpgradeLoggingLevel(LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                return null;
            }

            switch (loggingLevel)
            {
                case LoggingLevel.Error:
                    return Model.LoggingLevel.Error;
                case LoggingLevel.Info:
                    return Model.LoggingLevel.Info;
                case LoggingLevel.Warning:
                    return Model.LoggingLevel.Warning;
                case LoggingLevel.Verbose:
                    return Model.LoggingLevel.Verbose;
            }

            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Maps the four listed server versions by name. A missing value stays null, and any other
        /// value throws.
        /// </summary>
        private static Model.UcmaServerVersion? UpgradeUcmaServerVersion(UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }

            switch (ucmaServerVersion)
            {
                case UcmaServerVersion.Ocs2007R2:
                    return Model.UcmaServerVersion.Ocs2007R2;
                case UcmaServerVersion.Lync2010:
                    return Model.UcmaServerVersion.Lync2010;
                case UcmaServerVersion.Lync2013:
                    return Model.UcmaServerVersion.Lync2013;
                case UcmaServerVersion.SkypeForBusiness2015:
                    return Model.UcmaServerVersion.SkypeForBusiness2015;
            }

            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Maps the two SIP protocols by name. Null stays null, and any other value throws.
        /// </summary>
        private static Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }

            switch (sipAuthenticationProtocol)
            {
                case SipAuthenticationProtocol.Kerberos:
                    return Model.SipAuthenticationProtocol.Kerberos;
                case SipAuthenticationProtocol.Ntlm:
                    return Model.SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// Maps the two BlackBerry push connection types by name. Null stays null, and any other
        /// value throws.
        /// </summary>
        private static Model.BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            if (!blackBerryPushConnectionType.HasValue)
            {
                return null;
            }

            switch (blackBerryPushConnectionType)
            {
                case BlackBerryPushConnectionType.Bes:
                    return Model.BlackBerryPushConnectionType.Bes;
                case BlackBerryPushConnectionType.Bis:
                    return Model.BlackBerryPushConnectionType.Bis;
            }

            throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
        }

        /// <summary>
        /// A null criteria object maps to null. Otherwise the find value, find type, store location
        /// and store name are passed into a new V310 object with no checks or conversion.
        /// </summary>
        private static Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            return new Model.CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps Manual, Ntlm and Windows by name. Null stays null, and any other value throws.
        /// </summary>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }

            switch (foundationApiAuthenticationMethod)
            {
                case FoundationApiAuthenticationMethod.Manual:
                    return Model.FoundationApiAuthenticationMethod.Manual;
                case FoundationApiAuthenticationMethod.Ntlm:
                    return Model.FoundationApiAuthenticationMethod.Ntlm;
                case FoundationApiAuthenticationMethod.Windows:
                    return Model.FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// Takes a non-nullable value but returns a nullable one. Here a null result means the
        /// platform is dropped, so the caller filters it out instead of treating it as missing.
        /// </summary>
        private static Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case MobileChatPlatformIdentifier.Android:
                    return Model.MobileChatPlatformIdentifier.Android;
                case MobileChatPlatformIdentifier.Apple:
                    return Model.MobileChatPlatformIdentifier.Apple;
                case MobileChatPlatformIdentifier.BlackBerry:
                    // Plain BlackBerry has no V310 counterpart, so returning null removes it from
                    // the upgraded list, while BlackBerry10 carries over.
                    return null;
                case MobileChatPlatformIdentifier.BlackBerry10:
                    return Model.MobileChatPlatformIdentifier.BlackBerry10;
            }

            throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        /// <summary>
        /// Maps the Classic and Lync themes. Null stays null, and any other value throws.
        /// </summary>
        private static Model.WebClientTheme? UpgradeWebClientTheme(WebClientTheme? webClientTheme)
        {
            if (!webClientTheme.HasValue)
            {
                return null;
            }

            switch (webClientTheme)
            {
                case WebClientTheme.Classic:
                    return Model.WebClientTheme.Classic;
                case WebClientTheme.Lync:
                    return Model.WebClientTheme.Lync;
            }

            throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
        }

        /// <summary>
        /// Maps the Classic and Streams views. Null stays null, and any other value throws an
        /// ArgumentException, which UpgradeAsync reports as UnrecognizedValue.
        /// </summary>
        private static Model.WebClientView? UpgradeWebClientView(WebClientView? webClientView)
        {
            if (!webClientView.HasValue)
            {
                return null;
            }

            switch (webClientView)
            {
                case WebClientView.Classic:
                    return Model.WebClientView.Classic;
                case WebClientView.Streams:
                    return Model.WebClientView.Streams;
            }

            throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
        }
    }
}
