/*
 * Converts a stored configuration bundle from the V164 model types into the V167 model types by
 * rebuilding each of its six sections and assembling a new bundle. UpgradeAsync drives the work:
 * it calls one private upgrade method per section. Those methods copy most values as they are and
 * route enum-typed and certificate values through small mapping helpers. The enum helpers map each
 * member by name and pass null through. They throw ArgumentException for any value they do not
 * list, which UpgradeAsync reports as a DataUpgradeException tagged UnrecognizedValue; every other
 * failure is tagged Unknown. Apart from type conversion, the only value altered is the Android
 * push service URL, which is cleared to null when it exactly equals the class constant.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model;
using PredecessorHostData = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.ConfigurationBundle;
using CurrentHostData = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.ConfigurationBundle;
using PredecessorAddInsConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.AddInsConfiguration;
using PredecessorCertificateSearchCriteria = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.CertificateSearchCriteria;
using PredecessorFoundationApiAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.FoundationApiAuthenticationMethod;
using PredecessorFoundationApiFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.FoundationApiFeatureConfiguration;
using PredecessorGeneralConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.GeneralConfiguration;
using PredecessorLoggingLevel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.LoggingLevel;
using PredecessorMobileChatFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.MobileChatFeatureConfiguration;
using PredecessorMobileChatPlatformIdentifier = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.MobileChatPlatformIdentifier;
using PredecessorSipAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.SipAuthenticationProtocol;
using PredecessorUcmaAdaptorConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.UcmaAdaptorConfiguration;
using PredecessorUcmaServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.UcmaServerVersion;
using PredecessorWebAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.WebAuthenticationMethod;
using PredecessorWebClientFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.WebClientFeatureConfiguration;
using PredecessorWebClientTheme = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.WebClientTheme;
using PredecessorWebClientView = CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model.WebClientView;
using CurrentAddInsConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.AddInsConfiguration;
using CurrentCertificateSearchCriteria = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.CertificateSearchCriteria;
using CurrentFoundationApiAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.FoundationApiAuthenticationMethod;
using CurrentFoundationApiFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.FoundationApiFeatureConfiguration;
using CurrentGeneralConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.GeneralConfiguration;
using CurrentLoggingLevel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.LoggingLevel;
using CurrentMobileChatFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.MobileChatFeatureConfiguration;
using CurrentMobileChatPlatformIdentifier = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.MobileChatPlatformIdentifier;
using CurrentSipAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.SipAuthenticationProtocol;
using CurrentUcmaAdaptorConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.UcmaAdaptorConfiguration;
using CurrentUcmaServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.UcmaServerVersion;
using CurrentWebAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebAuthenticationMethod;
using CurrentWebClientFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebClientFeatureConfiguration;
using CurrentWebClientTheme = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebClientTheme;
using CurrentWebClientView = CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model.WebClientView;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167
{
    /// <summary>
    /// Holds no state beyond one constant, and every method except UpgradeAsync is static, so one
    /// instance can run any number of upgrades. Through the interface it takes a V164 bundle and
    /// produces a V167 bundle.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<PredecessorHostData, CurrentHostData>
    {
        /// <summary>
        /// Exact value that UpgradeMobileChatFeatureConfiguration compares the stored Android push
        /// service URL against. A match is dropped to null in the upgraded bundle, and any other
        /// value is kept.
        /// </summary>
        private const string AndroidGcmPushConnectionUrl = "https://android.googleapis.com/gcm/send";

        /// <summary>
        /// Does all of its work synchronously and returns an already completed task. Because the
        /// method is not marked async, exceptions leave it directly to the caller instead of being
        /// stored in the returned task. A null bundle fails on the first property read with
        /// NullReferenceException, which is reported as Unknown.
        /// </summary>
        public Task<CurrentHostData> UpgradeAsync(PredecessorHostData previous)
        {
            // The try covers every section upgrade and the final constructor call, so any failure
            // in the chain surfaces as a single DataUpgradeException that keeps the original as
            // its inner exception.
            try
            {
                // Sections are upgraded one after another, and the first one that throws stops the
                // rest, so no partially upgraded bundle is ever returned.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);
                // Arguments are positional, and the bundle constructor takes the foundation API
                // section first rather than in the order computed above. Keep this call aligned
                // with the constructor's parameter list when adding a section.
                var upgraded = new CurrentHostData(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature, webClientFeature, addIns);
                return Task.FromResult(upgraded);
            }
            catch (ArgumentException e)
            {
                // The enum helpers signal an unlisted value with ArgumentException. This clause
                // also catches its subclasses, such as ArgumentNullException and
                // ArgumentOutOfRangeException, so those are reported as UnrecognizedValue too. The
                // general Exception clause must stay after this one, since C# rejects a catch
                // clause that an earlier clause makes unreachable.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Anything else is reported as Unknown, with the original kept as the inner
                // exception. For example, a missing section object causes a NullReferenceException
                // when its properties are read.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general section field by field. Only the logging level needs conversion, and
        /// a null logging level stays null.
        /// </summary>
        private static CurrentGeneralConfiguration UpgradeGeneralConfiguration(PredecessorGeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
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
            var isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            var useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            var proxyAddress = previous.ProxyAddress;
            var proxyBypassList = previous.ProxyBypassList;
            // The constructor order differs from the read order above: the logging level comes
            // before the log file location, and the upload size limit comes before the messaging
            // flags. Match the arguments to the parameters by position, not by the sequence of the
            // locals.
            var upgraded = new CurrentGeneralConfiguration(loggingLevel, logFileLocation, infoServicePort, maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb, isInstantMessagingDisabled, isComposingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken, isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList);
            return upgraded;
        }

        /// <summary>
        /// Copies the UCMA adaptor section and converts three values. The server version and the
        /// debug SIP authentication protocol go through enum helpers, and the certificate criteria
        /// become a new current-model object.
        /// </summary>
        private static CurrentUcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(PredecessorUcmaAdaptorConfiguration previous)
        {
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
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
            // Several values move position here. The server version comes before the server name,
            // the default domain and group restriction settings come before the preferences
            // directory, and the group chat SDK logging flag is last.
            var upgraded = new CurrentUcmaAdaptorConfiguration(isAutoProvisioningEnabled, autoProvisioningApplicationId, serverVersion, serverName, serverPort, listenPort, certificate, isGroupChatAutoProvisioningEnabled, lookupServerAddress, isActiveDirectoryAutodiscoveryEnabled, activeDirectoryForestName, activeDirectoryServerName, useDefaultActiveDirectoryServerPort, activeDirectoryServerPort, useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext, activeDirectorySearchFilter, activeDirectoryDefaultDomain, isActiveDirectoryRestrictByGroupMembershipEnabled, activeDirectoryRestrictedGroupDistinguishedName, localPreferencesRepositoryDirectory, localServerHostname, isDebugEnabled, isDebugTransportSecure, debugAuthenticationProtocol, groupChatSdkLoggingEnabled);
            return upgraded;
        }

        /// <summary>
        /// Copies the foundation API section. The authentication method is mapped by name and the
        /// HTTPS certificate criteria are rebuilt, and null stays null in both cases.
        /// </summary>
        private static CurrentFoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(PredecessorFoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var certificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;
            var upgraded = new CurrentFoundationApiFeatureConfiguration(superUser, authenticationMethod, port, certificate, useHttps, encryptionKey);
            return upgraded;
        }

        /// <summary>
        /// Copies the mobile chat section. Four certificate criteria are rebuilt, the platform list
        /// is converted element by element, and the Android push URL is cleared when it matches the
        /// constant. All other values are taken as they are.
        /// </summary>
        private static CurrentMobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(PredecessorMobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var sessionServicePort = previous.SessionServicePort;
            var socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            var identificationServicePort = previous.IdentificationServicePort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            var isLongpollingEnabled = previous.IsLongpollingEnabled;
            // A null platform list stays null because of the null-conditional operator, and an
            // empty list gives an empty list. Order and duplicates are kept: Apple, Android, Apple
            // becomes the same three current-model values. ToList runs the mapping right here,
            // inside the try block of UpgradeAsync, so any platform other than Android or Apple
            // throws ArgumentException and aborts the whole upgrade instead of dropping that
            // entry.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            // Ordinal comparison is exact and case-sensitive. A stored URL equal to the constant
            // becomes null, while one that differs only in letter case or by a trailing slash is
            // kept unchanged. A null stored URL compares unequal and so stays null.
            var androidPushServiceUrl = string.Equals(previous.AndroidPushServiceUrl, AndroidGcmPushConnectionUrl, StringComparison.Ordinal) ? null : previous.AndroidPushServiceUrl;
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            var sessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;
            // The current constructor orders these values differently from the reads above, for
            // example the identification service port before the session service port, so check
            // each position when changing the list.
            var upgraded = new CurrentMobileChatFeatureConfiguration(hostname, socketServerPort, fileServerProxyBaseUrl, identificationServicePort, sessionServicePort, socketServerSecurityEnabled, socketServerCertificate, identificationServiceSecurityEnabled, identificationServiceCertificate, sessionServiceOverrideConfiguration, sessionServiceSecurityEnabled, sessionServiceCertificate, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort, isApnsCertificateRevocationCheckDisabled, isLongpollingEnabled, androidPushServiceUrl, poolingEnabled, poolingConnectionString, sessionExpirationEnabled, sessionExpirationTimeoutInterval, copyPasteDisabled, notificationMessagePreviewDisabled, notificationConversationInformationDisabled);
            return upgraded;
        }

        /// <summary>
        /// Copies the web client section. The authentication method, theme and view go through
        /// their enum helpers, and the HTTPS certificate criteria are rebuilt.
        /// </summary>
        private static CurrentWebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(PredecessorWebClientFeatureConfiguration previous)
        {
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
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
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);
            // The logout-when-idle flag and the idle timeout are the last two constructor
            // arguments, even though they are read partway through the list above.
            var upgraded = new CurrentWebClientFeatureConfiguration(authenticationMethod, chatRoomUserLimit, exampleUserName, savePreferenceIntervalInSeconds, longPollingTimeoutInSeconds, defaultUserName, useSso, helpUrl, splashScreenUrl, productName, platformName, useHttps, port, httpsCertificate, enableThreading, enableProfilePictures, enableVersionSwitching, sessionTimeoutInSeconds, welcomeMessageText, welcomeMessageLink, theme, view, logoutWhenIdle, idleTimeout);
            return upgraded;
        }

        /// <summary>
        /// Copies the add-ins section without conversion: the enabled flag and the rewrite rules go
        /// straight to the current constructor.
        /// </summary>
        private static CurrentAddInsConfiguration UpgradeAddinsConfiguration(PredecessorAddInsConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;
            var upgraded = new CurrentAddInsConfiguration(areAddinsEnabled, addinRewriteRules);
            return upgraded;
        }

        /// <summary>
        /// Maps a web authentication method by name. Null returns null before the switch. A value
        /// that matches neither listed member, such as an integer cast to the enum, leaves the
        /// switch and throws.
        /// </summary>
        private static CurrentWebAuthenticationMethod? UpgradeWebAuthenticationMethod(PredecessorWebAuthenticationMethod? authenticationMethod)
        {
            if (authenticationMethod == null) return null;
            switch (authenticationMethod)
            {
                case PredecessorWebAuthenticationMethod.Ntlm: return CurrentWebAuthenticationMethod.Ntlm;
                case PredecessorWebAuthenticationMethod.Windows: return CurrentWebAuthenticationMethod.Windows;
            }
            // Reaching this line means the value is not one of the listed members. The message
            // embeds the value, and an undefined enum value formats as its number.
            throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
        }

        /// <summary>
        /// Mapping each logging level by member rather than by numeric cast keeps the result
        /// correct even if the two enums number their members differently. Null passes through as
        /// null, and an unlisted value throws ArgumentException, which UpgradeAsync reports as
        /// UnrecognizedValue.
        /// </summary>
        private static CurrentLoggingLevel? UpgradeLoggingLevel(PredecessorLoggingLevel? loggingLevel)
        {
            if (loggingLevel == null) return null;
            switch (loggingLevel)
            {
                case PredecessorLoggingLevel.Error: return CurrentLoggingLevel.Error;
                case PredecessorLoggingLevel.Info: return CurrentLoggingLevel.Info;
                case PredecessorLoggingLevel.Verbose: return CurrentLoggingLevel.Verbose;
                case PredecessorLoggingLevel.Warning: return CurrentLoggingLevel.Warning;
            }
            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Accepts exactly the four listed server versions. Null passes through, and any other
        /// value throws ArgumentException.
        /// </summary>
        private static CurrentUcmaServerVersion? UpgradeUcmaServerVersion(PredecessorUcmaServerVersion? ucmaServerVersion)
        {
            if (ucmaServerVersion == null) return null;
            switch (ucmaServerVersion)
            {
                case PredecessorUcmaServerVersion.Ocs2007R2: return CurrentUcmaServerVersion.Ocs2007R2;
                case PredecessorUcmaServerVersion.Lync2010: return CurrentUcmaServerVersion.Lync2010;
                case PredecessorUcmaServerVersion.Lync2013: return CurrentUcmaServerVersion.Lync2013;
                case PredecessorUcmaServerVersion.SkypeForBusiness2015: return CurrentUcmaServerVersion.SkypeForBusiness2015;
            }
            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Maps the debug SIP authentication protocol. Only Kerberos and Ntlm are accepted, null
        /// stays null, and anything else throws ArgumentException.
        /// </summary>
        private static CurrentSipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(PredecessorSipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null) return null;
            switch (sipAuthenticationProtocol)
            {
                case PredecessorSipAuthenticationProtocol.Kerberos: return CurrentSipAuthenticationProtocol.Kerberos;
                case PredecessorSipAuthenticationProtocol.Ntlm: return CurrentSipAuthenticationProtocol.Ntlm;
            }
            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// Builds a new current-model criteria object from the four predecessor properties, passed
        /// in this order: find value, find type, store location, store name. Unlike the enum
        /// helpers, it does no validation of its own.
        /// </summary>
        private static CurrentCertificateSearchCriteria UpgradeCertificateSearchCriteria(PredecessorCertificateSearchCriteria certificateSearchCriteria)
        {
            // Null criteria return null instead of throwing, so each caller can pass optional
            // certificate properties to this method directly.
            if (certificateSearchCriteria == null) return null;
            var upgraded = new CurrentCertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
            return upgraded;
        }

        /// <summary>
        /// Maps the foundation API authentication method. Manual, Ntlm and Windows are the only
        /// accepted members, null stays null, and any other value throws ArgumentException.
        /// </summary>
        private static CurrentFoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(PredecessorFoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null) return null;
            switch (foundationApiAuthenticationMethod)
            {
                case PredecessorFoundationApiAuthenticationMethod.Manual: return CurrentFoundationApiAuthenticationMethod.Manual;
                case PredecessorFoundationApiAuthenticationMethod.Ntlm: return CurrentFoundationApiAuthenticationMethod.Ntlm;
                case PredecessorFoundationApiAuthenticationMethod.Windows: return CurrentFoundationApiAuthenticationMethod.Windows;
            }
            throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// Unlike the other helpers, this one takes a non-nullable value, matching the element type
        /// of the platform list it is applied to. It returns a nullable value, which the caller
        /// filters on HasValue and unwraps with Value.
        /// </summary>
        private static CurrentMobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(PredecessorMobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case PredecessorMobileChatPlatformIdentifier.Android: return CurrentMobileChatPlatformIdentifier.Android;
                case PredecessorMobileChatPlatformIdentifier.Apple: return CurrentMobileChatPlatformIdentifier.Apple;
            }
            // Reached for any platform other than Android or Apple. Because this runs while the
            // caller's list is being built, one bad entry fails the whole upgrade.
            throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        /// <summary>
        /// Maps the web client theme, either Classic or Lync. Null stays null, and any other value
        /// throws ArgumentException.
        /// </summary>
        private static CurrentWebClientTheme? UpgradeWebClientTheme(PredecessorWebClientTheme? webClientTheme)
        {
            if (webClientTheme == null) return null;
            switch (webClientTheme)
            {
                case PredecessorWebClientTheme.Classic: return CurrentWebClientTheme.Classic;
                case PredecessorWebClientTheme.Lync: return CurrentWebClientTheme.Lync;
            }
            throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
        }

        /// <summary>
        /// Maps the web client view, either Classic or Streams. Null stays null, and any other
        /// value throws ArgumentException, which is reported the same way as in the other helpers.
        /// </summary>
        private static CurrentWebClientView? UpgradeWebClientView(PredecessorWebClientView? webClientView)
        {
            if (webClientView == null) return null;
            switch (webClientView)
            {
                case PredecessorWebClientView.Classic: return CurrentWebClientView.Classic;
                case PredecessorWebClientView.Streams: return CurrentWebClientView.Streams;
            }
            throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
        }
    }
}
