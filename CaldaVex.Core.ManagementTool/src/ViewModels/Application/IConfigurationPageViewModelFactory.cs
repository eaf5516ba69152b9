/*
 * Creates the view model for each configuration page, and every method returns it as a
 * PageViewModelBase. Each method receives the part of the configuration that its page works on,
 * mostly as a cloneable type, together with the services that page needs, such as message display,
 * scheduling, the module dependency policy or license handling. The Ucma adaptor and directory
 * pages take a UcmaAdaptorConfiguration rather than a cloneable type.
 */
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    internal interface IConfigurationPageViewModelFactory
    {
        /// <summary>
        /// The logging page works on the general configuration and reports through the message
        /// display service.
        /// </summary>
        PageViewModelBase CreateLoggingConfigurationViewModel(
            CloneableGeneralConfiguration configuration,
            IMessageDisplayService displayService);

        /// <summary>
        /// The general page receives the module dependency policy alongside its configuration.
        /// </summary>
        PageViewModelBase CreateGeneralConfigurationViewModel(
            CloneableGeneralConfiguration configuration,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);

        PageViewModelBase CreateAddInsConfigurationViewModel(
            CloneableAddInsConfiguration configuration);

        PageViewModelBase CreateMobilePoliciesConfigurationViewModel(
            CloneableMobileModuleConfiguration configuration);

        /// <summary>
        /// The license page takes the most collaborators: license tokens, file access, messages,
        /// the dependency policy, a read-only Ucma management configuration, scheduling, and two
        /// directory helpers, a configuration resolver and an LDAP-based searcher factory.
        /// </summary>
        PageViewModelBase CreateLicenseConfigurationViewModel(
            CloneableGeneralConfiguration generalConfiguration,
            ILicenseTokenHandler licenseTokenHandler,
            IFileUtilities fileUtilities,
            IMessageDisplayService messageDisplayService,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
            IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration,
            ISchedulerService schedulerService,
            IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver,
            ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory);

        /// <summary>
        /// The general configuration arrives here only through its read-only interface.
        /// </summary>
        PageViewModelBase CreateUcmaAdaptorConfigurationViewModel(
            UcmaAdaptorConfiguration configuration,
            IReadOnlyGeneralConfiguration generalConfiguration,
            IMessageDisplayService displayService,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);

        /// <summary>
        /// Shares the UcmaAdaptorConfiguration type with the Ucma page and adds the scheduler
        /// service.
        /// </summary>
        PageViewModelBase CreateActiveDirectoryConfigurationViewModel(
            UcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            IMessageDisplayService displayService,
            ISchedulerService schedulerService,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);

        /// <summary>
        /// This page and the web authentication page below both take the same
        /// CloneableWebModuleConfiguration type.
        /// </summary>
        PageViewModelBase CreateWebClientFeatureConfigurationViewModel(
            CloneableWebModuleConfiguration configuration,
            IMessageDisplayService displayService);

        PageViewModelBase CreateWebAuthenticationViewModel(
            CloneableWebModuleConfiguration configuration,
            IMessageDisplayService displayService);

        PageViewModelBase CreateMobileChatFeatureConfigurationViewModel(
            CloneableMobileModuleConfiguration configuration,
            IMessageDisplayService displayService);

        PageViewModelBase CreateMobileChatAppleFeatureConfigurationViewModel(
            CloneableMobileModuleConfiguration configuration,
            IMessageDisplayService displayService);

        /// <summary>
        /// Unlike the two mobile chat pages above, this page takes no message display service.
        /// </summary>
        PageViewModelBase CreateMobileChatAndroidFeatureConfigurationViewModel(
            CloneableMobileModuleConfiguration configuration);

        /// <summary>
        /// The server pooling page adds the scheduler service to the mobile configuration.
        /// </summary>
        PageViewModelBase CreateMobileChatServerPoolingConfigurationViewModel(
            CloneableMobileModuleConfiguration configuration,
            ISchedulerService schedulerService,
            IMessageDisplayService messageDisplayService);

        /// <summary>
        /// Takes both the general and the Ucma adaptor configurations, plus the host Windows
        /// service name as a plain string.
        /// </summary>
        PageViewModelBase CreateCustomPreferencesRepositoryConfigurationViewModel(
            CloneableGeneralConfiguration generalConfiguration,
            CloneableUcmaAdaptorConfiguration ucmaAdaptorConfiguration,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
            string hostWindowsServiceName,
            IMessageDisplayService messageDisplayService);

        PageViewModelBase CreateFoundationApiFeatureConfigurationViewModel(
            CloneableFoundationApiModuleConfiguration configuration,
            IMessageDisplayService displayService);

        PageViewModelBase CreateNetworkConfigurationViewModel(CloneableGeneralConfiguration configuration);

        /// <summary>
        /// Reads the general configuration only through its read-only interface, alongside the
        /// dependency policy.
        /// </summary>
        PageViewModelBase CreateExchangeConfigurationViewModel(
            CloneableUcmaAdaptorConfiguration configuration,
            IReadOnlyGeneralConfiguration generalConfiguration,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);

        PageViewModelBase CreateCallRoutingConfigurationViewModel(
            CloneableCallRoutingConfiguration configuration);

        /// <summary>
        /// Combines its own configuration with read-only general settings, the dependency policy,
        /// scheduling and messages.
        /// </summary>
        PageViewModelBase CreateGroupAliasesConfigurationViewModel(
            CloneableGroupAliasesConfiguration configuration,
            IReadOnlyGeneralConfiguration generalConfiguration,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
            ISchedulerService schedulerService,
            IMessageDisplayService messageDisplayService);

        /// <summary>
        /// Like the network page, this page takes only the general configuration.
        /// </summary>
        PageViewModelBase CreateAdvancedConfigurationViewModel(
            CloneableGeneralConfiguration configuration);
    }
}
