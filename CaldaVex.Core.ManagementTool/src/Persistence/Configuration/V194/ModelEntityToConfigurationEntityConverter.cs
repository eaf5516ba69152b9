/*
 * Turns a read-only snapshot of the management tool's edited settings into the V194
 * saved-configuration bundle, and turns a list of module identifiers into V194 module values.
 * ConvertConfiguration reads each section of the snapshot and passes most scalar values through
 * unchanged. It truncates time spans to whole seconds and sends enums, flag sets, certificate
 * thumbprints and ice servers through the private static helpers below, then hands the eight
 * finished sections to the bundle constructor. The enum helpers map member to member by name and
 * throw ArgumentException on anything they don't list. The flag helpers are iterators that yield
 * one identifier per set flag in a fixed order. GenerateModules works apart from the bundle, and
 * the class keeps no fields, so calls share no state and can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using ConfigurationAuthenticationMechanism = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.AuthenticationMechanism;
using ConfigurationConfigurationBundle = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.ConfigurationBundle;
using ConfigurationFoundationApiAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.FoundationApiAuthenticationMethod;
using ConfigurationIceServerConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.IceServerConfiguration;
using ConfigurationModule = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.Module;
using ConfigurationSipAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.SipAuthenticationProtocol;
using ConfigurationWindowsAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.WindowsAuthenticationProtocol;
using ModelModuleIdentifier = CaldaVex.Core.Host.Data.Configuration.ModuleIdentifier;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    /// <summary>
    /// Implements the generic converter interface closed over the V194 bundle and module types. It
    /// has no fields and no constructor logic, and every helper it uses is static, so one instance
    /// can run any number of conversions without carrying anything from one call to the next.
    /// </summary>
    internal sealed class ModelEntityToConfigurationEntityConverter : IModelEntityToConfigurationEntityConverter<ConfigurationConfigurationBundle, ConfigurationModule>
    {
        /// <summary>
        /// Builds a complete bundle from a read-only snapshot of the edited settings. Each section
        /// is built in turn, and an unmappable enum value throws ArgumentException, so nothing
        /// partial is returned. Flag-based lists and the ice-server list stay lazy and are
        /// converted only when enumerated.
        /// </summary>
        public ConfigurationConfigurationBundle ConvertConfiguration(ReadOnlyConfiguration configuration)
        {
            // Most values are copied as they are; only the logging level and the two modality flag
            // sets are translated into the saved model's own types.
            var generalConfiguration = new V194.Model.GeneralConfiguration(loggingLevel: ConvertLoggingLevel(configuration.General.LoggingLevel),
                                                                           logFileLocation: configuration.General.LogFileLocation,
                                                                           infoServicePort: configuration.General.InfoServicePort,
                                                                           maximumConcurrentDownloads: configuration.General.MaximumConcurrentDownloads,
                                                                           maximumConcurrentUploads: configuration.General.MaximumConcurrentUploads,
                                                                           maximumUploadFileSizeInKb: configuration.General.MaximumUploadFileSizeInKb,
                                                                           adminConfigurableModalities: ConvertAdminConfigurableModalityIdentifier(configuration.General.AdminConfigurableModalities),
                                                                           optionalModalities: ConvertUserConfigurableModalitiesIdentifier(configuration.General.OptionalModalities),
                                                                           isComposingStateEnabled: configuration.General.IsComposingStateEnabled,
                                                                           maximumMessageLength: configuration.General.MaximumMessageLength,
                                                                           maximumStoryLength: configuration.General.MaximumStoryLength,
                                                                           licenseToken: configuration.General.LicenseToken,
                                                                           isHttpProxyEnabled: configuration.General.IsHttpProxyEnabled,
                                                                           useSystemDefaultProxy: configuration.General.UseSystemDefaultProxy,
                                                                           proxyAddress: configuration.General.ProxyAddress,
                                                                           proxyBypassList: configuration.General.ProxyBypassList,
                                                                           isSetUserPhotoEnabled: configuration.General.IsSetUserPhotoEnabled,
                                                                           advancedConfiguration: configuration.General.AdvancedConfiguration);

            // Certificate thumbprints become search criteria or null, and the server version and
            // SIP protocol must be among the known values or this throws.
            var ucmaAdaptorConfiguration = new V194.Model.UcmaAdaptorConfiguration(isAutoProvisioningEnabled: configuration.UcmaAdaptor.IsAutoProvisioningEnabled,
                                                                                   autoProvisioningApplicationId: configuration.UcmaAdaptor.AutoProvisioningApplicationId,
                                                                                   serverVersion: ConvertUcmaServerVersion(configuration.UcmaAdaptor.ServerVersion),
                                                                                   serverName: configuration.UcmaAdaptor.ServerName,
                                                                                   serverPort: configuration.UcmaAdaptor.ServerPort,
                                                                                   listenPort: configuration.UcmaAdaptor.ListenPort,
                                                                                   certificate: GetCertificateSearchCriteria(configuration.UcmaAdaptor.CertificateThumbprint),
                                                                                   isGroupChatAutoProvisioningEnabled: configuration.UcmaAdaptor.IsGroupChatAutoProvisioningEnabled,
                                                                                   lookupServerAddress: configuration.UcmaAdaptor.LookupServerAddress,
                                                                                   isActiveDirectoryAutodiscoveryEnabled: configuration.UcmaAdaptor.IsActiveDirectoryAutodiscoveryEnabled,
                                                                                   activeDirectoryForestName: configuration.UcmaAdaptor.ActiveDirectoryForestName,
                                                                                   activeDirectoryServerName: configuration.UcmaAdaptor.ActiveDirectoryServerName,
                                                                                   useDefaultActiveDirectoryServerPort: configuration.UcmaAdaptor.UseDefaultActiveDirectoryServerPort,
                                                                                   activeDirectoryServerPort: configuration.UcmaAdaptor.ActiveDirectoryServerPort,
                                                                                   activeDirectoryTimeout: (int)configuration.UcmaAdaptor.ActiveDirectoryTimeout.TotalSeconds,
                                                                                   useDefaultActiveDirectoryNamingContext: configuration.UcmaAdaptor.UseDefaultActiveDirectoryNamingContext,
                                                                                   activeDirectoryNamingContext: configuration.UcmaAdaptor.ActiveDirectoryNamingContext,
                                                                                   activeDirectorySearchFilter: configuration.UcmaAdaptor.ActiveDirectorySearchFilterTemplate,
                                                                                   activeDirectoryDefaultDomain: configuration.UcmaAdaptor.ActiveDirectoryDefaultDomain,
                                                                                   isActiveDirectoryRestrictByGroupEnabled: configuration.UcmaAdaptor.IsActiveDirectoryRestrictByGroupMembershipEnabled,
                                                                                   activeDirectoryRestrictedGroupDistinguishedName: configuration.UcmaAdaptor.ActiveDirectoryRestrictedGroupDistinguishedName,
                                                                                   localPreferencesRepositoryDirectory: configuration.UcmaAdaptor.LocalPreferencesRepositoryDirectory,
                                                                                   localServerHostName: configuration.UcmaAdaptor.LocalServerHostname,
                                                                                   useUntrustedConnection: configuration.UcmaAdaptor.UseUntrustedConnection,
                                                                                   isUntrustedConnectionTransportSecurityDisabled: configuration.UcmaAdaptor.IsUntrustedConnectionTransportSecurityDisabled,
                                                                                   untrustedConnectionAuthenticationProtocol: ConvertSipAuthenticationProtocol(configuration.UcmaAdaptor.UntrustedConnectionAuthenticationProtocol),
                                                                                   isConversationHistorySavingEnabled: configuration.UcmaAdaptor.IsConversationHistorySavingEnabled,
                                                                                   isConversationHistoryLoadingEnabled: configuration.UcmaAdaptor.IsConversationHistoryLoadingEnabled,
                                                                                   customPreferencesRepositoryDirectory: configuration.UcmaAdaptor.CustomPreferencesRepositoryDirectory,
                                                                                   isAutodiscoverExchangeWebServicesEnabled: configuration.UcmaAdaptor.IsExchangeWebServicesAutodiscoveryEnabled,
                                                                                   useDefaultExchangeAutodiscoverUrls: configuration.UcmaAdaptor.UseDefaultExchangeAutodiscoverUrls,
                                                                                   exchangeAutodiscoverUrls: configuration.UcmaAdaptor.ExchangeAutodiscoverUrls,
                                                                                   exchangeWebServicesUrl: configuration.UcmaAdaptor.ExchangeWebServicesUrl,
                                                                                   privateFileTransferCacheDirectory: configuration.UcmaAdaptor.PrivateFileTransferCacheDirectory,
                                                                                   idleSessionTimeout: (int)configuration.UcmaAdaptor.IdleSessionTimeout.TotalSeconds,
                                                                                   awaySessionTimeout: (int)configuration.UcmaAdaptor.AwaySessionTimeout.TotalSeconds,
                                                                                   declineIncomingConversationsWhileAway: configuration.UcmaAdaptor.DeclineIncomingConversationsWhileAway,
                                                                                   useMultipleGroupChatPools: configuration.UcmaAdaptor.UseMultipleGroupChatPools,
                                                                                   poolAddresses: configuration.UcmaAdaptor.GroupChatPoolAddresses);

            // The authentication method must be Manual, Ntlm or Windows, otherwise
            // ArgumentException is thrown before the bundle is built.
            var fapiFeatureConfiguration = new V194.Model.FoundationApiFeatureConfiguration(superUser: configuration.FoundationApiFeature.SuperUser,
                                                                                            authenticationMethod: ConvertFoundationApiAuthenticationMethod(configuration.FoundationApiFeature.AuthenticationMethod),
                                                                                            port: configuration.FoundationApiFeature.Port,
                                                                                            httpsCertificateSearchCriteria: GetCertificateSearchCriteria(configuration.FoundationApiFeature.HttpsCertificateThumbprint),
                                                                                            securityDisabled: configuration.FoundationApiFeature.SecurityDisabled,
                                                                                            encryptionKey: configuration.FoundationApiFeature.EncryptionKey,
                                                                                            searchChannelsTimeoutSeconds: (int)configuration.FoundationApiFeature.SearchChannelsTimeout.TotalSeconds);

            // Each certificate field gets its own criteria, so a blank thumbprint nulls only that
            // one lookup and leaves the others as set.
            var mobileChatFeatureConfiguration = new V194.Model.MobileChatFeatureConfiguration(hostName: configuration.MobileChatFeature.Hostname,
                                                                                               socketServerPort: configuration.MobileChatFeature.SocketServerPort,
                                                                                               externalFileDownloadServiceProxyBaseUrl: configuration.MobileChatFeature.ExternalFileDownloadServiceProxyBaseUrl,
                                                                                               sessionServiceProxyBaseUrl: configuration.MobileChatFeature.SessionServiceProxyBaseUrl,
                                                                                               identificationServicePort: configuration.MobileChatFeature.IdentificationServicePort,
                                                                                               sessionServicePort: configuration.MobileChatFeature.SessionServicePort,
                                                                                               socketServerSecurityDisabled: configuration.MobileChatFeature.SocketServerSecurityDisabled,
                                                                                               socketServerCertificate: GetCertificateSearchCriteria(configuration.MobileChatFeature.SocketServerCertificateThumbprint),
                                                                                               identificationServiceSecurityDisabled: configuration.MobileChatFeature.IdentificationServiceSecurityDisabled,
                                                                                               identificationServiceCertificate: GetCertificateSearchCriteria(configuration.MobileChatFeature.IdentificationServiceCertificateThumbprint),
                                                                                               sessionServiceOverrideConfiguration: configuration.MobileChatFeature.SessionServiceOverrideConfiguration,
                                                                                               sessionServiceSecurityDisabled: configuration.MobileChatFeature.SessionServiceSecurityDisabled,
                                                                                               sessionServiceCertificate: GetCertificateSearchCriteria(configuration.MobileChatFeature.SessionServiceCertificateThumbprint),
                                                                                               authenticationTokenSigningCertificate: GetCertificateSearchCriteria(configuration.MobileChatFeature.AuthenticationTokenSigningCertificateThumbprint),
                                                                                               supportedPlatforms: ConvertMobileChatPlatformIdentifier(configuration.MobileChatFeature.SupportedPlatforms),
                                                                                               apnsCertificate: GetCertificateSearchCriteria(configuration.MobileChatFeature.ApnsCertificateThumbprint),
                                                                                               apnsHostName: configuration.MobileChatFeature.ApnsHostname,
                                                                                               apnsPort: configuration.MobileChatFeature.ApnsPort,
                                                                                               isApnsCertificateRevocationCheckDisabled: configuration.MobileChatFeature.ApnsCertificateRevocationCheckDisabled,
                                                                                               isApnsDisabled: configuration.MobileChatFeature.IsApnsDisabled,
                                                                                               isLongpollingEnabled: configuration.MobileChatFeature.LongPollingEnabled,
                                                                                               androidPushServiceUrl: configuration.MobileChatFeature.FcmPushServiceUrl,
                                                                                               poolingEnabled: configuration.MobileChatFeature.PoolingEnabled,
                                                                                               poolingConnectionString: configuration.MobileChatFeature.DatabaseConnectionString,
                                                                                               sessionExpirationEnabled: configuration.MobileChatFeature.SessionExpirationEnabled,
                                                                                               sessionExpirationTimeoutInterval: (int)configuration.MobileChatFeature.SessionExpirationTimeoutInterval.TotalSeconds,
                                                                                               copyPasteDisabled: configuration.MobileChatFeature.CopyPasteDisabled,
                                                                                               notificationMessagePreviewDisabled: configuration.MobileChatFeature.NotificationMessagePreviewDisabled,
                                                                                               notificationConversationInformationDisabled: configuration.MobileChatFeature.NotificationConversationInformationDisabled);

            // Both session timeouts are truncated to whole seconds.
            var webClientFeatureConfiguration = new V194.Model.WebClientFeatureConfiguration(longPollingSessionTimeoutInSeconds: (int)configuration.WebClientFeature.LongPollingSessionTimeout.TotalSeconds,
                                                                                             disableHttps: configuration.WebClientFeature.DisableHttps,
                                                                                             port: configuration.WebClientFeature.Port,
                                                                                             httpsCertificate: GetCertificateSearchCriteria(configuration.WebClientFeature.HttpsCertificateThumbprint),
                                                                                             sessionTimeoutInSeconds: (int)configuration.WebClientFeature.SessionTimeout.TotalSeconds,
                                                                                             authenticationMechanisms: ConvertAuthenticationMechanismIdentifier(configuration.WebClientFeature.AuthenticationMechanisms),
                                                                                             windowsAuthenticationProtocol: ConvertWindowsAuthenticationProtocol(configuration.WebClientFeature.WindowsAuthenticationProtocol),
                                                                                             preAuthenticatedHttpHeaderName: configuration.WebClientFeature.PreAuthenticatedHttpHeaderName,
                                                                                             authenticationTokenSigningCertificate: GetCertificateSearchCriteria(configuration.WebClientFeature.AuthenticationTokenSigningCertificateThumbprint),
                                                                                             logOffRedirectUrl: configuration.WebClientFeature.LogOffRedirectUrl,
                                                                                             authenticationFailureRedirectUrl: configuration.WebClientFeature.AuthenticationFailureRedirectUrl,
                                                                                             isAuthenticationMechanismSelectionEnabled: configuration.WebClientFeature.IsAuthenticationMechanismSelectionEnabled,
                                                                                             webServiceBasePath: configuration.WebClientFeature.WebServiceBasePath);

            // The add-ins section has no helper in between. The enabled flag and the rewrite rules
            // go straight from the snapshot into the constructor, so nothing here checks or
            // reshapes the rules before they reach the saved model.
            var addInsConfiguration = new V194.Model.AddInsConfiguration(areAddinsEnabled: configuration.AddIns.AreAddInsEnabled,
                                                                         addinRewriteRules: configuration.AddIns.AddInRewriteRules);

            // The ice-server sequence is passed lazily; ConvertIceServer runs only when the bundle
            // or a later reader enumerates it, so a null entry would fail at that point rather
            // than here.
            var callRoutingConfiguration = new V194.Model.CallRoutingConfiguration(configuration.CallRouting.IceServers.Select(ConvertIceServer));

            // Like add-ins, both group-alias values are passed through with no conversion. The
            // connection string is not checked here, so an empty or null value goes to the
            // constructor exactly as the snapshot holds it.
            var groupAliasesConfiguration = new V194.Model.GroupAliasesConfiguration(areGroupAliasesEnabled: configuration.GroupAliases.AreGroupAliasesEnabled,
                                                                                     databaseConnectionString: configuration.GroupAliases.DatabaseConnectionString);

            // Arguments are positional, so their order must match the bundle constructor's
            // parameter order; swapping two sections of different types fails to compile, but it
            // is the position that decides where each goes.
            return new ConfigurationConfigurationBundle(fapiFeatureConfiguration,
                                                        generalConfiguration,
                                                        ucmaAdaptorConfiguration,
                                                        mobileChatFeatureConfiguration,
                                                        webClientFeatureConfiguration,
                                                        addInsConfiguration,
                                                        callRoutingConfiguration,
                                                        groupAliasesConfiguration);
        }

        /// <summary>
        /// Copies address, user name and password one-to-one.
        /// </summary>
        private static ConfigurationIceServerConfiguration ConvertIceServer(IceServerConfiguration iceServerConfiguration)
        {
            // Named arguments tie each string to its parameter, so the three same-typed values
            // can't be swapped without a visible edit. Because this runs inside a deferred Select,
            // each enumeration of the ice-server list calls it again and builds new objects, so
            // two enumerations give equal values but separate instances.
            return new ConfigurationIceServerConfiguration(serverAddress: iceServerConfiguration.ServerAddress,
                                                           userName: iceServerConfiguration.UserName,
                                                           password: iceServerConfiguration.Password);
        }

        /// <summary>
        /// Expands the flags value into one identifier per set flag, in a fixed order: instant
        /// messaging, group chat, audio, private file transfer. A value with no known flags yields
        /// an empty sequence, and bits not tested here are dropped without error. For example,
        /// InstantMessaging | Audio yields InstantMessaging then Audio.
        /// </summary>
        private static IEnumerable<V194.Model.AdminConfigurableModalitiesIdentifier> ConvertAdminConfigurableModalityIdentifier(AdminConfigurableModalities adminConfigurableModalities)
        {
            // HasFlag is true for a zero-valued flag on any input, so if one of these members were
            // zero it would always be emitted.
            if (adminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging))
            {
                // Instant messaging is tested first, so it leads the sequence whenever it is set.
                // Reordering these blocks changes the order of identifiers in the saved list,
                // though not which ones appear.
                yield return V194.Model.AdminConfigurableModalitiesIdentifier.InstantMessaging;
            }

            // HasFlag is true only when every bit of the member is present in the input. The
            // checks are separate ifs, not else-ifs, so group chat is tested whether or not
            // instant messaging matched.
            if (adminConfigurableModalities.HasFlag(AdminConfigurableModalities.GroupChat))
            {
                yield return V194.Model.AdminConfigurableModalitiesIdentifier.GroupChat;
            }

            // The four tests are independent, so any combination of the four flags gives exactly
            // the matching subset. For example, GroupChat | Audio | PrivateFileTransfer yields
            // GroupChat, Audio, PrivateFileTransfer, and with all four set the sequence has four
            // items.
            if (adminConfigurableModalities.HasFlag(AdminConfigurableModalities.Audio))
            {
                yield return V194.Model.AdminConfigurableModalitiesIdentifier.Audio;
            }

            // This is the last check. With only this flag set, the sequence holds a single
            // PrivateFileTransfer item, and enumeration ends right after it.
            if (adminConfigurableModalities.HasFlag(AdminConfigurableModalities.PrivateFileTransfer))
            {
                yield return V194.Model.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer;
            }
        }

        /// <summary>
        /// A null or empty thumbprint yields null criteria, meaning no certificate is configured; a
        /// non-empty value is used as given, with no trimming or format check.
        /// </summary>
        private static V194.Model.CertificateSearchCriteria GetCertificateSearchCriteria(string certificate)
        {
            // Only null and the zero-length string count as missing. For example, a cleared
            // thumbprint field held as null returns null here, so the matching certificate
            // parameter in ConvertConfiguration gets null rather than criteria with an empty find
            // value.
            if (string.IsNullOrEmpty(certificate))
            {
                // Returning null rather than throwing lets each certificate field be left blank on
                // its own without stopping the whole conversion. The UCMA, Foundation API, mobile
                // chat and web client sections all call this once per certificate they hold.
                return null;
            }

            // Every certificate lookup produced here searches the local machine's personal store
            // by thumbprint, so a certificate installed only in a user store or another store is
            // not found by these criteria.
            var certificateSearchCriteria = new V194.Model.CertificateSearchCriteria(findValue: certificate,
                                                                                     findType: X509FindType.FindByThumbprint,
                                                                                     storeLocation: StoreLocation.LocalMachine,
                                                                                     storeName: StoreName.My);

            // A new criteria object is built on every call. So two sections given the same
            // thumbprint, such as the mobile chat and web client signing certificates, get
            // separate objects with equal values rather than one shared instance.
            return certificateSearchCriteria;
        }

        /// <summary>
        /// Each level is mapped by name, not by numeric value, so the two enums may number their
        /// members differently. An unlisted value, such as a cast integer, throws
        /// ArgumentException.
        /// </summary>
        private static V194.Model.LoggingLevel ConvertLoggingLevel(LoggingLevel loggingLevel)
        {
            // C# enums can hold any value of their underlying integer type, not just named
            // members. The default branch is therefore the only guard against a value outside the
            // four named levels, such as one cast from a stored number.
            switch (loggingLevel)
            {
                // The cases are listed Error, Info, Verbose, Warning, which is alphabetical rather
                // than by severity. Case order has no effect, since each case is an exact equality
                // match.
                case LoggingLevel.Error:
                    return V194.Model.LoggingLevel.Error;
                case LoggingLevel.Info:
                    return V194.Model.LoggingLevel.Info;
                case LoggingLevel.Verbose:
                    return V194.Model.LoggingLevel.Verbose;
                case LoggingLevel.Warning:
                    return V194.Model.LoggingLevel.Warning;
                default:
                    // The interpolated value prints the member name for a named level and the bare
                    // number for an unnamed one, so a cast value of 7 gives the message "Cannot
                    // convert unknown logging level '7'."
                    throw new ArgumentException($"Cannot convert unknown logging level '{loggingLevel}'.");
            }
        }

        /// <summary>
        /// Only the three listed server versions can be saved; any other value throws
        /// ArgumentException.
        /// </summary>
        private static V194.Model.UcmaServerVersion ConvertUcmaServerVersion(UcmaServerVersion ucmaServerVersion)
        {
            // Each case names a member on both sides. If a member is added to the snapshot's
            // server-version enum but not here, it reaches default and makes the save throw until
            // a case is added.
            switch (ucmaServerVersion)
            {
                case UcmaServerVersion.Lync2013:
                    return V194.Model.UcmaServerVersion.Lync2013;
                case UcmaServerVersion.SkypeForBusiness2015:
                    return V194.Model.UcmaServerVersion.SkypeForBusiness2015;
                case UcmaServerVersion.SkypeForBusiness2019:
                    return V194.Model.UcmaServerVersion.SkypeForBusiness2019;
                default:
                    // Throwing here happens while the UCMA constructor's argument list is still
                    // being evaluated. The general section built just before is discarded, and
                    // ConvertConfiguration returns nothing.
                    throw new ArgumentException($"Cannot convert unknown UCMA server version '{ucmaServerVersion}'.");
            }
        }

        /// <summary>
        /// Only instant messaging and group chat are carried over; any other set bits are dropped.
        /// The result is lazy, so the flags are read each time the sequence is enumerated.
        /// </summary>
        private static IEnumerable<V194.Model.UserConfigurableModalitiesIdentifier> ConvertUserConfigurableModalitiesIdentifier(UserConfigurableModalities userConfigurableModalities)
        {
            // For example, InstantMessaging | GroupChat yields InstantMessaging then GroupChat,
            // and a value with neither flag gives an empty sequence that the general section
            // receives as its optional modalities.
            if (userConfigurableModalities.HasFlag(UserConfigurableModalities.InstantMessaging))
            {
                yield return V194.Model.UserConfigurableModalitiesIdentifier.InstantMessaging;
            }

            // The flags argument is an enum, so the iterator holds its own copy from the moment it
            // is called. Later changes to the snapshot's property can't change what this sequence
            // yields, however late it is enumerated.
            if (userConfigurableModalities.HasFlag(UserConfigurableModalities.GroupChat))
            {
                yield return V194.Model.UserConfigurableModalitiesIdentifier.GroupChat;
            }
        }

        /// <summary>
        /// Only Kerberos and Ntlm map. Because the parameter is a flags-style type, a combined
        /// value such as both set at once matches no case and throws.
        /// </summary>
        private static ConfigurationSipAuthenticationProtocol ConvertSipAuthenticationProtocol(SipAuthenticationProtocols sipAuthenticationProtocol)
        {
            // A switch compares the whole value for equality rather than testing single bits. That
            // is why exactly one protocol must be set for the save to go through, while the flag
            // helpers above accept any mix.
            switch (sipAuthenticationProtocol)
            {
                // The parameter type is plural and the result type singular, so this is where a
                // set of SIP protocols narrows to the single value the saved UCMA section stores.
                case SipAuthenticationProtocols.Kerberos:
                    return ConfigurationSipAuthenticationProtocol.Kerberos;
                case SipAuthenticationProtocols.Ntlm:
                    return ConfigurationSipAuthenticationProtocol.Ntlm;
                default:
                    // This throw happens while the UCMA section is being built. Like a bad server
                    // version, it discards the general section already made and stops before any
                    // later section is built.
                    throw new ArgumentException($"Cannot convert unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// Only Kerberos and Ntlm map; any other value throws ArgumentException.
        /// </summary>
        private static ConfigurationWindowsAuthenticationProtocol ConvertWindowsAuthenticationProtocol(WindowsAuthenticationProtocol windowsAuthenticationProtocol)
        {
            // This follows the same pattern as the SIP mapping, but for the web client's protocol
            // type. It is called once per save, while the web client section is built.
            switch (windowsAuthenticationProtocol)
            {
                case WindowsAuthenticationProtocol.Kerberos:
                    return ConfigurationWindowsAuthenticationProtocol.Kerberos;
                case WindowsAuthenticationProtocol.Ntlm:
                    return ConfigurationWindowsAuthenticationProtocol.Ntlm;
                default:
                    // The web client section is the fifth one built, after general, UCMA,
                    // Foundation API and mobile chat. A throw here discards those four objects,
                    // and no bundle is returned.
                    throw new ArgumentException($"Cannot convert unknown Windows authentication protocol '{windowsAuthenticationProtocol}'.");
            }
        }

        /// <summary>
        /// Yields Android before Apple when both are set; no flags yields an empty platform list
        /// rather than an error.
        /// </summary>
        private static IEnumerable<V194.Model.MobileChatPlatformIdentifier> ConvertMobileChatPlatformIdentifier(MobilePlatforms mobileChatPlatforms)
        {
            // For example, Android | Apple yields Android then Apple, and the mobile chat
            // constructor receives that sequence as its supportedPlatforms argument.
            if (mobileChatPlatforms.HasFlag(MobilePlatforms.Android))
            {
                yield return V194.Model.MobileChatPlatformIdentifier.Android;
            }

            // Apple is tested separately from Android, so Apple alone yields a one-item sequence.
            // Any bits other than these two produce nothing.
            if (mobileChatPlatforms.HasFlag(MobilePlatforms.Apple))
            {
                yield return V194.Model.MobileChatPlatformIdentifier.Apple;
            }
        }

        /// <summary>
        /// Emits Password, Windows, then PreAuthenticatedHttpHeader for whichever flags are set; an
        /// empty flags value gives an empty mechanism list.
        /// </summary>
        private static IEnumerable<ConfigurationAuthenticationMechanism> ConvertAuthenticationMechanismIdentifier(AuthenticationMechanisms authenticationMechanisms)
        {
            // The order of these checks sets the order of the saved mechanism list. For example,
            // Windows | PreAuthenticatedHttpHeader yields Windows then PreAuthenticatedHttpHeader,
            // with no Password entry.
            if (authenticationMechanisms.HasFlag(AuthenticationMechanisms.Password))
            {
                yield return ConfigurationAuthenticationMechanism.Password;
            }

            // Windows is checked whether or not Password matched, so a value with Password and
            // Windows set yields both, in that order.
            if (authenticationMechanisms.HasFlag(AuthenticationMechanisms.Windows))
            {
                yield return ConfigurationAuthenticationMechanism.Windows;
            }

            // This is the last of the three checks. Bits outside these three members add nothing
            // to the list and raise no error.
            if (authenticationMechanisms.HasFlag(AuthenticationMechanisms.PreAuthenticatedHttpHeader))
            {
                yield return ConfigurationAuthenticationMechanism.PreAuthenticatedHttpHeader;
            }
        }

        /// <summary>
        /// Maps by name; an unknown method throws ArgumentException.
        /// </summary>
        private static ConfigurationFoundationApiAuthenticationMethod ConvertFoundationApiAuthenticationMethod(FoundationApiAuthenticationMethod foundationApiAuthenticationMethod)
        {
            // Three members map one to one. The Foundation API section is the third one built, so
            // an exception here discards the general and UCMA objects already made.
            switch (foundationApiAuthenticationMethod)
            {
                case FoundationApiAuthenticationMethod.Manual:
                    return ConfigurationFoundationApiAuthenticationMethod.Manual;
                case FoundationApiAuthenticationMethod.Ntlm:
                    return ConfigurationFoundationApiAuthenticationMethod.Ntlm;
                case FoundationApiAuthenticationMethod.Windows:
                    return ConfigurationFoundationApiAuthenticationMethod.Windows;
                default:
                    // The message carries the value that could not be converted, so the error
                    // shows the number or name that reached the switch.
                    throw new ArgumentException($"Cannot convert unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
        }

        /// <summary>
        /// Module identifiers come in as the host's enum and leave as the V194 module enum. The
        /// method never reads the configuration, so it doesn't depend on ConvertConfiguration
        /// running first. A null moduleIdentifiers makes Select throw ArgumentNullException right
        /// away, before any enumeration.
        /// </summary>
        public IEnumerable<ConfigurationModule> GenerateModules(IEnumerable<ModelModuleIdentifier> moduleIdentifiers)
        {
            // Select is deferred, so an unknown identifier throws ArgumentException only when the
            // caller enumerates the result, not when this method returns. Enumerating twice
            // converts twice; duplicates in the input are kept as duplicates.
            return moduleIdentifiers.Select(f =>
            {
                // The lambda handles one identifier at a time, and output order follows input
                // order. For example, MobileChat, FoundationApi yields MobileChat, FoundationApi,
                // and an empty input gives an empty sequence with no exception.
                switch (f)
                {
                    case ModelModuleIdentifier.FoundationApi:
                        return ConfigurationModule.FoundationApi;
                    case ModelModuleIdentifier.MobileChat:
                        return ConfigurationModule.MobileChat;
                    // Only these three identifiers have a V194 module. Case order matters to
                    // nothing, since each case is an exact match and the result order comes from
                    // the input.
                    case ModelModuleIdentifier.PrivateApi:
                        return ConfigurationModule.PrivateApi;
                    default:
                        // Any identifier other than the three listed is rejected rather than
                        // dropped, so a module added to the model must be added here before it can
                        // be saved.
                        throw new ArgumentException($"Cannot convert feature identifier '{f}'.");
                }
            });
        }
    }
}
