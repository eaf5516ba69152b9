/*
 * Converts a complete configuration bundle from the V171 model to the V172 model by rebuilding
 * each section (general, UCMA adaptor, Foundation API, mobile chat, web client and add-ins) with
 * the V172 constructors. Most values are copied unchanged. Enum values and certificate search
 * criteria go through small per-type mappers. A few settings are set or reset: the Active
 * Directory timeout gets a fixed default, the old default search filter becomes null, the web
 * service base path is fixed, and the mobile token signing certificate is chosen from other
 * certificates. The UCMA adaptor section is built before the mobile chat section because its
 * certificate is the last fallback there, and any failure is rethrown as a DataUpgradeException
 * tagged with a failure reason.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V171;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model;
using System.Threading.Tasks;
using AuthenticationMechanism = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model.AuthenticationMechanism;
using LoggingLevel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model.LoggingLevel;
using MobileChatPlatformIdentifier = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model.MobileChatPlatformIdentifier;
using SipAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model.SipAuthenticationProtocol;
using UcmaServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model.UcmaServerVersion;
using V171Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model;
using V172 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V172;
using V172Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172
{
    /// <summary>
    /// Upgrades configuration data from <see cref="V171"/> to <see cref="V172"/>.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V171.Model.ConfigurationBundle, V172.Model.ConfigurationBundle>
    {
        /// <summary>
        /// The stored Active Directory search filter is compared against this text, ignoring case.
        /// A match is dropped during the upgrade, so the V172 side receives null instead of this
        /// exact filter.
        /// </summary>
        private const string PreviousDefaultSearchFilterTemplate = "(|(&(objectCategory=person)(msRTCSIP-OriginatorSID={0}))(&(objectCategory=person)(objectSid={0})))";
        /// <summary>
        /// Every upgraded web client section gets this value as its web service base path, no
        /// matter what the V171 section contains.
        /// </summary>
        private const string PreviousDefaultWebServiceBasePath = "vNext";
        /// <summary>
        /// Every upgraded UCMA adaptor section gets this Active Directory timeout, because the
        /// upgrade never reads a timeout from the previous configuration.
        /// </summary>
        private const int DefaultActiveDirectoryTimeout = 30;

        /// <summary>
        /// Builds all six sections synchronously and wraps the result in a task. Because the method
        /// is not marked async, a DataUpgradeException is thrown straight to the caller at call
        /// time rather than being stored in a faulted task.
        /// </summary>
        public Task<V172Model.ConfigurationBundle> UpgradeAsync(V171.Model.ConfigurationBundle previous)
        {
            try
            {
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                // Takes the already upgraded V172 UCMA adaptor section rather than the V171 one,
                // so this call must stay after the UCMA adaptor upgrade. That section's
                // certificate is the last fallback for the mobile token signing certificate.
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature, ucmaAdaptor);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);
                // The constructor takes the sections in a different order than they are built
                // above (Foundation API first). Check parameter positions against the V172
                // constructor when adding a section.
                var upgraded = new V172Model.ConfigurationBundle(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature, webClientFeature, addIns);
                // Task.FromResult returns an already completed task; no part of the upgrade is
                // deferred.
                return Task.FromResult(upgraded);
            }
            catch (ArgumentException ex)
            {
                // The enum translations signal values they cannot map by throwing
                // ArgumentException, so this branch reports UnrecognizedValue and keeps the
                // original as the inner exception. ArgumentNullException derives from
                // ArgumentException, so it would also be reported here.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", ex, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception ex)
            {
                // Any other failure is reported as Unknown, for example a NullReferenceException
                // when previous or one of its sections is null.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", ex, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies every general setting unchanged except the logging level, which is translated to
        /// the V172 enum. The license token and proxy settings pass through as they are.
        /// </summary>
        private static V172Model.GeneralConfiguration UpgradeGeneralConfiguration(V171.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            // A null level stays null. An unknown level throws ArgumentException, which
            // UpgradeAsync reports as UnrecognizedValue.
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

            // The V172 constructor takes its arguments in a different order than they are read
            // above: logging level comes before log file location, and upload size comes before
            // the messaging flags. Any reordering here must follow the constructor's parameter
            // list.
            var upgraded = new V172Model.GeneralConfiguration(loggingLevel, logFileLocation, infoServicePort, maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb, isInstantMessagingDisabled, isComposingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken, isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList);
            return upgraded;
        }

        /// <summary>
        /// Mostly a straight copy. The changes are the translated server version and SIP protocol
        /// enums, the rebuilt certificate criteria, the fixed Active Directory timeout and the
        /// clearing of the old default search filter.
        /// </summary>
        private static V172Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V171.Model.UcmaAdaptorConfiguration previous)
        {
            // Gathering previous values that are still used
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            var ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var isDebugTransportSecure = previous.IsDebugTransportSecure;
            var lookupServerAddress = previous.LookupServerAddress;
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var isDebugEnabled = previous.IsDebugEnabled;
            var ucmaCertificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var listenPort = previous.ListenPort;
            var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var activeDirectoryForestName = previous.ActiveDirectoryForestName;
            var activeDirectoryServerName = previous.ActiveDirectoryServerName;
            var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            // Not read from previous; every upgraded configuration starts with the class default.
            var activeDirectoryTimeout = DefaultActiveDirectoryTimeout;
            var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;

            // A filter equal to the old default, compared ordinally and ignoring case, becomes
            // null; any other text is kept verbatim. For example, the same filter written with
            // OBJECTCATEGORY in upper case still matches and is cleared, while the default with
            // one extra clause added is kept. A null filter never equals the constant, so it stays
            // null.
            var activeDirectorySearchFilter = string.Equals(previous.ActiveDirectorySearchFilter, PreviousDefaultSearchFilterTemplate, StringComparison.OrdinalIgnoreCase) ? null : previous.ActiveDirectorySearchFilter;

            var localPreferencesRepositoryDir = previous.LocalPreferencesRepositoryDirectory;
            var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            var isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            var activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            var localServerHostname = previous.LocalServerHostname;
            var isConversationHistoryEnabled = previous.IsConversationHistoryEnabled;

            // The constructor parameter order differs from the read order above. For example,
            // server version comes before server name, and listen port comes before the
            // certificate. Check positions against the V172 constructor when editing.
            var upgraded = new V172Model.UcmaAdaptorConfiguration(isAutoProvisioningEnabled, autoProvisioningApplicationId, ucmaServerVersion, serverName, serverPort, listenPort, ucmaCertificate, isGroupChatAutoProvisioningEnabled, lookupServerAddress, isActiveDirectoryAutodiscoveryEnabled, activeDirectoryForestName, activeDirectoryServerName, useDefaultActiveDirectoryServerPort, activeDirectoryServerPort, activeDirectoryTimeout, useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext, activeDirectorySearchFilter, activeDirectoryDefaultDomain, isActiveDirectoryRestrictByGroupMembershipEnabled, activeDirectoryRestrictedGroupDistinguishedName, localPreferencesRepositoryDir, localServerHostname, isDebugEnabled, isDebugTransportSecure, debugAuthenticationProtocol, groupChatSdkLoggingEnabled, isConversationHistoryEnabled);
            return upgraded;
        }

        /// <summary>
        /// Copies the Foundation API settings, translating the authentication method and rebuilding
        /// the HTTPS certificate criteria. The super user, port, HTTPS flag and encryption key pass
        /// through unchanged.
        /// </summary>
        private static V172Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V171.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var foundationApiAuthenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var retainHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            var upgraded = new V172Model.FoundationApiFeatureConfiguration(superUser, foundationApiAuthenticationMethod, port, httpsCertificate, retainHttps, encryptionKey);
            return upgraded;
        }

        /// <summary>
        /// Needs the V172 UCMA adaptor section only for its certificate, which is the final
        /// fallback when choosing the token signing certificate.
        /// </summary>
        private static V172Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V171.Model.MobileChatFeatureConfiguration previous, V172Model.UcmaAdaptorConfiguration ucmaAdaptorConfiguration)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            // The previous format had no separate session service proxy URL, so it starts out
            // equal to the file server proxy URL.
            var sessionServiceProxyBaseUrl = fileServerProxyBaseUrl;
            var sessionServicePort = previous.SessionServicePort;
            var socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            var identificationServicePort = previous.IdentificationServicePort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            var isLongpollingEnabled = previous.IsLongpollingEnabled;
            // Falls back in order: session service certificate, then identification service
            // certificate, then the UCMA adaptor certificate. For example, with no session service
            // certificate but an identification certificate set, the identification certificate is
            // used. If all three are null, the result is null.
            var tokenSigningCertificate = UpgradeMobileAuthenticationTokenSigningCertificate(sessionServiceCertificate, identificationServiceCertificate, ucmaAdaptorConfiguration.Certificate);
            // A null platform list stays null. ToList runs the translation immediately, inside
            // UpgradeAsync's try block, so an unknown platform throws ArgumentException there and
            // is reported as UnrecognizedValue.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            var sessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;

            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

            var upgraded = new V172Model.MobileChatFeatureConfiguration(hostname, socketServerPort, fileServerProxyBaseUrl, sessionServiceProxyBaseUrl, identificationServicePort, sessionServicePort, socketServerSecurityEnabled, socketServerCertificate, identificationServiceSecurityEnabled, identificationServiceCertificate, sessionServiceOverrideConfiguration, sessionServiceSecurityEnabled, sessionServiceCertificate, tokenSigningCertificate, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort, isApnsCertificateRevocationCheckDisabled, isLongpollingEnabled, androidPushServiceUrl, poolingEnabled, poolingConnectionString, sessionExpirationEnabled, sessionExpirationTimeoutInterval, copyPasteDisabled, notificationMessagePreviewDisabled, notificationConversationInformationDisabled);
            return upgraded;
        }

        /// <summary>
        /// Copies the web client section, translating the authentication mechanism list and the
        /// Windows authentication protocol, rebuilding both certificate criteria and adding the
        /// fixed web service base path.
        /// </summary>
        private static V172Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V171.Model.WebClientFeatureConfiguration previous)
        {
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            var useHttps = previous.UseHttps;
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            // A null list stays null. Otherwise each entry is translated, and a single unknown
            // entry aborts the whole upgrade.
            var authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            var windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            var authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            var logOffRedirectUrl = previous.LogOffRedirectUrl;
            var authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            var isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;

            // The base path is the last constructor argument and comes from the class constant,
            // not from previous.
            var upgraded = new V172Model.WebClientFeatureConfiguration(longPollingTimeoutInSeconds, useHttps, port, httpsCertificate, sessionTimeoutInSeconds, authenticationMechanisms, windowsAuthenticationProtocol, preAuthenticatedHttpHeaderName, authenticationTokenSigningCertificate, logOffRedirectUrl, authenticationFailureRedirectUrl, isAuthenticationMechanismSelectionEnabled, PreviousDefaultWebServiceBasePath);
            return upgraded;
        }

        /// <summary>
        /// Passes the add-ins switch and rewrite rules to the V172 constructor without any
        /// translation.
        /// </summary>
        private static V172Model.AddInsConfiguration UpgradeAddinsConfiguration(V171.Model.AddInsConfiguration previous)
        {
            // Gathering previous values that are still used
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;

            var upgraded = new V172Model.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
            return upgraded;
        }

        /// <summary>
        /// Returns the first non-null criteria of the three, in parameter order.
        /// UpgradeMobileChatFeatureConfiguration passes the session service certificate as the
        /// first argument, the identification service certificate second and the UCMA adaptor
        /// certificate last.
        /// </summary>
        private static V172Model.CertificateSearchCriteria UpgradeMobileAuthenticationTokenSigningCertificate(V172Model.CertificateSearchCriteria httpsCertificate, V172Model.CertificateSearchCriteria identificationServiceHttpsCertificate, V172Model.CertificateSearchCriteria ucmaCertificate)
        {
            return httpsCertificate ?? identificationServiceHttpsCertificate ?? ucmaCertificate;
        }

        /// <summary>
        /// Translates each V171 level to the V172 level of the same name. Null maps to null before
        /// the switch. Any other value, such as an integer cast to the enum with no named member,
        /// throws ArgumentException.
        /// </summary>
        private static V172Model.LoggingLevel? UpgradeLoggingLevel(LoggingLevel? loggingLevel)
        {
            if (loggingLevel == null) return null;

            return loggingLevel switch
            {
                LoggingLevel.Error => V172.Model.LoggingLevel.Error,
                LoggingLevel.Info => V172.Model.LoggingLevel.Info,
                LoggingLevel.Verbose => V172.Model.LoggingLevel.Verbose,
                LoggingLevel.Warning => V172.Model.LoggingLevel.Warning,
                _ => throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'."),
            };
        }

        /// <summary>
        /// Follows the same pattern as the logging level: null passes through, the four known
        /// server versions map by name, and anything else throws ArgumentException for UpgradeAsync
        /// to report as UnrecognizedValue.
        /// </summary>
        private static V172Model.UcmaServerVersion? UpgradeUcmaServerVersion(UcmaServerVersion? ucmaServerVersion)
        {
            if (ucmaServerVersion == null) return null;

            return ucmaServerVersion switch
            {
                UcmaServerVersion.Ocs2007R2 => V172.Model.UcmaServerVersion.Ocs2007R2,
                UcmaServerVersion.Lync2010 => V172.Model.UcmaServerVersion.Lync2010,
                UcmaServerVersion.Lync2013 => V172.Model.UcmaServerVersion.Lync2013,
                UcmaServerVersion.SkypeForBusiness2015 => V172.Model.UcmaServerVersion.SkypeForBusiness2015,
                _ => throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'."),
            };
        }

        /// <summary>
        /// Null passes through, and Kerberos and Ntlm map by name. Any other value throws
        /// ArgumentException, whose message calls the value a web authentication method.
        /// </summary>
        private static V172Model.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(V171.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (windowsAuthenticationProtocol == null) return null;

            return windowsAuthenticationProtocol switch
            {
                V171.Model.WindowsAuthenticationProtocol.Kerberos => V172.Model.WindowsAuthenticationProtocol.Kerberos,
                V171.Model.WindowsAuthenticationProtocol.Ntlm => V172.Model.WindowsAuthenticationProtocol.Ntlm,
                _ => throw new ArgumentException($"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol."),
            };
        }

        /// <summary>
        /// Translates each mechanism and builds a list immediately, so an unknown mechanism throws
        /// while still inside UpgradeAsync's try block rather than later when the result is
        /// enumerated. A null input returns null, and an empty input gives an empty list.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<V172.Model.AuthenticationMechanism> UpgradeAuthenticationMechanisms(System.Collections.Generic.IEnumerable<AuthenticationMechanism> authenticationMechanisms)
            => authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();

        /// <summary>
        /// The parameter is not nullable, so there is no null check. The three known mechanisms map
        /// by name, and anything else throws ArgumentException.
        /// </summary>
        private static V172.Model.AuthenticationMechanism UpgradeAuthenticationMechanism(AuthenticationMechanism authenticationMechanism)
        {
            return authenticationMechanism switch
            {
                AuthenticationMechanism.Password => V172.Model.AuthenticationMechanism.Password,
                AuthenticationMechanism.PreAuthenticatedHttpHeader => V172.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader,
                AuthenticationMechanism.Windows => V172.Model.AuthenticationMechanism.Windows,
                _ => throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'."),
            };
        }

        /// <summary>
        /// Used for the UCMA debug authentication protocol. Null passes through, only Kerberos and
        /// Ntlm are accepted, and any other value throws ArgumentException.
        /// </summary>
        private static V172.Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null) return null;

            return sipAuthenticationProtocol switch
            {
                SipAuthenticationProtocol.Kerberos => V172.Model.SipAuthenticationProtocol.Kerberos,
                SipAuthenticationProtocol.Ntlm => V172.Model.SipAuthenticationProtocol.Ntlm,
                _ => throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'."),
            };
        }

        /// <summary>
        /// Builds a new V172 criteria object from the four search fields: find value, find type,
        /// store location and store name. Null criteria stay null, which lets the token signing
        /// fallback move on to the next certificate.
        /// </summary>
        private static V172.Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(V171.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null) return null;

            return new V172.Model.CertificateSearchCriteria(findValue: certificateSearchCriteria.FindValue, findType: certificateSearchCriteria.FindType, storeLocation: certificateSearchCriteria.StoreLocation, storeName: certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Null passes through, and Manual, Ntlm and Windows map by name. Any other value throws
        /// ArgumentException, reported by UpgradeAsync as UnrecognizedValue.
        /// </summary>
        private static V172Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V171Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null) return null;

            return foundationApiAuthenticationMethod switch
            {
                V171Model.FoundationApiAuthenticationMethod.Manual => V172Model.FoundationApiAuthenticationMethod.Manual,
                V171Model.FoundationApiAuthenticationMethod.Ntlm => V172Model.FoundationApiAuthenticationMethod.Ntlm,
                V171Model.FoundationApiAuthenticationMethod.Windows => V172Model.FoundationApiAuthenticationMethod.Windows,
                _ => throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'."),
            };
        }

        /// <summary>
        /// Takes a non-nullable value but returns a nullable one, matching the HasValue and Value
        /// steps of the Select chain in UpgradeMobileChatFeatureConfiguration. For the two known
        /// platforms it returns a value; for anything else it throws.
        /// </summary>
        private static V172Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V171.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            return mobileChatPlatformIdentifier switch
            {
                V171.Model.MobileChatPlatformIdentifier.Android => V172.Model.MobileChatPlatformIdentifier.Android,
                V171.Model.MobileChatPlatformIdentifier.Apple => V172.Model.MobileChatPlatformIdentifier.Apple,
                _ => throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'."),
            };
        }
    }
}
