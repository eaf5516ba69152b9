/*
 * Upgrades a stored V172 configuration bundle to the V173 model, one section at a time.
 * UpgradeAsync calls one private method for each section: general, UCMA adaptor, Foundation API,
 * mobile chat, web client and add-ins. Each section method copies most values across as read and
 * sends enum and certificate values through small mapper methods. The enum mappers return null for
 * null input and throw ArgumentException for any value they have no case for. UpgradeAsync turns
 * that exception into a DataUpgradeException tagged UnrecognizedValue, and any other failure into
 * one tagged Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173
{
    /// <summary>
    /// Implements the V172-to-V173 step of IUpgrader. The class has no fields and all helpers are
    /// static, so no state carries over from one UpgradeAsync call to the next.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V172.Model.ConfigurationBundle, Configuration.V173.Model.ConfigurationBundle>
    {
        /// <summary>
        /// Does the whole upgrade synchronously and wraps the finished bundle in an
        /// already-completed task. The method is not async, so the DataUpgradeExceptions below are
        /// thrown straight to the caller at the call, not stored in the returned task. A null
        /// previous bundle fails on its first property access with a NullReferenceException, which
        /// reaches the generic catch and is reported as Unknown.
        /// </summary>
        public Task<Configuration.V173.Model.ConfigurationBundle> UpgradeAsync(V172.Model.ConfigurationBundle previous)
        {
            try
            {
                // Sections are upgraded in this order, and the first one that throws stops the
                // rest. For example, an unknown logging level in General is reported even if a
                // later section also holds a bad value.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdapter = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addins = UpgradeAddinsConfiguration(previous.AddIns);

                // The V173 constructor takes the sections in a different order from the one they
                // are built in above. The arguments are positional, so keep them matched to that
                // signature when a section is added.
                var upgrade = new Configuration.V173.Model.ConfigurationBundle(foundationApiFeature, general, ucmaAdapter, mobileChatFeature, webClientFeature, addins);
                return Task.FromResult(upgrade);
            }
            catch (ArgumentException e)
            {
                // Catches ArgumentException and its subclasses, such as ArgumentNullException,
                // from anywhere in the try, not only from the mappers below. This clause has to
                // stay before the general one, because C# rejects a specific catch that follows a
                // catch of a base type.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception e)
            {
                // Any other failure, including a NullReferenceException from a null section, is
                // tagged Unknown. The original exception is kept as the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", e, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Maps the general section. The logging level goes through its enum mapper and the
        /// modality list is rebuilt; every other value is passed on as read, so nulls stay null.
        /// </summary>
        private static GeneralConfiguration UpgradeGeneralConfiguration(V172.Model.GeneralConfiguration previous)
        {
            var infoServicePortDefaulted = previous.InfoServicePort;
            var logFileLocationDefaulted = previous.LogFileLocation;
            var loggingLevelDefaulted = UpgradeLoggingLevel(previous.LoggingLevel);
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            // V173 stores the enabled modalities as a list, while V172 had a flag that disabled
            // instant messaging. Group chat is put in unconditionally, so the list is never empty.
            var enabledSupportedModalities = new List<SupportedModalitiesIdentifier> { SupportedModalitiesIdentifier.GroupChat };

            // Instant messaging stays enabled unless the old flag is explicitly true. Null gives
            // [GroupChat, InstantMessaging], false gives the same, and true gives [GroupChat]
            // alone.
            if (previous.IsInstantMessagingDisabled == null || !previous.IsInstantMessagingDisabled.Value)
            {
                enabledSupportedModalities.Add(SupportedModalitiesIdentifier.InstantMessaging);
            }

            var maximumConcurrentDownloadCount = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploadCount = previous.MaximumConcurrentUploads;
            var maxiumMessageLengthDefaulted = previous.MaximumMessageLength;
            var maximumStoryLengthDefaulted = previous.MaximumStoryLength;
            var maximumUploadFileSizeDefaulted = previous.MaximumUploadFileSizeInKb;
            var licenseTokenDefaulted = previous.LicenseToken;
            var isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            var useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            var proxyAddress = previous.ProxyAddress;
            var proxyBypassList = previous.ProxyBypassList;

            // Positional arguments: their order follows the V173 constructor, not the order the
            // locals were read in above.
            var general = new GeneralConfiguration(loggingLevelDefaulted, logFileLocationDefaulted, infoServicePortDefaulted, maximumConcurrentDownloadCount, maximumConcurrentUploadCount, maximumUploadFileSizeDefaulted, enabledSupportedModalities, isComposingStateEnabled, maxiumMessageLengthDefaulted, maximumStoryLengthDefaulted, licenseTokenDefaulted, isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList);

            return general;
        }

        /// <summary>
        /// Maps the UCMA adaptor section. The server version and the debug authentication protocol
        /// go through enum mappers and the certificate through UpgradeCertificateSearchCriteria;
        /// all other settings are copied as read.
        /// </summary>
        private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V172.Model.UcmaAdaptorConfiguration previous)
        {
            var autoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverName = previous.ServerName;
            var serverPortDefaulted = previous.ServerPort;
            var serverVersionDefaulted = UpgradeUcmaServerVersion(previous.ServerVersion);
            var debugTransportSecure = previous.IsDebugTransportSecure;
            var lookupServerAddress = previous.LookupServerAddress;
            var groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var debugEnabled = previous.IsDebugEnabled;
            var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var listenPortDefaulted = previous.ListenPort;
            var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var activeDirectoryForestName = previous.ActiveDirectoryForestName;
            var activeDirectoryServerName = previous.ActiveDirectoryServerName;
            var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            var activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
            var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            var activeDirectoryRestrictByGroupMembership = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            var activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            var localServerHostname = previous.LocalServerHostname;
            var isConversationHistoryEnabled = previous.IsConversationHistoryEnabled;

            // The argument order differs from the order the locals are read in, so check each
            // position against the V173 constructor when editing. The last argument,
            // default(bool?), is null because it has no V172 source, so every upgraded bundle
            // leaves that setting unset.
            return new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersionDefaulted,
                serverName,
                serverPortDefaulted,
                listenPortDefaulted,
                certificate,
                groupChatAutoProvisioningEnabled,
                lookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled,
                activeDirectoryForestName,
                activeDirectoryServerName,
                useDefaultActiveDirectoryServerPort,
                activeDirectoryServerPort,
                activeDirectoryTimeout,
                useDefaultActiveDirectoryNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                activeDirectoryRestrictByGroupMembership,
                activeDirectoryRestrictedGroupDistinguishedName,
                localPreferencesRepositoryDirectory,
                localServerHostname,
                debugEnabled,
                debugTransportSecure,
                debugAuthenticationProtocol,
                groupChatSdkLoggingEnabled,
                isConversationHistoryEnabled,
                default(bool?));
        }

        /// <summary>
        /// Maps the Foundation API section. Only the authentication method and the HTTPS
        /// certificate are converted; the super user, port, HTTPS switch and encryption key pass
        /// through as read.
        /// </summary>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V172.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethodDefaulted = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var portDefaulted = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            var foundationApiFeature = new FoundationApiFeatureConfiguration(superUser, authenticationMethodDefaulted, portDefaulted, httpsCertificate, useHttps, encryptionKey);

            return foundationApiFeature;
        }

        /// <summary>
        /// Maps the mobile chat section. Its five certificates each go through
        /// UpgradeCertificateSearchCriteria, the platform list is converted item by item, and every
        /// other value is copied as read.
        /// </summary>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V172.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPortDefaulted = previous.SocketServerPort;
            var externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            var sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            var sessionServicePortDefaulted = previous.SessionServicePort;
            var socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            var identificationServicePortDefaulted = previous.IdentificationServicePort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            var longPollingEnabled = previous.IsLongpollingEnabled;
            var authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            // A null platform list stays null; otherwise each entry is mapped. ToList runs the
            // mapping now, inside UpgradeAsync's try, so an unknown platform is wrapped as
            // UnrecognizedValue. Without ToList, the lazy Select would throw later, during some
            // other enumeration. The mapper throws rather than returning null for an unknown
            // platform, so such a value fails the whole upgrade.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostnameDefaulted = previous.ApnsHostname;
            var apnsPortDefaulted = previous.ApnsPort;
            var apnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            var sessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

            // Positional arguments whose order follows the V173 constructor. For example, the
            // identification service port comes before the session service port here, while the
            // locals above are read the other way round.
            var mobileChatFeature = new MobileChatFeatureConfiguration(hostname, socketServerPortDefaulted, externalFileDownloadServiceProxyBaseUrl, sessionServiceProxyBaseUrl, identificationServicePortDefaulted, sessionServicePortDefaulted, socketServerSecurityEnabled, socketServerCertificate, identificationServiceSecurityEnabled, identificationServiceCertificate, sessionServiceOverrideConfiguration, sessionServiceSecurityEnabled, sessionServiceCertificate, authenticationTokenSigningCertificate, supportedPlatforms, apnsCertificate, apnsHostnameDefaulted, apnsPortDefaulted, apnsCertificateRevocationCheckDisabled, longPollingEnabled, androidPushServiceUrl, poolingEnabled, poolingConnectionString, sessionExpirationEnabled, sessionExpirationTimeoutInterval, copyPasteDisabled, notificationMessagePreviewDisabled, notificationConversationInformationDisabled);

            return mobileChatFeature;
        }

        /// <summary>
        /// Maps the web client section. The long-polling timeout is normalized, the authentication
        /// settings go through their mappers, and the rest is copied as read.
        /// </summary>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V172.Model.WebClientFeatureConfiguration previous)
        {
            // An explicit 30 is treated the same as an unset value and stored as null; any other
            // value is kept. For example, 30 becomes null, 45 stays 45 and null stays null.
            var longPollingTimeoutInSecondsDefaulted = previous.LongPollingTimeoutInSeconds == null || previous.LongPollingTimeoutInSeconds == 30 ? null : previous.LongPollingTimeoutInSeconds;
            var portDefaulted = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            // Converts each configured mechanism. A null collection stays null, and a single
            // unknown entry fails the whole section.
            var authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            var windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            var authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            var logOffRedirectUrl = previous.LogOffRedirectUrl;
            var authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            var authenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            var webServiceBasePath = previous.WebServiceBasePath;

            var webClientFeature = new WebClientFeatureConfiguration(longPollingTimeoutInSecondsDefaulted, useHttps, portDefaulted, httpsCertificate, sessionTimeoutInSeconds, authenticationMechanisms, windowsAuthenticationProtocol, preAuthenticatedHttpHeaderName, authenticationTokenSigningCertificate, logOffRedirectUrl, authenticationFailureRedirectUrl, authenticationMechanismSelectionEnabled, webServiceBasePath);

            return webClientFeature;
        }

        /// <summary>
        /// Maps the add-ins section by passing the enabled flag and the rewrite rules to the V173
        /// constructor unchanged.
        /// </summary>
        private static AddInsConfiguration UpgradeAddinsConfiguration(V172.Model.AddInsConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;

            var addInsConfiguration = new AddInsConfiguration(areAddinsEnabled, addinRewriteRules);

            return addInsConfiguration;
        }

        /// <summary>
        /// Converts a V172 logging level to the V173 enum case by case, by name, so the two enums
        /// do not need matching numeric values.
        /// </summary>
        private static LoggingLevel? UpgradeLoggingLevel(V172.Model.LoggingLevel? loggingLevel)
        {
            // This early return is needed: a null nullable matches none of the cases below and
            // would otherwise reach the throw.
            if (loggingLevel == null) return null;

            switch (loggingLevel)
            {
                case V172.Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case V172.Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case V172.Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case V172.Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
            }

            // Reached only for a value with no case above, such as an integer cast to the enum
            // that names no member. UpgradeAsync reports it as UnrecognizedValue.
            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Converts the UCMA server version case by case, with the same null and unknown-value
        /// rules as UpgradeLoggingLevel.
        /// </summary>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(V172.Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (ucmaServerVersion == null) return null;

            switch (ucmaServerVersion)
            {
                case V172.Model.UcmaServerVersion.Ocs2007R2:
                    return UcmaServerVersion.Ocs2007R2;
                case V172.Model.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case V172.Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case V172.Model.UcmaServerVersion.SkypeForBusiness2015:
                    return UcmaServerVersion.SkypeForBusiness2015;
            }

            // An out-of-range value throws, so a bundle holding a version that V173 does not list
            // cannot be upgraded.
            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Converts the Windows authentication protocol used by the web client. Null stays null,
        /// and only Kerberos and Ntlm are accepted.
        /// </summary>
        private static WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(V172.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (windowsAuthenticationProtocol == null) return null;

            switch (windowsAuthenticationProtocol)
            {
                case V172.Model.WindowsAuthenticationProtocol.Kerberos:
                    return WindowsAuthenticationProtocol.Kerberos;
                case V172.Model.WindowsAuthenticationProtocol.Ntlm:
                    return WindowsAuthenticationProtocol.Ntlm;
            }

            // Any other value ends the upgrade with UnrecognizedValue, through UpgradeAsync's
            // ArgumentException catch.
            throw new ArgumentException($"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol.");
        }

        /// <summary>
        /// Maps a whole mechanism collection. The result is a fully built list, or null when the
        /// input is null.
        /// </summary>
        private static IEnumerable<AuthenticationMechanism> UpgradeAuthenticationMechanisms(IEnumerable<V172.Model.AuthenticationMechanism> authenticationMechanisms)
        {
            // ToList forces each element to be converted now, so an exception from
            // UpgradeAuthenticationMechanism is thrown inside UpgradeAsync's try and not during a
            // later enumeration.
            return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();
        }

        /// <summary>
        /// Converts a single mechanism. The parameter is a non-nullable enum, so unlike the other
        /// mappers there is no null case to handle.
        /// </summary>
        private static AuthenticationMechanism UpgradeAuthenticationMechanism(V172.Model.AuthenticationMechanism authenticationMechanism)
        {
            switch (authenticationMechanism)
            {
                case V172.Model.AuthenticationMechanism.Password:
                    return AuthenticationMechanism.Password;
                case V172.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return AuthenticationMechanism.PreAuthenticatedHttpHeader;
                case V172.Model.AuthenticationMechanism.Windows:
                    return AuthenticationMechanism.Windows;
            }

            // Reached for any value other than the three mapped mechanisms.
            throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'.");
        }

        /// <summary>
        /// Converts the SIP protocol used for UCMA debug authentication. It keeps the same rules:
        /// null returns null, and an unlisted value throws.
        /// </summary>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V172.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null) return null;

            switch (sipAuthenticationProtocol)
            {
                case V172.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V172.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
            }

            // UpgradeAsync catches this ArgumentException and tags the resulting
            // DataUpgradeException as UnrecognizedValue.
            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// Builds a V173 certificate criteria object from a V172 one. Sections with no certificate
        /// configured pass null through instead of failing.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V172.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // Needed because the property reads below would throw a NullReferenceException, which
            // UpgradeAsync would report as Unknown.
            if (certificateSearchCriteria == null) return null;

            // The find value, find type, store location and store name are handed to the new
            // constructor as read; none of them is converted or checked here.
            return new CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Converts the Foundation API authentication method case by case. Null stays null, and
        /// anything other than Manual, Ntlm or Windows throws.
        /// </summary>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V172.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null) return null;

            switch (foundationApiAuthenticationMethod)
            {
                case V172.Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case V172.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case V172.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// Converts one mobile platform. It is called through the Select in
        /// UpgradeMobileChatFeatureConfiguration, which is why the return type is nullable even
        /// though every mapped case returns a value.
        /// </summary>
        private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V172.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V172.Model.MobileChatPlatformIdentifier.Android:
                    return MobileChatPlatformIdentifier.Android;
                case V172.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
            }

            // The thrown exception goes up through that Select and its ToList, so an unknown
            // platform stops the upgrade with UnrecognizedValue.
            throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }
    }
}
