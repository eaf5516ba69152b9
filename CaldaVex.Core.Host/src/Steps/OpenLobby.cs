namespace CaldaVex.Core.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Mobile.Device;
    using CaldaVex.Core.FrontEnd.Session;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.Concierge;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.FrontEnd.Web;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Configuration.Mobile;

    /// <summary>
    ///     Step 5: builds, for each enabled client module (mobilechat, privateapi), its pool manager, sessions
    ///     manager, concierges and front desk, pairs the front desk with the module's connection listeners in the
    ///     lobby, and opens the lobby.
    /// </summary>
    internal sealed partial class Startup
    {
        private void OpenLobby()
        {
            var pairs = new List<KeyValuePair<IPersistentConnectionListener, IFrontDeskConcierge>>();
            foreach (var module in configuration.Modules)
            {
                if (module == ModuleIdentifier.FoundationApi)
                {
                    StartFoundationApi();
                    continue;
                }

                var sessionFactory = module == ModuleIdentifier.MobileChat ? CreateMobileSessionFactory() : CreateWebSessionFactory();
                var sessionsManager = CreateSessionsManager(module, sessionFactory);
                var frontDesk = new FrontDeskConcierge(CreateConcierges(module, sessionsManager));
                pairs.Add(new KeyValuePair<IPersistentConnectionListener, IFrontDeskConcierge>(CreateConnectionListener(module, sessionsManager), frontDesk));
                if (module == ModuleIdentifier.MobileChat)
                {
                    StartMobileServices(sessionsManager);
                }
            }

            var lobby = new Lobby(pairs);
            Started("the lobby", lobby);
            lobby.Open();
            Logger.Info("Opened the lobby with '{0}' connection listeners.", pairs.Count);
        }

        private IUserServicesSessionsManager CreateSessionsManager(ModuleIdentifier module, IUserServicesSessionFactory sessionFactory)
        {
            var isMobile = module == ModuleIdentifier.MobileChat;
            var description = isMobile ? "Mobile" : "Web";
            var poolManager = CreatePoolManager(isMobile);
            Started(description + " pool manager", poolManager);

            var cache = new UserServicesSessionsCache(new InMemoryCounter(description + " sessions"));
            var expirationEnabled = isMobile ? configuration.Mobile.SessionExpirationEnabled : true;
            var expirationTimeout = isMobile ? configuration.Mobile.SessionExpirationTimeoutInterval : configuration.Web.SessionTimeout;
            ISessionExpirationStrategy<IUserServicesSession> expiration = expirationEnabled
                ? new SessionExpirationStrategy<IUserServicesSession, IUserServicesSessionsCache>(cache, new ScheduledTaskRunner(schedulerService),
                    TimeSpan.FromMinutes(1), new InactivityTimeoutSessionExpirationPolicy<IUserServicesSession>(expirationTimeout, TimestampProvider.Instance), new DetectExpiredSessionsTaskFactory<IUserServicesSession>(), description)
                : (ISessionExpirationStrategy<IUserServicesSession>)new DisabledSessionExpirationStrategy<IUserServicesSession>();

            var baseUrl = isMobile
                ? GetMobileSessionServiceUrl(configuration.Mobile)
                : string.Format("http{0}://{1}:{2}{3}", configuration.Web.DisableHttps ? string.Empty : "s", configuration.Ucma.LocalServerHostname, configuration.Web.Port, configuration.Web.WebServiceBasePath);
            // The links append "/Download..." to these URLs.
            var fileTransferUrl = (isMobile && !string.IsNullOrEmpty(configuration.Mobile.SessionServiceProxyBaseUrl) ? configuration.Mobile.SessionServiceProxyBaseUrl : baseUrl).TrimEnd('/');
            var fileDownloadUrl = (isMobile && !string.IsNullOrEmpty(configuration.Mobile.ExternalFileDownloadServiceProxyBaseUrl) ? configuration.Mobile.ExternalFileDownloadServiceProxyBaseUrl : fileTransferUrl).TrimEnd('/');
            var modulePolicy = new ModuleConfigurationDependencyPolicyProvider().GetFeatureConfigurationDependencyPolicy(new[] { module });

            var sessionsManager = new UserServicesSessionsManager(cache, sessionFactory, poolManager, new GuidUniqueIdProvider(), new GuidUniqueIdProvider(), new DefaultAsyncOperationBuffer(), expiration,
                license.CreateSessionLicenseEnforcementPolicy(module, poolManager), new UserServicesSessionsManagerAsyncOperationFactory(), description, fileTransferUrl, fileDownloadUrl,
                modulePolicy.IsAudioCallingSupported && supportedModalities.HasFlag(SupportedModalities.PrivateAudio), false, supportedModalities.HasFlag(SupportedModalities.PrivateFileTransfer));
            Started(description + " sessions", sessionsManager);
            Logger.Info("Built sessions manager '{0}' with file transfer URL '{1}'.", sessionsManager, fileTransferUrl);
            return sessionsManager;
        }

        private IEnumerable<ISecondLineConcierge> CreateConcierges(ModuleIdentifier module, IUserServicesSessionsManager sessionsManager)
        {
            var strategies = new List<KeyValuePair<ILogOnConciergeStrategy, IPushTokenPolicy>>();
            if (module == ModuleIdentifier.PrivateApi)
            {
                strategies.Add(new KeyValuePair<ILogOnConciergeStrategy, IPushTokenPolicy>(new WebDeviceLogOnConciergeStrategy(), new GenericPushTokenPolicy()));
            }
            else
            {
                var platforms = configuration.Mobile.SupportedPlatforms;
                if (platforms.HasFlag(MobilePlatforms.Apple))
                {
                    strategies.Add(new KeyValuePair<ILogOnConciergeStrategy, IPushTokenPolicy>(new AppleDeviceLogOnConciergeStrategy(), new ApplePushTokenPolicy()));
                }

                if (platforms.HasFlag(MobilePlatforms.Android))
                {
                    strategies.Add(new KeyValuePair<ILogOnConciergeStrategy, IPushTokenPolicy>(new AndroidDeviceLogOnConciergeStrategy(), new AndroidPushTokenPolicy()));
                }

                if (platforms.HasFlag(MobilePlatforms.Generic))
                {
                    strategies.Add(new KeyValuePair<ILogOnConciergeStrategy, IPushTokenPolicy>(new GenericDeviceLogOnConciergeStrategy(), new GenericPushTokenPolicy()));
                }
            }

            var tokenHandler = module == ModuleIdentifier.PrivateApi
                ? CreateLogOnTokenHandler("web", configuration.Web.AuthenticationTokenSigningCertificateThumbprint)
                : CreateLogOnTokenHandler(MobileLogOnTokenAudience, configuration.Mobile.AuthenticationTokenSigningCertificateThumbprint);
            var concierges = strategies.Select(s => (ISecondLineConcierge)new LogOnConcierge(sessionsManager, GetPushConnectionFactory(), s.Key, s.Value, StopwatchFactory.Instance, licensePolicies[module], tokenHandler,
                new ConciergeClientRequestValidatorFactory().CreateLogOnRequestValidator(supportedModalities))).ToList();
            concierges.Add(new ResumeSessionConcierge(sessionsManager, new SessionClientRequestValidatorFactory().CreateClientRequestValidator(supportedModalities)));
            return concierges;
        }
    }
}
