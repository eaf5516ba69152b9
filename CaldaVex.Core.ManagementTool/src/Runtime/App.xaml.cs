/*
 * Runs the management tool's WPF application as a single instance. When another instance starts,
 * it restores and focuses the existing main window. Start-up works in two stages. On the UI thread
 * it shows the main window, binds an empty ApplicationViewModel to it, sets the process-wide
 * service locator and creates a scheduler service and a message display service. It then queues
 * SafeDoInitializeApplicationViewModel on that scheduler, which builds the full graph of
 * configuration, licensing, validation and Active Directory objects from localConfiguration and
 * passes them to the view model through InitializeAsync. In both stages a non-critical failure is
 * logged and closes the main window, and the background stage also shows an error prompt first.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Infrastructure.Operations;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Persistence;
using CaldaVex.Core.ManagementTool.ViewModels;
using CaldaVex.Core.ManagementTool.ViewModels.Application;
using CaldaVex.Core.ManagementTool.ViewModels.General;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;
using CaldaVex.Core.ManagementTool.Views;
using CaldaVex.Core.ManagementTool.Views.Windows;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.ManagementTool.ViewModels.FoundationApi;
using CaldaVex.Core.ManagementTool.ViewModels.Mobile;
using CaldaVex.Core.ManagementTool.ViewModels.Ucma;
using CaldaVex.Core.ManagementTool.ViewModels.Web;
using CaldaVex.Core.ManagementTool.ViewModels.GroupAliases;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Scheduling.Tasks;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace CaldaVex.Core.ManagementTool.Runtime
{
    /// <summary>
    /// Provides the implementation of the application running on the main thread in which the application is run.
    /// </summary>
    /// <remarks> This class' methods are the entry point for the application. </remarks>
    internal partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Provides the path to the ManagementTool log, relative to the tool's folder: the file that Config\log.config beside
        /// the tool names for the shared Logger.
        /// </summary>
        private const string ManagementLogPath = @"logs\ManagementTool.log";

        /// <summary>
        /// Provides the local application configuration.
        /// </summary>
        private readonly LocalConfiguration localConfiguration;


        /// <summary>
        /// Instantiates a new <see cref="App" /> instance given the local application configuration.
        /// </summary>
        /// <param name="localConfiguration"> The local application configuration. </param>
        public App(LocalConfiguration localConfiguration)
        {
            // Every later step reads the product name, enabled modules, host service paths or
            // service name from this object, so a null value is rejected here rather than failing
            // deep inside start-up.
            AssertionHelper.NotNull(localConfiguration, "localConfiguration");

            // The configuration is only read after this point, never replaced, so both start-up
            // stages see the same settings.
            this.localConfiguration = localConfiguration;
        }


        /// <summary>
        /// Notifies the application that it has been requested to show (e.g. in the event a second application instance has been created).
        /// </summary>
        public void OnApplicationRequested()
        {
            // This uses this.MainWindow, so it relies on OnStartup having already created and
            // assigned the main window.
            Logger.Verbose("Handling invocation from remote second instance by activating and focusing main window.");

            // Calling Activate on a minimized window does not restore it, so the window state is
            // reset to Normal first.
            if (this.MainWindow.WindowState == WindowState.Minimized)
            {
                // Normal is assigned only when the window is minimized. A maximized window
                // therefore stays maximized when another instance requests the application.
                this.MainWindow.WindowState = WindowState.Normal;
            }

            // Activate brings the window to the foreground, and Focus then moves keyboard focus
            // into it. The order matters because focus is only useful once the window is active.
            this.MainWindow.Activate();
            // Focus is called on the window itself, not on a control inside it, so which control
            // ends up focused is left to the window.
            this.MainWindow.Focus();

            // This is logged only after the restore, activate and focus calls above have returned
            // without throwing.
            Logger.Info("Application has been successfully activated by remote second instance.");
        }

        /// <summary>
        /// Invoked when the application starts.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            // The try covers only the UI-thread stage and the queuing of the background stage.
            // Non-critical failures inside SafeDoInitializeApplicationViewModel are caught by that
            // method's own catch block.
            try
            {
                // Start-up has two log phases, this UI-thread one and the later background one.
                // Each phase logs its first and last steps at Verbose level, and full success is
                // logged at Info.
                Logger.Verbose("Performing start-up of main application by showing main window.");

                // Log unhandled exceptions thrown on the main thread.
                DispatcherUnhandledException += OnDispatcherUnhandledException;

                // Initialize all application dependencies that can be immediately created.
                this.MainWindow = new MainWindow();
                // The window is shown before the slower setup begins, so the user sees it at once.
                // The view model is filled in later, after the background work completes.
                this.MainWindow.Show();

                // The view model gets only the product name at this point. Everything else arrives
                // later through InitializeAsync, so bindings must cope with a view model that is
                // not yet initialized.
                var applicationViewModel = new ApplicationViewModel(this.localConfiguration.ProductName);
                // The DataContext is set before the background work is queued. The object that
                // InitializeAsync later fills in is therefore already the one the window is bound
                // to, and it is never swapped out.
                this.MainWindow.DataContext = applicationViewModel;

                // The service locator is set up before the rest of initialization runs on the
                // background thread.
                ServiceLocator.Instance = new SimpleServiceLocator();

                // The scheduler is built with no timer wheels and one immediate scheduler, whose
                // execution context policy wraps an empty execution context. The same instance is
                // passed explicitly to the background stage and also registered in the locator
                // below.
                var schedulerService = new SchedulerService(Enumerable.Empty<ITimerWheel>(), new ThreadPoolNativeImmediateScheduler(new StaticNativeExecutionContextPolicy(new EmptyExecutionContext())));
                // Code that resolves ISchedulerService through ServiceLocator.Instance gets this
                // same object that the view models receive directly, so both routes share one
                // scheduler.
                ServiceLocator.Instance.RegisterObjectForType<ISchedulerService>(schedulerService);

                // The message display service is built from the main window, so it can only be
                // created after MainWindow is assigned above. The background stage uses this same
                // instance for its error prompt.
                var messageDisplayService = new MessageDisplayService(applicationViewModel.ProductName, this.MainWindow, new ClipboardService());

                // After this point OnStartup does no more setup itself and only awaits the
                // scheduled call.
                Logger.Verbose("Completing initial start-up by queuing initialization of application dependencies on background thread.");

                // Invoke the remainder of the application initialization on the background thread.
                await schedulerService.ScheduleAsync(_ => SafeDoInitializeApplicationViewModel(messageDisplayService, schedulerService, applicationViewModel), null);
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown instead of being logged and turned into a quiet
                // window close.
                if (exception.IsCriticalException())
                {
                    // A bare throw rethrows the exception with its original stack trace.
                    throw;
                }

                // Non-critical failures are logged and not rethrown, so start-up ends quietly
                // apart from the window closing.
                Logger.Error("Application initialization failed. See the exception for details.", exception);

                // The null-conditional call covers a failure before MainWindow was assigned, for
                // example if the MainWindow constructor throws. In that case there is no window to
                // close and the call does nothing.
                this.MainWindow?.Close();
            }
        }

        /// <summary>
        /// This handler only logs. It does not set Handled, so WPF's default handling of the
        /// unhandled exception still takes effect after the log entry is written.
        /// </summary>
        private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            // The exception is taken from the event arguments, so the log records the exception
            // that actually reached the dispatcher.
            Logger.Error("An unhandled exception has been thrown on the main thread. See the exception for details.", dispatcherUnhandledExceptionEventArgs.Exception);
        }

        /// <summary>
        /// This runs off the UI thread. It builds the whole dependency graph and then hands control
        /// to the view model; any failure ends with an error prompt and the window being closed.
        /// </summary>
        private async void SafeDoInitializeApplicationViewModel(IMessageDisplayService messageDisplayService, ISchedulerService schedulerService, ApplicationViewModel applicationViewModel)
        {
            // The try spans the whole graph build and the InitializeAsync call. A failure in any
            // constructor, in licence initialization or in view model initialization ends in the
            // same catch block.
            try
            {
                // This marks the start of the background stage in the log, so a failure can be
                // placed before or after the handoff from OnStartup.
                Logger.Verbose("Beginning queued initialization of application dependencies by reading local configuration.");

                // Initialize application views and view models.
                var fileUtilities = new FileUtilities();
                // The process manager is shared by the file explorer manager and the About view
                // model.
                var processManager = new ProcessManager();
                // The file utilities instance is shared here with the configuration saver path,
                // the operations builder, the normalizer, the structure builder and the About view
                // model.
                var fileExplorerManager = new FileExplorerManager(fileUtilities, processManager);

                // The certificate utilities are used only through the certificate manager built
                // next.
                var certificateUtilities = new CertificateUtilities();
                // One certificate manager is passed to the configuration loader, the operations
                // builder, the certificate binding manager and the page view model factory, so all
                // of them work through the same instance.
                var certificateManager = new CertificateManager(certificateUtilities, fileUtilities);

                // These discovery utilities serve only the Active Directory manager. The
                // configuration resolver further down gets its own new discovery utilities
                // instance.
                var activeDirectoryUtilities = new ActiveDirectoryDiscoveryUtilities();
                // In the code shown here, the Active Directory manager is passed only to the
                // configuration page view model factory.
                var activeDirectoryManager = new ActiveDirectoryManager(activeDirectoryUtilities);

                // Both the loader and the saver are rooted at the host service installation
                // directory. The loader also gets the certificate manager and the message display
                // service, while the saver is built from the path alone.
                var configurationLoader = ConfigurationLoaderSaverFactory.CreateConfigurationLoader(this.localConfiguration.HostServiceInstallationDirectoryPath, certificateManager, messageDisplayService);
                // The saver is used only by the operations builder. The loader goes to
                // ConfigurationManager, which splits loading and saving between two objects.
                var configurationSaver = ConfigurationLoaderSaverFactory.CreateConfigurationSaver(this.localConfiguration.HostServiceInstallationDirectoryPath);

                // One firewall manager is shared by the operations builder and
                // ConfigurationManager.
                var firewallManager = new FirewallManager();

                // Creating the factory and creating the handler are two separate steps. Only the
                // handler is used afterwards, by the configuration structure builder.
                var licenseTokenHandlerFactory = new LicenseTokenHandlerFactory();
                // The factory must finish InitializeAsync before it can create a licence token
                // handler.
                await licenseTokenHandlerFactory.InitializeAsync();
                // This call comes after the awaited InitializeAsync. The code after that await may
                // resume on a different thread, depending on the scheduler's synchronization
                // context.
                var licenseTokenHandler = licenseTokenHandlerFactory.CreateLicenseTokenHandler();

                // The local group membership manager is passed only to the operations builder,
                // wrapped around new local group management utilities.
                var localGroupMembershipManager = new LocalGroupMembershipManager(new LocalGroupManagementUtilities());

                // The operations builder brings together the enabled modules, the saver and the
                // system managers with the host service executable path, installation directory
                // and Windows service name. ConfigurationManager later runs the operations it
                // builds through a ManagementOperationsRunner.
                var managementOperationsBuilder = new ManagementOperationsBuilder(this.localConfiguration.EnabledModules,
                                                                                  configurationSaver, 
                                                                                  firewallManager, 
                                                                                  new UrlManager(), 
                                                                                  new CertificateBindingManager(certificateManager), 
                                                                                  fileUtilities,
                                                                                  certificateManager,
                                                                                  new AccountPrivilegesManager(),
                                                                                  new WindowsServiceInteropManager(),
                                                                                  new EffectiveMobileModuleConfigurationResolver(),
                                                                                  localGroupMembershipManager,
                                                                                  hostServiceExecutablePath: this.localConfiguration.HostServiceExecutablePath,
                                                                                  hostServiceInstallationDirectoryPath: this.localConfiguration.HostServiceInstallationDirectoryPath,
                                                                                  hostWindowsServiceName: this.localConfiguration.HostWindowsServiceName);

                // The formatters and providers are paired by module, so a new validation error
                // code enum needs both a provider and a matching formatter added here.
                var validationErrorCodeFormatters = EnumerableUtilities.CreateEnumerable<IValidationErrorCodeFormatter>(new AddInsErrorCodeFormatter(), 
                                                                                         new FoundationApiModuleErrorCodeFormatter(), 
                                                                                         new GeneralErrorCodeFormatter(), 
                                                                                         new MobileModuleErrorCodeFormatter(), 
                                                                                         new UcmaValidationErrorCodeFormatter(), 
                                                                                         new WebModuleErrorCodeFormatter(),
                                                                                         new GeneralManagementErrorCodeFormatter(),
                                                                                         new FoundationApiModuleManagementErrorCodeFormatter(),
                                                                                         new CallRoutingErrorCodeFormatter(),
                                                                                         new GroupAliasesErrorCodeFormatter());

                // Each provider is generic over one module's validation error code enum, and the
                // list follows the same module order as the formatters above.
                var validationErrorCodeProviders = EnumerableUtilities.CreateEnumerable<IValidationErrorCodeProvider>(new ValidationErrorCodeProvider<AddInsValidationErrorCode>(),
                                                                                                                       new ValidationErrorCodeProvider<FoundationApiValidationErrorCode>(), 
                                                                                                                       new ValidationErrorCodeProvider<GeneralValidationErrorCode>(),
                                                                                                                       new ValidationErrorCodeProvider<MobileModuleValidationErrorCode>(), 
                                                                                                                       new ValidationErrorCodeProvider<UcmaValidationErrorCode>(), 
                                                                                                                       new ValidationErrorCodeProvider<WebModuleValidationErrorCode>(),
                                                                                                                       new ValidationErrorCodeProvider<GeneralManagementConfigurationValidationErrorCode>(),
                                                                                                                       new ValidationErrorCodeProvider<FoundationApiManagementConfigurationValidationErrorCode>(),
                                                                                                                       new ValidationErrorCodeProvider<CallRoutingValidationErrorCode>(),
                                                                                                                       new ValidationErrorCodeProvider<GroupAliasesValidationErrorCode>());


                // The report generator wraps the provider and formatter lists in composites and is
                // passed on only through the dependency bundle at the end.
                var validationErrorReportGenerator = new ValidationErrorReportGenerator(new CompositeValidationErrorCodeProvider(validationErrorCodeProviders),
                                                                                        new CompositeValidationErrorCodeFormatter(validationErrorCodeFormatters));

                // The provider is used once, to produce the feature dependency policy from the
                // enabled modules.
                var moduleConfigurationDependencyPolicyProvider = new ModuleConfigurationDependencyPolicyProvider();
                // The dependency policy comes from the enabled modules. The same instance is
                // passed to the validators, the normalizer and the view model, so all of them
                // agree on which features are active.
                var featureConfigurationDependencyPolicy = moduleConfigurationDependencyPolicyProvider.GetFeatureConfigurationDependencyPolicy(this.localConfiguration.EnabledModules);

                // The general configuration policy goes only to the validator package factory.
                var generalConfigurationPolicy = new GeneralConfigurationPolicy();
                // This conversation history policy is shared by the Exchange connectivity policy
                // and the UCMA policy, so both hold the same instance.
                var ucmaConfigurationConversationHistoryPolicy = new UcmaConfigurationConversationHistoryPolicy();
                // The connectivity policy depends on the conversation history policy, so it must
                // be constructed after it.
                var exchangeConfigurationConnectivityPolicy = new UcmaConfigurationExchangeConnectivityPolicy(ucmaConfigurationConversationHistoryPolicy);
                // The UCMA policy is built from both policies above. It is passed to the validator
                // package factory, the page view model factory and the structure builder.
                var ucmaConfigurationPolicy = new UcmaConfigurationPolicy(ucmaConfigurationConversationHistoryPolicy,exchangeConfigurationConnectivityPolicy);
                // This instance goes to the validator package factory. The structure builder below
                // receives a separately constructed GroupAliasesConfigurationPolicy.
                var groupAliasesConfigurationPolicy = new GroupAliasesConfigurationPolicy();

                // Using bite-sized validators to postpone the refactoring of currently non-testable code until it is documented.
                var configurationValidatorFactory = new ConfigurationValidatorFactory(new WebModuleConfigurationValidator(),
                                                                                      new MobileModuleConfigurationValidator(),
                                                                                      new AddInsConfigurationValidator(),
                                                                                      new FoundationApiModuleConfigurationValidator(), 
                                                                                      new GeneralManagementConfigurationValidator(),
                                                                                      new FoundationApiManagementConfigurationValidator(),
                                                                                      new CallRoutingConfigurationValidator(),
                                                                                      this.localConfiguration.EnabledModules);

                // The package factory joins the per-area validator factories with the module
                // validator factory, the feature dependency policy and the three policies. It is
                // shared by the validation manager and ConfigurationManager, so both validate
                // through the same rules.
                var configurationValidatorPackageFactory = new ConfigurationValidatorPackageFactory(new LicenseDataValidatorFactory(),
                                                                                                    new ServerSslCertificateValidatorFactory(),
                                                                                                    new TokenSigningCertificateValidatorFactory(),
                                                                                                    new UcmaConfigurationValidatorFactory(),
                                                                                                    new GeneralConfigurationValidatorFactory(),
                                                                                                    new GroupAliasesConfigurationValidatorFactory(),
                                                                                                    configurationValidatorFactory,
                                                                                                    featureConfigurationDependencyPolicy,
                                                                                                    generalConfigurationPolicy,
                                                                                                    ucmaConfigurationPolicy,
                                                                                                    groupAliasesConfigurationPolicy);

                // The update notifier is passed only to the configuration page view model factory.
                var configurationUpdateNotifier = new ConfigurationUpdateNotifier();

                // One validation manager is shared by the Active Directory group search operation
                // factory, the page view model factory and the dependency bundle.
                var validationManager = new ConfigurationValidationManager(configurationValidatorPackageFactory);

                // ConfigurationManager gets the loader, an update summary builder, the operations
                // builder and a runner. It also gets a normalizer built from the enabled modules,
                // the feature dependency policy, file utilities, an encryption key generator, the
                // installation directory and the machine's fully qualified domain name, along with
                // the firewall manager and the validator package factory.
                var configurationManager = new Model.ConfigurationManager(configurationLoader, new ConfigurationUpdateSummaryBuilder(), managementOperationsBuilder, new ManagementOperationsRunner(), 
                                                                          new ConfigurationNormalizer(this.localConfiguration.EnabledModules, featureConfigurationDependencyPolicy, fileUtilities, new EncryptionKeyGenerator(new StringUtilities()), this.localConfiguration.HostServiceInstallationDirectoryPath, EnvironmentInfo.FullyQualifiedDomainName), 
                                                                          firewallManager, configurationValidatorPackageFactory);

                // The resolver is used by the group search operation factory and by the
                // configuration structure builder.
                var adConfigResolver = new ActiveDirectoryConfigurationResolver(new ActiveDirectoryDiscoveryUtilities());
                // The LDAP connection factory is used only inside the searcher factory below.
                var ldapConnectionFactory = new LdapConnectionFactory();
                // The timer factory is used only by the searcher factory below.
                var scheuledTaskTimerFactory = new ScheduledTaskTimerFactory();
                // The searcher factory receives a ten-minute TimeSpan and empty operation monitors
                // for both monitor parameters. The same searcher factory is later passed to the
                // structure builder.
                var ldapConnectionActiveDirectorySearcherFactory = new LdapConnectionActiveDirectorySearcherFactory(ldapConnectionFactory,
                                                                                                                     scheuledTaskTimerFactory,
                                                                                                                     TimeSpan.FromMinutes (10),
                                                                                                                     OperationMonitor.EmptyOperationMonitor,
                                                                                                                     OperationMonitor.EmptyOperationMonitor);
                // Group search operations are built from the resolver, the LDAP searcher factory
                // and the validation manager.
                var groupSearchAsyncOperationFactory = new ActiveDirectoryGroupSearchManagerAsyncOperationFactory(adConfigResolver, ldapConnectionActiveDirectorySearcherFactory, validationManager);
                // The state provider is given only to the group search manager.
                var activeDirectoryGroupSearchManagerStateProvider = new ActiveDirectoryGroupSearchManagerStateProvider();
                // The group search manager runs its operations through the shared scheduler, uses
                // a MaxLimitAsyncOperationBuffer and reports through the shared message display
                // service. The page view model factory then receives it.
                var activeDirectoryGroupSearchManager = new ActiveDirectoryGroupSearchManager(activeDirectoryGroupSearchManagerStateProvider, groupSearchAsyncOperationFactory, new MaxLimitAsyncOperationBuffer(), schedulerService, messageDisplayService);

                // These composites wrap the same provider and formatter lists that the report
                // generator above uses.
                var compositeValidationErrorCodeProvider = new CompositeValidationErrorCodeProvider(validationErrorCodeProviders);
                // Both composites are built from the same lists as the ones inside the report
                // generator, but they are separate composite instances.
                var compositeValidationErrorCodeFormatter = new CompositeValidationErrorCodeFormatter(validationErrorCodeFormatters);
                // The structure builder combines the page view model factory with the licence
                // token handler, Active Directory lookup, the host Windows service name and the
                // configuration policies. It is passed on to the view model through the dependency
                // bundle.
                var configurationStructureBuilder = new ConfigurationStructureBuilder(messageDisplayService, schedulerService,
                                                                                       new ConfigurationPageViewModelFactory(activeDirectoryManager,
                                                                                                                             activeDirectoryGroupSearchManager,
                                                                                                                             certificateManager,
                                                                                                                             new WindowsServiceInteropManager(),
                                                                                                                             compositeValidationErrorCodeProvider,
                                                                                                                             compositeValidationErrorCodeFormatter, 
                                                                                                                             validationManager,
                                                                                                                             configurationUpdateNotifier,
                                                                                                                             ucmaConfigurationPolicy),
                                                                                       licenseTokenHandler, fileUtilities, adConfigResolver, ldapConnectionActiveDirectorySearcherFactory, 
                                                                                       this.localConfiguration.HostWindowsServiceName,
                                                                                       ucmaConfigurationPolicy, 
                                                                                       new GroupAliasesConfigurationPolicy());

                // The log path is joined to the tool's base directory. For example, a base
                // directory of D:\Tool gives D:\Tool\logs\ManagementTool.log, which is passed to
                // the About view model together with the installation directory and product name.
                var aboutViewModel = new AboutViewModel(System.IO.Path.Combine(EnvironmentInfo.BaseDirectoryPath, ManagementLogPath), this.localConfiguration.HostServiceInstallationDirectoryPath, this.localConfiguration.ProductName, 
                                                        messageDisplayService, fileUtilities, processManager, fileExplorerManager);

                // This is the last point before the view model takes over, so any failure logged
                // after this line came from InitializeAsync.
                Logger.Verbose("Completing initialization of application dependencies by initializing application view model.");

                // Initialize the application view model and handoff control over the UI thread to it.
                await applicationViewModel.InitializeAsync(new ApplicationViewModelDependencyBundle(configurationManager, this.localConfiguration.EnabledModules, 
                                                                                                    messageDisplayService, configurationStructureBuilder, 
                                                                                                    featureConfigurationDependencyPolicy, aboutViewModel, 
                                                                                                    validationManager, validationErrorReportGenerator,
                                                                                                    new ApplicationStatusDescriptionUtilities()));

                // Success is logged only after InitializeAsync has completed without throwing.
                Logger.Info("Application initialization completed.");
            }
            catch (Exception exception)
            {
                // The same rule as in OnStartup applies here: critical exceptions are rethrown and
                // are not turned into a prompt.
                if (exception.IsCriticalException())
                {
                    // Because this method is async void, a rethrown exception is not returned to
                    // the caller as a faulted task.
                    throw;
                }

                // The failure is logged before the prompt is shown, so it is recorded whatever
                // happens with the prompt. The window is then closed through Dispatcher.Invoke,
                // because this method runs off the UI thread and a WPF window can only be closed
                // on the thread that owns it.
                Logger.Error("Application initialization failed. See the exception for details. The error prompt will be displayed.", exception);

                // The message includes the full exception text, stack trace included, so it can be
                // copied from the prompt.
                messageDisplayService.ShowError("Application Initialization Failed", string.Format("The application could not be initialized: {0}", exception));

                // Don't leave application in undetermined state.
                this.Dispatcher.Invoke(() => this.MainWindow.Close());
            }
        }
    }
}
