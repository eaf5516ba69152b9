/*
 * Converts a V19.3 configuration bundle into its V19.4 form by rebuilding each of the eight
 * sections, one private method per section, and handing the result back as a completed task. Each
 * section method reads every V19.3 value and passes plain values across unchanged. Enum values and
 * certificate search criteria go through small mapping helpers, and these helpers throw
 * ArgumentException on any enum value they do not recognize. UpgradeAsync runs the section methods
 * in sequence inside one try block, so the first failure stops the upgrade and no partial bundle
 * is returned. Failures leave as DataUpgradeException, tagged UnrecognizedValue for argument
 * errors and Unknown for anything else. The class holds no state, and the settings new to the
 * V19.4 UCMA section get fixed defaults.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    /// <summary>
    ///     Upgrades configuration from V19.3 to V19.4.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V193.Model.ConfigurationBundle, ConfigurationBundle>
    {
        /// <inheritdoc cref="IUpgrader{T,T}.UpgradeAsync" />
        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        /// <exception cref="DataUpgradeException{TFailureReason}"> Encountered an exception upgrading configuration. </exception>
        public Task<ConfigurationBundle> UpgradeAsync(V193.Model.ConfigurationBundle previous)
        {
            // Every section upgrade runs inside this one try block, so whichever helper throws
            // first ends the whole upgrade. Because the method is not marked async, the wrapped
            // exception is thrown by the call itself rather than stored in the returned task.
            try
            {
                // Sections are upgraded in this fixed order. If the general section holds an
                // unknown logging level, for example, the UCMA section and every later section are
                // never read. A null bundle or a null section fails on member access with
                // NullReferenceException, which the second catch reports as Unknown.
                var upgradedGeneralConfiguration = UpgradeGeneralConfiguration(previous.General);
                var upgradedUcmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var upgradedFoundationApiFeatureConfiguration = 
                    UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var upgradedMobileChatFeatureConfiguration = 
                    UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var upgradedWebClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var upgradedAddInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);
                var upgradedCallRoutingConfiguration = UpgradeCallRoutingConfiguration(previous.CallRouting);
                var upgradedGroupAliasesConfiguration = UpgradeGroupAliasesConfiguration(previous.GroupAliases);
                // The constructor takes the Foundation API section first and the general section
                // second, so its argument order differs from the order the sections are upgraded
                // in. When adding a section, match the argument to the constructor's parameter
                // position.
                var bundle = new ConfigurationBundle(upgradedFoundationApiFeatureConfiguration,
                                                     upgradedGeneralConfiguration,
                                                     upgradedUcmaAdaptorConfiguration,
                                                     upgradedMobileChatFeatureConfiguration,
                                                     upgradedWebClientFeatureConfiguration,
                                                     upgradedAddInsConfiguration,
                                                     upgradedCallRoutingConfiguration,
                                                     upgradedGroupAliasesConfiguration);
                // All the work above is synchronous, so the finished bundle is wrapped in an
                // already completed task.
                return Task.FromResult(bundle);
            }
            catch (ArgumentException exception)
            {
                // The mapping helpers signal unrecognized enum values with ArgumentException,
                // which arrives here and is tagged UnrecognizedValue. Subclasses such as
                // ArgumentNullException match this clause as well. This clause must stay ahead of
                // the general one, because C# rejects a catch of Exception placed before a more
                // specific catch.
                throw new
                    DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.",
                                                                            exception,
                                                                            UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Any other exception type is kept as the inner exception and tagged Unknown. A
                // NullReferenceException from a missing section is one example.
                throw new
                    DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.",
                                                                            exception,
                                                                            UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static GroupAliasesConfiguration UpgradeGroupAliasesConfiguration(V193.Model.GroupAliasesConfiguration previous)
        {
            // Group aliases hold no enum or certificate values, so the enabled flag and the
            // connection string move across unchanged.
            return new GroupAliasesConfiguration(previous.AreGroupAliasesEnabled,
                                                 previous.DatabaseConnectionString);
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static GeneralConfiguration UpgradeGeneralConfiguration(V193.Model.GeneralConfiguration previous)
        {
            var loggingLevel = previous.LoggingLevel;
            // A null logging level stays null, and a set level is mapped by name. An out-of-range
            // value throws here, before the rest of the general section is read.
            var upgradedLoggingLevel = UpgradeLoggingLevel(loggingLevel);
            var logFileLocation = previous.LogFileLocation;
            var infoServicePort = previous.InfoServicePort;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            // ToList runs UpgradeSupportedModalitiesIdentifier on every entry now, so an unknown
            // identifier throws its ArgumentException on this line, inside the upgrade's try block.
            var adminConfigurableModalities =
                previous.AdminConfigurableModalities.Select(UpgradeSupportedModalitiesIdentifier).ToList();
            // Reads the V19.3 OptionalModalities list into the user configurable modalities of
            // V19.4. Only GroupChat and InstantMessaging map across, and any other value throws
            // here, because ToList converts every entry right away.
            var userConfigurableModalities =
                previous.OptionalModalities.Select(UpgradeUserConfigurableModalitiesIdentifier).ToList();
            // The concurrency, message, story and upload size limits below are copied as they are,
            // with no range check or unit change. The upload size stays in kilobytes.
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            var licenseToken = previous.LicenseToken;
            var isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            var useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            // The proxy address and bypass list are copied unchanged, alongside the two proxy
            // flags read just above.
            var proxyAddress = previous.ProxyAddress;
            var proxyBypassList = previous.ProxyBypassList;
            var isSetUserPhotoEnabled = previous.IsSetUserPhotoEnabled;
            // The advanced configuration value is passed across without any conversion.
            var advancedConfiguration = previous.AdvancedConfiguration;
            // Argument order follows the V19.4 constructor, not the read order above. For example,
            // the upload size limit and both modality lists come before the composing state flag,
            // so keep each value in its own parameter slot when editing.
            return new GeneralConfiguration(upgradedLoggingLevel,
                                            logFileLocation,
                                            infoServicePort,
                                            maximumConcurrentDownloads,
                                            maximumConcurrentUploads,
                                            maximumUploadFileSizeInKb,
                                            adminConfigurableModalities,
                                            userConfigurableModalities,
                                            isComposingStateEnabled,
                                            maximumMessageLength,
                                            maximumStoryLength,
                                            licenseToken,
                                            isHttpProxyEnabled,
                                            useSystemDefaultProxy,
                                            proxyAddress, 
                                            proxyBypassList,
                                            isSetUserPhotoEnabled, 
                                            advancedConfiguration);
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V193.Model.UcmaAdaptorConfiguration previous)
        {
            // In the UCMA section only three values go through converters: the server version, the
            // untrusted connection's SIP authentication protocol and the certificate criteria.
            // Everything else is copied, and two settings that are new in V19.4 get defaults
            // further down.
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            var serverVersion = previous.ServerVersion;
            // A null version stays null. A known version such as SkypeForBusiness2015 maps to the
            // V19.4 member of the same name, and any other value throws.
            var upgradedServerVersion = UpgradeUcmaServerVersion(serverVersion);
            var untrustedConnectionTransportSecurityDisabled = previous.IsUntrustedConnectionTransportSecurityDisabled;
            var lookupServerAddress = previous.LookupServerAddress;
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var untrustedAuthenticationMechanismProtocol = previous.UntrustedConnectionAuthenticationProtocol;
            // Null means no protocol was chosen and remains null. Kerberos and Ntlm map across,
            // and any other value throws ArgumentException.
            var upgradedUntrustedAuthenticationProtocol = UpgradeSipAuthenticationProtocol(untrustedAuthenticationMechanismProtocol);
            var useUntrustedConnection = previous.UseUntrustedConnection;
            var certificateSearchCriteria = previous.Certificate;
            // Null certificate criteria stay null. Otherwise the find value, find type, store
            // location and store name are copied into a new V19.4 criteria object.
            var upgradedCertificateSearchCriteria = UpgradeCertificateSearchCriteria(certificateSearchCriteria);
            var listenPort = previous.ListenPort;
            var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var activeDirectoryForestName = previous.ActiveDirectoryForestName;
            var activeDirectoryServerName = previous.ActiveDirectoryServerName;
            var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            // The Active Directory values, including the timeout and the naming context, are
            // copied without checks. The two UseDefault flags travel alongside the values they sit
            // next to.
            var activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
            var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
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
            // The idle and away session timeouts are carried over in whatever form V19.3 stored
            // them; no conversion happens here.
            var idleSessionTimeout = previous.IdleSessionTimeout;
            var awaySessionTimeout = previous.AwaySessionTimeout;
            var declineIncomingConversationsWhileAway = previous.DeclineIncomingConversationsWhileAway;
            // V19.3 has no setting for this, so every upgraded configuration starts without
            // multiple group chat pools.
            var useMultipleGroupChatPools = false; 
            // V19.3 has no pool addresses setting, so the upgraded configuration starts with an
            // empty set rather than null.
            var poolAddresses = EnumerableUtilities.CreateEnumerable<string>();
            // Parameter order differs from the read order above; for instance, listenPort comes
            // right after serverPort and before the certificate. The last two arguments are the
            // defaults introduced for V19.4.
            return new UcmaAdaptorConfiguration(isAutoProvisioningEnabled,
                                                autoProvisioningApplicationId,
                                                upgradedServerVersion,
                                                serverName,
                                                serverPort,
                                                listenPort,
                                                upgradedCertificateSearchCriteria,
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
                                                untrustedConnectionTransportSecurityDisabled,
                                                upgradedUntrustedAuthenticationProtocol,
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
                                                declineIncomingConversationsWhileAway, 
                                                useMultipleGroupChatPools,
                                                poolAddresses);
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V193.Model.FoundationApiFeatureConfiguration previous)
        {
            // Only the authentication method and the HTTPS certificate criteria are converted. The
            // super user, port, security flag, encryption key and search timeout are copied
            // unchanged.
            var superUser = previous.SuperUser;
            var authenticationMethod = previous.AuthenticationMethod;
            // A null method stays null. Manual, Ntlm and Windows map to their V19.4 members, and
            // any other value throws.
            var upgradedAuthenticationMethod = UpgradeFoundationApiAuthenticationMethod(authenticationMethod);
            var port = previous.Port;
            var certificateSearchCriteria = previous.HttpsCertificate;
            var upgradedCertificateSearchCriteria = UpgradeCertificateSearchCriteria(certificateSearchCriteria);
            var securityDisabled = previous.SecurityDisabled;
            var encryptionKey = previous.EncryptionKey;
            var searchChannelsTimeoutSeconds = previous.SearchChannelsTimeoutSeconds;
            // Arguments follow the constructor's order, with both converted values taking the
            // places of their V19.3 originals.
            return new FoundationApiFeatureConfiguration(superUser,
                                                         upgradedAuthenticationMethod,
                                                         port,
                                                         upgradedCertificateSearchCriteria,
                                                         securityDisabled,
                                                         encryptionKey,
                                                         searchChannelsTimeoutSeconds);
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V193.Model.MobileChatFeatureConfiguration previous)
        {
            // This section has five certificate criteria, and each one goes through the shared
            // certificate converter. The supported platforms list is mapped entry by entry, and
            // every other value is copied.
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            var sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            var sessionServicePort = previous.SessionServicePort;
            var socketServerSecurityDisabled = previous.SocketServerSecurityDisabled;
            var identificationServicePort = previous.IdentificationServicePort;
            var socketServerCertificate = previous.SocketServerCertificate;
            // Each certificate is converted separately, so a null socket server certificate stays
            // null without affecting the others.
            var upgradedSocketServerCertificate = UpgradeCertificateSearchCriteria(socketServerCertificate);
            var sessionServiceCertificate = previous.SessionServiceCertificate;
            var upgradedSessionServiceCertificate = UpgradeCertificateSearchCriteria(sessionServiceCertificate);
            var identificationServiceSecurityDisabled = previous.IdentificationServiceSecurityDisabled;
            var identificationServiceCertificate = previous.IdentificationServiceCertificate;
            var upgradedIdentificationServiceCertificate = UpgradeCertificateSearchCriteria(identificationServiceCertificate);
            var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            var isLongpollingEnabled = previous.IsLongpollingEnabled;
            var authenticationTokenSigningCertificate = previous.AuthenticationTokenSigningCertificate;
            var upgradedAuthenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(authenticationTokenSigningCertificate);
            // The conditional access lets a null platform list stay null. Otherwise each entry is
            // mapped, and ToList runs the mapping at once, so an unknown platform throws here
            // inside the upgrade's try block. For example, a list of Android and Apple becomes a
            // two-entry V19.4 list.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).Where(identifier => identifier.HasValue).Select(identifier => identifier!.Value).ToList();
            var apnsCertificate = previous.ApnsCertificate;
            var upgradedApnsCertificate = UpgradeCertificateSearchCriteria(apnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            var isApnsDisabled = previous.IsApnsDisabled;
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            // The pooling and session expiration values are copied as they are; the connection
            // string is not inspected.
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            var sessionServiceSecurityDisabled = previous.SessionServiceSecurityDisabled;
            // The copy-paste and notification preview flags move across unchanged.
            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;
            // The constructor takes identificationServicePort before sessionServicePort, the
            // reverse of the reads above, and places isLongpollingEnabled near the end. Keep each
            // value matched to its parameter when editing.
            return new MobileChatFeatureConfiguration(hostname,
                                                      socketServerPort,
                                                      externalFileDownloadServiceProxyBaseUrl,
                                                      sessionServiceProxyBaseUrl,
                                                      identificationServicePort,
                                                      sessionServicePort,
                                                      socketServerSecurityDisabled,
                                                      upgradedSocketServerCertificate,
                                                      identificationServiceSecurityDisabled,
                                                      upgradedIdentificationServiceCertificate,
                                                      sessionServiceOverrideConfiguration,
                                                      sessionServiceSecurityDisabled,
                                                      upgradedSessionServiceCertificate,
                                                      upgradedAuthenticationTokenSigningCertificate,
                                                      supportedPlatforms,
                                                      upgradedApnsCertificate,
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
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V193.Model.WebClientFeatureConfiguration previous)
        {
            // The converted values here are the HTTPS and token signing certificate criteria, the
            // authentication mechanism list and the Windows authentication protocol. Timeouts,
            // port, redirect URLs, header name and base path are copied.
            var longPollingSessionTimeoutInSeconds = previous.LongPollingSessionTimeoutInSeconds;
            var disableHttps = previous.DisableHttps;
            var port = previous.Port;
            var httpsCertificate = previous.HttpsCertificate;
            var upgradedHttpsCertificate = UpgradeCertificateSearchCriteria(httpsCertificate);
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            // A null mechanism list stays null. Otherwise each mechanism is mapped, and an unknown
            // one throws during this call.
            var authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            var windowsAuthenticationProtocol = previous.WindowsAuthenticationProtocol;
            // A null protocol stays null. Kerberos and Ntlm map across, and other values throw
            // ArgumentException.
            var upgradedWindowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(windowsAuthenticationProtocol);
            var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            var authenticationTokenSigningCertificate = previous.AuthenticationTokenSigningCertificate;
            // Like the other certificates, a missing signing certificate stays missing.
            var upgradedAuthenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(authenticationTokenSigningCertificate);
            // The redirect URLs and the base path are copied as plain values, without any
            // validation.
            var logOffRedirectUrl = previous.LogOffRedirectUrl;
            var authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            var authenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            var webServiceBasePath = previous.WebServiceBasePath;
            return new WebClientFeatureConfiguration(longPollingSessionTimeoutInSeconds,
                                                     disableHttps,
                                                     port,
                                                     upgradedHttpsCertificate,
                                                     sessionTimeoutInSeconds,
                                                     authenticationMechanisms,
                                                     upgradedWindowsAuthenticationProtocol,
                                                     preAuthenticatedHttpHeaderName,
                                                     upgradedAuthenticationTokenSigningCertificate,
                                                     logOffRedirectUrl,
                                                     authenticationFailureRedirectUrl,
                                                     authenticationMechanismSelectionEnabled, 
                                                     webServiceBasePath);
        }

        /// <summary>
        /// Add-in settings hold no values that need conversion, so the enabled flag and the rewrite
        /// rules are handed to the V19.4 constructor as they are.
        /// </summary>
        private static AddInsConfiguration UpgradeAddinsConfiguration(V193.Model.AddInsConfiguration previous)
        {
            var areAddinsEnabled = previous.AreAddinsEnabled;
            var addinRewriteRules = previous.AddinRewriteRules;
            return new AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
        }

        /// <summary>
        /// Rebuilds the ICE server list in the V19.4 type and keeps an empty list empty.
        /// </summary>
        private static CallRoutingConfiguration UpgradeCallRoutingConfiguration(V193.Model.CallRoutingConfiguration previous)
        {
            var iceServers = previous.IceServers;
            // When there are no servers, an empty sequence is used instead of building a list;
            // either way the result holds no servers.
            if (!iceServers.Any())
            {
                return new CallRoutingConfiguration(Enumerable.Empty<IceServerConfiguration>());
            }
            // Each server is copied by address, user name and password, in that order. For
            // example, two V19.3 servers produce a two-entry list, which ToList builds at once.
            var upgradedIceServers = iceServers.Select(server => new IceServerConfiguration(server.ServerAddress, server.UserName, server.Password)).ToList();
            return new CallRoutingConfiguration(upgradedIceServers);
        }
        
        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static LoggingLevel? UpgradeLoggingLevel(V193.Model.LoggingLevel? loggingLevel)
        {
            // The null arm keeps an unset level unset. A value without a named arm, such as 99
            // cast to the V19.3 enum, reaches the discard arm and throws, with 99 shown in the
            // message.
            return loggingLevel switch
            {
                null => null,
                V193.Model.LoggingLevel.Error => LoggingLevel.Error,
                V193.Model.LoggingLevel.Info => LoggingLevel.Info,
                V193.Model.LoggingLevel.Verbose => LoggingLevel.Verbose,
                V193.Model.LoggingLevel.Warning => LoggingLevel.Warning, 
                _ => throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.")
            };
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(V193.Model.UcmaServerVersion? ucmaServerVersion)
        {
            // Maps the three known server versions by name; null stays null and any other value
            // throws. A new V19.3 version therefore needs its own arm here before it can upgrade.
            return ucmaServerVersion switch
            {
                null => null,
                V193.Model.UcmaServerVersion.Lync2013 => UcmaServerVersion.Lync2013,
                V193.Model.UcmaServerVersion.SkypeForBusiness2015 => UcmaServerVersion.SkypeForBusiness2015,
                V193.Model.UcmaServerVersion.SkypeForBusiness2019 => UcmaServerVersion.SkypeForBusiness2019, 
                _ => throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.")
            };
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(V193.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            // Only Kerberos and Ntlm have arms. Null stays null, and any other value throws
            // ArgumentException.
            return windowsAuthenticationProtocol switch
            {
                null => null,
                V193.Model.WindowsAuthenticationProtocol.Kerberos => WindowsAuthenticationProtocol.Kerberos,
                V193.Model.WindowsAuthenticationProtocol.Ntlm => WindowsAuthenticationProtocol.Ntlm,
                _ =>
                    throw new ArgumentException($"Cannot upgrade unknown web authentication method '{windowsAuthenticationProtocol}' as Windows authentication protocol.")
            };
        }

        private static IEnumerable<AuthenticationMechanism> UpgradeAuthenticationMechanisms(IEnumerable<V193.Model.AuthenticationMechanism> authenticationMechanisms)
        {
            // The conditional access returns null for a null list. ToList maps every entry
            // immediately, so an unknown mechanism throws inside the upgrade's try block rather
            // than on later enumeration.
            return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism).ToList();
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static AuthenticationMechanism UpgradeAuthenticationMechanism(V193.Model.AuthenticationMechanism authenticationMechanism)
        {
            // There is no null arm because the parameter is not nullable. Password,
            // PreAuthenticatedHttpHeader and Windows map by name, and anything else throws.
            return authenticationMechanism switch
            {
                V193.Model.AuthenticationMechanism.Password => AuthenticationMechanism.Password,
                V193.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader => AuthenticationMechanism.PreAuthenticatedHttpHeader, 
                V193.Model.AuthenticationMechanism.Windows => AuthenticationMechanism.Windows,
                _ => throw new ArgumentException($"Cannot upgrade unknown authentication mechanism '{authenticationMechanism}'.")
            };
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V193.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            // A null protocol stays null. Kerberos and Ntlm map across, and other values throw.
            return sipAuthenticationProtocol switch
            {
                null => null,
                V193.Model.SipAuthenticationProtocol.Kerberos => SipAuthenticationProtocol.Kerberos,
                V193.Model.SipAuthenticationProtocol.Ntlm => SipAuthenticationProtocol.Ntlm,
                _ => throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.")
            };
        }

        /// <summary>
        /// Every section that holds certificates shares this converter. Null gives null; otherwise
        /// a new V19.4 object is built from the four search fields.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V193.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            return certificateSearchCriteria == null
                ? null
                : new CertificateSearchCriteria(certificateSearchCriteria.FindValue,
                                                certificateSearchCriteria.FindType,
                                                certificateSearchCriteria.StoreLocation,
                                                certificateSearchCriteria.StoreName);
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V193.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            // Null stays null. The three named methods map by name, and any other value throws
            // ArgumentException.
            return foundationApiAuthenticationMethod switch
            {
                null => null,
                V193.Model.FoundationApiAuthenticationMethod.Manual => FoundationApiAuthenticationMethod.Manual,
                V193.Model.FoundationApiAuthenticationMethod.Ntlm => FoundationApiAuthenticationMethod.Ntlm,
                V193.Model.FoundationApiAuthenticationMethod.Windows => FoundationApiAuthenticationMethod.Windows,
                _ =>
                    throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.")
            };
        }
        
        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V193.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // Android and Apple map by name, and any other value throws. That throw surfaces
            // during the ToList call in the mobile chat upgrade.
            return mobileChatPlatformIdentifier switch
            {
                V193.Model.MobileChatPlatformIdentifier.Android => MobileChatPlatformIdentifier.Android,
                V193.Model.MobileChatPlatformIdentifier.Apple => MobileChatPlatformIdentifier.Apple,
                _ => throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.")
            };
        }

        /// <exception cref="ArgumentException"> Encountered an unknown configuration that could not be upgraded. </exception>
        private static AdminConfigurableModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(V193.Model.AdminConfigurableModalitiesIdentifier supportedModalitiesIdentifier)
        {
            // This mapping serves the admin configurable list. GroupChat, InstantMessaging,
            // PrivateFileTransfer and Audio map by name, and any other value throws.
            return supportedModalitiesIdentifier switch
            {
                V193.Model.AdminConfigurableModalitiesIdentifier.GroupChat => AdminConfigurableModalitiesIdentifier.GroupChat,
                V193.Model.AdminConfigurableModalitiesIdentifier.InstantMessaging => AdminConfigurableModalitiesIdentifier.InstantMessaging,
                V193.Model.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer => AdminConfigurableModalitiesIdentifier.PrivateFileTransfer,
                V193.Model.AdminConfigurableModalitiesIdentifier.Audio => AdminConfigurableModalitiesIdentifier.Audio,
                _ => throw new ArgumentException($"Cannot upgrade unknown supported admin configurable modalities identifier '{supportedModalitiesIdentifier}'.")
            };
        }
        /// <summary>
        /// There is no null arm because list entries are not nullable. The message includes the
        /// rejected value, so a failed upgrade shows which entry could not be mapped.
        /// </summary>
        private static UserConfigurableModalitiesIdentifier UpgradeUserConfigurableModalitiesIdentifier(V193.Model.UserConfigurableModalitiesIdentifier supportedModalitiesIdentifier)
        {
            return supportedModalitiesIdentifier switch
            {
                V193.Model.UserConfigurableModalitiesIdentifier.GroupChat => UserConfigurableModalitiesIdentifier.GroupChat,
                V193.Model.UserConfigurableModalitiesIdentifier.InstantMessaging => UserConfigurableModalitiesIdentifier.InstantMessaging,
                _ => throw new ArgumentException($"Cannot upgrade unknown supported modalities identifier '{supportedModalitiesIdentifier}'.")
            };
        }
    }
}
