namespace CaldaVex.Core.Host.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Configuration.AddIns;
    using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
    using CaldaVex.Core.Host.Data.Configuration.General;
    using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
    using CaldaVex.Core.Host.Data.Configuration.Media;
    using CaldaVex.Core.Host.Data.Configuration.Mobile;
    using CaldaVex.Core.Host.Data.Configuration.Ucma;
    using CaldaVex.Core.Host.Data.Configuration.Web;

    /// <summary>
    ///     The host's configuration: the appSettings and connection strings that the management tool's V194 writer
    ///     writes into <c>CaldaVex.Core.Host.exe.config</c>, read into the configuration sections of the host data
    ///     library.
    /// </summary>
    internal sealed class HostConfiguration
    {
        private static readonly IDictionary<string, ModuleIdentifier> ModuleNames = new Dictionary<string, ModuleIdentifier>(StringComparer.OrdinalIgnoreCase)
        {
            { "mobilechat", ModuleIdentifier.MobileChat }, { "privateapi", ModuleIdentifier.PrivateApi }, { "foundationapi", ModuleIdentifier.FoundationApi }
        };

        private readonly NameValueCollection settings;

        private HostConfiguration(NameValueCollection settings)
        {
            this.settings = settings;
        }

        public string Version { get; private set; }

        public IList<ModuleIdentifier> Modules { get; private set; }

        public GeneralConfiguration General { get; private set; }

        public UcmaAdaptorConfiguration Ucma { get; private set; }

        public MobileModuleConfiguration Mobile { get; private set; }

        public WebModuleConfiguration Web { get; private set; }

        public AddInsConfiguration AddIns { get; private set; }

        public CallRoutingConfiguration CallRouting { get; private set; }

        public GroupAliasesConfiguration GroupAliases { get; private set; }

        public FoundationApiModuleConfiguration FoundationApi { get; private set; }

        /// <summary>
        ///     Gets the value of an appSettings key that has no section of its own (for example a local-run switch),
        ///     or <c>null</c> when the key is absent.
        /// </summary>
        public string this[string key] => this.settings[key];

        /// <summary>
        ///     Reads the host configuration from the given appSettings and connection strings.
        /// </summary>
        /// <exception cref="ConfigurationErrorsException">
        ///     A value cannot be read as the type its setting holds; the message names the key.
        /// </exception>
        public static HostConfiguration Read(NameValueCollection appSettings, ConnectionStringSettingsCollection connectionStrings)
        {
            AssertionHelper.NotNull(appSettings, nameof(appSettings));
            AssertionHelper.NotNull(connectionStrings, nameof(connectionStrings));

            var c = new HostConfiguration(appSettings);
            c.Version = c.String("configuration.version");
            c.Modules = c.List("global.service.modules").Select(m => ModuleNames.TryGetValue(m, out var id) ? id : throw Invalid("global.service.modules", m)).Distinct().ToList();
            c.General = new GeneralConfiguration
            {
                LogFileLocation = c.String("global.logging.filelocation"),
                InfoServicePort = c.Int("global.service.serviceinfo.port"),
                OptionalModalities = c.Enum<UserConfigurableModalities>("global.optionalmodalities"),
                AdminConfigurableModalities = c.Enum<AdminConfigurableModalities>("global.supportedmodalities"),
                IsComposingStateEnabled = c.Bool("global.message.composingstateenabled"),
                MaximumConcurrentDownloads = c.Int("global.filetransfer.download.maxconcurrent"),
                MaximumConcurrentUploads = c.Int("global.filetransfer.upload.maxconcurrent"),
                MaximumMessageLength = c.Int("global.message.maxlength"),
                MaximumStoryLength = c.Int("global.story.maxlength"),
                MaximumUploadFileSizeInKb = c.Int("global.filetransfer.upload.maxsize.kb"),
                LicenseToken = c.String("global.license.token"),
                IsSetUserPhotoEnabled = c.Bool("global.setuserphoto.enabled"),
                AdvancedConfiguration = new Dictionary<string, string>()
            };
            c.Ucma = new UcmaAdaptorConfiguration
            {
                IsAutoProvisioningEnabled = c.Bool("connector.ucma.autoprovisioning.enabled"),
                AutoProvisioningApplicationId = c.String("connector.ucma.autoprovisioning.applicationid"),
                ServerVersion = c.Enum<UcmaServerVersion>("connector.ucma.serverversion"),
                ServerName = c.String("connector.ucma.servername"),
                ServerPort = c.Int("connector.ucma.serverport"),
                ListenPort = c.Int("connector.ucma.listenport"),
                CertificateThumbprint = c.String("connector.ucma.certificatethumbprint"),
                IsGroupChatAutoProvisioningEnabled = c.Bool("connector.ucma.groupchat.autoprovision"),
                LookupServerAddress = c.String("connector.ucma.groupchat.lookupserveraddress"),
                UseMultipleGroupChatPools = c.Bool("connector.ucma.groupchat.usemultiplepools"),
                GroupChatPoolAddresses = c.List("connector.ucma.groupchat.pooladdresses"),
                IsActiveDirectoryAutodiscoveryEnabled = c.Bool("connector.ucma.activedirectory.autodiscover"),
                ActiveDirectoryForestName = c.String("connector.ucma.activedirectory.forestname"),
                ActiveDirectoryServerName = c.String("connector.ucma.activedirectory.servername"),
                ActiveDirectoryServerPort = c.Int("connector.ucma.activedirectory.port"),
                ActiveDirectoryTimeout = c.Seconds("connector.ucma.activedirectory.timeoutseconds"),
                UseDefaultActiveDirectoryNamingContext = c.Bool("connector.ucma.activedirectory.usedefaultnamingcontext"),
                ActiveDirectoryNamingContext = c.String("connector.ucma.activedirectory.namingcontext"),
                ActiveDirectorySearchFilterTemplate = c.String("connector.ucma.activedirectory.searchfilter"),
                ActiveDirectoryDefaultDomain = c.String("connector.ucma.activedirectory.defaultdomain"),
                IsActiveDirectoryRestrictByGroupMembershipEnabled = c.Bool("connector.ucma.activedirectory.groupmembership.enabled"),
                ActiveDirectoryRestrictedGroupDistinguishedName = c.String("connector.ucma.activedirectory.groupmembership.name"),
                LocalPreferencesRepositoryDirectory = c.String("connector.ucma.localpreferencesrepository"),
                PrivateFileTransferCacheDirectory = c.String("connector.ucma.privatefiletransfercache"),
                CustomPreferencesRepositoryDirectory = c.String("connector.ucma.custompreferencesrepository"),
                LocalServerHostname = c.String("connector.ucma.localserverhostname"),
                UseUntrustedConnection = c.Bool("connector.ucma.platform.useuntrustedconnection"),
                IsUntrustedConnectionTransportSecurityDisabled = c.Bool("connector.ucma.platform.security.disabled"),
                UntrustedConnectionAuthenticationProtocol = c.Enum<SipAuthenticationProtocols>("connector.ucma.platform.sipauthenticationprotocol"),
                IsConversationHistorySavingEnabled = c.Bool("connector.ucma.conversationhistory.savingenabled"),
                IsConversationHistoryLoadingEnabled = c.Bool("connector.ucma.conversationhistory.loadingenabled"),
                IsExchangeWebServicesAutodiscoveryEnabled = c.Bool("connector.ucma.exchange.autodiscovery.enabled"),
                UseDefaultExchangeAutodiscoverUrls = c.Bool("connector.ucma.exchange.autodiscovery.usedefaulturls"),
                ExchangeAutodiscoverUrls = c.List("connector.ucma.exchange.autodiscovery.urls"),
                ExchangeWebServicesUrl = c.String("connector.ucma.exchange.ewsurl"),
                IdleSessionTimeout = c.Seconds("connector.ucma.session.idletimeout"),
                AwaySessionTimeout = c.Seconds("connector.ucma.session.awaytimeout"),
                DeclineIncomingConversationsWhileAway = c.Bool("connector.ucma.session.declineincomingconversationswhileaway")
            };
            c.Mobile = new MobileModuleConfiguration
            {
                AuthenticationTokenSigningCertificateThumbprint = c.String("mobile.authentication.certificatethumbprint"),
                Hostname = c.String("mobile.hostname"),
                ExternalFileDownloadServiceProxyBaseUrl = c.String("mobile.proxy.externalfiledownloadservicebaseurl"),
                SessionServiceProxyBaseUrl = c.String("mobile.proxy.sessionservicebaseurl"),
                IdentificationServicePort = c.Int("mobile.identificationservice.port"),
                SessionServicePort = c.Int("mobile.sessionservice.port"),
                SocketServerPort = c.Int("mobile.socketserver.port"),
                SocketServerSecurityDisabled = c.Bool("mobile.socketserver.security.disabled"),
                IdentificationServiceSecurityDisabled = c.Bool("mobile.identificationservice.security.disabled"),
                SessionServiceSecurityDisabled = c.Bool("mobile.sessionservice.security.disabled"),
                SessionServiceOverrideConfiguration = c.Bool("mobile.sessionservice.overrideconfiguration"),
                SocketServerCertificateThumbprint = c.String("mobile.socketserver.certificatethumbprint"),
                IdentificationServiceCertificateThumbprint = c.String("mobile.identificationservice.certificatethumbprint"),
                SessionServiceCertificateThumbprint = c.String("mobile.sessionservice.certificatethumbprint"),
                SupportedPlatforms = c.Enum<MobilePlatforms>("mobile.platforms"),
                ApnsCertificateRevocationCheckDisabled = c.Bool("mobile.apns.certificaterevocationcheckdisabled"),
                ApnsCertificateThumbprint = c.String("mobile.apns.certificatethumbprint"),
                ApnsHostname = c.String("mobile.apns.hostname"),
                ApnsPort = c.Int("mobile.apns.port"),
                IsApnsDisabled = c.Bool("mobile.apns.disabled"),
                LongPollingEnabled = c.Bool("mobile.sessionservice.longpollingenabled"),
                FcmPushServiceUrl = c.String("mobile.fcm.url"),
                CopyPasteDisabled = c.Bool("mobile.policies.copypastedisabled"),
                NotificationConversationInformationDisabled = c.Bool("mobile.policies.notificationconversationinformationdisabled"),
                NotificationMessagePreviewDisabled = c.Bool("mobile.policies.notificationmessagepreviewdisabled"),
                PoolingEnabled = c.Bool("mobile.pooling.enabled"),
                SessionExpirationEnabled = c.Bool("mobile.sessionexpiration.enabled"),
                SessionExpirationTimeoutInterval = c.Seconds("mobile.sessionexpiration.timeoutintervalseconds"),
                DatabaseConnectionString = connectionStrings["MobilePoolConnectionString"]?.ConnectionString ?? string.Empty
            };
            c.Web = new WebModuleConfiguration
            {
                LongPollingSessionTimeout = c.Seconds("web.longpolling.sessiontimeoutseconds"),
                DisableHttps = c.Bool("web.service.security.disabled"),
                Port = c.Int("web.service.port"),
                SessionTimeout = c.Seconds("web.session.inactivitytimeoutseconds"),
                AuthenticationMechanisms = c.Enum<AuthenticationMechanisms>("web.authentication.mechanisms"),
                WindowsAuthenticationProtocol = c.Enum<WindowsAuthenticationProtocol>("web.authentication.windowsprotocol"),
                PreAuthenticatedHttpHeaderName = c.String("web.authentication.httpheadername"),
                AuthenticationTokenSigningCertificateThumbprint = c.String("web.authentication.certificatethumbprint"),
                LogOffRedirectUrl = c.String("web.redirecturl.logoff"),
                AuthenticationFailureRedirectUrl = c.String("web.redirecturl.authenticationfailure"),
                IsAuthenticationMechanismSelectionEnabled = c.Bool("web.authentication.mechanismselectionenabled"),
                WebServiceBasePath = c.String("web.service.basepath"),
                HttpsCertificateThumbprint = c.String("web.service.certificatethumbprint")
            };
            c.AddIns = new AddInsConfiguration
            {
                AreAddInsEnabled = c.Bool("global.service.addins.enabled"),
                AddInRewriteRules = c.Pairs("global.service.addins.urlrewriterules", ';').ToDictionary(p => p[0], p => p[1])
            };
            c.CallRouting = new CallRoutingConfiguration
            {
                IceServers = c.Pairs("global.service.iceservers", ';').Select(p => new IceServerConfiguration(p[0], p.ElementAtOrDefault(1), p.ElementAtOrDefault(2))).ToList()
            };
            c.GroupAliases = new GroupAliasesConfiguration
            {
                AreGroupAliasesEnabled = c.Bool("connector.groupaliases.enabled"),
                DatabaseConnectionString = connectionStrings["GroupAliasesConnectionString"]?.ConnectionString ?? string.Empty
            };
            c.FoundationApi = new FoundationApiModuleConfiguration
            {
                SuperUser = c.String("foundationapi.superuser"),
                AuthenticationMethod = c.Enum<FoundationApiAuthenticationMethod>("foundationapi.service.authenticationmode"),
                Port = c.Int("foundationapi.service.port"),
                SecurityDisabled = c.Bool("foundationapi.service.security.disabled"),
                EncryptionKey = c.String("foundationapi.authentication.encryptionkey"),
                SearchChannelsTimeout = c.Seconds("foundationapi.service.searchchannels.timeoutseconds")
            };
            return c;
        }

        public override string ToString()
        {
            return string.Format("[Host Configuration: Version='{0}', Modules='{1}']", this.Version, string.Join(", ", this.Modules));
        }

        private static ConfigurationErrorsException Invalid(string key, string value)
        {
            return new ConfigurationErrorsException(string.Format("The host configuration value '{0}' of setting '{1}' is not valid.", value, key));
        }

        private string String(string key)
        {
            return this.settings[key] ?? string.Empty;
        }

        private bool Bool(string key)
        {
            var value = String(key);
            return value.Length == 0 ? false : bool.TryParse(value, out var result) ? result : throw Invalid(key, value);
        }

        private int Int(string key)
        {
            var value = String(key);
            return value.Length == 0 ? 0 : int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : throw Invalid(key, value);
        }

        private TimeSpan Seconds(string key)
        {
            return TimeSpan.FromSeconds(Int(key));
        }

        /// <summary>
        ///     Reads an enumeration value; a list of names (the writer joins flags with commas) gives their combination.
        /// </summary>
        private T Enum<T>(string key) where T : struct
        {
            var value = String(key);
            return value.Length == 0 ? default(T) : System.Enum.TryParse(value, true, out T result) ? result : throw Invalid(key, value);
        }

        private IList<string> List(string key)
        {
            return String(key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        /// <summary>
        ///     Reads the writer's tuple lists: items separated by <paramref name="itemSeparator" />, parts by commas.
        /// </summary>
        private IEnumerable<string[]> Pairs(string key, char itemSeparator)
        {
            return String(key).Split(new[] { itemSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Split(',')).Where(p => p.Length >= 2);
        }
    }
}
