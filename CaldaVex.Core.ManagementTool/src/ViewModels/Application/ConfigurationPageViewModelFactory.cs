using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Aliases.Management;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.Host.Data.Database.Management;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.Host.Data.Pooling.Management;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory;
using CaldaVex.Core.ManagementTool.ViewModels.Database;
using CaldaVex.Core.ManagementTool.ViewModels.General;
using CaldaVex.Core.ManagementTool.ViewModels.Mobile;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;
using CaldaVex.Core.ManagementTool.ViewModels.Ucma;
using CaldaVex.Core.ManagementTool.ViewModels.Web;
using CaldaVex.Core.ManagementTool.ViewModels.FoundationApi;
using CaldaVex.Core.ManagementTool.ViewModels.GroupAliases;
using CaldaVex.Core.ManagementTool.ViewModels.Licensing;
using CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
	/// <summary>
	/// A concrete factory for 'IConfigurationPageViewModel' classes.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Dependent on configuration model.")]
	internal sealed class ConfigurationPageViewModelFactory : IConfigurationPageViewModelFactory
	{
		/// <summary>
		/// The manager object that facilitates the interaction of the application with AD DS (Active Directory).
		/// </summary>
		readonly IActiveDirectoryManager activeDirectoryManager;

		/// <summary>
		/// The AD DS (Active Directory) groups search manager. Used for efficient searching of group names.
		/// </summary>
		readonly IActiveDirectoryGroupSearchManager activeDirectoryGroupSearchManager;

		/// <summary>
		/// The manager object handling certificate descriptors defined in the system certificate store.
		/// </summary>
		readonly ICertificateManager certificateManager;

		/// <summary>
		/// The manager object handling interactions of the application with windows services.
		/// </summary>
		readonly IWindowsServiceInteropManager windowsServiceInteropManager;

		/// <summary>
		/// The validation helper for validation error codes.
		/// </summary>
		readonly IValidationErrorCodeProvider validationErrorCodeProvider;

		/// <summary>
		/// The formatter for validation error codes.
		/// </summary>
		readonly IValidationErrorCodeFormatter validationErrorCodeFormatter;

		/// <summary>
		/// The configuration validation manager.
		/// </summary>
		readonly IConfigurationValidationManager configurationValidationManager;

		/// <summary>
		/// The configuration update notifier.
		/// </summary>
		readonly IConfigurationUpdateNotifier configurationUpdateNotifier;

		/// <summary>
		/// The UCMA configuration policy.
		/// </summary>
		readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;

		/// <summary>
		/// Initializes a new instance of the ConfigurationPageViewModelFactory class.
		/// </summary>
		/// <param name="activeDirectoryManager">The manager object that facilitates the interaction of the application with AD DS (Active Directory).</param>
		/// <param name="activeDirectoryGroupSearchManager">The AD DS (Active Directory) groups search manager. Used for efficient searching of group names.</param>
		/// <param name="certificateManager">The manager object handling certificate descriptors defined in the system certificate store.</param>
		/// <param name="windowsServiceInteropManager">The manager object handling interactions of the application with windows services.</param>
		/// <param name="validationErrorCodeProvider">The validation helper for validation error codes.</param>
		/// <param name="validationErrorCodeFormatter">The formatter for validation error codes.</param>
		/// <param name="configurationValidationManager">The configuration validation manager.</param>
		/// <param name="configurationUpdateNotifier">The configuration update notifier.</param>
		/// <param name="ucmaConfigurationPolicy">The UCMA configuration policy.</param>
		public ConfigurationPageViewModelFactory(
			IActiveDirectoryManager activeDirectoryManager,
			IActiveDirectoryGroupSearchManager activeDirectoryGroupSearchManager,
			ICertificateManager certificateManager,
			IWindowsServiceInteropManager windowsServiceInteropManager,
			IValidationErrorCodeProvider validationErrorCodeProvider,
			IValidationErrorCodeFormatter validationErrorCodeFormatter,
			IConfigurationValidationManager configurationValidationManager,
			IConfigurationUpdateNotifier configurationUpdateNotifier,
			IUcmaConfigurationPolicy ucmaConfigurationPolicy)
		{
			// Every dependency is checked before any field is assigned. Each page view model built
			// later gets these shared instances, so a missing one is rejected here instead of when
			// a page is first opened.
			AssertionHelper.NotNull(activeDirectoryManager, "activeDirectoryManager");
			AssertionHelper.NotNull(activeDirectoryGroupSearchManager, "activeDirectoryGroupSearchManager");
			AssertionHelper.NotNull(certificateManager, "certificateManager");
			AssertionHelper.NotNull(windowsServiceInteropManager, "windowsServiceInteropManager");
			AssertionHelper.NotNull(validationErrorCodeProvider, "validationErrorCodeProvider");
			AssertionHelper.NotNull(validationErrorCodeFormatter, "validationErrorCodeFormatter");
			AssertionHelper.NotNull(configurationValidationManager, "configurationValidationManager");
			AssertionHelper.NotNull(configurationUpdateNotifier, "configurationUpdateNotifier");
			AssertionHelper.NotNull(ucmaConfigurationPolicy, "ucmaConfigurationPolicy");

			// The fields are readonly and are set only here. Every page created by this factory
			// shares the same validation manager, update notifier, certificate manager and error
			// code helpers.
			this.activeDirectoryManager = activeDirectoryManager;
			this.activeDirectoryGroupSearchManager = activeDirectoryGroupSearchManager;
			this.certificateManager = certificateManager;
			this.windowsServiceInteropManager = windowsServiceInteropManager;
			this.validationErrorCodeProvider = validationErrorCodeProvider;
			this.validationErrorCodeFormatter = validationErrorCodeFormatter;
			this.configurationValidationManager = configurationValidationManager;
			this.configurationUpdateNotifier = configurationUpdateNotifier;
			this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;
		}

		#region IConfigurationPageViewModelFactory Members

		/// <summary>
		/// Creates the view model for the logging configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateLoggingConfigurationViewModel(CloneableGeneralConfiguration configuration, IMessageDisplayService displayService)
		{
			// The caller-supplied arguments are checked here. The shared services were already
			// checked in the constructor.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(displayService, "displayService");

			// Return the view model.
			return new LoggingConfigurationViewModel(configuration, displayService, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier);
		}

		/// <summary>
		/// Creates the view model for the general module configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		public PageViewModelBase CreateGeneralConfigurationViewModel(CloneableGeneralConfiguration configuration, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
		{
			// Each call creates a fresh GeneralConfigurationPolicy. Only the UCMA configuration
			// policy is shared, through the field.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

			// Return the view model.
			return new GeneralConfigurationViewModel(configuration, moduleConfigurationDependencyPolicy, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new GeneralConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the add-ins configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		public PageViewModelBase CreateAddInsConfigurationViewModel(CloneableAddInsConfiguration configuration)
		{
			// The add-ins page takes no display service and gets its own new policy object.
			AssertionHelper.NotNull(configuration, "configuration");

			// Return the view model.
			return new AddInsConfigurationViewModel(configuration, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new AddInsConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the mobile policies configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		public PageViewModelBase CreateMobilePoliciesConfigurationViewModel(CloneableMobileModuleConfiguration configuration)
		{
			// The mobile policy object is created for each page and is not shared between the
			// mobile pages.
			AssertionHelper.NotNull(configuration, "configuration");

			// Return the view model.
			return new MobilePoliciesConfigurationViewModel(configuration, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new MobileConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the license configuration page.
		/// </summary>
		/// <param name="generalConfiguration">An editable object representation of the general configuration.</param>
		/// <param name="licenseTokenHandler">The handler object responsible for loading the license token.</param>
		/// <param name="fileUtilities">The file management utilities.</param>
		/// <param name="messageDisplayService">A service used for displaying messages to the user.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		/// <param name="ucmaConfiguration">The read-only user creation module adaptor configuration.</param>
		/// <param name="schedulerService">The service tasked with scheduling and managing tasks.</param>
		/// <param name="activeDirectoryConfigurationResolver">The active directory configuration resolver.</param>
		/// <param name="ldapConnectionActiveDirectorySearcherFactory">The LDAP connection active directory searcher factory.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Dependent on the amount of viewmodel properties that need to be exposed.")]
		public PageViewModelBase CreateLicenseConfigurationViewModel(CloneableGeneralConfiguration generalConfiguration, ILicenseTokenHandler licenseTokenHandler, IFileUtilities fileUtilities, IMessageDisplayService messageDisplayService, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration, ISchedulerService schedulerService, IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver, ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory)
		{
			// All nine inputs are checked before the enabled-users workflow is built, because that
			// workflow captures several of them.
			AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
			AssertionHelper.NotNull(licenseTokenHandler, "licenseTokenHandler");
			AssertionHelper.NotNull(fileUtilities, "fileUtilities");
			AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
			AssertionHelper.NotNull(ucmaConfiguration, "ucmaConfiguration");
			AssertionHelper.NotNull(schedulerService, "schedulerService");
			AssertionHelper.NotNull(activeDirectoryConfigurationResolver, "activeDirectoryConfigurationResolver");
			AssertionHelper.NotNull(ldapConnectionActiveDirectorySearcherFactory, "ldapConnectionActiveDirectorySearcherFactory");

			// Create the license enabled users count workflow view model.
			EnabledUsersCountWorkflowViewModel enabledUsersCountWorkflowViewModel = CreateEnabledUsersCountWorkflowViewModel(messageDisplayService, schedulerService, configurationValidationManager, ucmaConfiguration, activeDirectoryConfigurationResolver, ldapConnectionActiveDirectorySearcherFactory);

			// Return the view model.
			return new LicenseConfigurationViewModel(generalConfiguration, licenseTokenHandler, fileUtilities, messageDisplayService, new OpenFileViewModel(TextResources.LicenseConfigurationFileDialogTitle, TextResources.LicenseConfigurationFileDialogFilter), new EffectiveLicensedCapacityCalculator<UnlimitedDeviceCapacityLicense, LimitedDeviceCapacityLicense>(), new EffectiveLicensedCapacityCalculator<UnlimitedUserCapacityLicense, LimitedUserCapacityLicense>(), new LicenseMessageFormatter(), enabledUsersCountWorkflowViewModel, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier);
		}

		/// <summary>
		/// Creates the view model for the user creation module adaptor configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="generalConfiguration">The read-only general configuration.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		public PageViewModelBase CreateUcmaAdaptorConfigurationViewModel(UcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration, IMessageDisplayService displayService, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
		{
			// The general configuration is used only through its read-only interface on this page.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

			// One conversation history policy instance is shared by the UCMA policy and its
			// Exchange connectivity policy, so both decisions are based on the same history rules.
			var conversationHistoryPolicy = new UcmaConfigurationConversationHistoryPolicy();

			// Return the view model.
			return new UcmaAdaptorConfigurationViewModel(configuration, generalConfiguration, configurationValidationManager, configurationUpdateNotifier, activeDirectoryManager, moduleConfigurationDependencyPolicy, displayService, new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.ServerSslCertificateValidator, certificate), "UCMA Adaptor"), validationErrorCodeProvider, validationErrorCodeFormatter, new UcmaConfigurationPolicy(conversationHistoryPolicy, new UcmaConfigurationExchangeConnectivityPolicy(conversationHistoryPolicy)), new GeneralConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the active directory configuration page.
		/// </summary>
		/// <param name="ucmaAdaptorConfiguration">An editable object representation of the UCMA adaptor configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		/// <param name="schedulerService">The service tasked with scheduling and managing tasks.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		public PageViewModelBase CreateActiveDirectoryConfigurationViewModel(UcmaAdaptorConfiguration ucmaAdaptorConfiguration, IMessageDisplayService displayService, ISchedulerService schedulerService, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
		{
			// The active directory page edits the UCMA adaptor configuration, not a separate
			// directory configuration. It shares the group search manager held by this factory.
			AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
			AssertionHelper.NotNull(displayService, "displayService");
			AssertionHelper.NotNull(schedulerService, "schedulerService");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

			// Return the view model.
			return new ActiveDirectoryConfigurationViewModel(ucmaAdaptorConfiguration, activeDirectoryManager, displayService, schedulerService, activeDirectoryGroupSearchManager, configurationValidationManager, configurationUpdateNotifier, moduleConfigurationDependencyPolicy, ucmaConfigurationPolicy, new GroupsAutoCompleteBoxSearchTermUtilities(), validationErrorCodeProvider, validationErrorCodeFormatter);
		}

		/// <summary>
		/// Creates the view model for the web client configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateWebClientFeatureConfigurationViewModel(CloneableWebModuleConfiguration configuration, IMessageDisplayService displayService)
		{
			// Certificates offered on this page are filtered with the server SSL validator.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(displayService, "displayService");

			// Obtain and return the view model.
			return new WebClientConfigurationViewModel(configuration, displayService, new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.ServerSslCertificateValidator, certificate), "Web HTTP"), validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new WebConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the web authentication configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateWebAuthenticationViewModel(CloneableWebModuleConfiguration configuration, IMessageDisplayService displayService)
		{
			// This page filters certificates with the token signing validator, not the SSL
			// validator used by the web client page.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(displayService, "displayService");

			// Return the view model.
			return new WebAuthenticationViewModel(configuration, displayService, new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.TokenSigningCertificateValidator, certificate), "Web token issuer"), validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new WebConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the mobile chat configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateMobileChatFeatureConfigurationViewModel(CloneableMobileModuleConfiguration configuration, IMessageDisplayService displayService)
		{
			// Two certificate collections are created: token signing for the issuer and server SSL
			// for transport security. Each one is filtered by its own validator.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(displayService, "displayService");

			// Return the view model.
			return new MobileChatFeatureConfigurationViewModel(configuration, displayService, new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.TokenSigningCertificateValidator, certificate), "Mobile token issuer"), new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.ServerSslCertificateValidator, certificate), "Mobile security"), validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new MobileConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the mobile chat configuration page for Apple.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateMobileChatAppleFeatureConfigurationViewModel(CloneableMobileModuleConfiguration configuration, IMessageDisplayService displayService)
		{
			// The APNS certificate list is filtered with the server SSL validator.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(displayService, "displayService");

			// Return the view model.
			return new MobileChatAppleFeatureConfigurationViewModel(configuration, displayService, new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.ServerSslCertificateValidator, certificate), "APNS"), validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new MobileConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the mobile chat configuration page for Android.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		public PageViewModelBase CreateMobileChatAndroidFeatureConfigurationViewModel(CloneableMobileModuleConfiguration configuration)
		{
			// The Android page shows no certificates and no messages, so it needs only the
			// configuration.
			AssertionHelper.NotNull(configuration, "configuration");

			// Return the view model.
			return new MobileChatAndroidFeatureConfigurationViewModel(configuration, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new MobileConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the mobile chat server pooling configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="schedulerService">The service tasked with scheduling and managing tasks.</param>
		/// <param name="messageDisplayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateMobileChatServerPoolingConfigurationViewModel(CloneableMobileModuleConfiguration configuration, ISchedulerService schedulerService, IMessageDisplayService messageDisplayService)
		{
			// The pooling database workflow is built from this configuration, so the connection it
			// installs against is the one edited on this page.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(schedulerService, "schedulerService");
			AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");

			// Create the server pooling database installation workflow view model.
			DatabaseInstallationWorkflowViewModel databaseInstallationWorkflowViewModel = CreateDatabaseInstallationWorkflowViewModel(configuration, schedulerService, messageDisplayService, new PoolingDatabaseInstallerFactory());

			// Return the view model.
			return new MobileChatServerPoolingConfigurationViewModel(configuration, databaseInstallationWorkflowViewModel, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new MobileConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the custom preferences repository configuration page.
		/// </summary>
		/// <param name="generalConfiguration">An editable object representation of the general configuration.</param>
		/// <param name="ucmaAdaptorConfiguration">An editable object representation of the UCMA adaptor configuration.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		/// <param name="hostWindowsServiceName">The host windows service name.</param>
		/// <param name="messageDisplayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateCustomPreferencesRepositoryConfigurationViewModel(CloneableGeneralConfiguration generalConfiguration, CloneableUcmaAdaptorConfiguration ucmaAdaptorConfiguration, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, string hostWindowsServiceName, IMessageDisplayService messageDisplayService)
		{
			// hostWindowsServiceName is not checked here. It is handed on as-is to the workflow
			// manager.
			AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
			AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
			AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");

			// Create the custom preferences repository workflow view model.
			CustomPreferencesRepositoryWorkflowViewModel customPreferencesRepositoryWorkflowViewModel = CreateCustomPreferencesRepositoryWorkflowViewModel(ucmaAdaptorConfiguration, hostWindowsServiceName, messageDisplayService);

			// Return the view model.
			return new CustomPreferencesRepositoryConfigurationViewModel(validationErrorCodeFormatter, validationErrorCodeProvider, configurationValidationManager, configurationUpdateNotifier, generalConfiguration, ucmaAdaptorConfiguration, customPreferencesRepositoryWorkflowViewModel, messageDisplayService, moduleConfigurationDependencyPolicy, new GeneralConfigurationPolicy(), ucmaConfigurationPolicy);
		}

		/// <summary>
		/// Creates the view model for the foundation API configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="displayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateFoundationApiFeatureConfigurationViewModel(CloneableFoundationApiModuleConfiguration configuration, IMessageDisplayService displayService)
		{
			// API certificates are filtered with the server SSL validator.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(displayService, "displayService");

			// Return the view model.
			return new FoundationApiFeatureConfigurationViewModel(configuration, displayService, new CertificateViewModelCollection(certificateManager, certificate => IsCertificateValid(configurationValidationManager.ServerSslCertificateValidator, certificate), "API HTTP"), validationErrorCodeProvider, validationErrorCodeFormatter, new FoundationApiConfigurationPolicy(), configurationValidationManager, configurationUpdateNotifier);
		}

		/// <summary>
		/// Creates the view model for the network configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		public PageViewModelBase CreateNetworkConfigurationViewModel(CloneableGeneralConfiguration configuration)
		{
			// The network page edits the HTTP proxy settings and uses the management policy rather
			// than the general configuration policy.
			AssertionHelper.NotNull(configuration, "configuration");

			// Return the view model.
			return new HttpProxyConfigurationViewModel(configuration, validationErrorCodeFormatter, validationErrorCodeProvider, configurationValidationManager, configurationUpdateNotifier, new GeneralManagementConfigurationPolicy());
		}

		/// <summary>
		/// Creates the view model for the exchange configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="generalConfiguration">The read-only general configuration.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		public PageViewModelBase CreateExchangeConfigurationViewModel(CloneableUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
		{
			// The Exchange page edits the UCMA adaptor configuration and is governed by the shared
			// UCMA policy.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");

			// Return the view model.
			return new ExchangeConfigurationViewModel(configuration, ucmaConfigurationPolicy, moduleConfigurationDependencyPolicy, new GeneralConfigurationPolicy(), generalConfiguration, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier);
		}

		/// <summary>
		/// Creates the view model for the group aliases configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		/// <param name="generalConfiguration">The read-only general configuration.</param>
		/// <param name="moduleConfigurationDependencyPolicy">The policy for determining configuration requirements and permissions for the available application modules.</param>
		/// <param name="schedulerService">The service tasked with scheduling and managing tasks.</param>
		/// <param name="messageDisplayService">A service used for displaying messages to the user.</param>
		public PageViewModelBase CreateGroupAliasesConfigurationViewModel(CloneableGroupAliasesConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, ISchedulerService schedulerService, IMessageDisplayService messageDisplayService)
		{
			// Create the group aliases database installation workflow.
			DatabaseInstallationWorkflowViewModel databaseInstallationWorkflowViewModel = CreateDatabaseInstallationWorkflowViewModel(configuration, schedulerService, messageDisplayService, new AliasDatabaseInstallerFactory());

			// Return the view model.
			return new GroupAliasesConfigurationViewModel(configuration, generalConfiguration, databaseInstallationWorkflowViewModel, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier, new GroupAliasesConfigurationPolicy(), new GeneralConfigurationPolicy(), moduleConfigurationDependencyPolicy);
		}

		/// <summary>
		/// Creates the view model for the call routing configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		public PageViewModelBase CreateCallRoutingConfigurationViewModel(CloneableCallRoutingConfiguration configuration)
		{
			// Call routing needs no display service and no policy object.
			AssertionHelper.NotNull(configuration, "configuration");

			// Return the view model.
			return new CallRoutingConfigurationViewModel(configuration, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier);
		}

		/// <summary>
		/// Creates the view model for the advanced settings configuration page.
		/// </summary>
		/// <param name="configuration">An editable object representation of the configuration associated with the page.</param>
		public PageViewModelBase CreateAdvancedConfigurationViewModel(CloneableGeneralConfiguration configuration)
		{
			// The advanced page uses only the shared validation and notification services.
			AssertionHelper.NotNull(configuration, "configuration");

			// Return the view model.
			return new AdvancedConfigurationViewModel(configuration, validationErrorCodeProvider, validationErrorCodeFormatter, configurationValidationManager, configurationUpdateNotifier);
		}

		#endregion

		/// <summary>
		/// Creates the database installation workflow manager.
		/// </summary>
		/// <param name="configuration">An object representation of a database connection configuration.</param>
		/// <param name="schedulerService">The service tasked with scheduling and managing database installational tasks.</param>
		/// <param name="messageDisplayService">A service used for displaying messages to the user.</param>
		/// <param name="databaseInstallerFactory">A factory of 'IDatabaseInstaller'.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Dependent on factory object.")]
		static DatabaseInstallationWorkflowViewModel CreateDatabaseInstallationWorkflowViewModel(IDatabaseConnectionConfiguration configuration, ISchedulerService schedulerService, IMessageDisplayService messageDisplayService, IDatabaseInstallerFactory databaseInstallerFactory)
		{
			// Create a database installation workflow manager.
			var databaseInstallationWorkflowManager = new DatabaseInstallationWorkflowManager(databaseInstallerFactory.CreateVerifier(), databaseInstallerFactory.CreateInstaller(), schedulerService, new ConnectionStringHelper(), messageDisplayService, new ImpersonationHelper());

			// Create a database installation view model factory.
			var databaseInstallationViewModelFactory = new DatabaseInstallationViewModelFactory(configuration, databaseInstallationWorkflowManager, messageDisplayService, new DatabaseCredentialsViewModel(databaseInstallationWorkflowManager));

			// Return a database installation workflow view model.
			return new DatabaseInstallationWorkflowViewModel(databaseInstallationWorkflowManager, databaseInstallationViewModelFactory);
		}

		/// <summary>
		/// Builds the enabled-users count workflow for the license page. One workflow manager is
		/// shared by the view model factory and the workflow view model, so the count started from
		/// the page and the views that show it use the same manager. The validation manager is
		/// passed in as a parameter rather than read from the field, which lets this method stay
		/// static.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Dependent on user creation module adaptor configuration object.")]
		static EnabledUsersCountWorkflowViewModel CreateEnabledUsersCountWorkflowViewModel(IMessageDisplayService messageDisplayService, ISchedulerService schedulerService, IConfigurationValidationManager configurationValidationManager, IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration, IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver, ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory)
		{
			// Create the enabled users count workflow manager.
			var activeDirectorySearchFilterTemplateTransformer = new ActiveDirectorySearchFilterTemplateTransformer();
			// The same transformer instance is given to both the enabled-users provider factory
			// and the workflow manager, so both turn search filter templates into LDAP filters the
			// same way. If either one is given its own or a different transformer, the counted
			// users and the filter the manager works with can drift apart.
			var enabledUsersCountWorkflowManager = new EnabledUsersCountWorkflowManager(messageDisplayService, schedulerService, new UcmaEnabledUsersProviderFactory(activeDirectorySearchFilterTemplateTransformer), configurationValidationManager, activeDirectoryConfigurationResolver, activeDirectorySearchFilterTemplateTransformer, ldapConnectionActiveDirectorySearcherFactory);

			// Create the license configuration enabled users count view model factory.
			var licenseConfigurationEnabledUsersCountViewModelFactory = new LicenseConfigurationEnabledUsersCountViewModelFactory(enabledUsersCountWorkflowManager, ucmaConfiguration);

			// Create and return the enabled users count workflow view model.
			return new EnabledUsersCountWorkflowViewModel(enabledUsersCountWorkflowManager, licenseConfigurationEnabledUsersCountViewModelFactory);
		}

		/// <summary>
		/// Used as the predicate for each CertificateViewModelCollection. The lambdas that call it
		/// read the validator property from the validation manager each time they run, not when the
		/// page is created. Server SSL pages use ServerSslCertificateValidator and token-issuer
		/// pages use TokenSigningCertificateValidator. Swapping the two changes which certificates
		/// each page offers.
		/// </summary>
		static bool IsCertificateValid(IDataValidator<ICertificate, CertificateValidationErrorCode> dataValidator, ICertificate certificate)
		{
			// Both arguments are checked on every call, because the validator comes from a
			// property read at predicate time.
			AssertionHelper.NotNull(dataValidator, "dataValidator");
			AssertionHelper.NotNull(certificate, "certificate");

			// Returns true only when the validator accepts the certificate. Certificates it
			// rejects are judged by this result alone.
			return ValidityAssertionHelper.IsDataValid(dataValidator, certificate);
		}

		/// <summary>
		/// Not static, unlike the other workflow builders, because it needs the
		/// windowsServiceInteropManager field to work with the host Windows service.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Dependent on interface IConfigurationValidationManager.")]
		CustomPreferencesRepositoryWorkflowViewModel CreateCustomPreferencesRepositoryWorkflowViewModel(IReadOnlyUcmaAdaptorManagementConfiguration configuration, string hostWindowsServiceName, IMessageDisplayService messageDisplayService)
		{
			// The configuration is the UCMA adaptor configuration the page is built for. It is
			// read through its read-only interface here.
			AssertionHelper.NotNull(configuration, "configuration");
			AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");

			// hostWindowsServiceName is passed through without a null check and reaches the
			// workflow manager exactly as the caller gave it. A new FileUtilities instance is
			// created here for each page rather than taken from the caller.
			var customPreferencesRepositoryWorkflowManager = new CustomPreferencesRepositoryWorkflowManager(new FileUtilities(), hostWindowsServiceName, windowsServiceInteropManager, messageDisplayService);
			// The factory gets the same workflow manager instance that the workflow view model
			// below receives, so the views it creates act on that same workflow.
			var customPreferencesRepositoryViewModelFactory = new CustomPreferencesRepositoryViewModelFactory(configuration, customPreferencesRepositoryWorkflowManager, messageDisplayService);

			// The manager and the view model factory are tied together in the returned workflow
			// view model. The page that owns it owns all three.
			return new CustomPreferencesRepositoryWorkflowViewModel(customPreferencesRepositoryWorkflowManager, customPreferencesRepositoryViewModelFactory);
		}
	}
}
