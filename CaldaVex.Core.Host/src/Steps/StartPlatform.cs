namespace CaldaVex.Core.Host
{
    using System;
    using System.DirectoryServices.Protocols;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Configuration.Ucma;
    using CaldaVex.Core.Infrastructure.Ucma50.Collaboration;
    using CaldaVex.Core.Ucma;
    using CaldaVex.Core.Ucma.ActiveDirectory;
    using CaldaVex.Core.Ucma.Identity;
    using CaldaVex.Core.Ucma.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.PersistentChat;

    /// <summary>
    ///     Step 3: starts the UCMA platform through the UCMA connector factory and the UCMA 5.0 platform factory, with
    ///     the settings the configuration names.
    /// </summary>
    internal sealed partial class Startup
    {
        private UnwrappableUcmaConnectorFactory<LocalEndpoint, PersistentChatEndpoint> ucmaConnectorFactory;

        private IActiveDirectorySearcher activeDirectorySearcher;

        private async Task StartPlatformAsync()
        {
            var ucma = configuration.Ucma;
            var noLocatorFlags = LdapConnectionFactory.NoLocatorFlags;
            var ldapConnectionFactory = new LdapConnectionFactory();
            var searcher = new LdapConnectionActiveDirectorySearcher(ldapConnectionFactory, new ScheduledTaskTimerFactory(), TimeSpan.FromMinutes(5),
                OperationMonitor.EmptyOperationMonitor, OperationMonitor.EmptyOperationMonitor, ucma.ActiveDirectoryServerName, ucma.ActiveDirectoryServerPort,
                ucma.ActiveDirectoryTimeout, noLocatorFlags, ucma.ActiveDirectoryNamingContext);
            Started("the Active Directory searcher", searcher);
            activeDirectorySearcher = searcher;
            var identitySettings = new IdentityInitializationSettings(
                new LdapAuthenticationManager(ldapConnectionFactory, ucma.ActiveDirectoryServerName, ucma.ActiveDirectoryServerPort, ucma.ActiveDirectoryTimeout, noLocatorFlags),
                new ActiveDirectorySipAddressRetriever(searcher, ucma.ActiveDirectorySearchFilterTemplate, OperationMonitor.EmptyOperationMonitor, CaldaVex.Core.Host.Data.Configuration.Ucma.ActiveDirectoryConstants.SipAddressPropertyName),
                new ActiveDirectoryTopologyProvider(ldapConnectionFactory, ucma.ActiveDirectoryServerName, ucma.ActiveDirectoryServerPort, ucma.ActiveDirectoryTimeout, noLocatorFlags),
                new ActiveDirectorySidProvider(searcher))
            {
                DefaultDomainName = ucma.ActiveDirectoryDefaultDomain
            };

            AbstractPlatformInitializationSettings settings;
            if (ucma.UseUntrustedConnection)
            {
                var protocols = ucma.UntrustedConnectionAuthenticationProtocol == SipAuthenticationProtocols.Kerberos ? AuthenticationProtocols.Kerberos : AuthenticationProtocols.Ntlm;
                settings = new UntrustedClientPlatformInitializationSettings(supportedModalities, new EmptyExecutionContext(), ucma.IsUntrustedConnectionTransportSecurityDisabled, protocols, identitySettings);
            }
            else if (ucma.IsAutoProvisioningEnabled)
            {
                settings = new ServerPlatformAutoProvisioningInitializationSettings(ucma.AutoProvisioningApplicationId, supportedModalities, new EmptyExecutionContext(), identitySettings);
            }
            else
            {
                // A trusted application platform needs its GRUU, which no setting holds.
                throw new HostStartException("The trusted application platform needs a GRUU that the configuration does not hold; use auto-provisioning or an untrusted connection.");
            }

            settings.IsUcmaAssemblyVersionValidationDisabled = string.Equals(configuration["connector.ucma.platform.versionvalidation.disabled"], bool.TrueString, StringComparison.OrdinalIgnoreCase);
            settings.IsSetUserPhotoEnabled = configuration.General.IsSetUserPhotoEnabled;
            settings.ConversationHistoryMode = ucma.IsConversationHistoryLoadingEnabled ? ConversationHistoryMode.SavingAndLoading
                : ucma.IsConversationHistorySavingEnabled ? ConversationHistoryMode.Saving : ConversationHistoryMode.None;
            settings.IdleStateTransitionDelay = ucma.IdleSessionTimeout;
            settings.AwayStateTransitionDelay = ucma.AwaySessionTimeout;
            settings.DeclineIncomingCallsWhileAway = ucma.DeclineIncomingConversationsWhileAway;

            ucmaConnectorFactory = new UnwrappableUcmaConnectorFactory<LocalEndpoint, PersistentChatEndpoint>(
                new CollaborationPlatformFactory(), new ClaimsTransformationPipelineFactory(), new PerformanceCounterBundle(), TimestampProvider.Instance, new GuidUniqueIdProvider());
            Started("the UCMA platform", ucmaConnectorFactory);
            await ucmaConnectorFactory.InitializeAsync(settings, modulePolicy.ExpectedIdentityClaimTypes);
            Logger.Info("Started the UCMA platform with settings '{0}'.", settings);
        }
    }
}
