/*
 * Converts a stored configuration bundle from the previous model version into the V193 model, one
 * section at a time, as the upgrader for that version pair. UpgradeAsync calls one private mapper
 * per section and assembles the results into a new bundle. Each section mapper copies plain values
 * across and hands enum values, enum collections and certificate criteria to small conversion
 * helpers. Those helpers turn null into null and throw ArgumentException for any enum value they
 * have no case for. UpgradeAsync wraps that exception in a DataUpgradeException marked as an
 * unrecognized value, and wraps any other failure as unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;

using PreviousVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V192;


namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193
{
    using V193 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model;
    /// <summary>
    /// The upgrader takes a previous-version bundle and yields a V193 bundle. It has no fields, and
    /// every mapper is static, so one instance can upgrade any number of bundles and calls share no
    /// state.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<PreviousVersion.Model.ConfigurationBundle, V193.ConfigurationBundle>
    {
        /// <summary>
        /// Runs entirely synchronously and wraps the finished bundle in a completed task. previous
        /// is not checked for null, so a null argument, or a null section reaching a mapper that
        /// reads its members, throws NullReferenceException; the general catch below reports that
        /// as Unknown.
        /// </summary>
        public Task<V193.ConfigurationBundle> UpgradeAsync(PreviousVersion.Model.ConfigurationBundle previous)
        {
            // Sections are converted in this fixed order, general first and group aliases last.
            // When more than one section holds a bad value, the earliest one decides which
            // exception is reported.
            try
            {
                V193.GeneralConfiguration general = UpgradeGeneralConfiguration(previous.General);
                V193.UcmaAdaptorConfiguration ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                V193.FoundationApiFeatureConfiguration foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                V193.MobileChatFeatureConfiguration mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                V193.WebClientFeatureConfiguration webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                V193.AddInsConfiguration addins = UpgradeAddinsConfiguration(previous.AddIns);
                V193.CallRoutingConfiguration callRouting = UpgradeCallRoutingConfiguration(previous.CallRouting);
                V193.GroupAliasesConfiguration groupAliases = UpgradeGroupAliasesConfiguration(previous.GroupAliases);

                // The constructor is positional and takes the Foundation API section first, unlike
                // the order of the conversions above. Arguments must follow the V193 signature,
                // not the order in which the sections were read.
                var bundle = new V193.ConfigurationBundle(
                    foundationApiFeature,
                    general,
                    ucmaAdaptor,
                    mobileChatFeature,
                    webClientFeature,
                    addins,
                    callRouting,
                    groupAliases
                );

                // Task.FromResult gives an already-completed task, so awaiting callers continue
                // without any thread switch.
                return Task.FromResult(bundle);
            }
            catch (ArgumentException exception)
            {
                // Every enum helper below throws ArgumentException on a value it has no case for,
                // so that failure is reported as UnrecognizedValue, with the original exception
                // kept as the inner exception. ArgumentNullException derives from
                // ArgumentException, so a null sequence passed to Enumerable.Select or Any is
                // reported the same way.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", exception, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Any other exception, such as a null reference from a missing section, is wrapped
                // with reason Unknown. This catch must stay after the ArgumentException one,
                // because C# rejects a general catch placed before a more specific one.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", exception, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the enabled flag and the connection string unchanged. A null section throws here
        /// before anything is constructed.
        /// </summary>
        private static V193.GroupAliasesConfiguration UpgradeGroupAliasesConfiguration(PreviousVersion.Model.GroupAliasesConfiguration previous)
        {
            return new V193.GroupAliasesConfiguration(previous.AreGroupAliasesEnabled, previous.DatabaseConnectionString);
        }

        /// <summary>
        /// Builds the V193 general section from the previous one. The logging level and the two
        /// modality lists are converted; every other value is copied as it is. customSettings has
        /// no source in the previous model, so every upgraded bundle starts with an empty
        /// dictionary there.
        /// </summary>
        private static V193.GeneralConfiguration UpgradeGeneralConfiguration(PreviousVersion.Model.GeneralConfiguration previous)
        {
            // Null stays null. An unrecognized level throws ArgumentException, and the whole
            // upgrade fails as UnrecognizedValue.
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var logFileLocation = previous.LogFileLocation;
            var infoServicePort = previous.InfoServicePort;
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            // Select is deferred here. The mapper runs, and an unknown identifier throws, only
            // when the sequence is enumerated, which may be inside the constructor or later. A
            // null source list makes Select throw ArgumentNullException at once.
            var adminConfigurableModalities = previous.AdminConfigurableModalities.Select(UpgradeSupportedModalitiesIdentifier);
            // Uses the user-configurable mapper, which accepts only GroupChat and
            // InstantMessaging. Any other value throws once this deferred sequence is enumerated.
            var optionalModalities = previous.OptionalModalities.Select(UpgradeUserConfigurableModalitiesIdentifier);
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            var licenseToken = previous.LicenseToken;
            var isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            var useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            var proxyAddress = previous.ProxyAddress;
            var proxyBypassList = previous.ProxyBypassList;
            var isSetUserPhotoEnabled = previous.IsSetUserPhotoEnabled;
            var customSettings = new Dictionary<string, string>();

            // The constructor is positional, so argument order must match the V193 signature.
            // Neighbouring values such as the two concurrency limits could be swapped without a
            // compile error if their types match.
            V193.GeneralConfiguration configuration = new V193.GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                infoServicePort,
                maximumConcurrentDownloads,
                maximumConcurrentUploads,
                maximumUploadFileSizeInKb,
                adminConfigurableModalities,
                optionalModalities,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength,
                licenseToken,
                isHttpProxyEnabled,
                useSystemDefaultProxy,
                proxyAddress,
                proxyBypassList,
                isSetUserPhotoEnabled,
                customSettings);

            return configuration;
        }

        /// <summary>
        /// Builds the V193 UCMA adaptor section. Only three values are converted: the server
        /// version, the certificate criteria and the SIP authentication protocol. The rest are
        /// copied as they are.
        /// </summary>
        private static V193.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(PreviousVersion.Model.UcmaAdaptorConfiguration previous)
        {
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            // Both Lync2010 and Lync2013 become Lync2013, so an upgraded bundle never carries the
            // 2010 value. Null stays null.
            var ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            // The previous ServerName value feeds the serverHostname argument of the V193
            // constructor.
            var serverHostname = previous.ServerName;
            var serverPort = previous.ServerPort;
            var listenPort = previous.ListenPort;
            // A missing certificate stays null rather than failing the upgrade.
            var certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var lookupServerAddress = previous.LookupServerAddress;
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
            var isUntrustedConnectionTransportSecurityDisabled = previous.IsUntrustedConnectionTransportSecurityDisabled;
            // Null stays null. Only Kerberos and Ntlm are accepted; any other value throws and the
            // upgrade fails as UnrecognizedValue.
            var untrustedConnectionAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.UntrustedConnectionAuthenticationProtocol);
            var useUntrustedConnection = previous.UseUntrustedConnection;
            var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            var isActiveDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            var activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            var localServerHostname = previous.LocalServerHostname;
            var isConversationHistorySavingEnabled = previous.IsConversationHistorySavingEnabled;
            var isConversationHistoryLoadingEnabled = previous.IsConversationHistoryLoadingEnabled;
            var customPreferencesRepositoryDirectory = previous.CustomPreferencesRepositoryDirectory;
            var isAutodiscoverExchangeWebServicesEnabled = previous.IsAutodiscoverExchangeWebServicesEnabled;
            var useDefaultExchangeAutodiscoverUrls = previous.UseDefaultExchangeAutodiscoverUrls;
            var exchangeAutodiscoverUrls = previous.ExchangeAutodiscoverUrls;
            var exchangeWebServicesUrl = previous.ExchangeWebServicesUrl;
            var privateFileTransferCacheDirectory = previous.PrivateFileTransferCacheDirectory;
            var idleSessionTimeout = previous.IdleSessionTimeout;
            var awaySessionTimeout = previous.AwaySessionTimeout;
            var declineIncomingConversationsWhileAway = previous.DeclineIncomingConversationsWhileAway;

            // The argument order here differs from the reading order above. For example,
            // activeDirectoryDefaultDomain comes right after the search filter, and
            // localPreferencesRepositoryDirectory after the restricted group name. Edits must
            // follow the V193 constructor signature.
            var configuration = new V193.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled,
                autoProvisioningApplicationId,
                ucmaServerVersion,
                serverHostname,
                serverPort,
                listenPort,
                certificateSearchCriteria,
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
                isConversationHistorySavingEnabled,
                isConversationHistoryLoadingEnabled,
                customPreferencesRepositoryDirectory,
                isAutodiscoverExchangeWebServicesEnabled,
                useDefaultExchangeAutodiscoverUrls,
                exchangeAutodiscoverUrls,
                exchangeWebServicesUrl,
                privateFileTransferCacheDirectory,
                idleSessionTimeout,
                awaySessionTimeout,
                declineIncomingConversationsWhileAway);

            return configuration;
        }

        /// <summary>
        /// Builds the V193 Foundation API section. The authentication method and the HTTPS
        /// certificate criteria are converted. The super user, port, security flag, encryption key
        /// and channel search timeout are copied as they are.
        /// </summary>
        private static V193.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(PreviousVersion.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            // Null stays null. Manual, Ntlm and Windows map by name, and anything else throws
            // ArgumentException.
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var securityDisabled = previous.SecurityDisabled;
            var encryptionKey = previous.EncryptionKey;
            var searchChannelsTimeoutSeconds = previous.SearchChannelsTimeoutSeconds;

            var configuration = new V193.FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                httpsCertificate,
                securityDisabled,
                encryptionKey,
                searchChannelsTimeoutSeconds);

            return configuration;
        }

        /// <summary>
        /// Builds the V193 mobile chat section. Five certificate criteria go through the shared
        /// helper, each keeping null as null. The platform list is converted and materialized, and
        /// everything else is copied.
        /// </summary>
        private static V193.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(PreviousVersion.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            var sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            var sessionServicePort = previous.SessionServicePort;
            var socketServerSecurityDisabled = previous.SocketServerSecurityDisabled;
            var identificationServicePort = previous.IdentificationServicePort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var identificationServiceSecurityDisabled = previous.IdentificationServiceSecurityDisabled;
            var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            var isLongpollingEnabled = previous.IsLongpollingEnabled;
            var authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            // The null-conditional keeps a missing list as null instead of an empty one. Each
            // platform is mapped and results without a value are left out. ToList runs the mapping
            // now, so an unknown platform throws inside UpgradeAsync's try block. Example:
            // [Android, Apple] becomes a two-item list of the matching V193 values.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier.Value).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            var isApnsDisabled = previous.IsApnsDisabled;
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            var sessionServiceSecurityDisabled = previous.SessionServiceSecurityDisabled;
            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

            // The order differs from the reads above. identificationServicePort is passed before
            // sessionServicePort, and sessionServiceSecurityDisabled sits just before
            // sessionServiceCertificate. Follow the V193 signature when changing this call.
            var configuration = new V193.MobileChatFeatureConfiguration(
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
                isApnsCertificateRevocationCheckDisabled,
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

            return configuration;
        }

        /// <summary>
        /// Builds the V193 web client section. Both certificate criteria, the authentication
        /// mechanism list and the Windows authentication protocol are converted. The timeouts,
        /// port, URLs, header name and base path are copied as they are.
        /// </summary>
        private static V193.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(PreviousVersion.Model.WebClientFeatureConfiguration previous)
        {
            var longPollingSessionTimeoutInSeconds = previous.LongPollingSessionTimeoutInSeconds;
            var disableHttps = previous.DisableHttps;
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            // A null list stays null. Otherwise the list is materialized during this call, so an
            // unknown mechanism throws inside the try block of UpgradeAsync.
            var authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            var windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            var authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            var logOffRedirectUrl = previous.LogOffRedirectUrl;
            var authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            var isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            var webServiceBasePath = previous.WebServiceBasePath;

            var configuration = new V193.WebClientFeatureConfiguration(
                longPollingSessionTimeoutInSeconds,
                disableHttps,
                port,
                httpsCertificate,
                sessionTimeoutInSeconds,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                preAuthenticatedHttpHeaderName,
                authenticationTokenSigningCertificate,
                logOffRedirectUrl,
                authenticationFailureRedirectUrl,
                isAuthenticationMechanismSelectionEnabled,
                webServiceBasePath);

            return configuration;
        }

        /// <summary>
        /// Carries the add-in switch and the rewrite rules across without converting the rules.
        /// </summary>
        private static V193.AddInsConfiguration UpgradeAddinsConfiguration(PreviousVersion.Model.AddInsConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;
            var configuration = new V193.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);

            return configuration;
        }

        /// <summary>
        /// Rebuilds the ICE server list as V193 objects, each carrying an address, a user name and
        /// a password.
        /// </summary>
        private static V193.CallRoutingConfiguration UpgradeCallRoutingConfiguration(PreviousVersion.Model.CallRoutingConfiguration previous)
        {
            var servers = previous.IceServers;

            // An empty list yields the sequence from Enumerable.Empty rather than a new list. A
            // null list makes Any throw ArgumentNullException, which is reported as
            // UnrecognizedValue.
            if (!servers.Any()) return new V193.CallRoutingConfiguration(Enumerable.Empty<V193.IceServerConfiguration>());

            // This projection is deferred and runs once, in the ToList below. Example: two
            // previous servers give a list of two IceServerConfiguration objects in the same
            // order.
            var iceServers = servers.Select(server => new V193.IceServerConfiguration(server.ServerAddress, server.UserName, server.Password));

            // ToList materializes the servers, so the constructor receives a concrete list and the
            // lambda runs inside UpgradeAsync's try block.
            return new V193.CallRoutingConfiguration(iceServers.ToList());
        }

        /// <summary>
        /// Sets the pattern shared by the nullable enum helpers. Null maps to null, and each known
        /// member maps to the V193 member of the same name. Anything else reaches default and
        /// throws ArgumentException; an example is an integer cast to the enum that has no defined
        /// member.
        /// </summary>
        private static V193.LoggingLevel? UpgradeLoggingLevel(PreviousVersion.Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue) return null;

            // Switching on the nullable value matches the enum constants directly. Null never gets
            // here because of the check above.
            switch (loggingLevel)
            {
                case PreviousVersion.Model.LoggingLevel.Error:
                    return V193.LoggingLevel.Error;

                case PreviousVersion.Model.LoggingLevel.Info:
                    return V193.LoggingLevel.Info;

                case PreviousVersion.Model.LoggingLevel.Verbose:
                    return V193.LoggingLevel.Verbose;

                case PreviousVersion.Model.LoggingLevel.Warning:
                    return V193.LoggingLevel.Warning;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
        }

        /// <summary>
        /// Two previous values collapse into one here, so this mapping cannot be reversed to
        /// recover the original server version.
        /// </summary>
        private static V193.UcmaServerVersion? UpgradeUcmaServerVersion(PreviousVersion.Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue) return null;

            switch (ucmaServerVersion)
            {
                // These case labels are stacked, so Lync2010 and Lync2013 share the Lync2013
                // result.
                case PreviousVersion.Model.UcmaServerVersion.Lync2010:
                case PreviousVersion.Model.UcmaServerVersion.Lync2013:
                    return V193.UcmaServerVersion.Lync2013;

                case PreviousVersion.Model.UcmaServerVersion.SkypeForBusiness2015:
                    return V193.UcmaServerVersion.SkypeForBusiness2015;
                
                case PreviousVersion.Model.UcmaServerVersion.SkypeForBusiness2019:
                    return V193.UcmaServerVersion.SkypeForBusiness2019;
                
                default:
                    throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
            }
        }

        /// <summary>
        /// Null stays null. Only Kerberos and Ntlm are recognized; any other value throws
        /// ArgumentException.
        /// </summary>
        private static V193.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(PreviousVersion.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (!windowsAuthenticationProtocol.HasValue) return null;

            switch (windowsAuthenticationProtocol)
            {
                case PreviousVersion.Model.WindowsAuthenticationProtocol.Kerberos:
                    return V193.WindowsAuthenticationProtocol.Kerberos;

                case PreviousVersion.Model.WindowsAuthenticationProtocol.Ntlm:
                    return V193.WindowsAuthenticationProtocol.Ntlm;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol.");
            }
        }

        /// <summary>
        /// A null input gives null through the null-conditional. Otherwise each mechanism is
        /// converted, and ToList forces that at once, so any ArgumentException is raised during
        /// this call.
        /// </summary>
        private static IEnumerable<V193.AuthenticationMechanism> UpgradeAuthenticationMechanisms(IEnumerable<PreviousVersion.Model.AuthenticationMechanism> authenticationMechanisms)
        {
            return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();
        }

        /// <summary>
        /// The parameter is not nullable, so there is no null shortcut. Password,
        /// PreAuthenticatedHttpHeader and Windows map by name, and anything else throws.
        /// </summary>
        private static V193.AuthenticationMechanism UpgradeAuthenticationMechanism(PreviousVersion.Model.AuthenticationMechanism authenticationMechanism)
        {
            switch (authenticationMechanism)
            {
                case PreviousVersion.Model.AuthenticationMechanism.Password:
                    return V193.AuthenticationMechanism.Password;

                case PreviousVersion.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return V193.AuthenticationMechanism.PreAuthenticatedHttpHeader;

                case PreviousVersion.Model.AuthenticationMechanism.Windows:
                    return V193.AuthenticationMechanism.Windows;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'.");
            }
        }

        /// <summary>
        /// Follows the same null-passing pattern for the SIP protocol used by the untrusted
        /// connection setting.
        /// </summary>
        private static V193.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(PreviousVersion.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue) return null;

            switch (sipAuthenticationProtocol)
            {
                case PreviousVersion.Model.SipAuthenticationProtocol.Kerberos:
                    return V193.SipAuthenticationProtocol.Kerberos;

                case PreviousVersion.Model.SipAuthenticationProtocol.Ntlm:
                    return V193.SipAuthenticationProtocol.Ntlm;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// Null criteria stay null, so an absent certificate is allowed in every section that uses
        /// this helper. The four search fields go across without conversion, so both models must
        /// accept the same value types for them.
        /// </summary>
        private static V193.CertificateSearchCriteria UpgradeCertificateSearchCriteria(PreviousVersion.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null) return null;

            return new V193.CertificateSearchCriteria(
                certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType,
                certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Called only from the Foundation API section mapper.
        /// </summary>
        private static V193.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(PreviousVersion.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue) return null;

            switch (foundationApiAuthenticationMethod)
            {
                case PreviousVersion.Model.FoundationApiAuthenticationMethod.Manual:
                    return V193.FoundationApiAuthenticationMethod.Manual;

                case PreviousVersion.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return V193.FoundationApiAuthenticationMethod.Ntlm;

                case PreviousVersion.Model.FoundationApiAuthenticationMethod.Windows:
                    return V193.FoundationApiAuthenticationMethod.Windows;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
        }

        /// <summary>
        /// Called once per element of the supported platforms list. Android and Apple map by name;
        /// anything else throws ArgumentException.
        /// </summary>
        private static V193.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(PreviousVersion.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case PreviousVersion.Model.MobileChatPlatformIdentifier.Android:
                    return V193.MobileChatPlatformIdentifier.Android;

                case PreviousVersion.Model.MobileChatPlatformIdentifier.Apple:
                    return V193.MobileChatPlatformIdentifier.Apple;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
            }
        }

        /// <summary>
        /// Maps each admin-configurable modality. GroupChat, InstantMessaging, PrivateFileTransfer
        /// and Audio are recognized. Any other value throws when the deferred sequence built in
        /// UpgradeGeneralConfiguration is enumerated.
        /// </summary>
        private static V193.AdminConfigurableModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(PreviousVersion.Model.AdminConfigurableModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case PreviousVersion.Model.AdminConfigurableModalitiesIdentifier.GroupChat:
                    return V193.AdminConfigurableModalitiesIdentifier.GroupChat;

                case PreviousVersion.Model.AdminConfigurableModalitiesIdentifier.InstantMessaging:
                    return V193.AdminConfigurableModalitiesIdentifier.InstantMessaging;

                case PreviousVersion.Model.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer:
                    return V193.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer;

                case PreviousVersion.Model.AdminConfigurableModalitiesIdentifier.Audio:
                    return V193.AdminConfigurableModalitiesIdentifier.Audio;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown supported admin configurable modalities identifier '{supportedModalitiesIdentifier}'.");
            }
        }

        /// <summary>
        /// Accepts only GroupChat and InstantMessaging, fewer members than the admin-configurable
        /// mapper. Adding a member to the user-configurable enum needs a new case here, or upgrades
        /// that contain it fail as UnrecognizedValue.
        /// </summary>
        private static V193.UserConfigurableModalitiesIdentifier UpgradeUserConfigurableModalitiesIdentifier(PreviousVersion.Model.UserConfigurableModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case PreviousVersion.Model.UserConfigurableModalitiesIdentifier.GroupChat:
                    return V193.UserConfigurableModalitiesIdentifier.GroupChat;

                case PreviousVersion.Model.UserConfigurableModalitiesIdentifier.InstantMessaging:
                    return V193.UserConfigurableModalitiesIdentifier.InstantMessaging;

                default:
                    throw new ArgumentException($"Cannot upgrade unknown supported modalities identifier '{supportedModalitiesIdentifier}'.");
            }
        }
    }
}
