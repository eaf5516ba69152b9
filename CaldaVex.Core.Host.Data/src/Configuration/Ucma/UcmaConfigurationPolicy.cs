using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    /// Enforces policies on validity and applicability of UCMA module configuration.
    /// </summary>
    public sealed class UcmaConfigurationPolicy : IUcmaConfigurationPolicy
    {
        // The UCMA conversation history policy.
        private readonly IUcmaConfigurationConversationHistoryPolicy ucmaConfigurationConversationHistoryPolicy;
        // The UCMA exchange connectivity policy.
        private readonly IUcmaConfigurationExchangeConnectivityPolicy ucmaConfigurationExchangeConnectivityPolicy;

        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaConfigurationPolicy"/> class.
        /// </summary>
        /// <param name="ucmaConfigurationConversationHistoryPolicy">The UCMA conversation history configuration policy.</param>
        /// <param name="ucmaConfigurationExchangeConnectivityPolicy">The UCMA Exchange connectivity configuration policy.</param>
        public UcmaConfigurationPolicy(IUcmaConfigurationConversationHistoryPolicy ucmaConfigurationConversationHistoryPolicy, IUcmaConfigurationExchangeConnectivityPolicy ucmaConfigurationExchangeConnectivityPolicy)
        {
            // The policy keeps these two collaborators for its whole life and forwards every
            // conversation history and Exchange connectivity question to them, so both must be
            // present before any method runs.
            AssertionHelper.NotNull(ucmaConfigurationConversationHistoryPolicy, "ucmaConfigurationConversationHistoryPolicy");
            AssertionHelper.NotNull(ucmaConfigurationExchangeConnectivityPolicy, "ucmaConfigurationExchangeConnectivityPolicy");
            this.ucmaConfigurationConversationHistoryPolicy = ucmaConfigurationConversationHistoryPolicy;
            this.ucmaConfigurationExchangeConnectivityPolicy = ucmaConfigurationExchangeConnectivityPolicy;
        }

        /// <summary>
        /// Determines whether UCMA auto provisioning is effectively enabled given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <returns>
        /// <see langword="true" /> if UCMA auto provisioning is effectively enabled given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsAutoProvisioningEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // Availability is checked first, so an untrusted connection turns auto provisioning
            // off even when the stored flag is still true.
            return this.IsAutoProvisioningAvailable(configuration)
                && configuration.IsAutoProvisioningEnabled;
        }

        /// <summary>
        /// Determines whether UCMA secure configuration is available given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <returns>
        /// <see langword="true" /> if UCMA secure configuration is available given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsSecureConfigurationAvailable(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // Secure configuration and auto provisioning exclude each other: turning on either the
            // untrusted connection or auto provisioning hides the secure settings.
            return !configuration.UseUntrustedConnection
                && !configuration.IsAutoProvisioningEnabled;
        }

        /// <summary>
        /// Determines whether UCMA auto provisioning is available given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if UCMA auto provisioning is available given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsAutoProvisioningAvailable(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // Auto provisioning is offered only over a trusted connection; this is the sole
            // condition and it does not look at the auto provisioning flag itself.
            return !configuration.UseUntrustedConnection;
        }

        /// <summary>
        /// Determines whether group chat auto provisioning is effectively enabled given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <returns>
        /// <see langword="true"/> if group chat auto provisioning is effectively enabled given the specified configuration; otherwise, <see langword="false"/>.
        /// </returns>
        public bool IsGroupChatAutoProvisioningEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // Unlike user auto provisioning, group chat auto provisioning has no availability gate
            // here and takes the stored flag as it is.
            return configuration.IsGroupChatAutoProvisioningEnabled;
        }

        /// <summary>
        /// Determines whether a lookup server address is available given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <returns>
        /// <see langword="true" /> if a lookup server address is available given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsLookupServerAddressAvailable(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // The single lookup server and the multiple pool addresses are mutually exclusive;
            // when group chat auto provisioning is on, neither is offered, because both checks
            // require it to be off.
            return !configuration.IsGroupChatAutoProvisioningEnabled
                && !configuration.UseMultipleGroupChatPools;
        }

        /// <summary>
        /// Determines whether multiple group chat pool addresses are available given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <returns>
        /// <see langword="true" /> if multiple group chat pool addresses are available given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool AreMultipleGroupChatPoolAddressesAvailable(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // This is the counterpart of the lookup server check: with auto provisioning off,
            // exactly one of the two is available, chosen by the multiple pools flag.
            return !configuration.IsGroupChatAutoProvisioningEnabled
                && configuration.UseMultipleGroupChatPools;
        }

        /// <summary>
        /// Determines whether troubleshooting mode is applicable given the specified configuration dependency policy.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        /// <see langword="true" /> if troubleshooting mode is applicable given the specified configuration dependency policy; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsTroubleshootingModeApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            // Troubleshooting mode is hidden whenever the agent application type is expected, even
            // if other application types are expected as well.
            return !moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.Agent);
        }

        /// <summary>
        /// Determines whether use untrusted connection is effectively enabled given the specified configuration.
        /// </summary>
        /// <param name="configuration">The module configuration.</param>
        /// <returns>
        /// <see langword="true" /> if use untrusted connection is effectively enabled given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsUseUntrustedConnectionEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // This returns the stored flag with no further gate; other checks build on it, so
            // adding a condition here changes the transport security result as well.
            return configuration.UseUntrustedConnection;
        }

        /// <summary>
        /// Determines whether disable untrusted connection transport security is effectively enabled given the specified configuration.
        /// </summary>
        /// <param name="configuration">The module configuration.</param>
        /// <returns>
        /// <see langword="true" /> if disable untrusted connection transport security is effectively enabled given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsDisableUntrustedConnectionTransportSecurityEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // The transport security switch only counts while an untrusted connection is in
            // effect, so a leftover true value is ignored once the untrusted connection is turned
            // off.
            return this.IsUseUntrustedConnectionEffectivelyEnabled(configuration)
                && configuration.IsUntrustedConnectionTransportSecurityDisabled;
        }

        /// <summary>
        /// Determines whether conversation history loading + saving is applicable given the specified configuration dependency policy.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <see langword="true" /> if conversation history loading + saving is applicable given the specified configuration dependency policy; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsConversationHistoryLoadingSavingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            // Conversation history questions are passed straight to the dedicated policy; this
            // class only checks arguments for null.
            return this.ucmaConfigurationConversationHistoryPolicy.IsConversationHistoryLoadingSavingApplicable(moduleConfigurationDependencyPolicy);
        }

        /// <summary>
        /// Determines whether conversation history saving is available given the specified configuration dependency and general configuration policies.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if conversation history saving is available given the specified configuration dependency and general configuration policies; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsConversationHistorySavingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            return this.ucmaConfigurationConversationHistoryPolicy.IsConversationHistorySavingAvailable(
                moduleConfigurationDependencyPolicy,
                generalConfiguration);
        }

        /// <summary>
        /// Determines whether conversation history saving is effectively enabled given the specified configuration dependency policy, UCMA configuration and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA module configuration.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if conversation history saving is effectively enabled given the specified configuration dependency policy, UCMA configuration and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsConversationHistorySavingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            return this.ucmaConfigurationConversationHistoryPolicy.IsConversationHistorySavingEffectivelyEnabled(
                moduleConfigurationDependencyPolicy,
                configuration,
                generalConfiguration);
        }

        /// <summary>
        /// Determines whether conversation history loading is available given the specified configuration dependency policy, UCMA configuration and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if conversation history loading is available given the specified configuration dependency policy, UCMA configuration and global configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsConversationHistoryLoadingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            return this.ucmaConfigurationConversationHistoryPolicy.IsConversationHistoryLoadingAvailable(
                moduleConfigurationDependencyPolicy,
                configuration,
                generalConfiguration);
        }

        /// <summary>
        /// Determines whether conversation history loading is effectively enabled given the specified configuration dependency policy, UCMA configuration and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if conversation history loading is effectively enabled given the specified configuration dependency policy, UCMA configuration and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsConversationHistoryLoadingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            return this.ucmaConfigurationConversationHistoryPolicy.IsConversationHistoryLoadingEffectivelyEnabled(
                moduleConfigurationDependencyPolicy,
                configuration,
                generalConfiguration);
        }

        /// <summary>
        /// Determines whether Active Directory authentication is applicable given the specified configuration dependency policy.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        /// <see langword="true" /> if Active Directory authentication is applicable given the specified configuration dependency policy; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsActiveDirectoryAuthenticationApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            // Active Directory authentication applies when either of these two claim types is
            // expected; the comparison is exact and case sensitive, as with a plain string
            // Contains.
            return moduleConfigurationDependencyPolicy.ExpectedIdentityClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/username")
                || moduleConfigurationDependencyPolicy.ExpectedIdentityClaimTypes.Contains("http://schemas.zalvono.com/identity/claims/userid");
        }

        /// <summary>
        /// Determines whether an Active Directory Forest is required given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if an Active Directory Forest is required given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsActiveDirectoryForestRequired(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // Forest and server name are alternatives: autodiscovery needs the forest, and without
            // autodiscovery a server name must be entered instead.
            return configuration.IsActiveDirectoryAutodiscoveryEnabled;
        }

        /// <summary>
        /// Determines whether an Active Directory Server name is required given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if an Active Directory Server name is required given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsActiveDirectoryServerNameRequired(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            return !configuration.IsActiveDirectoryAutodiscoveryEnabled;
        }

        /// <summary>
        /// Determines whether an Active Directory Server port is required given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if an Active Directory Server port is required given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsActiveDirectoryServerPortRequired(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            // A port is required only when the default port is switched off; the same pattern
            // applies to the naming context below.
            return !configuration.UseDefaultActiveDirectoryServerPort;
        }

        /// <summary>
        /// Determines whether an Active Directory naming context is required given the specified configuration.
        /// </summary>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if an Active Directory naming context is required given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsActiveDirectoryNamingContextRequired(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            return !configuration.UseDefaultActiveDirectoryNamingContext;
        }

        /// <summary>
        /// Determines whether a custom preferences repository is required given the specified configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// <see langword="true" /> if a custom preferences repository is required given the specified configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsCustomPreferencesRepositoryRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            // Only applies if preferences are supported and the user application type is expected
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            // All three arguments are checked up front, although the evaluation short-circuits and
            // may not read them all.
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            // For example, with preferences supported and the user type expected, a setup where
            // group chat is not admin configurable always needs the repository; where it is admin
            // configurable, the repository is needed only if group chat is among the effective
            // optional modalities.
            return moduleConfigurationDependencyPolicy.AreCustomPreferencesSupported
                && moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.User)
                && (!generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.GroupChat) // Require the repository if group chat is not configurable by an administrator...
                    || generalConfigurationPolicy.GetEffectiveOptionalModalitites(generalConfiguration).HasFlag(UserConfigurableModalities.GroupChat)); // or group chat is enabled by the administrator.
        }

        /// <summary>
        /// Determines whether Exchange connectivity is applicable given the specified configuration dependency policy.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        /// <see langword="true" /> if Exchange connectivity is applicable given the specified configuration dependency policy; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsExchangeConnectivityApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            // Exchange connectivity questions are passed to the dedicated policy; the methods
            // below that combine it with local flags build on IsExchangeConnectivityRequired.
            return this.ucmaConfigurationExchangeConnectivityPolicy.IsExchangeConnectivityApplicable(moduleConfigurationDependencyPolicy);
        }

        /// <summary>
        /// Determines whether Exchange connectivity is required given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// <see langword="true" /> if Exchange connectivity is required given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsExchangeConnectivityRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            return this.ucmaConfigurationExchangeConnectivityPolicy.IsExchangeConnectivityRequired(
                moduleConfigurationDependencyPolicy,
                configuration,
                generalConfigurationPolicy,
                generalConfiguration);
        }

        /// <summary>
        /// Determines whether Exchange Web Services autodiscovery is effectively enabled given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// <see langword="true" /> if Exchange Web Services autodiscovery is effectively enabled given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsExchangeWebServicesAutodiscoveryEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            // Autodiscovery counts only while Exchange connectivity is required, so its stored
            // flag has no effect otherwise.
            return this.IsExchangeConnectivityRequired(moduleConfigurationDependencyPolicy, configuration, generalConfigurationPolicy, generalConfiguration) && configuration.IsExchangeWebServicesAutodiscoveryEnabled;
        }

        /// <summary>
        /// Determines whether using default Exchange Autodiscover URLs is effectively enabled given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// <see langword="true" /> if using the default Exchange Autodiscover URLs is effectively enabled given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsUsingDefaultExchangeAutodiscoverUrlsEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            // The Exchange settings form a chain: connectivity required, then autodiscovery, then
            // default URLs or custom URLs. Each check here repeats the earlier steps of the chain.
            return this.IsExchangeWebServicesAutodiscoveryEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration, generalConfigurationPolicy, generalConfiguration) && configuration.UseDefaultExchangeAutodiscoverUrls;
        }

        /// <summary>
        /// Determines whether Exchange Autodiscover URLs are required given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// <see langword="true" /> if Exchange Autodiscover URLs are required given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool AreExchangeAutodiscoverUrlsRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            // Custom autodiscover URLs and default URLs are mutually exclusive under
            // autodiscovery; exactly one of the two holds when autodiscovery is in effect.
            return this.IsExchangeWebServicesAutodiscoveryEffectivelyEnabled(moduleConfigurationDependencyPolicy, configuration, generalConfigurationPolicy, generalConfiguration) && !configuration.UseDefaultExchangeAutodiscoverUrls;
        }

        /// <summary>
        /// Determines whether an Exchange Web Services URL is required given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="configuration">The UCMA configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        /// <see langword="true" /> if an Exchange Web Services URL is required given the specified configuration dependency policy, UCMA configuration, general configuration policy and general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsExchangeWebServicesUrlRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            // The explicit Web Services URL replaces autodiscovery: it is required only when
            // connectivity is required and autodiscovery is off.
            return this.IsExchangeConnectivityRequired(moduleConfigurationDependencyPolicy, configuration, generalConfigurationPolicy, generalConfiguration) && !configuration.IsExchangeWebServicesAutodiscoveryEnabled;
        }

        /// <summary>
        /// Determines whether decline incoming conversations while away is applicable given the specified configuration dependency policy.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        /// <see langword="true" /> if decline incoming conversations while away setting is applicable; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsDeclineIncomingConversationsWhileAwayApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            return moduleConfigurationDependencyPolicy.IsDecliningIncomingConversationsWhileAwayApplicable;
        }

        /// <summary>
        /// Determines whether decline incoming conversations while away field is available given the specified general configuration.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if decline incoming conversations while away field is available given the specified general configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsDeclineIncomingConversationsWhileAwayFieldAvailable(IReadOnlyGeneralConfiguration generalConfiguration)
        {
            // Unlike the other methods, this one does not assert on its argument, so a null
            // configuration fails here with a NullReferenceException rather than an assertion.
            return generalConfiguration.AdminConfigurableModalities.HasFlag(AdminConfigurableModalities.InstantMessaging);
        }

        /// <summary>
        /// Determines whether decline incoming conversations while away field is effectively enabled given the specified general configuration and UCMA adaptor configuration.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <param name="ucmaAdaptorConfiguration">The UCMA adaptor configuration.</param>
        /// <returns>
        ///   <see langword="true" /> if declining incoming conversations while away is effectively enabled given the specified general configuration and configuration; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsDeclineIncomingConversationsWhileAwayFieldEffectivelyEnabled(IReadOnlyGeneralConfiguration generalConfiguration, IReadOnlyUcmaAdaptorConfiguration ucmaAdaptorConfiguration)
        {
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
            // The stored setting counts only while instant messaging is admin configurable;
            // otherwise it is treated as off whatever its value.
            return IsDeclineIncomingConversationsWhileAwayFieldAvailable(generalConfiguration)
                   && ucmaAdaptorConfiguration.DeclineIncomingConversationsWhileAway;
        }
    }
}
