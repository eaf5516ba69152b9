/*
 * Converts a V177 configuration bundle into the V181 model by upgrading each of its six sections
 * (general, UCMA adaptor, Foundation API, Mobile Chat, web client, add-ins) on its own and
 * assembling the results into a new bundle. Each section method reads the old properties, carries
 * most of them over as they are, and turns several "enabled" or "secure" booleans into "disabled"
 * flags, keeping null as null. Enum values pass through switch helpers that throw
 * ArgumentException for any value they do not list. UpgradeAsync turns that exception into a
 * DataUpgradeException marked UnrecognizedValue and any other failure into one marked Unknown. The
 * helpers are static and share no state except one constant, so the sections can be upgraded in
 * any order.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Data;
using System.Linq;
using System.Threading.Tasks;
using V177_Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model;
using V181_Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181
{
    /// <summary>
    /// Upgrades from the V177 bundle to the V181 bundle through IUpgrader. The class has no
    /// instance fields and only one constant, so a call leaves nothing behind that could affect a
    /// later call.
    /// </summary>
    internal sealed class ConfigurationUpgrader :
        IUpgrader<V177_Model.ConfigurationBundle, V181_Model.ConfigurationBundle>
    {
        /// <summary>
        /// Used only by the web client upgrade. A stored long-polling timeout equal to this value
        /// is written out as null rather than copied.
        /// </summary>
        private const int DefaultLongPollingSessionTimeoutInSeconds = 30;

        /// <summary>
        /// Does all its work synchronously and wraps the finished bundle in a completed task.
        /// Because the method is not async, any failure is thrown directly to the caller and never
        /// returned as a faulted task.
        /// </summary>
        public Task<V181_Model.ConfigurationBundle> UpgradeAsync(V177_Model.ConfigurationBundle previous)
        {
            // The try block covers every section upgrade, so the first section that throws stops
            // the whole upgrade and no partial bundle is returned. A null previous bundle or null
            // section raises NullReferenceException here, which the second catch reports as
            // Unknown.
            try
            {
                V181_Model.GeneralConfiguration generalConfiguration = UpgradeGeneralConfiguration(
                    previous.General);
                V181_Model.UcmaAdaptorConfiguration ucmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(
                    previous.UcmaAdaptor);
                V181_Model.FoundationApiFeatureConfiguration foundationApiFeatureConfiguration =
                    UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                V181_Model.MobileChatFeatureConfiguration mobileChatFeatureConfiguration
                    = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                V181_Model.WebClientFeatureConfiguration webClientFeatureConfiguration =
                    UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                V181_Model.AddInsConfiguration addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

                // The bundle constructor takes the Foundation API section first, which is not the
                // order the sections were upgraded in. The arguments are positional, so this list
                // must follow the constructor's parameter order.
                var upgradedConfiguration = new V181_Model.ConfigurationBundle(foundationApiFeatureConfiguration, 
                                                    generalConfiguration, 
                                                    ucmaAdaptorConfiguration, 
                                                    mobileChatFeatureConfiguration, 
                                                    webClientFeatureConfiguration, 
                                                    addInsConfiguration);
                // Task.FromResult gives an already-completed task, and no work runs after the
                // method returns.
                return Task.FromResult(upgradedConfiguration);
            }
            catch (ArgumentException exception)
            {
                // ArgumentNullException and other ArgumentException subtypes also reach this
                // clause, so a null source collection passed to Enumerable.Select is reported as
                // UnrecognizedValue. The original exception is kept as the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // This clause must come after the ArgumentException clause, because C# rejects a
                // catch for a derived type placed after a catch for its base type.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.", 
                    exception,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general settings over one to one. The only changes are the logging level enum
        /// and the two modality lists, which are mapped value by value.
        /// </summary>
        private static V181_Model.GeneralConfiguration UpgradeGeneralConfiguration(
            V177_Model.GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            // A null logging level stays null. An unknown level throws ArgumentException from the
            // helper.
            V181_Model.LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;

            // Select is deferred, so each modality is mapped only when the sequence is enumerated,
            // not here. The list of mobile platforms below differs, because ToList forces its
            // mapping at once. These two lists have no null guard, and Enumerable.Select throws
            // ArgumentNullException on a null source.
            IEnumerable<SupportedModalitiesIdentifier> supportedModalities =
                previous.SupportedModalities.Select(UpgradeSupportedModalitiesIdentifier);
            IEnumerable<SupportedModalitiesIdentifier> optionalModalities =
                previous.OptionalModalities.Select(UpgradeSupportedModalitiesIdentifier);
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maxUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            string licenseToken = previous.LicenseToken;
            bool? isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            bool? useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            string proxyAddress = previous.ProxyAddress;
            IEnumerable<string> proxyBypassList = previous.ProxyBypassList;

            // The constructor's parameter order differs from the order the values were read in
            // above, for example loggingLevel comes before logFileLocation. Several neighbouring
            // parameters share the type int?, string or bool?, so a reordering mistake would still
            // compile and silently swap values.
            return new V181_Model.GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                infoServicePort,
                maximumConcurrentDownloads,
                maximumConcurrentUploads,
                maxUploadFileSizeInKb,
                supportedModalities,
                optionalModalities,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength,
                licenseToken,
                isHttpProxyEnabled,
                useSystemDefaultProxy,
                proxyAddress,
                proxyBypassList);
        }

        /// <summary>
        /// Carries the UCMA adaptor settings over. It maps the server version and SIP protocol
        /// enums, converts the certificate criteria, and inverts the debug transport flag.
        /// </summary>
        private static V181_Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V177_Model.UcmaAdaptorConfiguration previous)
        {
            bool? isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            string serverName = previous.ServerName;
            int? serverPort = previous.ServerPort;
            // Both Ocs2007R2 and Lync2010 become Lync2010, so a configuration upgraded from
            // Ocs2007R2 cannot be told apart from one set to Lync2010 afterwards.
            V181_Model.UcmaServerVersion? ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            // The old debug-transport flag is inverted into the new security-disabled flag. An
            // unset old value leaves the new one unset instead of defaulting it.
            bool? isUntrustedConnectionTransportSecurityDisabled = previous.IsDebugTransportSecure.HasValue
                ? (bool?) !previous.IsDebugTransportSecure.Value
                : null;
            bool? isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            string lookupServerAddress = previous.LookupServerAddress;
            int? listenPort = previous.ListenPort;
            bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            int? activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
            bool? useActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            string activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            string localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            bool? groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            string activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            bool? activeDirectoryRestrictByGroupMembershipEnabled
                = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            string activeDirectoryRestrictedGroupDistinguishedName =
                previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            string localServerHostname = previous.LocalServerHostname;
            // The two conversation-history flags are renamed but keep their value: Saving maps to
            // the record flag and Loading maps to the load flag, with no inversion.
            bool? isAnyUserCanRecordConversationHistoryEnabled = previous.IsConversationHistorySavingEnabled;
            bool? isAnyUserCanLoadConversationHistoryEnabled = previous.IsConversationHistoryLoadingEnabled;
            string customPreferencesRepositoryDirectory = previous.CustomPreferencesRepositoryDirectory;
            bool? areExchangeWebServicesAutodiscoveredEnabled = previous.IsAutodiscoverExchangeWebServicesEnabled;
            bool? useDefaultExchangeAutodiscoverUrls = previous.UseDefaultExchangeAutodiscoverUrls;
            IEnumerable<string> exchangeAutodiscoverUrls = previous.ExchangeAutodiscoverUrls;
            string exchangeWebServicesUrl = previous.ExchangeWebServicesUrl;

            // The certificate criteria, the IsDebugEnabled flag and the SIP protocol are converted
            // or passed inline in the argument list rather than through locals. As in the other
            // sections, the order here must match the V181 constructor's parameter list.
            return new V181_Model.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled,
                autoProvisioningApplicationId,
                ucmaServerVersion,
                serverName,
                serverPort,
                listenPort,
                UpgradeCertificateSearchCriteria(previous.Certificate),
                isGroupChatAutoProvisioningEnabled,
                lookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled,
                activeDirectoryForestName,
                activeDirectoryServerName,
                useDefaultActiveDirectoryServerPort,
                activeDirectoryServerPort,
                activeDirectoryTimeout,
                useActiveDirectoryNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                activeDirectoryRestrictByGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName,
                localPreferencesRepositoryDirectory,
                localServerHostname,
                previous.IsDebugEnabled,
                isUntrustedConnectionTransportSecurityDisabled,
                UpgradeSipAuthenticationProtocol(
                    previous.DebugAuthenticationProtocol),
                groupChatSdkLoggingEnabled,
                isAnyUserCanRecordConversationHistoryEnabled,
                isAnyUserCanLoadConversationHistoryEnabled,
                customPreferencesRepositoryDirectory,
                areExchangeWebServicesAutodiscoveredEnabled,
                useDefaultExchangeAutodiscoverUrls,
                exchangeAutodiscoverUrls,
                exchangeWebServicesUrl);
        }

        /// <summary>
        /// Maps the Foundation API section. The authentication method goes through a switch, the
        /// HTTPS certificate is rebuilt, and UseHttps is inverted.
        /// </summary>
        private static V181_Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V177_Model.FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            // A null method stays null. Manual, Ntlm and Windows map to the value of the same
            // name, and any other value throws ArgumentException.
            V181_Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod =
                UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            // Returns null when the old HTTPS certificate is null. Otherwise it builds a new V181
            // criteria object from the same four fields.
            V181_Model.CertificateSearchCriteria certificateSearchCriteria =
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            // The old HTTPS flag is stored inverted as the security-disabled flag. For
            // example, UseHttps true gives false, and null stays null.
            bool? securityDisabled = previous.UseHttps.HasValue
                ? (bool?) !previous.UseHttps.Value
                : null;
            string encryptionKey = previous.EncryptionKey;

            return new V181_Model.FoundationApiFeatureConfiguration(
                superUser,
                foundationApiAuthenticationMethod,
                port,
                certificateSearchCriteria,
                securityDisabled,
                encryptionKey);
        }

        /// <summary>
        /// Maps the Mobile Chat section. Four old "security enabled" or "APNS enabled" flags become
        /// "disabled" flags, five certificate criteria are rebuilt, and the platform list is mapped
        /// eagerly.
        /// </summary>
        private static V181_Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V177_Model.MobileChatFeatureConfiguration previous)
        {
            // The old Hostname property becomes the socket server hostname in the new model.
            string socketServerHostname = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            string sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            int? sessionServicePort = previous.SessionServicePort;
            // The value is inverted while null is kept. For example, SocketServerSecurityEnabled
            // false gives socketServerSecurityDisabled true.
            bool? socketServerSecurityDisabled = previous.SocketServerSecurityEnabled.HasValue
                ? (bool?) !previous.SocketServerSecurityEnabled.Value
                : null;
            int? identificationServicePort = previous.IdentificationServicePort;
            V181_Model.CertificateSearchCriteria socketServerSslCertificate =
                UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            V181_Model.CertificateSearchCriteria sessionServiceSslCertificate =
                UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            // Uses the same inversion for the identification service: true gives false, false
            // gives true, and null stays null.
            bool? identificationServiceSecurityDisabled =
                previous.IdentificationServiceSecurityEnabled.HasValue
                    ? (bool?) !previous.IdentificationServiceSecurityEnabled.Value
                    : null;
            V181_Model.CertificateSearchCriteria identificationServiceSslCertificate =
                UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            bool? isLongpollingEnabled = previous.IsLongpollingEnabled;
            V181_Model.CertificateSearchCriteria authenticationTokenSigningCertificate =
                UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            // The null-conditional operator lets a null platform list stay null instead of
            // throwing. The mapper returns a nullable value, so Where and Value unwrap it into the
            // non-nullable element type. ToList runs the mapping now, inside UpgradeAsync's try,
            // so an unknown platform fails during this call.
            List<V181_Model.MobileChatPlatformIdentifier> mobileChatPlatforms = previous.SupportedPlatforms?
                .Select(UpgradeMobileChatPlatformIdentifier)
                .Where(identifier => identifier != null)
                .Select(identifier => identifier.Value)
                .ToList();
            V181_Model.CertificateSearchCriteria apnsCertificate =
                UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            bool? apnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            // Unlike the revocation-check flag just above, which is copied as it is, the APNS flag
            // is inverted. IsApnsEnabled true gives isApnsDisabled false.
            bool? isApnsDisabled = previous.IsApnsEnabled.HasValue
                ? (bool?) !previous.IsApnsEnabled.Value
                : null;
            string androidPushServiceUrl = previous.AndroidPushServiceUrl;
            // The pooling settings are renamed but not changed. PoolingEnabled becomes the
            // external pooling flag, and the pooling connection string becomes the pooling
            // properties string.
            bool? externalConnectionPoolingEnabled = previous.PoolingEnabled;
            string connectionPoolingProperties = previous.PoolingConnectionString;
            bool? sessionExpirationEnabled = previous.SessionExpirationEnabled;
            int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            // The session service security flag is inverted into the new security-disabled flag.
            // Null passes through as null.
            bool? sessionServiceSecurityDisabled = previous.SessionServiceSecurityEnabled.HasValue
                ? (bool?) !previous.SessionServiceSecurityEnabled.Value
                : null;
            bool? copyPasteDisabled = previous.CopyPasteDisabled;
            bool? notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            bool? notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

            // SessionServiceOverrideConfiguration is passed as the same reference the old model
            // holds, and this method does nothing to convert it. The argument order follows the
            // V181 constructor, not the order the values were read in.
            return new V181_Model.MobileChatFeatureConfiguration(
                socketServerHostname,
                socketServerPort,
                externalFileDownloadServiceProxyBaseUrl,
                sessionServiceProxyBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerSslCertificate,
                identificationServiceSecurityDisabled,
                identificationServiceSslCertificate,
                previous.SessionServiceOverrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceSslCertificate,
                authenticationTokenSigningCertificate,
                mobileChatPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                isApnsDisabled,
                isLongpollingEnabled,
                androidPushServiceUrl,
                externalConnectionPoolingEnabled,
                connectionPoolingProperties,
                sessionExpirationEnabled,
                sessionExpirationTimeoutInterval,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);
        }

        /// <summary>
        /// Maps the web client section. It drops a long-polling timeout equal to the default,
        /// inverts UseHttps, rebuilds the certificates, and maps the authentication enums.
        /// </summary>
        private static V181_Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V177_Model.WebClientFeatureConfiguration previous)
        {
            // A value is kept only when it is set and differs from the 30-second constant. For
            // example, 45 stays 45, while 30 and null both become null.
            int? longPollSessionTimeoutInterval = previous.LongPollingSessionTimeoutInSeconds != null
             && previous.LongPollingSessionTimeoutInSeconds != DefaultLongPollingSessionTimeoutInSeconds
                ? (int?) previous.LongPollingSessionTimeoutInSeconds
                : null;
            // The local holds the inverse of the old UseHttps, as in the Foundation API section:
            // true gives false, and null stays null. It is passed as the constructor's second
            // argument.
            bool? useHttps = previous.UseHttps.HasValue ? (bool?) !previous.UseHttps.Value : null;
            int? port = previous.Port;
            V181_Model.CertificateSearchCriteria httpsCertificate =
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            int? sessionTimeoutInterval = previous.SessionTimeoutInSeconds;
            IEnumerable<V181_Model.AuthenticationMechanism> authenticationMechanisms =
                UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            V181_Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol =
                UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            string preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            // Like the other certificates, a null signing certificate stays null.
            V181_Model.CertificateSearchCriteria webAuthenticationTokenSigningCertificate =
                UpgradeCertificateSearchCriteria(
                    previous.AuthenticationTokenSigningCertificate);
            string logOffRedirectUrl = previous.LogOffRedirectUrl;
            string authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            bool? isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            string webServiceBasePath = previous.WebServiceBasePath;

            return new V181_Model.WebClientFeatureConfiguration(
                longPollSessionTimeoutInterval,
                useHttps,
                port,
                httpsCertificate,
                sessionTimeoutInterval,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                preAuthenticatedHttpHeaderName,
                webAuthenticationTokenSigningCertificate,
                logOffRedirectUrl,
                authenticationFailureRedirectUrl,
                isAuthenticationMechanismSelectionEnabled,
                webServiceBasePath);
        }

        /// <summary>
        /// Copies the add-in settings with no conversion.
        /// </summary>
        private static V181_Model.AddInsConfiguration UpgradeAddinsConfiguration(
            V177_Model.AddInsConfiguration previous)
        {
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            // The same dictionary instance is handed to the new object, because this method makes
            // no copy of it.
            IDictionary<string, string> addinRewriteRules = previous.AddinRewriteRules;
            return new V181_Model.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
        }

        /// <summary>
        /// Maps the four logging levels by name. This switch, like the other enum helpers, reports
        /// any value it does not list by throwing ArgumentException, which UpgradeAsync turns into
        /// UnrecognizedValue.
        /// </summary>
        private static V181_Model.LoggingLevel? UpgradeLoggingLevel(V177_Model.LoggingLevel? loggingLevel)
        {
            // Without this guard, null would match no case and fall through to the throw. The
            // early return keeps an unset level unset.
            if (loggingLevel == null)
            {
                return null;
            }
            switch (loggingLevel)
            {
                case V177_Model.LoggingLevel.Error:
                    return V181_Model.LoggingLevel.Error;
                case V177_Model.LoggingLevel.Info:
                    return V181_Model.LoggingLevel.Info;
                case V177_Model.LoggingLevel.Verbose:
                    return V181_Model.LoggingLevel.Verbose;
                case V177_Model.LoggingLevel.Warning:
                    return V181_Model.LoggingLevel.Warning;
            }
            // An enum variable can hold an integer that is not a named member. Such a value, for
            // example one cast from an unexpected stored number, ends up here.
            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Maps the server version, merging the two oldest versions into one and keeping null as
        /// null.
        /// </summary>
        private static V181_Model.UcmaServerVersion? UpgradeUcmaServerVersion(V177_Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (ucmaServerVersion == null)
            {
                return null;
            }
            switch (ucmaServerVersion)
            {
                // These two cases share one return, which is the only place in this file where two
                // old enum values collapse into one new value.
                case V177_Model.UcmaServerVersion.Ocs2007R2:
                case V177_Model.UcmaServerVersion.Lync2010:
                    return V181_Model.UcmaServerVersion.Lync2010;
                case V177_Model.UcmaServerVersion.Lync2013:
                    return V181_Model.UcmaServerVersion.Lync2013;
                case V177_Model.UcmaServerVersion.SkypeForBusiness2015:
                    return V181_Model.UcmaServerVersion.SkypeForBusiness2015;
            }
            throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Maps Kerberos and Ntlm by name and keeps null as null. Any other value throws, and the
        /// message describes it as a web authentication method.
        /// </summary>
        private static V181_Model.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(
            V177_Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (windowsAuthenticationProtocol == null)
            {
                return null;
            }
            switch (windowsAuthenticationProtocol)
            {
                case V177_Model.WindowsAuthenticationProtocol.Kerberos:
                    return V181_Model.WindowsAuthenticationProtocol.Kerberos;
                case V177_Model.WindowsAuthenticationProtocol.Ntlm:
                    return V181_Model.WindowsAuthenticationProtocol.Ntlm;
            }
            throw new ArgumentException(
                $"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol.");
        }

        /// <summary>
        /// Maps every mechanism with UpgradeAuthenticationMechanism. A null sequence gives null,
        /// and an empty sequence gives an empty list.
        /// </summary>
        private static IEnumerable<V181_Model.AuthenticationMechanism> UpgradeAuthenticationMechanisms(
            IEnumerable<V177_Model.AuthenticationMechanism> authenticationMechanisms)
        {
            // ToList makes the mapping run during this call rather than later, so any exception is
            // raised inside UpgradeAsync's try.
            return authenticationMechanisms?
                .Select(UpgradeAuthenticationMechanism)
                .ToList();
        }

        /// <summary>
        /// The parameter is not nullable, so no null guard is needed. Password,
        /// PreAuthenticatedHttpHeader and Windows map by name, and any other value throws.
        /// </summary>
        private static V181_Model.AuthenticationMechanism UpgradeAuthenticationMechanism(
            V177_Model.AuthenticationMechanism authenticationMechanism)
        {
            switch (authenticationMechanism)
            {
                case V177_Model.AuthenticationMechanism.Password:
                    return V181_Model.AuthenticationMechanism.Password;
                case V177_Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return V181_Model.AuthenticationMechanism.PreAuthenticatedHttpHeader;
                case V177_Model.AuthenticationMechanism.Windows:
                    return V181_Model.AuthenticationMechanism.Windows;
            }
            throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'.");
        }

        /// <summary>
        /// Maps the SIP protocol for the UCMA debug settings: null stays null, Kerberos and Ntlm
        /// map by name, and any other value throws.
        /// </summary>
        private static V181_Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V177_Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null)
            {
                return null;
            }
            switch (sipAuthenticationProtocol)
            {
                case V177_Model.SipAuthenticationProtocol.Kerberos:
                    return V181_Model.SipAuthenticationProtocol.Kerberos;
                case V177_Model.SipAuthenticationProtocol.Ntlm:
                    return V181_Model.SipAuthenticationProtocol.Ntlm;
            }
            throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// Shared by every section that holds a certificate. Null stays null, which lets optional
        /// certificates remain unset.
        /// </summary>
        private static V181_Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V177.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }
            // Builds a new object from FindValue, FindType, StoreLocation and StoreName in that
            // order, so the result is not the old instance.
            return new V181_Model.CertificateSearchCriteria(
                certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType,
                certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps the Foundation API authentication method: null stays null, three values map by
        /// name, and any other value throws.
        /// </summary>
        private static V181_Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V177_Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null)
            {
                return null;
            }
            switch (foundationApiAuthenticationMethod)
            {
                case V177_Model.FoundationApiAuthenticationMethod.Manual:
                    return V181_Model.FoundationApiAuthenticationMethod.Manual;
                case V177_Model.FoundationApiAuthenticationMethod.Ntlm:
                    return V181_Model.FoundationApiAuthenticationMethod.Ntlm;
                case V177_Model.FoundationApiAuthenticationMethod.Windows:
                    return V181_Model.FoundationApiAuthenticationMethod.Windows;
            }
            throw new ArgumentException(
                $"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// Returns a nullable result, but in the code shown each listed case returns a value and
        /// every other case throws.
        /// </summary>
        private static V181_Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(
            V177_Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V177_Model.MobileChatPlatformIdentifier.Android:
                    return V181_Model.MobileChatPlatformIdentifier.Android;
                case V177_Model.MobileChatPlatformIdentifier.Apple:
                    return V181_Model.MobileChatPlatformIdentifier.Apple;
            }
            // Because the platform list is built with ToList, this exception is raised while the
            // Mobile Chat section is being upgraded.
            throw new ArgumentException(
                $"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        /// <summary>
        /// Maps GroupChat and InstantMessaging by name and throws for any other value. It is called
        /// lazily through Select for both modality lists in the general section.
        /// </summary>
        private static SupportedModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(
            V177.SupportedModalitiesIdentifier
            supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case V177.SupportedModalitiesIdentifier.GroupChat:
                    return SupportedModalitiesIdentifier.GroupChat;
                case V177.SupportedModalitiesIdentifier.InstantMessaging:
                    return SupportedModalitiesIdentifier.InstantMessaging;
            }
            throw new ArgumentException(
                $"Cannot upgrade unknown supported modalities identifier '{supportedModalitiesIdentifier}'.");
        }
    }
}
