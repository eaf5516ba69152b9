using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Infrastructure.Operations;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    /// Provides a state machine for managing the workflow of inspecting and possibly preparing a custom preferences repository.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryWorkflowManager : ICustomPreferencesRepositoryWorkflowManager
    {
        /// <summary>
        /// Provides a factory for <see cref="StateMachine{TState}"/> instances specific to this manager.
        /// </summary>
        private static readonly StateMachineFactory<CustomPreferencesRepositoryWorkflowManagerState> StateMachineFactory;

        /// <summary>
        /// Provides a map from a given state to the corresponding state representing the ability to step back in the workflow.
        /// </summary>
        private static readonly IDictionary<CustomPreferencesRepositoryWorkflowManagerState, CustomPreferencesRepositoryWorkflowManagerState> BackStateByState;

        /// <summary>
        /// The state machine being wrapped.
        /// </summary>
        private readonly StateMachine<CustomPreferencesRepositoryWorkflowManagerState> stateMachine;

        /// <summary>
        /// A service for displaying messages to the user.
        /// </summary>
        private readonly IMessageDisplayService messageDisplayService;

        /// <summary>
        /// A component providing file and directory manipulation utilities.
        /// </summary>
        private readonly IFileUtilities fileUtilities;

        /// <summary>
        /// The name of the service for which the current custom preferences repository is being
        /// managed.
        /// </summary>
        private readonly string hostWindowsServiceName;

        /// <summary>
        /// A service for managing Windows services.
        /// </summary>
        private readonly IWindowsServiceInteropManager windowsServiceInteropManager;

        /// <summary>
        /// Lazy-initialized resolved Windows account log on identity for the system service.
        /// </summary>
        private IWindowsAccount windowsServiceAccount;

        /// <summary>
        /// The path provided during inspection of the current custom preferences repository.
        /// </summary>
        private string currentCustomPreferencesRepositoryPath;


        /// <summary>
        /// Initializes static members of the <see cref="CustomPreferencesRepositoryWorkflowManager"/> class.
        /// </summary>
        static CustomPreferencesRepositoryWorkflowManager()
        {
            // Only Valid and RightsAssignmentRequired can step back, and both return to Initial.
            // Any state missing from this map makes Back throw, even where the state machine would
            // allow a move to Initial.
            BackStateByState = new Dictionary<CustomPreferencesRepositoryWorkflowManagerState, CustomPreferencesRepositoryWorkflowManagerState>
            {
                {CustomPreferencesRepositoryWorkflowManagerState.Valid, CustomPreferencesRepositoryWorkflowManagerState.Initial},
                {CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired, CustomPreferencesRepositoryWorkflowManagerState.Initial},
            };

            // Each manager's state machine starts in Initial, which is where the workflow view
            // model shows the test view model.
            StateMachineFactory = new StateMachineFactory<CustomPreferencesRepositoryWorkflowManagerState>(CustomPreferencesRepositoryWorkflowManagerState.Initial);
            StateMachineFactory
                .When(CustomPreferencesRepositoryWorkflowManagerState.Initial)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Disposed)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Inspecting);
            // Inspecting may fall back to Initial so that a missing directory, an unresolvable
            // service account or a failed rights check returns the user to the start.
            StateMachineFactory
                .When(CustomPreferencesRepositoryWorkflowManagerState.Inspecting)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Valid)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Disposed)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Initial);
            StateMachineFactory
                .When(CustomPreferencesRepositoryWorkflowManagerState.Valid)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Disposed)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Initial);
            // RightsAssignmentRequired is the only state from which AssigningRights can be
            // entered, so AssignRights always follows an inspection that resolved the service
            // account and path.
            StateMachineFactory
                .When(CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.AssigningRights)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Disposed)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Initial);
            // AssigningRights cannot return to Initial. A failed or skipped grant returns to
            // RightsAssignmentRequired so the user can retry or step back.
            StateMachineFactory
                .When(CustomPreferencesRepositoryWorkflowManagerState.AssigningRights)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Valid)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.Disposed)
                    .CanTransition(CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPreferencesRepositoryWorkflowManager"/> class.
        /// </summary>
        /// <param name="fileUtilities">
        /// A component providing file and directory manipulation utilities.
        /// </param>
        /// <param name="hostWindowsServiceName">
        /// The name of the service for which the specified configuration will be managed.
        /// </param>
        /// <param name="windowsServiceInteropManager">
        /// A service for managing Windows services.
        /// </param>
        /// <param name="messageDisplayService">
        /// A service for displaying messages to the user.
        /// </param>
        public CustomPreferencesRepositoryWorkflowManager(IFileUtilities fileUtilities, string hostWindowsServiceName, IWindowsServiceInteropManager windowsServiceInteropManager, IMessageDisplayService messageDisplayService)
        {
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");
            AssertionHelper.NotNull(windowsServiceInteropManager, "windowsServiceInteropManager");
            AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");

            this.fileUtilities = fileUtilities;
            this.hostWindowsServiceName = hostWindowsServiceName;
            this.messageDisplayService = messageDisplayService;
            this.windowsServiceInteropManager = windowsServiceInteropManager;

            // The StateChanged handler is attached here and detached only in Dispose.
            this.stateMachine = StateMachineFactory.CreateStateMachine();
            this.stateMachine.StateChanged += OnStateChanged;
        }


        /// <summary>
        /// An event indicating the state of the manager has changed.
        /// </summary>
        public event EventHandler<StateChangedEventArgs<CustomPreferencesRepositoryWorkflowState>> StateChanged;


        /// <summary>
        /// Gets the state of the manager.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        /// This instance is disposed.
        /// </exception>
        public CustomPreferencesRepositoryWorkflowState State
        {
            get
            {
                // The state is read once so the disposed check and the mapping act on the same
                // value.
                var customPreferencesRepositoryWorkflowManagerState = this.stateMachine.State;
                if (customPreferencesRepositoryWorkflowManagerState == CustomPreferencesRepositoryWorkflowManagerState.Disposed)
                {
                    throw new ObjectDisposedException("Custom preferences repository Workflow Manager", "Cannot determine workflow state as this instance is disposed.");
                }

                return GetWorkflowStateFromManagerState(customPreferencesRepositoryWorkflowManagerState);
            }
        }


        /// <summary>
        /// Disposes this instance, moving it to a Disposed state that cannot be exited.
        /// If this instance is already disposed, this method has no effect.
        /// </summary>
        public void Dispose()
        {
            // Transition returns false once the machine is already Disposed, which makes repeated
            // Dispose calls do nothing and keeps the handler from being removed twice.
            if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Disposed))
            {
                return;
            }

            // The machine's move to Disposed has already raised its event by this point.
            // OnStateChanged drops Disposed, so consumers never see a workflow state for it.
            this.stateMachine.StateChanged -= OnStateChanged;
        }


        /// <summary>
        /// Inspects the custom preferences repository at the specified path and moves to
        /// the appropriate workflow state based on the results.
        /// </summary>
        /// <param name="customPreferencesRepositoryPath">
        /// The path to inspect.
        /// </param>
        /// <exception cref="ObjectDisposedException">
        /// This instance is disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// This instance is not in a state that allows inspection.
        /// </exception>
        public void Inspect(string customPreferencesRepositoryPath)
        {
            AssertionHelper.NotNullOrEmpty(customPreferencesRepositoryPath, "customPreferencesRepositoryPath");
            AssertNotDisposed("inspect custom preferences repository");
            // The transition is the guard. Only Initial may enter Inspecting, so a second Inspect
            // while one is running, or after a result has been reached, throws instead of
            // overlapping.
            if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Inspecting))
            {
                throw new InvalidOperationException(string.Format("Cannot inspect custom preferences repository state as the current state is '{0}'.", this.stateMachine.State));
            }

            // Set the custom preferences repository path
            this.currentCustomPreferencesRepositoryPath = customPreferencesRepositoryPath;

            // A missing directory returns to Initial before the service account is resolved, so no
            // account lookup happens for a path that does not exist.
            if (!this.fileUtilities.DirectoryExists(this.currentCustomPreferencesRepositoryPath))
            {
                Logger.Verbose("Abandoning request to inspect custom preferences repository '{0}' as the directory does not exist.", this.currentCustomPreferencesRepositoryPath);

                // The state goes back to Initial before the error dialog is shown, so the view has
                // already switched back to the test view model by the time the message is seen.
                if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Initial))
                {
                    Logger.Verbose("Ignoring failure to declare custom preferences inspection as abandoned. The current state is '{0}'.", this.stateMachine.State);
                }

                this.messageDisplayService.ShowError(TextResources.TestCustomPreferencesRepositoryErrorPromptTitle, TextResources.TestCustomPreferencesRepositoryNotExistErrorPromptText);
                return;
            }

            try
            {
                // Resolve the service account
                this.windowsServiceAccount = this.windowsServiceInteropManager.GetLogOnAccountForService(this.hostWindowsServiceName);
            }
            catch (WindowsAccountResolutionException e)
            {
                Logger.Error(
                    "Failed to retrieve the Windows account for the service '{0}'. See the exception for details. Custom preferences repository inspection will be abandoned.",
                    e,
                    this.hostWindowsServiceName ?? "<none>");

                // The exception itself, not only its message, is formatted into the user-facing
                // text.
                string messageText = string.Format(TextResources.TestCustomPreferencesRepositoryServiceAccountUnresolvableErrorPromptTextTemplate, e);
                if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Initial))
                {
                    Logger.Verbose("Ignoring failure to declare custom preferences inspection as abandoned. The current state is '{0}'.", this.stateMachine.State);
                }

                this.messageDisplayService.ShowError(TextResources.TestCustomPreferencesRepositoryErrorPromptTitle, messageText);
                return;
            }

            Logger.Verbose(
                "Inspecing rights to existing custom preferences repository directory '{0}' for service account '{1}' resolved for service '{2}'.",
                this.currentCustomPreferencesRepositoryPath,
                this.windowsServiceAccount,
                this.hostWindowsServiceName ?? "<none>");

            // Evaluate whether the existing path has the necessary rights assigned on it
            // for the account.
            try
            {
                // Only full rights count as valid. Any weaker grant leads to
                // RightsAssignmentRequired, even though AssignRights grants write permissions.
                if (this.fileUtilities.HasFullRightsPermissions(this.currentCustomPreferencesRepositoryPath, this.windowsServiceAccount))
                {
                    Logger.Verbose(
                        "Declaring custom preferences repository as valid as the service account '{0}' has full rights permissions to the directory '{1}'.",
                        this.windowsServiceAccount,
                        this.currentCustomPreferencesRepositoryPath);

                    if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Valid))
                    {
                        Logger.Verbose("Ignoring failure to declare custom preferences repository as valid. The current state is '{0}'.", this.stateMachine.State);
                    }
                }
                else
                {
                    Logger.Verbose(
                        "Declaring custom preferences repository as requiring rights assignment as the service account '{0}' does not have full rights permissions to the directory '{1}'.",
                        this.windowsServiceAccount,
                        this.currentCustomPreferencesRepositoryPath);

                    if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired))
                    {
                        Logger.Verbose("Ignoring failure to declare custom preferences repository as requiring rights assignment. The current state is '{0}'.", this.stateMachine.State);
                    }
                }
            }
            catch (FileSystemException e)
            {
                // This logs the service name where the message text names an account.
                Logger.Error(
                    "Could not determine access right permissions for account '{0}' to custom preferences repository path '{1}'. See the exception for details. The inspection will be abandoned.",
                    e,
                    this.hostWindowsServiceName,
                    this.currentCustomPreferencesRepositoryPath);

                string messageText = string.Format(TextResources.TestCustomPreferencesRepositoryErrorPromptTextTemplate, e);
                if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Initial))
                {
                    // This failure message reuses the rights-assignment wording although the
                    // target here is Initial.
                    Logger.Verbose("Ignoring failure to declare custom preferences repository as requiring rights assignment. The current state is '{0}'.", this.stateMachine.State);
                }

                this.messageDisplayService.ShowError(TextResources.TestCustomPreferencesRepositoryErrorPromptTitle, messageText);
            }
        }


        /// <summary>
        /// Assigns appropriate rights to the custom preferences repository including
        /// subdirectories.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        /// This instance is disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// This instance is not in a state that allows assigning rights.
        /// </exception>
        public void AssignRights()
        {
            AssertNotDisposed("assign rights");
            // This succeeds only from RightsAssignmentRequired, which guarantees that the path and
            // account fields were set by a completed inspection.
            if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.AssigningRights))
            {
                throw new InvalidOperationException(string.Format("Cannot assign rights state as the current state '{0}' does not allow assigning rights.", this.stateMachine.State));
            }

            Logger.Verbose(
                "Assigning custom preferences repository rights by creating grant write permissions operation for service account '{0}' to directory '{1}'.",
                this.windowsServiceAccount,
                this.currentCustomPreferencesRepositoryPath);

            var assignFullRightsOperation = new GrantWritePermissionsOperation(this.fileUtilities, this.currentCustomPreferencesRepositoryPath, this.windowsServiceAccount);
            // If the operation reports that it should not run, this is handled as a failure and
            // the user is shown an error, not as success.
            if (!assignFullRightsOperation.ShouldExecute)
            {
                Logger.Verbose("Abandoning assigning rights as the grant write permissions operation for custom preferences repository '{0}' for service account '{1}' has declared it should not execute.", this.currentCustomPreferencesRepositoryPath, this.hostWindowsServiceName);

                // On any failure the state returns to RightsAssignmentRequired, which keeps the
                // assign and back actions available.
                if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired))
                {
                    Logger.Verbose("Ignoring failure to declare custom preferences repository rights assignment as abandoned. The current state is '{0}'.", this.stateMachine.State);
                }

                this.messageDisplayService.ShowError(TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptTitle, TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptText);
                return;
            }
            
            Logger.Verbose("Executing operation in order to grant write permissions for custom preferences repository '{0}' for service account '{1}'.", this.currentCustomPreferencesRepositoryPath, this.windowsServiceAccount);
            try
            {
                // Only ManagementOperationException is caught. Any other exception leaves the
                // machine in AssigningRights, from which Back is not permitted.
                assignFullRightsOperation.Execute();
            }
            catch (ManagementOperationException e)
            {
                Logger.Error(
                    "Failed to grant write permissions to custom preferences repository '{0}' for service account '{1}'. See the exception for details. The rights assignment process will be abandoned.",
                    e,
                    this.currentCustomPreferencesRepositoryPath,
                    this.windowsServiceAccount);

                string messageText = string.Format(TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptTextTemplate, e);
                if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired))
                {
                    Logger.Verbose("Ignoring failure to declare custom preferences repository rights assignment as abandoned. The current state is '{0}'.", this.stateMachine.State);
                }

                this.messageDisplayService.ShowError(TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptTitle, messageText);
                return;
            }

            Logger.Verbose("Declaring custom preferences repository as valid as grant write permissions operation has executed for custom preferences repository '{0}' for service account '{1}'.", this.currentCustomPreferencesRepositoryPath, this.windowsServiceAccount);
            // Valid is declared once the operation runs without throwing. Whether the account now
            // has full rights is not checked again.
            if (!this.stateMachine.Transition(CustomPreferencesRepositoryWorkflowManagerState.Valid))
            {
                Logger.Verbose("Ignoring failure to declare custom preferences repository rights assignment as abandoned. The current state is '{0}'.", this.stateMachine.State);
            }
        }


        /// <summary>
        /// Steps back in the workflow.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        /// This instance is disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// This instance is not in a backable state.
        /// </exception>
        public void Back()
        {
            AssertNotDisposed("go back");

            var state = this.stateMachine.State;
            // Both an unmapped state and a failed transition throw, so the caller never has a
            // silent no-op.
            if (!BackStateByState.ContainsKey(state))
            {
                throw new InvalidOperationException(string.Format("Cannot step back in workflow in the current state '{0}'.", state));
            }

            var backState = BackStateByState[state];
            Logger.Verbose("Handling back request from state '{0}' by attempting to transition to state '{1}'.", state, backState);

            // Move to the corresponding state
            if (!this.stateMachine.Transition(backState))
            {
                throw new InvalidOperationException(string.Format("Cannot transition back to '{0}' as the current state is '{1}'.", backState, this.stateMachine.State));
            }
        }


        /// <summary>
        /// Gets the repository workflow state corresponding to a manager state.
        /// </summary>
        /// <param name="customPreferencesRepositoryWorkflowState">
        /// The state to convert.
        /// </param>
        /// <returns>
        /// The corresponding <see cref="CustomPreferencesRepositoryWorkflowState"/>.
        /// </returns>
        private static CustomPreferencesRepositoryWorkflowState GetWorkflowStateFromManagerState(CustomPreferencesRepositoryWorkflowManagerState customPreferencesRepositoryWorkflowState)
        {
            // Disposed has no workflow counterpart and falls to the default. Callers filter it out
            // before they map.
            switch (customPreferencesRepositoryWorkflowState)
            {
                case CustomPreferencesRepositoryWorkflowManagerState.Initial:
                    return CustomPreferencesRepositoryWorkflowState.Initial;
                case CustomPreferencesRepositoryWorkflowManagerState.Inspecting:
                    return CustomPreferencesRepositoryWorkflowState.Inspecting;
                case CustomPreferencesRepositoryWorkflowManagerState.RightsAssignmentRequired:
                    return CustomPreferencesRepositoryWorkflowState.RightsAssignmentRequired;
                case CustomPreferencesRepositoryWorkflowManagerState.AssigningRights:
                    return CustomPreferencesRepositoryWorkflowState.AssigningRights;
                case CustomPreferencesRepositoryWorkflowManagerState.Valid:
                    return CustomPreferencesRepositoryWorkflowState.Valid;
                default:
                    throw new ArgumentException(string.Format("Cannot determine workflow state for unknown manager state '{0}'.", customPreferencesRepositoryWorkflowState));
            }
        }


        /// <summary>
        /// Handles the change of state in the state machine.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="stateChangedEventArgs">
        /// The <see cref="StateChangedEventArgs{TState}"/> instance containing the event data.
        /// </param>
        private void OnStateChanged(object sender, StateChangedEventArgs<CustomPreferencesRepositoryWorkflowManagerState> stateChangedEventArgs)
        {
            var previousManagerState = stateChangedEventArgs.PreviousState;
            var newManagerState = stateChangedEventArgs.NewState;
            var metadata = stateChangedEventArgs.Metadata;
            Logger.Verbose("Handling workflow manager state change from '{0}' to '{1}' by attempting to marshal state change as workflow state change.", previousManagerState, newManagerState);

            // Disposed is filtered here because GetWorkflowStateFromManagerState would throw for
            // it.
            if (newManagerState == CustomPreferencesRepositoryWorkflowManagerState.Disposed)
            {
                Logger.Verbose("Abandoning handling workflow manager state change from '{0}' to '{1}' as the change does not represent a workflow state change.", previousManagerState, newManagerState);
                return;
            }

            Logger.Verbose("Handling workflow manager state change from '{0}' to '{1}' by propagating workflow state change.", previousManagerState, newManagerState);
            // The previous state can never be Disposed, since Disposed has no outgoing
            // transitions, so mapping it is safe to call.
            var previousWorkflowState = GetWorkflowStateFromManagerState(previousManagerState);
            var newWorkflowState = GetWorkflowStateFromManagerState(newManagerState);
            Logger.Info("Custom preferences repository workflow state has changed from '{0}' to '{1}'.", previousWorkflowState, newWorkflowState);
            var newStateChangedEventArgs = new StateChangedEventArgs<CustomPreferencesRepositoryWorkflowState>(previousWorkflowState, newWorkflowState, metadata);
            // The event is raised on whichever thread called Transition. That is the same thread
            // that called Inspect or AssignRights.
            EventUtilities.SafeRaise(this, ref this.StateChanged, newStateChangedEventArgs);
        }


        /// <summary>
        /// Asserts the manager is not disposed, throwing an <see cref="ObjectDisposedException"/>
        /// if the manager is disposed.
        /// </summary>
        /// <param name="operationDescription">
        /// The description of the operation that requires this assertion.
        /// </param>
        private void AssertNotDisposed(string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, "operationDescription");
            if (this.stateMachine.State == CustomPreferencesRepositoryWorkflowManagerState.Disposed)
            {
                // This message names the manager differently from the one in the State getter.
                throw new ObjectDisposedException("Custom preferences repository Installation Workflow Manager", "Cannot " + operationDescription + " as this instance has been disposed.");
            }
        }
    }
}
