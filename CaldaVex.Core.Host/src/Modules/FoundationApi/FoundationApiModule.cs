namespace CaldaVex.Core.Host.Modules.FoundationApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.FrontEnd.Agent;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
    using CaldaVex.Core.FrontEnd.FoundationApi.Collaboration;
    using CaldaVex.Core.FrontEnd.FoundationApi.Model;
    using CaldaVex.Core.FrontEnd.FoundationApi.Provisioning;
    using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
    using CaldaVex.Core.Host.Modules.FoundationApi.Services;
    using CaldaVex.Core.Host.Modules.FoundationApi.Services.Authentication;
    using CaldaVex.Core.Host.Modules.FoundationApi.Services.Collaboration;
    using CaldaVex.Core.Host.Modules.FoundationApi.Services.Provisioning;

    /// <summary>
    ///     The Foundation API module: the provisioning manager over the XML files of the host's <c>Config</c> folder, the
    ///     agent manager whose agents log on through the host's connector coupler, and the three web services on
    ///     <c>foundationapi.service.port</c> (<c>/authentication</c>, <c>/provisioning</c>, <c>/collaboration</c>).
    /// </summary>
    internal sealed class FoundationApiModule : IDisposable
    {
        /// <summary>
        ///     How long an agent keeps its events while its connection is re-established.
        /// </summary>
        private static readonly TimeSpan EventBufferTimeout = TimeSpan.FromMinutes(5);

        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        /// <summary>
        ///     The collaboration service's receive timeout. Mono's HTTP channel listener hands out one channel at a time,
        ///     each serving one request, and accepts a further one while it is busy only once this much time has passed;
        ///     a short one lets the service answer other calls while one waits (for a chat to be accepted, say).
        /// </summary>
        private static readonly TimeSpan CollaborationReceiveTimeout = TimeSpan.FromSeconds(1);

        private const string TokenAudience = "foundationapi";

        private readonly IReadOnlyFoundationApiModuleConfiguration configuration;

        private readonly List<ServiceHost> serviceHosts = new List<ServiceHost>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="FoundationApiModule" /> class.
        /// </summary>
        /// <param name="configuration">The module's settings.</param>
        /// <param name="configurationDirectory">The folder of <c>Agents.xml</c>, <c>Users.xml</c> and <c>Throttles.xml</c>.</param>
        /// <param name="connectorFactory">The host's connector coupler.</param>
        /// <param name="schedulerService">The host's scheduler.</param>
        /// <param name="supportedModalities">The modalities the agents take: instant messaging and group chat.</param>
        public FoundationApiModule(IReadOnlyFoundationApiModuleConfiguration configuration, string configurationDirectory, IThrottlingLegacyConnectorFactory connectorFactory,
            ISchedulerService schedulerService, SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNullOrEmpty(configurationDirectory, nameof(configurationDirectory));
            AssertionHelper.NotNull(connectorFactory, nameof(connectorFactory));
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));

            this.configuration = configuration;
            var provisioningManager = new ProvisioningManager(XmlConfigurationRepositories.ForAgents(Path.Combine(configurationDirectory, "Agents.xml")),
                XmlConfigurationRepositories.ForUsers(Path.Combine(configurationDirectory, "Users.xml")),
                XmlConfigurationRepositories.ForThrottles(Path.Combine(configurationDirectory, "Throttles.xml")));
            provisioningManager.Initialise();
            provisioningManager.SetSuperUser(configuration.SuperUser);
            Provisioning = provisioningManager;
            Agents = new AgentManager(new AgentFactory(connectorFactory, EventBufferTimeout, schedulerService, true, supportedModalities, new ChannelService(Environment.MachineName)));
            var key = Startup.CreateProcessKey();
            TokenProvider = new JsonWebTokenProvider(Startup.TokenIssuer, TokenAudience, key, TokenLifetime);
            TokenHandler = new JsonWebTokenHandler(Startup.TokenIssuer, TokenAudience, key);
        }

        public IProvisioningManager Provisioning { get; }

        public IAgentManager Agents { get; }

        public ITokenProvider TokenProvider { get; }

        public ITokenHandler TokenHandler { get; }

        public IReadOnlyFoundationApiModuleConfiguration Configuration => configuration;

        /// <summary>
        ///     Starts every provisioned agent with its throttles and opens the three services.
        /// </summary>
        public void Start()
        {
            var agents = Provisioning.GetAllAgents().ToList();
            foreach (var agentConfiguration in agents)
            {
                StartAgent(agentConfiguration);
            }

            var scheme = configuration.SecurityDisabled ? "http" : "https";
            var security = configuration.SecurityDisabled ? WebHttpSecurityMode.None : WebHttpSecurityMode.Transport;
            var authenticationBinding = new WebHttpBinding(security) { Name = "foundationAuthenticationAndTokenServiceBindingConfig", ContentTypeMapper = new AbstractFoundationService.RawContentTypeMapper() };
            if (configuration.AuthenticationMethod != FoundationApiAuthenticationMethod.Manual)
            {
                authenticationBinding.Security.Mode = configuration.SecurityDisabled ? WebHttpSecurityMode.TransportCredentialOnly : WebHttpSecurityMode.Transport;
                authenticationBinding.Security.Transport.ClientCredentialType = configuration.AuthenticationMethod == FoundationApiAuthenticationMethod.Ntlm
                    ? HttpClientCredentialType.Ntlm : HttpClientCredentialType.Windows;
            }

            Open(new AuthenticationService(this), typeof(IAuthenticationService), authenticationBinding, scheme + "://localhost:{0}/authentication/");
            Open(new ProvisioningFoundationService(this), typeof(IProvisioningFoundationService), new WebHttpBinding(security) { Name = "foundationProvisioningServiceBindingConfig", ContentTypeMapper = authenticationBinding.ContentTypeMapper },
                scheme + "://localhost:{0}/provisioning/");
            Open(new CollaborationFoundationService(this), typeof(ICollaborationFoundationService), new WebHttpBinding(security) { Name = "foundationCollaborationServiceBindingConfig", ContentTypeMapper = authenticationBinding.ContentTypeMapper, ReceiveTimeout = CollaborationReceiveTimeout },
                scheme + "://localhost:{0}/collaboration/");
            Logger.Info("Started the Foundation API with '{0}' agents on port '{1}'.", agents.Count, configuration.Port);
        }

        /// <summary>
        ///     Adds the agent to the agent manager, which starts it, and sets the throttles provisioned for it.
        /// </summary>
        public void StartAgent(AgentConfiguration agentConfiguration)
        {
            Agents.AddAgent(agentConfiguration);
            foreach (var throttleConfiguration in Provisioning.GetThrottlesForAgent(agentConfiguration.Id))
            {
                Agents.SetThrottle(agentConfiguration.Id, throttleConfiguration);
            }
        }

        public void Dispose()
        {
            foreach (var serviceHost in serviceHosts)
            {
                serviceHost.Abort();
            }

            Agents.Dispose();
        }

        public override string ToString()
        {
            return string.Format("[Foundation API Module: Port='{0}', SecurityDisabled='{1}']", configuration.Port, configuration.SecurityDisabled);
        }

        private void Open(object service, Type contract, WebHttpBinding binding, string addressFormat)
        {
            var serviceHost = new WebServiceHost(service, new Uri(string.Format(addressFormat, configuration.Port)));
            serviceHost.AddServiceEndpoint(contract, binding, string.Empty);
            serviceHosts.Add(serviceHost);
            serviceHost.Open();
            Logger.Info("Opened the Foundation API service '{0}' at '{1}'.", service, serviceHost.BaseAddresses[0]);
        }
    }
}
