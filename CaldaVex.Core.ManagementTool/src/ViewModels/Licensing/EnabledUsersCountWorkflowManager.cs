/*
 * Counts the users enabled under a UCMA configuration and exposes the result as a workflow state
 * with change notifications. CountEnabledUsers validates the configuration synchronously, then
 * schedules a background run. That run resolves the Active Directory settings, builds and
 * initializes a searcher, optionally narrows the search filter to one group, and counts through an
 * enabled users provider. A private state machine with Idle, Counting, Successful and Disposed
 * enforces the order of calls, and each change except entering Disposed is mirrored as a public
 * workflow state event. The count is kept only while Successful and is reset to zero on every
 * other change.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Host.Data.Configuration.Ucma;
    using CaldaVex.Core.Host.Data.Licensing;
    using CaldaVex.Core.ManagementTool.Model;
    using CaldaVex.Core.ManagementTool.Properties;

    internal sealed class EnabledUsersCountWorkflowManager : IEnabledUsersCountWorkflowManager
    {
        /// <summary>
        /// Shared by all instances. The static constructor fills in its transition table once, and
        /// each instance gets its own machine starting in Idle.
        /// </summary>
        private static readonly StateMachineFactory<EnabledUsersCountWorkflowManagerState> StateMachineFactory = new StateMachineFactory<EnabledUsersCountWorkflowManagerState>(EnabledUsersCountWorkflowManagerState.Idle);

        private readonly StateMachine<EnabledUsersCountWorkflowManagerState> stateMachine;

        private readonly IMessageDisplayService displayService;
        private readonly ISchedulerService schedulerService;
        private readonly IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver;
        private readonly IActiveDirectorySearchFilterTemplateTransformer activeDirectorySearchFilterTemplateTransformer;
        private readonly ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory;
        private readonly IUcmaEnabledUsersProviderFactory ucmaEnabledUsersProviderFactory;
        private readonly IConfigurationValidationManager configurationValidationManager;

        /// <summary>
        /// Disposed lists no outgoing transitions, so once disposed every later transition is
        /// refused. Counting has no transition to itself, so a second count cannot start while one
        /// is running. Successful leads back to Counting, which allows a recount.
        /// </summary>
        static EnabledUsersCountWorkflowManager()
        {
            StateMachineFactory
                .When(EnabledUsersCountWorkflowManagerState.Idle)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Counting)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Disposed);

            StateMachineFactory
                .When(EnabledUsersCountWorkflowManagerState.Counting)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Idle)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Successful)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Disposed);

            StateMachineFactory
                .When(EnabledUsersCountWorkflowManagerState.Successful)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Counting)
                .CanTransition(EnabledUsersCountWorkflowManagerState.Disposed);
        }

        public EnabledUsersCountWorkflowManager(IMessageDisplayService displayService, ISchedulerService schedulerService, IUcmaEnabledUsersProviderFactory ucmaEnabledUsersProviderFactory, IConfigurationValidationManager configurationValidationManager, IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver, IActiveDirectorySearchFilterTemplateTransformer activeDirectorySearchFilterTemplateTransformer, ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory)
        {
            AssertionHelper.NotNull(displayService, "displayService");
            AssertionHelper.NotNull(schedulerService, "schedulerService");
            AssertionHelper.NotNull(ucmaEnabledUsersProviderFactory, "ucmaEnabledUsersProviderFactory");
            AssertionHelper.NotNull(configurationValidationManager, "configurationValidationManager");
            AssertionHelper.NotNull(activeDirectoryConfigurationResolver, "activeDirectoryConfigurationResolver");
            AssertionHelper.NotNull(activeDirectorySearchFilterTemplateTransformer, "activeDirectorySearchFilterTemplateTransformer");
            AssertionHelper.NotNull(ldapConnectionActiveDirectorySearcherFactory, "ldapConnectionActiveDirectorySearcherFactory");

            this.stateMachine = StateMachineFactory.CreateStateMachine();

            this.displayService = displayService;
            this.schedulerService = schedulerService;
            this.ucmaEnabledUsersProviderFactory = ucmaEnabledUsersProviderFactory;
            this.configurationValidationManager = configurationValidationManager;
            this.activeDirectoryConfigurationResolver = activeDirectoryConfigurationResolver;
            this.activeDirectorySearchFilterTemplateTransformer = activeDirectorySearchFilterTemplateTransformer;
            this.ldapConnectionActiveDirectorySearcherFactory = ldapConnectionActiveDirectorySearcherFactory;

            // Removed in Dispose only after the Disposed transition, so that change still reaches
            // the handler.
            this.stateMachine.StateChanged += this.OnStateChanged;
        }

        /// <summary>
        /// Raised only for changes among Idle, Counting and Successful, and it carries the metadata
        /// of the underlying change.
        /// </summary>
        public event EventHandler<StateChangedEventArgs<EnabledUsersCountWorkflowState>> StateChanged;

        public EnabledUsersCountWorkflowState State
        {
            get
            {
                EnabledUsersCountWorkflowManagerState enabledUsersCountWorkflowManagerState = this.stateMachine.State;

                // Disposed has no workflow equivalent, so it is reported as
                // ObjectDisposedException here instead of reaching the mapping, which would throw
                // ArgumentException.
                if (enabledUsersCountWorkflowManagerState == EnabledUsersCountWorkflowManagerState.Disposed)
                {
                    throw new ObjectDisposedException("Enabled Users Count Workflow Manager", "Cannot determine workflow state as this instance is disposed.");
                }

                return GetWorkflowStateFromManagerState(enabledUsersCountWorkflowManagerState);
            }
        }

        /// <summary>
        /// Only meaningful in Successful. OnStateChanged sets it to zero on every other state
        /// change, including entering Counting, so starting a recount clears the previous result.
        /// </summary>
        public int EnabledUsersCount { get; private set; }

        public void Dispose()
        {
            // A refused transition means the instance is already disposed, because Idle, Counting
            // and Successful all allow Disposed. Repeated Dispose calls are therefore no-ops.
            if (!this.stateMachine.Transition(EnabledUsersCountWorkflowManagerState.Disposed))
            {
                return;
            }

            // Unsubscribing after the transition lets OnStateChanged still see the Disposed
            // change, which resets the count but raises no public event.
            this.stateMachine.StateChanged -= this.OnStateChanged;
        }

        /// <summary>
        /// Must be called in Idle or Successful. It returns once validation is done, and a valid
        /// configuration is then counted in the background.
        /// </summary>
        public void CountEnabledUsers(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");

            // Checked before the transition so that a disposed instance throws
            // ObjectDisposedException rather than the InvalidOperationException below.
            if (this.stateMachine.State == EnabledUsersCountWorkflowManagerState.Disposed)
            {
                throw new ObjectDisposedException("Enabled Users Count Workflow Manager", "Cannot count enabled users as this instance has been disposed.");
            }

            // This can only fail while Counting, because Idle and Successful both allow Counting
            // and Disposed was handled above. Subscribers are told of Counting before validation
            // starts.
            if (!this.stateMachine.Transition(EnabledUsersCountWorkflowManagerState.Counting))
            {
                throw new InvalidOperationException(string.Format("Cannot count enabled users as the current state '{0}' does not allow counting enabled users.", this.stateMachine.State));
            }

            Logger.Verbose("Beginning process of operation to count enabled users by validating current UCMA configuration '{0}' using validator '{1}'.", configuration, this.configurationValidationManager);

            // Validation runs synchronously on the caller's thread, and only a configuration with
            // no errors leads to the background count.
            IEnumerable<ValidationError<UcmaValidationErrorCode>> validateResults = this.configurationValidationManager.UcmaConfigurationValidator.Validate(configuration);

            if (validateResults.Any())
            {
                Logger.Error("The current UCMA configuration '{0}' has failed validation with errors '{1}'. The operation to count enabled users will be immediately cancelled and the user will be notified.", configuration, string.Join(",", validateResults));

                // Going back to Idle lets the caller try again, so subscribers see Counting
                // followed by Idle. The prompt then lists each validation message on its own line.
                this.stateMachine.Transition(EnabledUsersCountWorkflowManagerState.Idle);

                string errors = GetValidationErrorsDescription(validateResults);

                this.displayService.ShowError(TextResources.EnabledUsersCountConfigurationValidationErrorPromptTitle, string.Format(TextResources.EnabledUsersCountConfigurationValidationErrorPromptTextTemplate, errors));
            }
            else
            {
                Logger.Verbose("Counting enabled users by scheduling background count operation with valid configuration '{0}'.", configuration);

                // The configuration travels as the scheduler's state argument. The returned task
                // is discarded because SafeDoCountEnabledUsers reports its outcome through state
                // changes and prompts.
                _ = this.schedulerService.ScheduleAsync(state => this.SafeDoCountEnabledUsers((IReadOnlyUcmaAdaptorConfiguration)state), configuration);
            }
        }

        public override string ToString()
        {
            // Reads the machine directly, so unlike State it does not throw once disposed and can
            // print Disposed.
            return string.Format("[Enabled Users Count Workflow Manager: State='{0}', Enabled Users Count='{1}']", this.stateMachine.State, this.EnabledUsersCount);
        }

        /// <summary>
        /// Joins the messages one per line, each followed by a line break. For example, the errors
        /// "A" and "B" give "A", newline, "B", newline. An empty sequence would give an empty
        /// string, but the caller only calls this when there is at least one error.
        /// </summary>
        private static string GetValidationErrorsDescription(IEnumerable<ValidationError<UcmaValidationErrorCode>> validationErrors)
        {
            AssertionHelper.NotNull(validationErrors, "validationErrors");

            StringBuilder errorsBuilder = new StringBuilder();

            foreach (ValidationError<UcmaValidationErrorCode> validationError in validationErrors)
            {
                _ = errorsBuilder.AppendLine(validationError.ErrorMessage);
            }

            return errorsBuilder.ToString();
        }

        /// <summary>
        /// Maps the three live manager states one to one, and Disposed or any other value throws
        /// ArgumentException. That is why State and OnStateChanged keep Disposed away from this
        /// method.
        /// </summary>
        private static EnabledUsersCountWorkflowState GetWorkflowStateFromManagerState(EnabledUsersCountWorkflowManagerState enabledUsersCountWorkflowManagerState)
        {
            switch (enabledUsersCountWorkflowManagerState)
            {
                case EnabledUsersCountWorkflowManagerState.Idle:

                    return EnabledUsersCountWorkflowState.Idle;

                case EnabledUsersCountWorkflowManagerState.Counting:

                    return EnabledUsersCountWorkflowState.Counting;

                case EnabledUsersCountWorkflowManagerState.Successful:

                    return EnabledUsersCountWorkflowState.Successful;

                default:

                    throw new ArgumentException(string.Format("Cannot determine workflow state for unknown manager state '{0}'.", enabledUsersCountWorkflowManagerState));
            }
        }

        /// <summary>
        /// Runs on the scheduler as an async void method, so every outcome ends in a state change
        /// or a prompt rather than in the discarded task. Critical exceptions are the one
        /// exception, since they are rethrown.
        /// </summary>
        private async void SafeDoCountEnabledUsers(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");

            Logger.Verbose("Processing queued counting of enabled users by attempting to resolve Active Directory configuration from UCMA configuration '{0}'.", configuration);

            try
            {
                ActiveDirectoryConfiguration activeDirectoryConfiguration = await this.activeDirectoryConfigurationResolver.ResolveConfigurationAsync(configuration);

                Logger.Verbose("Creating and initializing new Active Directory searcher with resolved Active Directory configuration '{0}'.", activeDirectoryConfiguration);

                // When the configuration requires the global catalog, the locator is asked for a
                // global catalog server; otherwise it is asked for a directory server.
                System.DirectoryServices.Protocols.LocatorFlags locatorFlags = activeDirectoryConfiguration.IsGlobalCatalogRequired ? System.DirectoryServices.Protocols.LocatorFlags.GCRequired : System.DirectoryServices.Protocols.LocatorFlags.DirectoryServicesRequired;

                ILdapConnectionActiveDirectorySearcher activeDirectorySearcher = this.ldapConnectionActiveDirectorySearcherFactory.CreateActiveDirectorySearcher(activeDirectoryConfiguration.ServerHostName, activeDirectoryConfiguration.ServerPort, activeDirectoryConfiguration.Timeout, locatorFlags, activeDirectoryConfiguration.NamingContext);

                // Initialized before the provider is built, so any failure here is handled by the
                // catches below before a count starts.
                await activeDirectorySearcher.InitializeAsync();

                string searchFilterTemplate = configuration.ActiveDirectorySearchFilterTemplate;

                // When group restriction is on, the configured template is augmented with a
                // membership clause for the restricted group's distinguished name. Otherwise the
                // template is used as configured.
                if (configuration.IsActiveDirectoryRestrictByGroupMembershipEnabled)
                {
                    searchFilterTemplate = this.activeDirectorySearchFilterTemplateTransformer.AugmentSearchFilterTemplateWithGroupMembershipRestrictionClause(searchFilterTemplate, configuration.ActiveDirectoryRestrictedGroupDistinguishedName);

                    Logger.Verbose("Handling completion of Active Directory searcher initialization by creating enabled users provider with search filter template '{0}', augmented with group membership clause for group '{1}' to '{2}'.", configuration.ActiveDirectorySearchFilterTemplate, configuration.ActiveDirectoryRestrictedGroupDistinguishedName, searchFilterTemplate);
                }
                else
                {
                    Logger.Verbose("Handling completion of Active Directory searcher initialization by creating enabled users provider with search filter template '{0}'. No group membership augmentation has been performed as group membership restriction is disabled.", searchFilterTemplate);
                }

                IEnabledUsersProvider enabledUsersProvider = this.ucmaEnabledUsersProviderFactory.CreateEnabledUsersProvider(activeDirectorySearcher, searchFilterTemplate);

                Logger.Verbose("Performing enabled users count via newly created enabled users provider '{0}'.", enabledUsersProvider);

                int enabledUsersCount = await enabledUsersProvider.CountEnabledUsersAsync();

                Logger.Verbose("Handling completion of enabled users count by setting state as successful with result '{0}'.", enabledUsersCount);

                // The count is handed to the transition as a callback, and OnStateChanged leaves
                // the count untouched when entering Successful. If the instance was disposed
                // during the count, this transition is refused because Disposed allows none.
                this.stateMachine.Transition(EnabledUsersCountWorkflowManagerState.Successful, () => this.EnabledUsersCount = enabledUsersCount);
            }
            catch (ActiveDirectoryException activeDirectoryException)
            {
                // Active Directory failures get their own prompt text. Discovery failures and
                // other non-critical errors share the general count error text.
                Logger.Error("Failed to count the enabled users as the connection to Active Directory failed. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", activeDirectoryException, EnabledUsersCountWorkflowManagerState.Idle);

                this.HandleCountingErrorByTransitioningToIdleAndShowingPrompt(TextResources.EnabledUsersCountErrorPromptTitle, string.Format(TextResources.EnabledUsersCountActiveDirectoryErrorPromptTextTemplate, activeDirectoryException));
            }
            catch (EnabledUsersDiscoveryException enabledUsersDiscoveryException)
            {
                Logger.Error("Failed to count the enabled users. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", enabledUsersDiscoveryException, EnabledUsersCountWorkflowManagerState.Idle);

                this.HandleCountingErrorByTransitioningToIdleAndShowingPrompt(TextResources.EnabledUsersCountErrorPromptTitle, string.Format(TextResources.EnabledUsersCountErrorPromptTextTemplate, enabledUsersDiscoveryException));
            }
            catch (Exception exception)
            {
                if (exception.IsCriticalException())
                {
                    throw;
                }

                Logger.Error("Failed to resolve the Active Directory configuration or count the enabled users. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, EnabledUsersCountWorkflowManagerState.Idle);

                this.HandleCountingErrorByTransitioningToIdleAndShowingPrompt(TextResources.EnabledUsersCountErrorPromptTitle, string.Format(TextResources.EnabledUsersCountErrorPromptTextTemplate, exception));
            }
        }

        private void HandleCountingErrorByTransitioningToIdleAndShowingPrompt(string errorPromptTitle, string errorPromptMessage)
        {
            AssertionHelper.NotNull(errorPromptTitle, "errorPromptTitle");
            AssertionHelper.NotNull(errorPromptMessage, "errorPromptMessage");

            // This fails when the instance was disposed during the count, since Disposed allows no
            // transitions. The prompt is then skipped, so nothing is shown for a disposed manager.
            if (!this.stateMachine.Transition(EnabledUsersCountWorkflowManagerState.Idle))
            {
                Logger.Verbose("Ignoring failure to transition state to '{0}' after counting failure. The current state is '{1}'.", EnabledUsersCountWorkflowManagerState.Idle, this.stateMachine.State);

                return;
            }

            this.displayService.ShowError(errorPromptTitle, errorPromptMessage);
        }

        private void OnStateChanged(object sender, StateChangedEventArgs<EnabledUsersCountWorkflowManagerState> stateChangedEventArgs)
        {
            EnabledUsersCountWorkflowManagerState previousManagerState = stateChangedEventArgs.PreviousState;
            EnabledUsersCountWorkflowManagerState newManagerState = stateChangedEventArgs.NewState;
            object metadata = stateChangedEventArgs.Metadata;

            // Only Successful keeps the count. Every other new state, Disposed included, resets it
            // to zero before any event is raised, so handlers never read a count from an earlier
            // run.
            if (newManagerState == EnabledUsersCountWorkflowManagerState.Successful)
            {
                Logger.Verbose("Handling workflow manager state change from '{0}' to '{1}' by attempting to marshal state change as workflow state change.", previousManagerState, newManagerState);
            }
            else
            {
                Logger.Verbose("Handling workflow manager state change from '{0}' to '{1}' by resetting current count from '{2}' to '0' attempting to marshal state change as workflow state change.", previousManagerState, newManagerState, this.EnabledUsersCount);

                this.EnabledUsersCount = 0;
            }

            // Disposed has no workflow state, so no public event is raised for it.
            if (newManagerState == EnabledUsersCountWorkflowManagerState.Disposed)
            {
                Logger.Verbose("Abandoning handling workflow manager state change from '{0}' to '{1}' as the change does not represent a workflow state change.", previousManagerState, newManagerState);
            }
            else
            {
                // The previous state is never Disposed, because Disposed allows no outgoing
                // transitions, so mapping it does not throw.
                EnabledUsersCountWorkflowState previousWorkflowState = GetWorkflowStateFromManagerState(previousManagerState);
                EnabledUsersCountWorkflowState newWorkflowState = GetWorkflowStateFromManagerState(newManagerState);

                Logger.Info("Count enabled users workflow state has changed from '{0}' to '{1}' and the number of enabled users is currently reported as '{2}'.", previousWorkflowState, newWorkflowState, this.EnabledUsersCount);

                StateChangedEventArgs<EnabledUsersCountWorkflowState> stateChangedWorkflowEventArgs = new StateChangedEventArgs<EnabledUsersCountWorkflowState>(previousWorkflowState, newWorkflowState, metadata);

                EventUtilities.SafeRaise(this, ref this.StateChanged, stateChangedWorkflowEventArgs);
            }
        }
    }
}
