/*
 * Converts a V174 configuration bundle into the V177 model by rebuilding its six sections
 * (general, UCMA adaptor, Foundation API, mobile chat, web client and add-ins), each through a
 * private static helper. The helpers pass most values straight through and send enums and
 * certificate criteria to shared mappers that translate them into V177 types. UpgradeAsync is the
 * only public method: it calls the section helpers, builds the new bundle, and turns any failure
 * into a DataUpgradeException. The class keeps no state between calls. The enum mappers throw
 * ArgumentException on a value they do not match, which UpgradeAsync reports as an unrecognized
 * value.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using V174Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177
{
    /// <seealso cref="IUpgrader{TPrevious,TCurrent}" />
    sealed internal class ConfigurationUpgrader : IUpgrader<V174Model.ConfigurationBundle, ConfigurationBundle>
    {

        /// <exception cref="DataUpgradeException{TReason}"> Thrown when there is an error accessing upgrading the
        ///     data.
        /// </exception>
        public Task<ConfigurationBundle> UpgradeAsync(V174Model.ConfigurationBundle previous)
        {
            // Every section conversion runs inside this try, so any exception raised while
            // building the new bundle is wrapped. A null previous bundle, or a null section inside
            // it, ends up in the general catch with reason Unknown. An unmatched enum value ends
            // up in the ArgumentException catch with reason UnrecognizedValue.
            try
            {
                // Sections are converted one at a time in this order, and the first section that
                // throws stops the rest from being converted.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);
                // The constructor takes the Foundation API section first, which is not the order
                // the sections were converted in above. Match the arguments by name when editing
                // this call.
                var upgraded = new ConfigurationBundle(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature,
                    webClientFeature, addIns);
                // All the work is synchronous, so the returned task is already complete. Because
                // the method is not async, a thrown DataUpgradeException reaches the caller
                // directly from the call rather than through the task.
                return Task.FromResult(upgraded);
            }
            catch (ArgumentException argException)
            {
                // The ArgumentException catch must come before the general Exception catch. C#
                // rejects a catch for a derived type placed after a catch for its base type, and
                // in this order argument errors get their own reason. ArgumentNullException
                // derives from ArgumentException, so it is also reported as UnrecognizedValue.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading " +
                                                                                  "configuration, see inner exception" +
                                                                                  " for details.", argException,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Any other exception, such as a NullReferenceException from a missing section, is
                // wrapped with reason Unknown. The original exception is kept as the inner
                // exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading " +
                                                                                  "configuration, see inner exception" +
                                                                                  " for details.", exception,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Rebuilds the general section. Only the logging level and the two modality lists are
        /// translated; every other value is passed unchanged to the V177 constructor.
        /// </summary>
        private static GeneralConfiguration UpgradeGeneralConfiguration(V174Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var infoServicePort = previous.InfoServicePort;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            // Select is lazy, so each modality identifier is translated when the resulting
            // sequence is enumerated, not on this line. If the V174 list is null, Select throws
            // ArgumentNullException here.
            var supportedModalities = previous.SupportedModalities.Select(UpgradeSupportedModalitiesIdentifier);
            var optionalModalities = previous.OptionalModalities.Select(UpgradeSupportedModalitiesIdentifier);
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

            // The constructor takes the logging level before the log file location, which is the
            // reverse of the order the values are read above.
            var upgraded = new GeneralConfiguration(loggingLevel, logFileLocation, infoServicePort,
                maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb, supportedModalities,
                optionalModalities, isComposingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken,
                isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList);
            return upgraded;
        }

        /// <summary>
        /// Rebuilds the UCMA adaptor section. The server version, the debug authentication protocol
        /// and the certificate criteria are translated; the other values are passed through
        /// unchanged.
        /// </summary>
        private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V174Model.UcmaAdaptorConfiguration previous)
        {
            var autoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var isDebugTransportSecure = previous.IsDebugTransportSecure;
            var lookupServerAddress = previous.LookupServerAddress;
            var groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var debugEnabled = previous.IsDebugEnabled;

            var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var listenPort = previous.ListenPort;
            var activeDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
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
            var isActiveDirectoryRestrictByGroupMembershipEnabled =
                previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            var activeDirectoryRestrictedGroupDistinguishedName =
                previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            var localServerHostname = previous.LocalServerHostname;
            var isConversationHistorySavingEnabled = previous.IsConversationHistorySavingEnabled;
            var isConversationHistoryLoadingEnabled = previous.IsConversationHistoryLoadingEnabled;
            var customPreferencesRepositoryDirectory = previous.CustomPreferencesRepositoryDirectory;
            // The four Exchange settings are not read from the V174 model at all. They are passed
            // to the V177 constructor as null.
            bool? isAutodiscoverExchangeWebServicesEnabled = null;
            bool? useDefaultExchangeAutodiscoverUrls = null;
            IEnumerable<string> exchangeAutodiscoverUrls = null;
            string exchangeWebServicesUrl = null;

            var upgraded = new UcmaAdaptorConfiguration(autoProvisioningEnabled, autoProvisioningApplicationId,
                serverVersion, serverName, serverPort, listenPort, certificate, groupChatAutoProvisioningEnabled,
                lookupServerAddress,
                activeDirectoryAutodiscoveryEnabled, activeDirectoryForestName,
                activeDirectoryServerName, useDefaultActiveDirectoryServerPort, activeDirectoryServerPort,
                activeDirectoryTimeout,
                useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext, activeDirectorySearchFilter,
                activeDirectoryDefaultDomain, isActiveDirectoryRestrictByGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName, localPreferencesRepositoryDirectory,
                localServerHostname, debugEnabled, isDebugTransportSecure, debugAuthenticationProtocol,
                groupChatSdkLoggingEnabled, isConversationHistorySavingEnabled, isConversationHistoryLoadingEnabled,
                customPreferencesRepositoryDirectory, isAutodiscoverExchangeWebServicesEnabled,
                useDefaultExchangeAutodiscoverUrls, exchangeAutodiscoverUrls, exchangeWebServicesUrl);
            return upgraded;
        }

        /// <summary>
        /// Rebuilds the Foundation API section. It translates the authentication method and the
        /// HTTPS certificate criteria and passes the super user, port, HTTPS flag and encryption
        /// key through unchanged.
        /// </summary>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V174Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;
            var upgraded = new FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, httpsCertificate,
                useHttps, encryptionKey);
            return upgraded;
        }

        /// <summary>
        /// Rebuilds the mobile chat section. Its six certificate criteria are each translated by
        /// UpgradeCertificateSearchCriteria, and the supported platform list is translated item by
        /// item.
        /// </summary>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V174Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            // Several values here are read from V174 properties whose names differ from the local
            // variables: this one, the session service override flag and the security-enabled
            // flags. Follow the property each line actually reads.
            var externalFileDownloadServiceBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            var sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            var sessionServicePort = previous.SessionServicePort;
            var isSocketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            var identificationServicePort = previous.IdentificationServicePort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var isIdentificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            var identificationServiceCertificate =
                UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            var isSessionServiceOverrideConfigurationEnabled = previous.SessionServiceOverrideConfiguration;
            var isLongpollingEnabled = previous.IsLongpollingEnabled;
            var authenticationTokenSigningCertificate =
                UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            // The ?. operator keeps a null platform list as null. ToList runs the mapping right
            // away, so an unmatched platform throws inside UpgradeAsync's try. The Where and
            // second Select turn the nullable results into plain identifier values.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier)
                .Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            var isApnsEnabled = previous.IsApnsEnabled;
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var isPoolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            var isSessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

            // This call takes 29 positional arguments whose order differs from the order the
            // values are read above. Check each position against the constructor when adding or
            // moving a setting.
            var upgraded = new MobileChatFeatureConfiguration(hostname, socketServerPort, externalFileDownloadServiceBaseUrl, sessionServiceProxyBaseUrl, identificationServicePort, sessionServicePort, isSocketServerSecurityEnabled, socketServerCertificate, isIdentificationServiceSecurityEnabled, identificationServiceCertificate, isSessionServiceOverrideConfigurationEnabled, isSessionServiceSecurityEnabled, sessionServiceCertificate, authenticationTokenSigningCertificate, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort, isApnsCertificateRevocationCheckDisabled, isApnsEnabled, isLongpollingEnabled, androidPushServiceUrl, isPoolingEnabled, poolingConnectionString, sessionExpirationEnabled, sessionExpirationTimeoutInterval, copyPasteDisabled, notificationMessagePreviewDisabled, notificationConversationInformationDisabled);
            return upgraded;
        }

        /// <summary>
        /// Rebuilds the web client section. It translates the HTTPS and token-signing certificate
        /// criteria, the authentication mechanisms and the Windows authentication protocol, and
        /// changes one timeout value.
        /// </summary>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V174Model.WebClientFeatureConfiguration previous)
        {
            // A stored long-polling timeout of exactly 30 seconds becomes null; every other value,
            // including null, passes through unchanged. For example, 30 becomes null and 45 stays
            // 45.
            int? longPollingSessionTimeoutInSeconds() { if (previous.LongPollingSessionTimeoutInSeconds is 30) return null; return previous.LongPollingSessionTimeoutInSeconds; };
            int? longPollingSessionTimeoutInSeconds1 = longPollingSessionTimeoutInSeconds();
            var useHttps = previous.UseHttps;
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            var windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            var authenticationTokenSigningCertificate =
                UpgradeCertificateSearchCriteria(
                    previous.AuthenticationTokenSigningCertificate);
            var logOffRedirectUrl = previous.LogOffRedirectUrl;
            var authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            var isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            // The V174 WebServiceBasePath value is passed as the last constructor argument.
            var webServicePath = previous.WebServiceBasePath;

            var upgraded = new WebClientFeatureConfiguration(longPollingSessionTimeoutInSeconds1, useHttps, port,
                httpsCertificate, sessionTimeoutInSeconds, authenticationMechanisms, windowsAuthenticationProtocol,
                preAuthenticatedHttpHeaderName, authenticationTokenSigningCertificate, logOffRedirectUrl,
                authenticationFailureRedirectUrl, isAuthenticationMechanismSelectionEnabled, webServicePath);
            return upgraded;
        }

        /// <summary>
        /// Rebuilds the add-ins section by passing the enabled flag and the rewrite rules through
        /// unchanged.
        /// </summary>
        private static AddInsConfiguration UpgradeAddinsConfiguration(V174Model.AddInsConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;
            var upgraded = new AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
            return upgraded;
        }

        /// <summary>
        /// Maps a nullable logging level by exact case match. Null returns null. A value that
        /// matches no case, for example an integer cast to the enum type, reaches the throw.
        /// </summary>
        private static LoggingLevel? UpgradeLoggingLevel(V174Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                return null;
            }
            // The switch runs on the nullable value itself, and each case constant matches only
            // when the value holds that member.
            switch (loggingLevel)
            {
                case V174Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case V174Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case V174Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case V174Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
            }
            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Maps the UCMA server version in the same way: null stays null, each of the four known
        /// versions maps to the member with the same name, and anything else throws
        /// ArgumentException.
        /// </summary>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(V174Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }
            switch (ucmaServerVersion)
            {
                case V174Model.UcmaServerVersion.Ocs2007R2:
                    return UcmaServerVersion.Ocs2007R2;
                case V174Model.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case V174Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case V174Model.UcmaServerVersion.SkypeForBusiness2015:
                    return UcmaServerVersion.SkypeForBusiness2015;
            }
            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Maps the Windows authentication protocol. Null stays null, Kerberos and Ntlm map by
        /// name, and any other value throws ArgumentException.
        /// </summary>
        private static WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(V174Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (!windowsAuthenticationProtocol.HasValue)
            {
                return null;
            }
            switch (windowsAuthenticationProtocol)
            {
                case V174Model.WindowsAuthenticationProtocol.Kerberos:
                    return WindowsAuthenticationProtocol.Kerberos;
                case V174Model.WindowsAuthenticationProtocol.Ntlm:
                    return WindowsAuthenticationProtocol.Ntlm;
            }
            throw new ArgumentException($"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol.");
        }

        /// <summary>
        /// A null collection stays null. ToList translates every item now, so an unmatched
        /// mechanism throws here, and the caller receives a list that is already built rather than
        /// a lazy sequence.
        /// </summary>
        private static IEnumerable<AuthenticationMechanism> UpgradeAuthenticationMechanisms(
            IEnumerable<V174Model.AuthenticationMechanism> authenticationMechanisms)
        {
#pragma warning disable SG0004 // Possible unintended LINQ evaluation.
            return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();
#pragma warning restore SG0004 // Possible unintended LINQ evaluation.
        }

        /// <summary>
        /// Works on a non-nullable value, so there is no null check. Password,
        /// PreAuthenticatedHttpHeader and Windows map by name; anything else throws
        /// ArgumentException.
        /// </summary>
        private static AuthenticationMechanism UpgradeAuthenticationMechanism(
            V174Model.AuthenticationMechanism authenticationMechanism)
        {
            switch (authenticationMechanism)
            {
                case V174Model.AuthenticationMechanism.Password:
                    return AuthenticationMechanism.Password;
                case V174Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return AuthenticationMechanism.PreAuthenticatedHttpHeader;
                case V174Model.AuthenticationMechanism.Windows:
                    return AuthenticationMechanism.Windows;
            }

            throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'.");
        }

        /// <summary>
        /// Maps the SIP protocol used for the UCMA adaptor's debug authentication. Null stays null,
        /// Kerberos and Ntlm map by name, and any other value throws ArgumentException.
        /// </summary>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V174Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }
            switch (sipAuthenticationProtocol)
            {
                case V174Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V174Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// Shared by every section that carries certificate criteria. Null input returns null;
        /// otherwise a new V177 object is built from the same find value, find type, store location
        /// and store name.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V174Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria is null)
            {
                return null;
            }
            return new CertificateSearchCriteria(certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps the Foundation API authentication method. Null stays null, Manual, Ntlm and Windows
        /// map by name, and any other value throws ArgumentException.
        /// </summary>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V174Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }
            switch (foundationApiAuthenticationMethod)
            {
                case V174Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case V174Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case V174Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
            }
            throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// Takes a non-nullable identifier but returns a nullable one, so it fits the nullable
        /// filter in UpgradeMobileChatFeatureConfiguration. Android and Apple map by name, and any
        /// other value throws.
        /// </summary>
        private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V174Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V174Model.MobileChatPlatformIdentifier.Android:
                    return MobileChatPlatformIdentifier.Android;
                case V174Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
            }
            throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        /// <summary>
        /// The parameter type comes from the V174 namespace directly, not through the V174Model
        /// alias used by the other mappers. GroupChat and InstantMessaging map by name, and
        /// anything else throws ArgumentException.
        /// </summary>
        private static SupportedModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(
            V174.SupportedModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case V174.SupportedModalitiesIdentifier.GroupChat:
                    return SupportedModalitiesIdentifier.GroupChat;
                case V174.SupportedModalitiesIdentifier.InstantMessaging:
                    return SupportedModalitiesIdentifier.InstantMessaging;
            }
            throw new ArgumentException($"Cannot upgrade unknown supported modalities identifier '{supportedModalitiesIdentifier}'.");
        }
    }
}
