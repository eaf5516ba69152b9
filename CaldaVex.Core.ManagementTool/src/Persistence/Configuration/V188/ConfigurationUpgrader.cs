/*
 * Migrates a stored configuration bundle from the V187 model to the V188 model by rebuilding each
 * section with new-model types. UpgradeAsync calls one upgrader per section of the bundle and then
 * assembles the V188 bundle from the results. Each section upgrader copies scalar values across
 * and sends enums, certificate criteria and lists through small mapping helpers. The enum helpers
 * turn null into null and throw ArgumentException for any value they do not list. UpgradeAsync
 * wraps every failure in a DataUpgradeException whose reason separates an unrecognized value from
 * any other error.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.Data;

    using VersionOne = Configuration.V187.Model.ConfigurationBundle;
    using VersionTwo = Configuration.V188.Model.ConfigurationBundle;
    using SupportedModalitiesIdentifier = Configuration.V187.SupportedModalitiesIdentifier;
    using AdminConfigurableModalitiesIdentifier = Configuration.V188.Model.AdminConfigurableModalitiesIdentifier;
    using CallRoutingConfiguration = Configuration.V187.Model.CallRoutingConfiguration;
    using CertificateSearchCriteria = Configuration.V188.Model.CertificateSearchCriteria;
    using LoggingLevel = Configuration.V188.Model.LoggingLevel;
    using MobileChatFeatureConfiguration = Configuration.V187.Model.MobileChatFeatureConfiguration;
    using MobileChatPlatformIdentifier = Configuration.V187.Model.MobileChatPlatformIdentifier;
    using SipAuthenticationProtocol = Configuration.V188.Model.SipAuthenticationProtocol;
    using UcmaAdaptorConfiguration = Configuration.V187.Model.UcmaAdaptorConfiguration;
    using UcmaServerVersion = Configuration.V188.Model.UcmaServerVersion;

    /// <summary>
    /// Holds no fields and every helper is static, so the upgrade depends only on the bundle passed
    /// in.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<VersionOne, VersionTwo>
    {
        /// <summary>
        /// Builds the new bundle synchronously and returns it as an already completed task. The
        /// method is not marked async, so a wrapped exception is thrown straight to the caller at
        /// call time rather than stored in a faulted task.
        /// </summary>
        public Task<VersionTwo> UpgradeAsync(VersionOne previous)
        {
            try
            {
                // Every section is upgraded before the new bundle is constructed, so the first
                // failing section stops the whole upgrade and no partly upgraded bundle is
                // returned. A null section makes its upgrader throw a NullReferenceException on
                // its first property read, which ends up in the Unknown branch below.
                var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var apiFeatureConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeatureConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var webClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);
                var callRoutingConfiguration = UpgradeCallRoutingConfiguration(previous.CallRouting);

                // The constructor takes the sections in a different order from the upgrade calls
                // above, with the API feature first and general second. Arguments must be matched
                // by position, not by the order of the locals.
                var upgraded = new VersionTwo(
                    apiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration,
                    callRoutingConfiguration);

                return Task.FromResult(upgraded);
            }
            catch (ArgumentException ex)
            {
                // This catch handles the enum helpers' own throws and any ArgumentException raised
                // while building the new model objects. It also handles derived types such as
                // ArgumentNullException, which LINQ raises when Select or Any is given a null
                // list, so a null SupportedModalities or IceServers list is reported as
                // UnrecognizedValue. The original exception stays reachable as the inner
                // exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception ex)
            {
                // Every other exception, such as a NullReferenceException from a missing section,
                // is wrapped with the Unknown reason. The message text is the same in both
                // branches, so only the reason value tells them apart.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general section field by field and converts the logging level and both
        /// modality lists to V188 types. All other values pass through unchanged, including
        /// nullable settings that were left unset.
        /// </summary>
        private static Model.GeneralConfiguration UpgradeGeneralConfiguration(Configuration.V187.Model.GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            // A null level stays null, and a level outside the four known ones throws
            // ArgumentException.
            LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            // Supported modalities use the admin-configurable mapping, which accepts GroupChat,
            // InstantMessaging, PrivateFileTransfer and Audio. Select is deferred, so ToList runs
            // it here inside UpgradeAsync's try block, and an unknown value fails now rather than
            // when the new model is first enumerated. A null list throws ArgumentNullException
            // from Select.
            System.Collections.Generic.IEnumerable<Model.AdminConfigurableModalitiesIdentifier> supportedModalities = previous.SupportedModalities
                .Select(UpgradeSupportedModalitiesIdentifier)
                .ToList();
            // Optional modalities use the narrower user-configurable mapping, which accepts only
            // GroupChat and InstantMessaging. For example, a V187 bundle that lists Audio as
            // optional makes the whole upgrade fail with UnrecognizedValue, even though Audio is
            // accepted in the supported list.
            System.Collections.Generic.IEnumerable<Model.UserConfigurableModalitiesIdentifier> optionalModalities = previous.OptionalModalities
                .Select(UpgradeUserConfigurableModalitiesIdentifier)
                .ToList();
            int? maxConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maxConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            string licenseToken = previous.LicenseToken;
            bool? isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            bool? useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            string proxyAddress = previous.ProxyAddress;
            // Unlike the modality lists, the bypass list is handed on as the same enumerable, with
            // no ToList call and no null check here.
            System.Collections.Generic.IEnumerable<string> proxyBypassList = previous.ProxyBypassList;
            bool? isSetUserPhotoEnabled = previous.IsSetUserPhotoEnabled;
            // The argument order differs from the order the values are read above: the logging
            // level comes before the log file location, and the upload size comes before the
            // modality lists. Check each position against the V188 constructor when adding a
            // field.
            var generalConfiguration = new Model.GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                infoServicePort,
                maxConcurrentDownloads,
                maxConcurrentUploads,
                maximumUploadFileSizeInKb,
                supportedModalities,
                optionalModalities,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength,
                licenseToken,
                isHttpProxyEnabled,
                useSystemDefaultProxy,
                proxyAddress,
                proxyBypassList,
                isSetUserPhotoEnabled);

            return generalConfiguration;
        }

        /// <summary>
        /// Rebuilds the UCMA adaptor section by copying its values and converting the server
        /// version, certificate criteria and SIP authentication protocol through the helpers below.
        /// It also appends three values that have no V187 source.
        /// </summary>
        private static Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(UcmaAdaptorConfiguration previous)
        {
            bool? isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            // A null version stays null; only Lync2010, Lync2013 and SkypeForBusiness2015 are
            // accepted.
            UcmaServerVersion? serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            string serverName = previous.ServerName;
            int? serverPort = previous.ServerPort;
            int? listenPort = previous.ListenPort;
            // A null certificate criteria stays null; otherwise its four search fields are copied
            // into the V188 type.
            CertificateSearchCriteria certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            string lookupServerAddress = previous.LookupServerAddress;
            bool? isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            int? activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
            bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            string activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            string localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            bool? groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            string activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            bool? isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            string activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            string localServerHostname = previous.LocalServerHostname;
            bool? isConversationHistorySavingEnabled = previous.IsConversationHistorySavingEnabled;
            bool? isConversationHistoryLoadingEnabled = previous.IsConversationHistoryLoadingEnabled;
            string customPreferencesRepositoryDirectory = previous.CustomPreferencesRepositoryDirectory;
            bool? isAutodiscoverExchangeWebServicesEnabled = previous.IsAutodiscoverExchangeWebServicesEnabled;
            bool? useDefaultExchangeAutodiscoverUrls = previous.UseDefaultExchangeAutodiscoverUrls;
            System.Collections.Generic.IEnumerable<string> exchangeAutodiscoverUrls = previous.ExchangeAutodiscoverUrls;
            string exchangeWebServicesUrl = previous.ExchangeWebServicesUrl;
            string privateFileTransferCacheDirectory = previous.PrivateFileTransferCacheDirectory;
            bool? isUntrustedConnectionTransportSecurityDisabled = previous.IsUntrustedConnectionTransportSecurityDisabled;
            // A null protocol stays null; only Kerberos and Ntlm are accepted.
            SipAuthenticationProtocol? untrustedConnectionAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.UntrustedConnectionAuthenticationProtocol);
            bool? useUntrustedConnection = previous.UseUntrustedConnection;
            // Positional order differs from the reads above. For example,
            // isGroupChatAutoProvisioningEnabled comes before lookupServerAddress, and
            // useUntrustedConnection follows localServerHostname, so place new fields by the
            // constructor's parameter list. The final three arguments, 300, 900 and false, are
            // fixed literals rather than values read from the V187 section. Every upgraded bundle
            // receives them regardless of the earlier configuration.
            return new Model.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersion,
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
                activeDirectoryTimeout,
                useDefaultActiveDirectoryNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                isActiveDirectoryRestrictByGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName,
                localPreferencesRepositoryDirectory,
                localServerHostname,
                useUntrustedConnection,
                isUntrustedConnectionTransportSecurityDisabled,
                untrustedConnectionAuthenticationProtocol,
                groupChatSdkLoggingEnabled,
                isConversationHistorySavingEnabled,
                isConversationHistoryLoadingEnabled,
                customPreferencesRepositoryDirectory,
                isAutodiscoverExchangeWebServicesEnabled,
                useDefaultExchangeAutodiscoverUrls,
                exchangeAutodiscoverUrls,
                exchangeWebServicesUrl,
                privateFileTransferCacheDirectory,
                300,
                900,
                false);
        }

        /// <summary>
        /// Copies the Foundation API section, mapping the authentication method enum and the HTTPS
        /// certificate criteria. The super user, port, security flag, encryption key and search
        /// timeout pass through unchanged.
        /// </summary>
        private static Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(Configuration.V187.Model.FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            // A null method stays null; Manual, Ntlm and Windows are the only accepted methods.
            Model.FoundationApiAuthenticationMethod? authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? securityDisabled = previous.SecurityDisabled;
            string encryptionKey = previous.EncryptionKey;
            int? searchChannelsTimeoutSeconds = previous.SearchChannelsTimeoutSeconds;
            var apiFeatureConfiguration = new Model.FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                httpsCertificate,
                securityDisabled,
                encryptionKey,
                searchChannelsTimeoutSeconds);

            return apiFeatureConfiguration;
        }

        /// <summary>
        /// Copies the mobile chat section. Five separate certificate criteria go through the same
        /// null-preserving copy helper, the platform list is mapped entry by entry, and every other
        /// value passes through unchanged.
        /// </summary>
        private static Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(MobileChatFeatureConfiguration previous)
        {
            string hostname = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            string sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            int? sessionServicePort = previous.SessionServicePort;
            bool? socketServerSecurityDisabled = previous.SocketServerSecurityDisabled;
            int? identificationServicePort = previous.IdentificationServicePort;
            CertificateSearchCriteria socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            CertificateSearchCriteria sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            bool? identificationServiceSecurityDisabled = previous.IdentificationServiceSecurityDisabled;
            CertificateSearchCriteria identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            bool? sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            bool? isLongpollingEnabled = previous.IsLongpollingEnabled;
            CertificateSearchCriteria authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            // Unlike the general section's modality lists, a null platform list is kept as null
            // instead of throwing. The platform mapper returns a nullable value, so the Where and
            // the second Select unwrap those results into a plain list. An unknown platform makes
            // the mapper throw ArgumentException, and ToList forces this to happen inside the try
            // block.
            var supportedPlatforms = previous.SupportedPlatforms == null ? null : previous.SupportedPlatforms
                .Select(UpgradeMobileChatPlatformIdentifier)
                .Where(identifier => identifier.HasValue)
                .Select(identifier => identifier.Value)
                .ToList();
            CertificateSearchCriteria apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            bool? apnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            bool? isApnsDisabled = previous.IsApnsDisabled;
            string androidPushServiceUrl = previous.AndroidPushServiceUrl;
            bool? poolingEnabled = previous.PoolingEnabled;
            string poolingConnectionString = previous.PoolingConnectionString;
            bool? sessionExpirationEnabled = previous.SessionExpirationEnabled;
            int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            bool? sessionServiceSecurityDisabled = previous.SessionServiceSecurityDisabled;
            bool? copyPasteDisabled = previous.CopyPasteDisabled;
            bool? notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            bool? notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;
            // As in the other sections, argument order differs from the reads.
            // identificationServicePort is passed before sessionServicePort, and
            // sessionServiceSecurityDisabled is read late but passed just before the session
            // certificate.
            var featureConfiguration = new Model.MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                externalFileDownloadServiceProxyBaseUrl,
                sessionServiceProxyBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificate,
                identificationServiceSecurityDisabled,
                identificationServiceCertificate,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceCertificate,
                authenticationTokenSigningCertificate,
                supportedPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                isApnsDisabled,
                isLongpollingEnabled,
                androidPushServiceUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutInterval,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);

            return featureConfiguration;
        }

        /// <summary>
        /// Copies the web client section, converting the HTTPS and token-signing certificate
        /// criteria, the authentication mechanism list and the Windows protocol enum.
        /// </summary>
        private static Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(Configuration.V187.Model.WebClientFeatureConfiguration previous)
        {
            int? longPollingSessionTimeoutInSeconds = previous.LongPollingSessionTimeoutInSeconds;
            bool? disableHttps = previous.DisableHttps;
            int? port = previous.Port;
            CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            // A null mechanism list stays null through the null-conditional call in the helper;
            // otherwise every entry must be Password, PreAuthenticatedHttpHeader or Windows.
            System.Collections.Generic.IEnumerable<Model.AuthenticationMechanism> authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            // A null protocol stays null; Kerberos and Ntlm are the only accepted protocols.
            Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            string preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            // The token-signing certificate goes into the position after the pre-authenticated
            // header name, under the local name certificateSearchCriteria.
            CertificateSearchCriteria certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            string logOffRedirectUrl = previous.LogOffRedirectUrl;
            string authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            bool? isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            string webServiceBasePath = previous.WebServiceBasePath;
            var apiFeatureConfiguration = new Model.WebClientFeatureConfiguration(
                longPollingSessionTimeoutInSeconds,
                disableHttps,
                port,
                httpsCertificate,
                sessionTimeoutInSeconds,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                preAuthenticatedHttpHeaderName,
                certificateSearchCriteria,
                logOffRedirectUrl,
                authenticationFailureRedirectUrl,
                isAuthenticationMechanismSelectionEnabled,
                webServiceBasePath);

            return apiFeatureConfiguration;
        }

        /// <summary>
        /// Carries the add-ins flag and the rewrite rule dictionary over as they are; no entries
        /// are inspected or converted.
        /// </summary>
        private static Model.AddInsConfiguration UpgradeAddinsConfiguration(Configuration.V187.Model.AddInsConfiguration previous)
        {
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            System.Collections.Generic.IDictionary<string, string> addinRewriteRules = previous.AddinRewriteRules;
            var addInsConfiguration = new Model.AddInsConfiguration(
                areAddinsEnabled,
                addinRewriteRules);

            return addInsConfiguration;
        }

        /// <summary>
        /// Converts each V187 ICE server into a V188 IceServerConfiguration that holds its address,
        /// user name and password.
        /// </summary>
        private static Model.CallRoutingConfiguration UpgradeCallRoutingConfiguration(CallRoutingConfiguration previous)
        {
            var iceServers = previous.IceServers;
            // An empty list returns an empty sequence at once. A null list makes Any throw
            // ArgumentNullException, which UpgradeAsync reports as UnrecognizedValue.
            if (iceServers.Any() is false)
            {
                return new Model.CallRoutingConfiguration(Enumerable.Empty<Model.IceServerConfiguration>());
            }

            // ToList runs the conversion now. With two V187 servers, the new section holds two
            // entries in the same order.
            return new Model.CallRoutingConfiguration(
                iceServers
                    .Select(server => new Model.IceServerConfiguration(server.ServerAddress, server.UserName, server.Password))
                    .ToList());
        }

        /// <summary>
        /// Maps the four V187 logging levels onto the V188 members of the same name.
        /// </summary>
        private static LoggingLevel? UpgradeLoggingLevel(Configuration.V187.Model.LoggingLevel? loggingLevel)
        {
            // The early null return keeps an unset level unset. Without it, a null would match no
            // case in the switch and be rejected as unknown.
            if (!loggingLevel.HasValue)
            {
                return null;
            }

            switch (loggingLevel)
            {
                case Configuration.V187.Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case Configuration.V187.Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case Configuration.V187.Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case Configuration.V187.Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
            }

            // Reached for any value outside the four cases, such as an integer cast to the enum.
            // For a stored value of 7 the message reads "Cannot upgrade unknown logging level
            // '7'.", and UpgradeAsync turns the exception into an UnrecognizedValue failure.
            throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.", loggingLevel));
        }

        /// <summary>
        /// Maps the three known UCMA server versions by name and keeps null as null; any other
        /// value throws ArgumentException.
        /// </summary>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(Configuration.V187.Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }

            switch (ucmaServerVersion)
            {
                case Configuration.V187.Model.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case Configuration.V187.Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case Configuration.V187.Model.UcmaServerVersion.SkypeForBusiness2015:
                    return UcmaServerVersion.SkypeForBusiness2015;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown UCMA server version '{0}'.", ucmaServerVersion));
        }

        /// <summary>
        /// Follows the same null-preserving pattern for the web client's Windows authentication
        /// protocol. Its exception text refers to a web authentication method.
        /// </summary>
        private static Model.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(Configuration.V187.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (!windowsAuthenticationProtocol.HasValue)
            {
                return null;
            }

            switch (windowsAuthenticationProtocol)
            {
                case Configuration.V187.Model.WindowsAuthenticationProtocol.Kerberos:
                    return Model.WindowsAuthenticationProtocol.Kerberos;
                case Configuration.V187.Model.WindowsAuthenticationProtocol.Ntlm:
                    return Model.WindowsAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown web authentication method '{0}' as Windows authentication protocol.", windowsAuthenticationProtocol));
        }

        /// <summary>
        /// The null-conditional operator returns null for a null input instead of throwing. ToList
        /// maps every entry at once, so an unknown mechanism fails here.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Model.AuthenticationMechanism> UpgradeAuthenticationMechanisms(System.Collections.Generic.IEnumerable<Configuration.V187.Model.AuthenticationMechanism> authenticationMechanisms)
        {
            return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();
        }

        /// <summary>
        /// The input is not nullable, so there is no null check; values outside the three cases
        /// throw ArgumentException.
        /// </summary>
        private static Model.AuthenticationMechanism UpgradeAuthenticationMechanism(Configuration.V187.Model.AuthenticationMechanism authenticationMechanism)
        {
            switch (authenticationMechanism)
            {
                case Configuration.V187.Model.AuthenticationMechanism.Password:
                    return Model.AuthenticationMechanism.Password;
                case Configuration.V187.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return Model.AuthenticationMechanism.PreAuthenticatedHttpHeader;
                case Configuration.V187.Model.AuthenticationMechanism.Windows:
                    return Model.AuthenticationMechanism.Windows;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown authentication mechanism '{0}'.", authenticationMechanism));
        }

        /// <summary>
        /// Maps the SIP protocol used for untrusted UCMA connections, keeping null as null and
        /// accepting only Kerberos and Ntlm.
        /// </summary>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(Configuration.V187.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }

            switch (sipAuthenticationProtocol)
            {
                case Configuration.V187.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case Configuration.V187.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown SIP authentication protocol '{0}'.", sipAuthenticationProtocol));
        }

        /// <summary>
        /// Builds a new V188 criteria object from FindValue, FindType, StoreLocation and StoreName,
        /// so the result is a separate instance from the V187 one. Null in gives null out, which
        /// lets optional certificates stay unset.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(Configuration.V187.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria is null)
            {
                return null;
            }

            return new CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps Manual, Ntlm and Windows; null stays null, and any other value throws
        /// ArgumentException.
        /// </summary>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(Configuration.V187.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }

            switch (foundationApiAuthenticationMethod)
            {
                case Configuration.V187.Model.FoundationApiAuthenticationMethod.Manual:
                    return Model.FoundationApiAuthenticationMethod.Manual;
                case Configuration.V187.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return Model.FoundationApiAuthenticationMethod.Ntlm;
                case Configuration.V187.Model.FoundationApiAuthenticationMethod.Windows:
                    return Model.FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown Foundation API authentication method '{0}'.", foundationApiAuthenticationMethod));
        }

        /// <summary>
        /// Takes a non-nullable platform but returns a nullable one, which is why the caller
        /// unwraps the results with HasValue and Value. Android and Apple are the only accepted
        /// values.
        /// </summary>
        private static Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case MobileChatPlatformIdentifier.Android:
                    return Model.MobileChatPlatformIdentifier.Android;
                case MobileChatPlatformIdentifier.Apple:
                    return Model.MobileChatPlatformIdentifier.Apple;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.", mobileChatPlatformIdentifier));
        }

        /// <summary>
        /// Covers the four modalities an administrator can enable; any other value throws
        /// ArgumentException.
        /// </summary>
        private static Model.AdminConfigurableModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(SupportedModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case SupportedModalitiesIdentifier.GroupChat:
                    return AdminConfigurableModalitiesIdentifier.GroupChat;

                case SupportedModalitiesIdentifier.InstantMessaging:
                    return AdminConfigurableModalitiesIdentifier.InstantMessaging;

                case SupportedModalitiesIdentifier.PrivateFileTransfer:
                    return AdminConfigurableModalitiesIdentifier.PrivateFileTransfer;

                case SupportedModalitiesIdentifier.Audio:
                    return AdminConfigurableModalitiesIdentifier.Audio;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown supported modalities identifier '{0}'.", supportedModalitiesIdentifier));
        }

        /// <summary>
        /// Reads the same V187 modality type as the supported-modality mapper but accepts only
        /// GroupChat and InstantMessaging. PrivateFileTransfer and Audio throw here with the same
        /// message text as the supported-modality mapper, so the message alone does not show which
        /// list held the value.
        /// </summary>
        private static Model.UserConfigurableModalitiesIdentifier UpgradeUserConfigurableModalitiesIdentifier(SupportedModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case SupportedModalitiesIdentifier.GroupChat:
                    return Model.UserConfigurableModalitiesIdentifier.GroupChat;

                case SupportedModalitiesIdentifier.InstantMessaging:
                    return Model.UserConfigurableModalitiesIdentifier.InstantMessaging;
            }

            throw new ArgumentException(string.Format("Cannot upgrade unknown supported modalities identifier '{0}'.", supportedModalitiesIdentifier));
        }
    }
}
