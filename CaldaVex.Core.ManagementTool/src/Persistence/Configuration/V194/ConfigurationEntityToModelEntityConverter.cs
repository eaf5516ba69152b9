/*
 * Converts a Model.ConfigurationBundle into a ConfigurationBundle made of eight Cloneable section
 * objects, one property at a time. Every property takes the same path through
 * PopulateDefaultAndConvertPropertyToModelValue: a selector lambda picks the stored value, the
 * injected default provider returns that value or its default, and a per-property converter turns
 * the result into the target type. The converters do one of five things: pass the value through,
 * unwrap a nullable struct and reject null, turn seconds into a TimeSpan, switch one enum onto
 * another, or OR a list of identifiers into a flags value. Certificate criteria go to the injected
 * certificate manager and come back as thumbprints. The certificate path logs and returns null
 * when a lookup fails, while other converters throw ArgumentNullException or ArgumentException
 * naming the property, and such an exception stops the whole bundle from being built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using AdminConfigurableModalities = CaldaVex.Core.Host.Data.Configuration.AdminConfigurableModalities;
using UserConfigurableModalities = CaldaVex.Core.Host.Data.Configuration.UserConfigurableModalities;
using UcmaServerVersion = CaldaVex.Core.Host.Data.Configuration.Ucma.UcmaServerVersion;
using LoggingLevel = CaldaVex.Core.ManagementTool.Model.LoggingLevel;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    /// <summary>
    /// Converts the stored bundle of this saved format into the bundle the administration tool
    /// edits.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "ImplicitlyCapturedClosure")]
    internal sealed class ConfigurationEntityToModelEntityConverter : IConfigurationEntityToModelEntityConverter<Model.ConfigurationBundle>
    {
        /// <summary>
        /// Used only by LoadCertificate. Its GetCertificate call has three outcomes there: a
        /// certificate, null when the search matches nothing, or a CertificateRetrievalException.
        /// The first two are returned as they are, and the third is logged and turned into null.
        /// </summary>
        private readonly ICertificateManager certificateManager;
        /// <summary>
        /// Queried once for each property in PopulateDefaultAndConvertPropertyToModelValue. A
        /// single GetConfiguration call therefore asks it about every property of all eight
        /// sections, in source order with the general section first.
        /// </summary>
        private readonly IDefaultConfigurationProvider<Model.ConfigurationBundle> defaultConfigurationProvider;

        /// <summary>
        /// Both dependencies are required. The provider supplies defaults for every property, and
        /// the manager resolves certificate searches.
        /// </summary>
        public ConfigurationEntityToModelEntityConverter(IDefaultConfigurationProvider<Model.ConfigurationBundle> defaultConfigurationProvider, ICertificateManager certificateManager)
        {
            // Both dependencies are checked before either field is assigned, and each check passes
            // its own parameter name as its label.
            AssertionHelper.NotNull(defaultConfigurationProvider, "defaultConfigurationProvider");
            AssertionHelper.NotNull(certificateManager, "certificateManager");
            // The fields are readonly, so these two references stay fixed for the life of the
            // converter and are shared by every GetConfiguration call made on it.
            this.defaultConfigurationProvider = defaultConfigurationProvider;
            this.certificateManager = certificateManager;
        }

        /// <summary>
        /// Builds every section from the stored bundle: each property is resolved against the
        /// defaults, then converted. Certificate criteria become thumbprints, seconds become
        /// TimeSpans, and identifier lists become flag enums.
        /// </summary>
        public ConfigurationBundle GetConfiguration(Model.ConfigurationBundle configuration)
        {
            // Scalar settings use ConvertToNotNullable, so a null that survives defaulting throws
            // here instead of loading as false or 0.
            var general = new CloneableGeneralConfiguration
                          {
                              InfoServicePort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.InfoServicePort, ConvertToNotNullable, "info service port"),
                              IsComposingStateEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.IsComposingStateEnabled, ConvertToNotNullable, "composing state enabled"),
                              AdminConfigurableModalities = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.AdminConfigurableModalities, ConvertSupportedModalities, "supported modalities"),
                              OptionalModalities = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.OptionalModalities, ConvertUserConfigurableModalities, "optional modalities"),
                              LogFileLocation = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.LogFileLocation, ConvertAsIdentity, "log file location"),
                              LoggingLevel = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.LoggingLevel, ConvertLoggingLevel, "logging level"),
                              MaximumConcurrentDownloads = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.MaximumConcurrentDownloads, ConvertToNotNullable, "maximum concurrent downloads"),
                              MaximumConcurrentUploads = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.MaximumConcurrentUploads, ConvertToNotNullable, "maximum concurrent uploads"),
                              MaximumMessageLength = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.MaximumMessageLength, ConvertToNotNullable, "maximum message length"),
                              MaximumStoryLength = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.MaximumStoryLength, ConvertToNotNullable, "maximum story length"),
                              MaximumUploadFileSizeInKb = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.MaximumUploadFileSizeInKb, ConvertToNotNullable, "maximum upload file size"),
                              LicenseToken = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.LicenseToken, ConvertAsIdentity, "license token"),
                              IsHttpProxyEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.IsHttpProxyEnabled, ConvertToNotNullable, "http proxy enabled"),
                              UseSystemDefaultProxy = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.UseSystemDefaultProxy, ConvertToNotNullable, "use system default proxy"),
                              ProxyAddress = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.ProxyAddress, ConvertAsIdentity, "proxy address"),
                              ProxyBypassList = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.ProxyBypassList?.ToList(), (vs, p) => vs.Select(v => ConvertAsIdentity(v, p)).ToList(), "proxy bypass list"),
                              IsSetUserPhotoEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.IsSetUserPhotoEnabled, ConvertToNotNullable, "set user photo enabled"),
                              AdvancedConfiguration = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.General.AdvancedConfiguration, ConvertAsIdentity, "advanced configuration")
                          };

            // The Certificate property is replaced by a thumbprint. It may be null when no
            // criteria are stored or the lookup fails.
            var ucmaAdaptor = new CloneableUcmaAdaptorConfiguration
                              {
                                  ActiveDirectoryForestName = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryForestName, ConvertAsIdentity, "active directory forest name"),
                                  ActiveDirectoryNamingContext = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryNamingContext, ConvertAsIdentity, "active directory naming context"),
                                  ActiveDirectoryServerName = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryServerName, ConvertAsIdentity, "active directory server name"),
                                  ActiveDirectoryServerPort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryServerPort, ConvertToNotNullable, "active directory server port"),
                                  ActiveDirectoryTimeout = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryTimeout, ConvertToTimeSpan, "active directory timeout duration"),
                                  ActiveDirectorySearchFilterTemplate = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectorySearchFilter, ConvertAsIdentity, "active directory search filter"),
                                  ActiveDirectoryDefaultDomain = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryDefaultDomain, ConvertAsIdentity, "active directory default domain"),
                                  AutoProvisioningApplicationId = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.AutoProvisioningApplicationId, ConvertAsIdentity, "autoprovisioning application ID"),
                                  CertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.Certificate, LoadCertificateThumbprint, "ucma certificate"),
                                  UntrustedConnectionAuthenticationProtocol = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.UntrustedConnectionAuthenticationProtocol, ConvertSipAuthenticationProtocol, "ucma platform authentication protocol"),
                                  IsUntrustedConnectionTransportSecurityDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsUntrustedConnectionTransportSecurityDisabled, ConvertToNotNullable, "ucma untrusted connection transport type"),
                                  IsActiveDirectoryAutodiscoveryEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsActiveDirectoryAutodiscoveryEnabled, ConvertToNotNullable, "enable active directory autodiscovery"),
                                  IsAutoProvisioningEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsAutoProvisioningEnabled, ConvertToNotNullable, "ucma auto-provisioning enabled"),
                                  UseUntrustedConnection = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.UseUntrustedConnection, ConvertToNotNullable, "ucma untrusted connection"),
                                  IsGroupChatAutoProvisioningEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsGroupChatAutoProvisioningEnabled, ConvertToNotNullable, "ucma auto-provision group chat"),
                                  ListenPort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ListenPort, ConvertToNotNullable, "ucma listen port"),
                                  LocalPreferencesRepositoryDirectory = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.LocalPreferencesRepositoryDirectory, ConvertAsIdentity, "ucma preferences repository"),
                                  LocalServerHostname = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.LocalServerHostname, ConvertAsIdentity, "ucma local server hostname"),
                                  LookupServerAddress = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.LookupServerAddress, ConvertAsIdentity, "ucma lookup server address"),
                                  ServerName = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ServerName, ConvertAsIdentity, "ucma server name"),
                                  ServerPort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ServerPort, ConvertToNotNullable, "ucma server port"),
                                  ServerVersion = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ServerVersion, ConvertUcmaServerVersion, "ucma server version"),
                                  UseDefaultActiveDirectoryNamingContext = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.UseDefaultActiveDirectoryNamingContext, ConvertToNotNullable, "ucma use default active directory naming context"),
                                  UseDefaultActiveDirectoryServerPort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.UseDefaultActiveDirectoryServerPort, ConvertToNotNullable, "ucma use default active directory server port"),
                                  IsActiveDirectoryRestrictByGroupMembershipEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsActiveDirectoryRestrictByGroupMembershipEnabled, ConvertToNotNullable, "ucma enable active directory group membership restriction"),
                                  ActiveDirectoryRestrictedGroupDistinguishedName = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ActiveDirectoryRestrictedGroupDistinguishedName, ConvertAsIdentity, "ucma restricted active directory group"),
                                  IsConversationHistorySavingEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsConversationHistorySavingEnabled, ConvertToNotNullable, "ucma conversation history saving enabled"),
                                  IsConversationHistoryLoadingEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsConversationHistoryLoadingEnabled, ConvertToNotNullable, "ucma conversation history loading enabled"),
                                  CustomPreferencesRepositoryDirectory = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.CustomPreferencesRepositoryDirectory, ConvertAsIdentity, "ucma custom preferences repository directory"),
                                  IsExchangeWebServicesAutodiscoveryEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IsAutodiscoverExchangeWebServicesEnabled, ConvertToNotNullable, "ucma exchange autodiscovery enabled"),
                                  UseDefaultExchangeAutodiscoverUrls = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.UseDefaultExchangeAutodiscoverUrls, ConvertToNotNullable, "ucma exchange use default autodiscover URLs"),
                                  ExchangeAutodiscoverUrls = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ExchangeAutodiscoverUrls, ConvertAsIdentity, "ucma exchange autodiscover URLs"),
                                  ExchangeWebServicesUrl = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.ExchangeWebServicesUrl, ConvertAsIdentity, "ucma exchange web services URL"),
                                  PrivateFileTransferCacheDirectory = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.PrivateFileTransferCacheDirectory, ConvertAsIdentity, "ucma private file transfer cache directory"),
                                  IdleSessionTimeout = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.IdleSessionTimeout, ConvertToTimeSpan, "ucma Idle session timeout duration"),
                                  AwaySessionTimeout = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.AwaySessionTimeout, ConvertToTimeSpan, "ucma Away session timeout duration"),
                                  DeclineIncomingConversationsWhileAway = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.DeclineIncomingConversationsWhileAway, ConvertToNotNullable, "ucma decline conversations while away"),
                                  UseMultipleGroupChatPools = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.UseMultipleGroupChatPools, ConvertToNotNullable, "ucma use multiple group chat pool."),
                                  GroupChatPoolAddresses = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.UcmaAdaptor.PoolAddresses, ConvertAsIdentity, "ucma multiple group chat pool URIs.")
                              };

            // SearchChannelsTimeoutSeconds is stored as seconds and becomes a TimeSpan.
            var foundationApi = new CloneableFoundationApiModuleConfiguration
                                {
                                    AuthenticationMethod = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.AuthenticationMethod, ConvertFoundationApiAuthenticationMethod, "foundation api authentication method"),
                                    EncryptionKey = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.EncryptionKey, ConvertAsIdentity, "foundation api encryption key"),
                                    HttpsCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.HttpsCertificate, LoadCertificateThumbprint, "foundation api certificate"),
                                    Port = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.Port, ConvertToNotNullable, "foundation api port"),
                                    SuperUser = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.SuperUser, ConvertAsIdentity, "foundation api super user"),
                                    SecurityDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.SecurityDisabled, ConvertToNotNullable, "foundation api disable security"),
                                    SearchChannelsTimeout = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.FoundationApiFeature.SearchChannelsTimeoutSeconds, ConvertToTimeSpan, "foundation api search channels timeout")
                                };

            // This section resolves five certificate thumbprints. Each lookup fails on its own and
            // yields null without stopping the others.
            var mobileChat = new CloneableMobileModuleConfiguration
                             {
                                 ApnsCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.ApnsCertificate, LoadCertificateThumbprint, "apns certificate"),
                                 ApnsHostname = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.ApnsHostname, ConvertAsIdentity, "apns host name"),
                                 ApnsPort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.ApnsPort, ConvertToNotNullable, "apns port"),
                                 ApnsCertificateRevocationCheckDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.IsApnsCertificateRevocationCheckDisabled, ConvertToNotNullable, "APNS certificate revocation check disabled"),
                                 IsApnsDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.IsApnsDisabled, ConvertToNotNullable, "apns disabled"),
                                 LongPollingEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.IsLongpollingEnabled, ConvertToNotNullable, "mobile session is long polling enabled"),
                                 CopyPasteDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.CopyPasteDisabled, ConvertToNotNullable, "mobile policy copy paste disabled"),
                                 ExternalFileDownloadServiceProxyBaseUrl = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.ExternalFileDownloadServiceProxyBaseUrl, ConvertAsIdentity, "file server proxy base url"),
                                 SessionServiceProxyBaseUrl = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionServiceProxyBaseUrl, ConvertAsIdentity, "session service proxy base url"),
                                 FcmPushServiceUrl = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.AndroidPushServiceUrl, ConvertAsIdentity, "android push service url"),
                                 Hostname = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.Hostname, ConvertAsIdentity, "mobile host name"),
                                 IdentificationServiceCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.IdentificationServiceCertificate, LoadCertificateThumbprint, "mobile identification service certificate"),
                                 IdentificationServicePort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.IdentificationServicePort, ConvertToNotNullable, "mobile identification service port"),
                                 IdentificationServiceSecurityDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.IdentificationServiceSecurityDisabled, ConvertToNotNullable, "mobile identification service security disabled"),
                                 NotificationConversationInformationDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.NotificationConversationInformationDisabled, ConvertToNotNullable, "mobile policy notification conversation information disabled"),
                                 NotificationMessagePreviewDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.NotificationMessagePreviewDisabled, ConvertToNotNullable, "mobile policy notification message preview disabled"),
                                 DatabaseConnectionString = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.PoolingConnectionString, ConvertAsIdentity, "mobile pooling connection string"),
                                 PoolingEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.PoolingEnabled, ConvertToNotNullable, "server pooling enabled"),
                                 SessionExpirationEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionExpirationEnabled, ConvertToNotNullable, "mobile session expiration enabled"),
                                 SessionExpirationTimeoutInterval = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionExpirationTimeoutInterval, ConvertToTimeSpan, "mobile session expiration timeout interval"),
                                 SessionServiceCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionServiceCertificate, LoadCertificateThumbprint, "mobile session service certificate"),
                                 SessionServiceOverrideConfiguration = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionServiceOverrideConfiguration, ConvertToNotNullable, "mobile session service override configuration enabled"),
                                 SessionServicePort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionServicePort, ConvertToNotNullable, "session service port"),
                                 SessionServiceSecurityDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SessionServiceSecurityDisabled, ConvertToNotNullable, "mobile session service security disabled"),
                                 SocketServerCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SocketServerCertificate, LoadCertificateThumbprint, "mobile socket security certificate"),
                                 SocketServerPort = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SocketServerPort, ConvertToNotNullable, "mobile socket server port"),
                                 SocketServerSecurityDisabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SocketServerSecurityDisabled, ConvertToNotNullable, "mobile socket security disabled"),
                                 AuthenticationTokenSigningCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.AuthenticationTokenSigningCertificate, LoadCertificateThumbprint, "mobile authentication token signing certificate"),
                                 SupportedPlatforms = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.MobileChatFeature.SupportedPlatforms, ConvertMobileChatPlatformIdentifiers, "mobile supported platforms")
                             };

            // Some selectors here use cb and others c. Both refer to the same configuration
            // argument.
            var webClient = new CloneableWebModuleConfiguration
                            {
                                IsAuthenticationMechanismSelectionEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, cb => cb.WebClientFeature.IsAuthenticationMechanismSelectionEnabled, ConvertToNotNullable, "web client enable authentication mechanism selection"),
                                AuthenticationFailureRedirectUrl = PopulateDefaultAndConvertPropertyToModelValue(configuration, cb => cb.WebClientFeature.AuthenticationFailureRedirectUrl, ConvertAsIdentity, "web client authentication failure redirect URL"),
                                AuthenticationMechanisms = PopulateDefaultAndConvertPropertyToModelValue(configuration, cb => cb.WebClientFeature.AuthenticationMechanisms, ConvertAuthenticationMechanismIdentifiers, "web client authentication mechanisms"),
                                AuthenticationTokenSigningCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, cb => cb.WebClientFeature.AuthenticationTokenSigningCertificate, LoadCertificateThumbprint, "web client authentication token signing certificate"),
                                HttpsCertificateThumbprint = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.HttpsCertificate, LoadCertificateThumbprint, "web client certificate"),
                                LogOffRedirectUrl = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.LogOffRedirectUrl, ConvertAsIdentity, "web client log off redirect URL"),
                                LongPollingSessionTimeout = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.LongPollingSessionTimeoutInSeconds, ConvertToTimeSpan, "web client long poll timeout"),
                                Port = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.Port, ConvertToNotNullable, "web client port"),
                                PreAuthenticatedHttpHeaderName = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.PreAuthenticatedHttpHeaderName, ConvertAsIdentity, "web client HTTP authenticated header name"),
                                SessionTimeout = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.SessionTimeoutInSeconds, ConvertToTimeSpan, "web client session timeout"),
                                DisableHttps = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.DisableHttps, ConvertToNotNullable, "web client disable https"),
                                WindowsAuthenticationProtocol = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.WindowsAuthenticationProtocol, ConvertWindowsAuthenticationProtocol, "windows authentication protocol"),
                                WebServiceBasePath = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.WebClientFeature.WebServiceBasePath, ConvertAsIdentity, "web service base path")
                            };

            // Two properties. The rewrite rules pass through unchanged, whatever type the stored
            // value has. The enabled flag must still be non-null after defaulting, or
            // ConvertToNotNullable throws and the remaining sections are never built.
            var addIns = new CloneableAddInsConfiguration
                         {
                             AddInRewriteRules = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.AddIns.AddinRewriteRules, ConvertAsIdentity, "addin rewrite rules"),
                             AreAddInsEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.AddIns.AreAddinsEnabled, ConvertToNotNullable, "addins enabled")
                         };

            // The Select here is lazy. Each ICE server entry is converted only when IceServers is
            // enumerated, so a null entry raises its exception at that later point, not inside
            // GetConfiguration. Enumerating twice converts twice.
            var callRouting = new CloneableCallRoutingConfiguration
                              {
                                  IceServers = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.CallRouting.IceServers, (vs, p) => vs.Select(v => ConvertToIceServerConfiguration(v, p)), "ICE servers")
                              };

            // Built last, just before the bundle is assembled. The connection string passes
            // through and may be null. The enabled flag throws only if both the stored bundle and
            // the default provider leave it null.
            var groupAliases = new CloneableGroupAliasesConfiguration
                               {
                                   DatabaseConnectionString = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.GroupAliases.DatabaseConnectionString, ConvertAsIdentity, "group aliases store connection string"),
                                   AreGroupAliasesEnabled = PopulateDefaultAndConvertPropertyToModelValue(configuration, c => c.GroupAliases.AreGroupAliasesEnabled, ConvertToNotNullable, "group aliases enabled")
                               };

            // The constructor arguments are positional. foundationApi comes first, ahead of
            // general, so the order must match the ConfigurationBundle constructor.
            return new ConfigurationBundle(foundationApi, general, ucmaAdaptor, mobileChat, webClient, addIns, callRouting, groupAliases);
        }

        /// <summary>
        /// A null entry throws, naming the property. Otherwise the address, user name and password
        /// are copied into a new host-side object.
        /// </summary>
        private static IceServerConfiguration ConvertToIceServerConfiguration(Model.IceServerConfiguration iceServerConfiguration, string propertyDescription)
        {
            // Every converter in this class takes the description as its second argument and
            // checks it first. That description is the text embedded in the exception messages
            // below.
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Only the entry itself is examined. ServerAddress, UserName and Password are not
            // checked, so an entry that is present but has empty or null fields is passed on to
            // the host constructor as it is.
            if (iceServerConfiguration == null)
            {
                // Uses the same message wording as ConvertToNotNullable. A null ICE entry and a
                // missing scalar setting therefore report in the same form, with the property
                // description, here "ICE servers", inside the quotes.
                throw new ArgumentNullException($"Cannot load null value for configuration property '{propertyDescription}'");
            }

            // Only the three field values are handed to the constructor. The model entry itself is
            // not passed on, so the resulting host object does not hold a reference to it.
            return new IceServerConfiguration(iceServerConfiguration.ServerAddress, iceServerConfiguration.UserName, iceServerConfiguration.Password);
        }

        /// <summary>
        /// Shared null check for value types. A missing value becomes an exception that names the
        /// property, not a silent default(T) such as 0 or false.
        /// </summary>
        private static T ConvertToNotNullable<T>(T? value, string propertyDescription) where T : struct
        {
            // The struct constraint lets this one method accept bool?, int? and the nullable model
            // enums alike. Reference-type settings cannot use it and go through ConvertAsIdentity
            // instead.
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // This runs on the default provider's result, not on the raw stored value. HasValue is
            // false only when the provider returned null. Every nullable-struct converter in this
            // class goes through this check, so they all share its message.
            if (!value.HasValue)
            {
                // For example, a ListenPort that is missing and has no default throws with the
                // text Cannot load null value for configuration property 'ucma listen port'.
                throw new ArgumentNullException($"Cannot load null value for configuration property '{propertyDescription}'");
            }

            // Reached only when a value is present. A ServerPort of 5061 comes back as the plain
            // int 5061, and a stored false comes back as false, not as an error.
            return value.Value;
        }

        /// <summary>
        /// Passes the value through unchanged, null included, so reference-type settings with no
        /// stored value and no default reach the model as null.
        /// </summary>
        private static T ConvertAsIdentity<T>(T value, string propertyDescription)
        {
            // The body never uses the description, but it is still checked, keeping the same
            // precondition as the converters that put it into messages.
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Returns the same reference the provider returned, null included. Nothing is copied,
            // so strings and lists in the result are the very objects the provider handed back.
            // ProxyBypassList differs only because its selector and its lambda each call ToList.
            return value;
        }

        /// <summary>
        /// Stored durations are whole seconds. For example, 90 becomes a TimeSpan of 1 minute 30
        /// seconds. A missing value throws through ConvertToNotNullable.
        /// </summary>
        private static TimeSpan ConvertToTimeSpan(int? seconds, string propertyDescription)
        {
            // Checked here and again inside ConvertToNotNullable. Both checks concern the same
            // string.
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");
            // A null duration throws ArgumentNullException here, before any TimeSpan arithmetic
            // happens, with the same message a missing port or flag would get.
            int actualSeconds = ConvertToNotNullable(seconds, propertyDescription);

            // The int widens to the double parameter of FromSeconds without loss. Nothing rejects
            // zero or negative values: 0 gives TimeSpan.Zero and -30 gives a negative 30-second
            // span. Even int.MaxValue seconds, about 68 years, fits within TimeSpan's range.
            return TimeSpan.FromSeconds(actualSeconds);
        }

        /// <summary>
        /// The model value must be present and one of the four listed levels. A null value or any
        /// other value throws, naming the property.
        /// </summary>
        private static LoggingLevel ConvertLoggingLevel(Model.LoggingLevel? loggingLevel, string propertyDescription)
        {
            // The return type is the LoggingLevel alias from the using directives, which names the
            // type in the model namespace. The parameter spells out Model.LoggingLevel in full.
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Unwraps first, so the switch works on a plain enum. A null level stops here with
            // ArgumentNullException and never reaches the default branch.
            Model.LoggingLevel actualLevel = ConvertToNotNullable(loggingLevel, propertyDescription);

            // Each case returns the member of the same name, so the switch acts mainly as a
            // filter: only the four named members get through.
            switch (actualLevel)
            {
                // The order of the cases has no effect on the result, and each accepted model
                // member has exactly one case.
                case Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
                default:
                    // Reached by any value without a case, for example (Model.LoggingLevel)42. Its
                    // message then shows '42' as the level, followed by the property description
                    // 'logging level'.
                    throw new ArgumentException($"Cannot convert unknown logging level '{actualLevel}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Only the three listed server versions are accepted. Adding a version to the model enum
        /// also needs a case here.
        /// </summary>
        private static UcmaServerVersion ConvertUcmaServerVersion(Model.UcmaServerVersion? ucmaServerVersion, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // A missing version throws here through ConvertToNotNullable. No fallback version is
            // chosen.
            Model.UcmaServerVersion actualVersion = ConvertToNotNullable(ucmaServerVersion, propertyDescription);

            // Maps across types. The return type is the host UcmaServerVersion named in the using
            // alias, while the parameter is the model enum of the same name.
            switch (actualVersion)
            {
                // Each of the three accepted model members returns the host member with the same
                // name. Matching is by the member names written in the cases, not by numeric
                // value, so the two enums may number their members differently.
                case Model.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case Model.UcmaServerVersion.SkypeForBusiness2015:
                    return UcmaServerVersion.SkypeForBusiness2015;
                case Model.UcmaServerVersion.SkypeForBusiness2019:
                    return UcmaServerVersion.SkypeForBusiness2019;
                default:
                    // The message quotes the value it could not convert. For a numeric 7 with no
                    // named member it reads Cannot convert unknown UCMA server version '7' for
                    // configuration property 'ucma server version'.
                    throw new ArgumentException($"Cannot convert unknown UCMA server version '{actualVersion}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// The model member is singular, the host type is the plural SipAuthenticationProtocols.
        /// Only Kerberos and Ntlm are mapped, one to one.
        /// </summary>
        private static Host.Data.Configuration.Ucma.SipAuthenticationProtocols ConvertSipAuthenticationProtocol(Model.SipAuthenticationProtocol? sipAuthenticationProtocol, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Because the value is unwrapped before the switch, null and unmapped values fail with
            // different exception types: ArgumentNullException here, and ArgumentException in the
            // default branch.
            Model.SipAuthenticationProtocol actualSipAuthenticationProtocol = ConvertToNotNullable(sipAuthenticationProtocol, propertyDescription);

            // Explicit cases, not a numeric cast, carry each value across, so the result does not
            // depend on how either enum numbers its members.
            switch (actualSipAuthenticationProtocol)
            {
                // The host enum's plural name does not change what is returned here: exactly one
                // member is returned for each accepted input.
                case Model.SipAuthenticationProtocol.Kerberos:
                    return Host.Data.Configuration.Ucma.SipAuthenticationProtocols.Kerberos;
                case Model.SipAuthenticationProtocol.Ntlm:
                    return Host.Data.Configuration.Ucma.SipAuthenticationProtocols.Ntlm;
                default:
                    // Used only for the untrusted connection protocol setting. Any value other
                    // than Kerberos or Ntlm throws, and the UCMA section and every section after
                    // it are not built.
                    throw new ArgumentException($"Cannot convert unknown SIP authentication protocol '{actualSipAuthenticationProtocol}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// A null list is treated as "no platforms" instead of as an error, unlike the nullable
        /// scalar converters, which throw on null.
        /// </summary>
        private static MobilePlatforms ConvertMobileChatPlatformIdentifiers(IEnumerable<Model.MobileChatPlatformIdentifier> mobileChatPlatformIdentifiers, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // The check applies to what the default provider returned, not to the stored list
            // directly.
            if (mobileChatPlatformIdentifiers == null)
            {
                // No exception and no log entry. The setting simply loads with no platform flags
                // set.
                return MobilePlatforms.None;
            }

            // Folds the identifiers into one flags value with bitwise OR. Duplicates have no
            // further effect (Apple, Apple gives Apple). An empty list gives None, the same as a
            // null list. Any unknown identifier throws and aborts the fold.
            return mobileChatPlatformIdentifiers.Aggregate(MobilePlatforms.None, (existing, newIdentifier) => existing | ConvertMobileChatPlatformIdentifier(newIdentifier, propertyDescription));
        }

        /// <summary>
        /// Null means no modalities, so a stored configuration without this list loads with every
        /// admin modality off.
        /// </summary>
        private static AdminConfigurableModalities ConvertSupportedModalities(IEnumerable<Model.AdminConfigurableModalitiesIdentifier> supportedModalitiesIdentifiers, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Unlike the scalar converters, this does not call ConvertToNotNullable, so a null
            // admin modality list never raises an error.
            if (supportedModalitiesIdentifiers == null)
            {
                // None has no flags set. The fold below also starts from this value, so null,
                // empty and all-unknown-free empty inputs meet at the same result.
                return AdminConfigurableModalities.None;
            }

            // Same OR fold as the other identifier lists. For example, Audio and GroupChat give
            // Audio | GroupChat. An empty or null list yields None.
            return supportedModalitiesIdentifiers.Aggregate(AdminConfigurableModalities.None, (existing, newIdentifier) => existing | ConvertSupportedModalityIdentifier(newIdentifier, propertyDescription));
        }

        /// <summary>
        /// The model and host enums use different member names. InstantMessaging maps to Chat and
        /// PrivateFileTransfer to FileTransfer. A new model member needs a case here, or it lands
        /// in the default branch and throws.
        /// </summary>
        private static AdminConfigurableModalities ConvertSupportedModalityIdentifier(Model.AdminConfigurableModalitiesIdentifier supportedModalitiesIdentifier, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Switches on the identifier directly. List items are not nullable, so no unwrap step
            // is needed, unlike the converters for single enum settings.
            switch (supportedModalitiesIdentifier)
            {
                // Audio, GroupChat and PrivateFileTransfer each return the host member of the same
                // name.
                case Model.AdminConfigurableModalitiesIdentifier.Audio:
                    return AdminConfigurableModalities.Audio;
                // Returns the host member named InstantMessaging, the same name as the model
                // member.
                case Model.AdminConfigurableModalitiesIdentifier.InstantMessaging:
                    return AdminConfigurableModalities.InstantMessaging;
                case Model.AdminConfigurableModalitiesIdentifier.GroupChat:
                    return AdminConfigurableModalities.GroupChat;
                case Model.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer:
                    return AdminConfigurableModalities.PrivateFileTransfer;
                default:
                    // For example, a list of Audio followed by
                    // (Model.AdminConfigurableModalitiesIdentifier)99 throws on the second item,
                    // so no partial flags value such as Audio alone is returned.
                    throw new ArgumentException($"Cannot convert unknown supported modality '{supportedModalitiesIdentifier}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Null means no optional modalities.
        /// </summary>
        private static UserConfigurableModalities ConvertUserConfigurableModalities(IEnumerable<Model.UserConfigurableModalitiesIdentifier> userConfigurableModalitiesIdentifiers, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Checked before Aggregate, which would otherwise be called on a null source.
            if (userConfigurableModalitiesIdentifiers == null)
            {
                // Optional modalities then load with nothing selected, the same result an empty
                // list gives.
                return UserConfigurableModalities.None;
            }

            // OR fold with the same rules: duplicates collapse, empty or null gives None, and an
            // unknown identifier throws.
            return userConfigurableModalitiesIdentifiers.Aggregate(UserConfigurableModalities.None, (existing, newIdentifier) => existing | ConvertUserConfigurableModalityIdentifier(newIdentifier, propertyDescription));
        }

        /// <summary>
        /// InstantMessaging maps to Chat. Only GroupChat and InstantMessaging are accepted, and any
        /// other value throws.
        /// </summary>
        private static UserConfigurableModalities ConvertUserConfigurableModalityIdentifier(Model.UserConfigurableModalitiesIdentifier userConfigurableModalitiesIdentifier, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Only two members are accepted here, against four in
            // ConvertSupportedModalityIdentifier.
            switch (userConfigurableModalitiesIdentifier)
            {
                case Model.UserConfigurableModalitiesIdentifier.GroupChat:
                    return UserConfigurableModalities.GroupChat;
                // Returns the host member named InstantMessaging, matching the model member's
                // name.
                case Model.UserConfigurableModalitiesIdentifier.InstantMessaging:
                    return UserConfigurableModalities.InstantMessaging;
                default:
                    // Throwing inside the fold's lambda aborts the Aggregate, so
                    // OptionalModalities is never assigned and GetConfiguration exits with this
                    // exception.
                    throw new ArgumentException($"Cannot convert unknown user configurable modality '{userConfigurableModalitiesIdentifier}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Only Apple and Android are mapped. Any other value throws, naming the property.
        /// </summary>
        private static MobilePlatforms ConvertMobileChatPlatformIdentifier(Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Called once per list item from the Aggregate in
            // ConvertMobileChatPlatformIdentifiers, and each returned flag is ORed into the
            // running value.
            switch (mobileChatPlatformIdentifier)
            {
                // Trace for a list of Apple then Android: None | Apple gives Apple, then Apple |
                // Android gives a value with both flags set.
                case Model.MobileChatPlatformIdentifier.Apple:
                    return MobilePlatforms.Apple;
                case Model.MobileChatPlatformIdentifier.Android:
                    return MobilePlatforms.Android;
                default:
                    // One unknown platform anywhere in the list throws here, even if every other
                    // entry is valid.
                    throw new ArgumentException($"Cannot convert unknown Mobile Chat platform '{mobileChatPlatformIdentifier}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Null means no authentication mechanisms are selected.
        /// </summary>
        private static AuthenticationMechanisms ConvertAuthenticationMechanismIdentifiers(IEnumerable<Model.AuthenticationMechanism> authenticationMechanismIdentifiers, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // The web client's list of allowed mechanisms. A null list gives None, not an error,
            // and the fold is skipped.
            if (authenticationMechanismIdentifiers == null)
            {
                // With None, the web client section carries no mechanism flags.
                // IsAuthenticationMechanismSelectionEnabled is converted separately and is not
                // affected by this result.
                return AuthenticationMechanisms.None;
            }

            // OR fold of the authentication mechanisms. For example, Password and Windows give
            // Password | Windows. Null or empty yields None.
            return authenticationMechanismIdentifiers.Aggregate(AuthenticationMechanisms.None, (existing, newIdentifier) => existing | ConvertAuthenticationMechanismIdentifier(newIdentifier, propertyDescription));
        }

        /// <summary>
        /// Each model mechanism maps to the host member of the same name. Values without a case
        /// throw.
        /// </summary>
        private static AuthenticationMechanisms ConvertAuthenticationMechanismIdentifier(Model.AuthenticationMechanism authenticationMechanismIdentifier, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // A fold over Windows, Windows, Password calls this three times. The repeated Windows
            // adds nothing, giving Password | Windows.
            switch (authenticationMechanismIdentifier)
            {
                case Model.AuthenticationMechanism.Password:
                    return AuthenticationMechanisms.Password;
                case Model.AuthenticationMechanism.Windows:
                    return AuthenticationMechanisms.Windows;
                case Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return AuthenticationMechanisms.PreAuthenticatedHttpHeader;
                default:
                    // Any other value, such as an identifier cast from a number with no named
                    // member, stops the fold here and with it the whole conversion.
                    throw new ArgumentException($"Cannot convert unknown authentication mechanism'{authenticationMechanismIdentifier}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Maps between two enums with the same member names in different namespaces. Null or any
        /// other value throws.
        /// </summary>
        private static Host.Data.Configuration.Web.WindowsAuthenticationProtocol ConvertWindowsAuthenticationProtocol(Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Null is rejected before the switch, so this setting must be present after
            // defaulting.
            Model.WindowsAuthenticationProtocol actualWindowsAuthenticationProtocol = ConvertToNotNullable(windowsAuthenticationProtocol, propertyDescription);

            // These are the web client's protocol values. The UCMA section converts its own,
            // separate setting through ConvertSipAuthenticationProtocol.
            switch (actualWindowsAuthenticationProtocol)
            {
                case Model.WindowsAuthenticationProtocol.Ntlm:
                    return Host.Data.Configuration.Web.WindowsAuthenticationProtocol.Ntlm;
                case Model.WindowsAuthenticationProtocol.Kerberos:
                    return Host.Data.Configuration.Web.WindowsAuthenticationProtocol.Kerberos;
                default:
                    // Any value other than Ntlm or Kerberos throws ArgumentException. The message
                    // names 'windows authentication protocol', the description passed from the web
                    // client section.
                    throw new ArgumentException($"Cannot convert unknown Windows authentication protocol '{actualWindowsAuthenticationProtocol}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Manual, Ntlm and Windows map one to one. Null or any other value throws, naming the
        /// property.
        /// </summary>
        private static FoundationApiAuthenticationMethod ConvertFoundationApiAuthenticationMethod(Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod, string propertyDescription)
        {
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // A missing method throws ArgumentNullException here, before the switch, and never
            // reaches the default branch.
            Model.FoundationApiAuthenticationMethod actualFoundationApiAuthenticationMethod = ConvertToNotNullable(foundationApiAuthenticationMethod, propertyDescription);

            // Each accepted case returns the member with the same name from the
            // FoundationApiAuthenticationMethod return type.
            switch (actualFoundationApiAuthenticationMethod)
            {
                case Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
                default:
                    // Thrown during the foundation API section, which is built third. The general
                    // and UCMA sections built before it are discarded along with the call.
                    throw new ArgumentException($"Cannot convert unknown Foundation API authentication method '{actualFoundationApiAuthenticationMethod}' for configuration property '{propertyDescription}'.");
            }
        }

        /// <summary>
        /// Returns null instead of throwing in two cases: no search criteria were stored, or the
        /// certificate manager raised CertificateRetrievalException. A missing certificate
        /// therefore never blocks loading the rest of the configuration. Both cases, and a search
        /// that finds nothing, are logged so the administrator can see why a thumbprint is empty.
        /// </summary>
        private ICertificate LoadCertificate(Model.CertificateSearchCriteria certificateSearchCriteria, string description)
        {
            // Null criteria mean the model describes no search for this certificate at all. This
            // is a different case from criteria that match nothing.
            if (certificateSearchCriteria == null)
            {
                // Logged at Info level. Only the exception path below logs at Error.
                Logger.Info("Skipping retrieval of certificate '{0}' as no search criteria have been defined.", description);
                // Returning before the try means the certificate manager is never called for this
                // property.
                return null;
            }

            // Copied into locals before the try, so the catch block can log exactly the values
            // that were passed to GetCertificate.
            X509FindType findType = certificateSearchCriteria.FindType;
            string findValue = certificateSearchCriteria.FindValue;
            StoreName storeName = certificateSearchCriteria.StoreName;
            StoreLocation storeLocation = certificateSearchCriteria.StoreLocation;

            try
            {
                // All four criteria values are passed through unchanged. How the store is searched
                // is left to the certificate manager.
                ICertificate certificate = certificateManager.GetCertificate(findType, findValue, storeName, storeLocation);
                // A search with no match is not an error here. The null is returned as is, and the
                // resulting thumbprint is null.
                if (certificate == null)
                {
                    // Logged at Info level, the same as a success. A search with no match differs
                    // from a success only in the message text and in the null returned.
                    Logger.Info("Failed to retrieve certificate '{0}' using find type '{1}' and find value '{2}' from store with name '{3}' at location '{4}' as the search returned no results.", description, findType, findValue, storeName, storeLocation);
                }
                else
                {
                    // The certificate object itself is the sixth format argument, so its text in
                    // the log depends on how ICertificate renders as a string.
                    Logger.Info("Retrieved certificate '{0}' using find type '{1}' and find value '{2}' from store with name '{3}' at location '{4}' as '{5}'.", description, findType, findValue, storeName, storeLocation, certificate);
                }

                // Returned inside the try, so the success path and the no-match path both leave
                // here.
                return certificate;
            }
            catch (CertificateRetrievalException ex)
            {
                // Only CertificateRetrievalException is caught. Any other exception from
                // GetCertificate propagates out of GetConfiguration and stops the load. The caught
                // exception goes to the logger along with the five message arguments.
                Logger.Error("Failed to retrieve '{0}' certificate with find type '{1}' and find value '{2}' from store with name '{3}' at location '{4}'. See the inner exception for details.", ex, description, findType, findValue, storeName, storeLocation);
                // The exception is not rethrown. The thumbprint for this property becomes null and
                // conversion continues with the next property.
                return null;
            }
        }

        /// <summary>
        /// Yields null whenever LoadCertificate yields null, so each *CertificateThumbprint model
        /// property may be null after loading.
        /// </summary>
        private string LoadCertificateThumbprint(Model.CertificateSearchCriteria certificateSearchCriteria, string description)
        {
            // The null-conditional operator reads Thumbprint only when a certificate came back.
            // Only that string reaches the model; the ICertificate itself goes no further.
            return LoadCertificate(certificateSearchCriteria, description)?.Thumbprint;
        }

        /// <summary>
        /// Every property goes through this one path: the selector picks the stored value, the
        /// default provider supplies the value it returns for that property, and only that result
        /// is converted. Converters therefore see the provider's output, not the raw stored value.
        /// The description travels through both steps so every log line and exception names the
        /// property it came from.
        /// </summary>
        private TOut PopulateDefaultAndConvertPropertyToModelValue<TIn, TOut>(Model.ConfigurationBundle configurationBundle, Func<Model.ConfigurationBundle, TIn> propertySelectorFunc, Func<TIn, string, TOut> conversionFunc, string propertyDescription)
        {
            // GetConfiguration does not check its own argument. These checks, first reached
            // through InfoServicePort, are where a null bundle is first examined.
            AssertionHelper.NotNull(configurationBundle, "configurationBundle");
            AssertionHelper.NotNull(propertySelectorFunc, "propertySelectorFunc");
            // TIn is the type of the selected property and TOut the converter's return type. For
            // SearchChannelsTimeout, ConvertToTimeSpan makes them int? and TimeSpan.
            AssertionHelper.NotNull(conversionFunc, "conversionFunc");
            AssertionHelper.NotNull(propertyDescription, "propertyDescription");

            // Order matters here. Conversion runs on the value returned by the provider, so a
            // converter that rejects null (such as ConvertToNotNullable) throws only when the
            // provider also yields null for that property.
            TIn actualProperty = defaultConfigurationProvider.GetPropertyOrDefault(configurationBundle, propertySelectorFunc, propertyDescription);
            // Any exception thrown by a converter propagates out of GetConfiguration, so one
            // unconvertible property stops the whole bundle from being built.
            TOut converted = conversionFunc(actualProperty, propertyDescription);

            // Nothing is cached. Calling GetConfiguration twice repeats every provider query and
            // every certificate lookup.
            return converted;
        }
    }
}
