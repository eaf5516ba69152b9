/*
 * Acts as the main window's view model: it loads the configuration once, builds the navigable page
 * structure, tracks unsaved changes and status text, and drives saving and closing.
 * InitializeAsync must finish before the save and about commands do anything, because a state
 * machine that only moves Idle → Initializing → Initialized gates them. Saving is a chain of
 * callbacks that share pendingConfigurationUpdate. HandleSaveRequest generates the update on the
 * scheduler; if it has validation warnings, the warning dialog's callback decides whether to
 * continue. HandleSaveAfterValidation lists the required security actions and either shows the
 * port manager dialog, whose callback passes the user's choice on, or commits directly.
 * CommitConfiguration schedules the commit and then clears every page's dirty flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Host.Data;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    /// <summary>
    /// Represents the primary view model for the application.
    /// </summary>
    internal sealed class ApplicationViewModel : ViewModelBase
    {
        /// <summary>
        /// The factory is shared by every instance and allows only the two forward transitions, so
        /// no instance can return to Idle or initialize twice.
        /// </summary>
        private static readonly StateMachineFactory<ApplicationViewModelState> StateMachineFactory;

        private readonly StateMachine<ApplicationViewModelState> stateMachine;
        private IConfigurationManager configurationManager;
        private PortManagerViewModel portManagerViewModel;
        private IMessageDisplayService messageDisplayService;
        private IConfigurationStructureBuilder configurationStructureBuilder;
        private IEnumerable<ModuleIdentifier> enabledModules;
        private IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;
        private AboutViewModel aboutViewModel;
        private ConfigurationBundle configuration;
        private IConfigurationValidationManager configurationValidationManager;
        /// <summary>
        /// Written by HandleSaveRequest and read later by the validation and port dialog callbacks
        /// and by CommitConfiguration; a new save request overwrites it.
        /// </summary>
        private ConfigurationUpdate pendingConfigurationUpdate;
        /// <summary>
        /// Null until BuildStructure runs, which is why NavigationTree and IsDirty check it first.
        /// </summary>
        private ConfigurationStructure structure;
        private PageViewModelBase currentPage;
        private ConfigurationTreeItem selected;
        private ValidationWarningViewModel validationWarningViewModel;
        private IValidationErrorReportGenerator validationErrorReportGenerator;
        private IApplicationStatusDescriptionUtilities applicationStatusDescriptionUtilities;

        static ApplicationViewModel()
        {
            // Any transition not registered here is refused, and InitializeAsync relies on that
            // refusal to detect a repeated call.
            StateMachineFactory = new StateMachineFactory<ApplicationViewModelState>(ApplicationViewModelState.Idle);
            StateMachineFactory.When(ApplicationViewModelState.Idle).CanTransition(ApplicationViewModelState.Initializing);
            StateMachineFactory.When(ApplicationViewModelState.Initializing).CanTransition(ApplicationViewModelState.Initialized);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationViewModel"/> class.
        /// </summary>
        /// <param name="productName">The name of the product.</param>
        public ApplicationViewModel(string productName)
        {
            AssertionHelper.NotNullOrEmpty(productName, "productName");
            SaveCommand = new ViewModelRelayCommand(HandleSaveRequest);
            AboutCommand = new ViewModelRelayCommand(HandleAboutRequest);
            ProductName = productName + " " + TextResources.ProductNameSuffix;
            // Each instance gets its own machine, which starts in Idle.
            stateMachine = StateMachineFactory.CreateStateMachine();
        }

        /// <summary>
        /// Gets the structure of the current configuration.
        /// </summary>
        public ConfigurationTreeItem Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // The change is raised for Selected first; a tree item with no page leaves the
                // current Page unchanged.
                selected = value;
                RaisePropertyChanged("Selected");
                if (selected.Page != null)
                {
                    Page = selected.Page;
                }
            }
        }

        /// <summary>
        /// Gets the current configuration page being edited.
        /// </summary>
        public PageViewModelBase Page
        {
            get
            {
                return currentPage;
            }
            private set
            {
                currentPage = value;
                RaisePropertyChanged("Page");
            }
        }

        /// <summary>
        /// Gets the value indicating whether the application is performing a transition.
        /// </summary>
        public bool IsTransitioning
        {
            get
            {
                // && binds tighter than ||, so this is true whenever initialization has not
                // completed, or when the manager is in none of the four settled states. For
                // example, Initialized with LoadedAndUpToDate gives false, and Initialized with
                // any other state gives true. In Idle the short-circuit also avoids reading
                // configurationManager, which is still null then.
                return stateMachine.State != ApplicationViewModelState.Initialized ||
                       configurationManager.State != ConfigurationManagerState.LoadedAndUpToDate &&
                       configurationManager.State != ConfigurationManagerState.LoadedAndPendingFirstSave &&
                       configurationManager.State != ConfigurationManagerState.LoadedAndPendingUpdate &&
                       configurationManager.State != ConfigurationManagerState.LoadFailed;
            }
        }

        /// <summary>
        /// Gets the current status description.
        /// </summary>
        public string StatusDescription
        {
            get
            {
                // Before InitializeAsync there is no manager, so the status text is null.
                if (configurationManager == null)
                    return null;

                // The text depends on both the manager state and IsDirty, which is why changes to
                // either raise StatusDescription.
                return applicationStatusDescriptionUtilities.GetStatusDescription(configurationManager.State, IsDirty);
            }
        }

        /// <summary>
        /// Gets the structure of the current configuration.
        /// </summary>
        public IEnumerable<ConfigurationTreeItem> NavigationTree
        {
            get
            {
                return structure == null ? Enumerable.Empty<ConfigurationTreeItem>() : structure.NavigationTree;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current configuration has any pending changes.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Any single dirty page makes the whole configuration dirty; before the structure
                // is built the result is false.
                return structure != null && structure.Pages.Any(p => p.IsDirty);
            }
        }

        /// <summary>
        /// Gets a command to save the configuration.
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        /// Gets a command to show about information.
        /// </summary>
        public ICommand AboutCommand { get; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public string ProductName { get; }

        /// <summary>
        /// A write-only setter so that replacing the structure always raises the three properties
        /// that are computed from it.
        /// </summary>
        private ConfigurationStructure ConfigurationStructure
        {
            set
            {
                structure = value;
                RaisePropertyChanged("NavigationTree");
                RaisePropertyChanged("IsDirty");
                RaisePropertyChanged("StatusDescription");
            }
        }

        /// <summary>
        /// Performs an initialization of this instance asynchronously.
        /// </summary>
        /// <param name="applicationViewModelDependencyBundle">A bundle of view model dependencies.</param>
        /// <returns>The asynchronous task.</returns>
        /// <exception cref="InvalidOperationException">Thrown if this instance has already been initialized.</exception>
        public async Task InitializeAsync(ApplicationViewModelDependencyBundle applicationViewModelDependencyBundle)
        {
            AssertionHelper.NotNull(applicationViewModelDependencyBundle, "applicationViewModelDependencyBundle");
            // Transition succeeds only from Idle, so a second call throws, even one made while the
            // first is still awaiting the load.
            if (!stateMachine.Transition(ApplicationViewModelState.Initializing))
                throw new InvalidOperationException(string.Format(
                    "Cannot initialize this instance from the current state '{0}', as it has already been initialized.", stateMachine.State));

            configurationManager = applicationViewModelDependencyBundle.ConfigurationManager;
            // Subscribing before the load means state changes during loading already refresh
            // IsTransitioning and StatusDescription.
            configurationManager.StateChanged += OnConfigurationManagerStateChanged;
            applicationStatusDescriptionUtilities = applicationViewModelDependencyBundle.ApplicationStatusDescriptionUtilities;
            enabledModules = applicationViewModelDependencyBundle.EnabledModules;
            moduleConfigurationDependencyPolicy = applicationViewModelDependencyBundle.ModuleConfigurationDependencyPolicy;
            messageDisplayService = applicationViewModelDependencyBundle.MessageDisplayService;
            configurationStructureBuilder = applicationViewModelDependencyBundle.ConfigurationStructureBuilder;
            aboutViewModel = applicationViewModelDependencyBundle.AboutViewModel;
            configurationValidationManager = applicationViewModelDependencyBundle.ConfigurationValidationManager;
            // Both dialogs are created once and reused for every save; their result callbacks are
            // the continuation points of the save flow.
            portManagerViewModel = new PortManagerViewModel{ResultCallback = HandleSaveResponse};
            validationWarningViewModel = new ValidationWarningViewModel{ResultCallback = HandleSaveAfterValidation};
            // The loaded bundle is then shared with the validation manager, the about view model
            // and the structure builder, so this await must finish before any of them is used.
            configuration = await configurationManager.LoadConfigurationAsync();
            configurationValidationManager.Initialize(configuration);
            validationErrorReportGenerator = applicationViewModelDependencyBundle.ValidationErrorReportGenerator;
            
            Logger.Verbose("Handling loading of configuration as '{0}' by building configuration structure.", configuration);
            aboutViewModel.Initialize(configuration);
            BuildStructure();
            // Assumes the built tree has at least one item, because ElementAt(0) throws on an
            // empty sequence; assigning through Selected also sets Page.
            Selected = structure.NavigationTree.ElementAt(0);
            Logger.Info("Page structure has been built with '{0}' pages and selected element chosen as '{1}'.", structure.Pages.Count(), Selected);

            // The firewall warning is shown at most once, during initialization, and only when the
            // manager reports it cannot update Windows Firewall.
            if (!configurationManager.CanUpdateWindowsFirewall)
            {
                Logger.Verbose("Showing firewall warning as firewall cannot be updated.");
                messageDisplayService.ShowWarning(TextResources.WindowsFirewallWarningTitle, TextResources.WindowsFirewallWarningMessage);
            }
            else
            {
                Logger.Verbose("Skipping showing firewall warning as firewall can be updated.");
            }

            // Only after everything above has succeeded does the machine reach Initialized, which
            // enables the save and about commands; IsTransitioning is raised because its value now
            // depends on the manager state.
            stateMachine.Transition(ApplicationViewModelState.Initialized);
            RaisePropertyChanged("IsTransitioning");
        }

        /// <summary>
        /// Performs handling of the application closing.
        /// </summary>
        /// <param name="cancelEventArgs">Event argument instance describing the closing event.</param>
        public void HandleClose(CancelEventArgs cancelEventArgs)
        {
            bool closeWithoutSaving;
            // In the two "pending" manager states the user is asked whether to close even if no
            // page is dirty; in every other state the prompt appears only when IsDirty is true. A
            // yes answer lets the close go ahead.
            switch (configurationManager.State)
            {
                case ConfigurationManagerState.LoadedAndPendingFirstSave:
                    Logger.Verbose("Handling closing of main view by showing cancellation prompt as no configuration exists.");
                    closeWithoutSaving = messageDisplayService.ShowYesNoQuery(TextResources.CloseWithoutSavingPromptTitle,
                        TextResources.CloseWithoutSavingNoConfigurationMessage);
                    break;
                case ConfigurationManagerState.LoadedAndPendingUpdate:
                    Logger.Verbose("Handling closing of main view by showing cancellation prompt as the configuration is upgraded.");
                    closeWithoutSaving = messageDisplayService.ShowYesNoQuery(TextResources.CloseWithoutSavingPromptTitle,
                        TextResources.CloseWithoutSavingAfterUpgrade);
                    break;
                default:
                    if (IsDirty)
                    {
                        Logger.Verbose("Handling closing of main view by showing cancellation prompt as the configuration is dirty.");
                        closeWithoutSaving = messageDisplayService.ShowYesNoQuery(TextResources.CloseWithoutSavingPromptTitle,
                        TextResources.CloseWithoutSavingChangesPendingMessage);
                    }
                    else
                    {
                        Logger.Verbose("Handling closing of main view by taking no action as the configuration is saved and up-to-date.");
                        // Returning without touching Cancel lets the window close.
                        return;
                    }
                    break;
            }

            if (!closeWithoutSaving)
            {
                Logger.Verbose("Cancelling closing of application as the user cancelled the operation via the prompt.");
                cancelEventArgs.Cancel = true;
            }
        }

        private void BuildStructure()
        {
            // This local variable shadows the field; assigning it through the
            // ConfigurationStructure setter below both stores it and raises the change
            // notifications.
            var structure = configurationStructureBuilder.
                With(enabledModules, moduleConfigurationDependencyPolicy).
                Build(configuration);

            // Every page's property changes are forwarded so a page becoming dirty updates IsDirty
            // and StatusDescription here.
            foreach (var page in structure.Pages)
                page.PropertyChanged += OnPagePropertyChanged;

            ConfigurationStructure = structure;
        }

        private void OnConfigurationManagerStateChanged(object sender, StateChangedEventArgs<ConfigurationManagerState> stateChangedEventArgs)
        {
            var newState = stateChangedEventArgs.NewState;
            Logger.Verbose("Handling configuration manager state change from '{0}' to '{1}' by propagating property changes for dirty state and description.",
                stateChangedEventArgs.PreviousState, newState);
            RaisePropertyChanged("IsTransitioning");
            RaisePropertyChanged("StatusDescription");
        }

        private async void HandleSaveRequest()
        {
            // Save requests that arrive before initialization completes are dropped silently.
            if (stateMachine.State != ApplicationViewModelState.Initialized)
            {
                Logger.Verbose("Ignoring save request as the application current state '{0}' is not initialized.", stateMachine.State);
                return;
            }

            try
            {
                Logger.Verbose("Handling save request by scheduling requesting of configuration update.");
                // The update is generated on the scheduler and stored in the field, so the dialog
                // callbacks that run later can reach it.
                pendingConfigurationUpdate = await ServiceLocator.Instance.
                    GetObjectOfType<ISchedulerService>().
                    ScheduleAsync(_ =>
                    {
                        Logger.Verbose("Processing deferred generation of configuration update.");
                        return configurationManager.GetConfigurationUpdate(configuration);
                    });
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown; any other failure is shown with the full
                // exception text. Because the assignment never happened, the field keeps whatever
                // update it held before.
                if (ExceptionHelper.IsCriticalException(exception))
                    throw;

                Logger.Error("Failed to handle a save request. See the exception for details.", exception);
                messageDisplayService.ShowError("Error Saving", string.Format("An error occurred during saving '{0}'.", exception));
                return;
            }

            // When warnings exist, the list is cleared and refilled with one message per warning,
            // so nothing from a previous save remains, and the dialog's callback resumes the flow.
            // Otherwise the flow continues directly as if the user had accepted.
            if (pendingConfigurationUpdate.ValidationWarnings.Any())
            {
                var validationWarningList = validationWarningViewModel.ValidationWarningList;
                validationWarningList.Clear();
                foreach (var validationWarning in pendingConfigurationUpdate.ValidationWarnings)
                {
                    validationWarningList.Add(validationErrorReportGenerator.GetValidationErrorMessage(validationWarning));
                }
                Logger.Verbose("Showing validation warning view model as there are '{0}' issues with the configuration to be saved.", validationWarningViewModel.ValidationWarningList.Count);
                messageDisplayService.Show(validationWarningViewModel);
            }
            else
            {
                HandleSaveAfterValidation(true);
            }
        }
        
        private void HandleSaveAfterValidation(bool continueSave)
        {
            // Hide is called on both paths, including the direct path where the warning dialog was
            // never shown.
            messageDisplayService.Hide(validationWarningViewModel);
            if (continueSave)
            {
                Logger.Verbose("Continuing with save as there are no validation warnings or they have been acknowledged.");
                // An empty action list means no security changes are needed, so the commit goes
                // ahead with security updates disabled.
                SetPortActionMessageList(pendingConfigurationUpdate.ConfigurationUpdateSummary);

                if (portManagerViewModel.ActionList.Count > 0)
                {
                    Logger.Verbose("Showing port manager view model as configuration update requires '{0}' security actions.", portManagerViewModel.ActionList.Count);
                    messageDisplayService.Show(portManagerViewModel);
                }
                else
                {
                    Logger.Verbose("Immediately committing configuration update as no security actions are required.");
                    CommitConfiguration(false);
                }
            }
            else
            {
                Logger.Verbose("Cancelling save due to validation warnings.");
            }
        }

        private void HandleAboutRequest()
        {
            if (stateMachine.State != ApplicationViewModelState.Initialized)
            {
                Logger.Verbose("Ignoring request to display the about window as the application current state '{0}' is not initialized.", stateMachine.State);
                return;
            }

            Logger.Verbose("Handling request to show about view by showing view via display service.");
            messageDisplayService.Show(aboutViewModel);
        }

        private void SetPortActionMessageList(ConfigurationUpdateSummary configurationUpdateSummary)
        {
            // The lines are produced in a fixed order: account rights, group membership, then
            // removals of reservations, firewall exemptions and certificate bindings, then the
            // matching additions, then write access to paths and access to private keys. For
            // example, a reservation for port 8080 with the HTTPS flag set, plus a firewall
            // exemption for 8080, gives "Add reservation for port 8080 using HTTPS" followed by
            // "Add firewall exemption for port 8080".
            AssertionHelper.NotNull(configurationUpdateSummary, "configurationUpdateSummary");

            var actionMessages = portManagerViewModel.ActionList;
            // Cleared first so actions from an earlier save never carry over.
            actionMessages.Clear();

            if (configurationUpdateSummary.AccountToGrantLogOnAsServiceRights != null)
                actionMessages.Add("Grant log on as service rights for service account " +
                                   configurationUpdateSummary.AccountToGrantLogOnAsServiceRights.UserName);
            if (configurationUpdateSummary.AccountToAssignPerformanceLoggingUsersGroupMembership != null)
                actionMessages.Add("Add service account " + configurationUpdateSummary.
                    AccountToAssignPerformanceLoggingUsersGroupMembership.UserName +
                    " to the local performance log users group");

            foreach (var portRange in configurationUpdateSummary.PortReservationsToRemove)
            {
                actionMessages.Add("Remove reservation for " + portRange);
            }

            foreach (int oldExemptPort in configurationUpdateSummary.PortsToUnexemptFromFirewall)
                actionMessages.Add(string.Format("Remove firewall exemption for port {0}", oldExemptPort));

            foreach (int port in configurationUpdateSummary.PortCertificateBindingsToRemove)
                actionMessages.Add(string.Format("Unbind certificate from port {0}", port));

            foreach (var portReservationSubject in configurationUpdateSummary.PortsToReserve)
            {
                actionMessages.Add(string.Format("Add reservation for port {0}{1}",
                                                 portReservationSubject.Item1,
                                                 portReservationSubject.Item2 ? " using HTTPS" : string.Empty));
            }

            foreach (int port in configurationUpdateSummary.PortsToExemptFromFirewall)
                actionMessages.Add(string.Format("Add firewall exemption for port {0}", port));

            // In each tuple Item1 is the port and Item2 is the thumbprint, so the format arguments
            // are given in swapped order.
            foreach (var bindingPortCertificateThumbprintTuple in configurationUpdateSummary.PortCertificateBindingsToAdd)
                actionMessages.Add(string.Format("Bind certificate with thumbprint '{0}' to port {1}",
                                                 bindingPortCertificateThumbprintTuple.Item2,
                                                 bindingPortCertificateThumbprintTuple.Item1));

            foreach (var path in configurationUpdateSummary.PathsToGrantWriteAccessTo)
            {
                actionMessages.Add("Grant write access to '" + path + "'");
            }

            foreach (var certificatePrivateKeyDescription in configurationUpdateSummary.CertificatePrivateKeysToGrantFullAccessTo)
            {
                actionMessages.Add("Grant full access permisions to private key of certificate with thumbprint '" +
                                   certificatePrivateKeyDescription.Item1 + "' for account '" + certificatePrivateKeyDescription.Item2.UserName + "'");
            }
        }

        /// <summary>
        /// This is the port manager dialog's callback; the user's choice decides whether the listed
        /// security actions are applied.
        /// </summary>
        private void HandleSaveResponse(bool updatePortSettings)
        {
            Logger.Verbose("Handling save response by hiding port manager window and committing configuration with security updates {0}.", updatePortSettings ? "enabled" : "disabled");
            messageDisplayService.Hide(portManagerViewModel);
            CommitConfiguration(updatePortSettings);
        }

        private async void CommitConfiguration(bool updateSecurityConfiguration)
        {
            // Copied to a local so the scheduled delegate and the confirmation message both use
            // this update, even if another save replaces the field during the await.
            var configurationUpdate = pendingConfigurationUpdate;
            try
            {
                Logger.Verbose("Processing commit of new configuration by scheduling update.");
                // The flag is passed to the scheduler as its state argument and cast back to bool
                // inside the delegate.
                await ServiceLocator.Instance.
                    GetObjectOfType<ISchedulerService>().
                    ScheduleAsync(update =>
                    {
                        Logger.Verbose("Performing deferred commit of configuration update.");
                        configurationManager.CommitConfigurationUpdate(configurationUpdate, (bool) update);
                    }, updateSecurityConfiguration);
            }
            catch (Exception exception)
            {
                if (ExceptionHelper.IsCriticalException(exception))
                    throw;

                Logger.Error("Failed to commit the configuration. See the exception for details.", exception);
                messageDisplayService.ShowError("Error Saving", string.Format("An error occurred during saving '{0}'.", exception));
                return;
            }

            // On success, the confirmation text switches to the with-warnings message when the
            // committed update carried validation warnings.
            Logger.Verbose("Handling successful saving of configuration by showing changes saved message.", structure.Pages.Count());
            messageDisplayService.Show(TextResources.ChangesSavedConfirmationTitle,
                                       configurationUpdate.ValidationWarnings.Any()?TextResources.ChangesSavedWithValidationWarningsConfirmationMessage:TextResources.ChangesSavedConfirmationMessage);

            Logger.Verbose("Resetting dirty flag on '{0}' pages.", structure.Pages.Count());
            // The dirty flags are cleared only after a successful commit; a failed commit returns
            // earlier and leaves the pages dirty.
            foreach (var page in structure.Pages)
            {
                page.IsDirty = false;
            }
        }

        private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Ordinal comparison against "IsDirty" means only dirty-state changes are forwarded;
            // every other page property change is ignored.
            if (!String.Equals(propertyChangedEventArgs.PropertyName, "IsDirty", StringComparison.Ordinal))
                return;

            Logger.Verbose("Handling dirty state change for page '{0}' by propagating property changes for dirty state and description.", sender);
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged("StatusDescription");
        }
    }
}
