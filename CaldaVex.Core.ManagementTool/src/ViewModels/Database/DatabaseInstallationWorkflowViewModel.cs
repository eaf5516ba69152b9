/*
 * Keeps CurrentStateViewModel in step with the database installation workflow manager's state. The
 * constructor picks the view model for the manager's current state and subscribes to StateChanged.
 * Each later change builds a view model for the new state through the factory and publishes it
 * with a property-changed notification for the view to bind to. Dispose detaches the handler;
 * until it is called, the manager keeps a reference to this object and keeps replacing its current
 * view model.
 */
using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a view model for the database installation workflow.
    /// </summary>
    internal sealed class DatabaseInstallationWorkflowViewModel
        : ViewModelBase, IDisposable
    {
        private readonly IDatabaseInstallationWorkflowManager workflowManager;
        private readonly IDatabaseInstallationViewModelFactory databaseInstallationViewModelFactory;
        /// <summary>
        /// This backing field is written only by the private setter, so every real change raises a
        /// notification.
        /// </summary>
        private ViewModelBase currentStateViewModel;

        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="workflowManager">
        ///     The database installation workflow manager.
        /// </param>
        /// <param name="databaseInstallationViewModelFactory">
        ///     The database installation view model factory.
        /// </param>
        public DatabaseInstallationWorkflowViewModel(
            IDatabaseInstallationWorkflowManager workflowManager,
            IDatabaseInstallationViewModelFactory databaseInstallationViewModelFactory)
        {
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));
            AssertionHelper.NotNull(
                databaseInstallationViewModelFactory,
                nameof(databaseInstallationViewModelFactory));

            this.databaseInstallationViewModelFactory = databaseInstallationViewModelFactory;
            this.workflowManager = workflowManager;
            // The handler is attached before the initial state is read. A change that happens
            // between the two steps is therefore still delivered rather than lost.
            this.workflowManager.StateChanged += this.WorkflowManagerOnStateChanged;
            this.CurrentStateViewModel = this.GetWorkflowStateViewModel(this.workflowManager.State);
        }

        /// <summary>
        ///     Gets the view model for the current state of the workflow.
        /// </summary>
        public ViewModelBase CurrentStateViewModel
        {
            get => this.currentStateViewModel;
            private set
            {
                // The comparison is by reference only. With a factory that builds a new instance
                // per call, a repeated state still swaps in a new view model and raises a
                // notification.
                if (ReferenceEquals(value, this.currentStateViewModel))
                {
                    return;
                }

                this.currentStateViewModel = value;
                this.RaisePropertyChanged(nameof(this.CurrentStateViewModel));
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Detaches the handler added in the constructor. Without this, the manager keeps
            // referencing this view model and keeps driving its state.
            this.workflowManager.StateChanged -= this.WorkflowManagerOnStateChanged;
        }

        private void WorkflowManagerOnStateChanged(
            object sender,
            StateChangedEventArgs<DatabaseInstallationWorkflowState> stateChangedEventArgs)
        {
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;
            // The view model is built before logging so that the log entry can name it alongside
            // the old and new states.
            var viewModel = this.GetWorkflowStateViewModel(newState);

            Logger.Verbose(
                "Handling change of database installation state from '{0}' to '{1}' by updating current workflow view model to '{2}'.",
                previousState,
                newState,
                viewModel);

            this.CurrentStateViewModel = viewModel;
        }

        private ViewModelBase GetWorkflowStateViewModel(DatabaseInstallationWorkflowState state)
        {
            // Maps each workflow state to its view model. Two pairs share a screen:
            // GeneratingUpdateScript maps to the same update action view model as UpdateRequired,
            // and GeneratingInstallScript maps to the same install action view model as
            // InstallRequired.
            switch (state)
            {
                case DatabaseInstallationWorkflowState.Initial:
                    return this.databaseInstallationViewModelFactory.CreateDatabaseTestViewModel();

                case DatabaseInstallationWorkflowState.Inspecting:
                    return this.databaseInstallationViewModelFactory.CreateDatabaseInspectProcessingViewModel();

                case DatabaseInstallationWorkflowState.Valid:
                    return this.databaseInstallationViewModelFactory.CreateDatabaseInstallationValidViewModel();

                case DatabaseInstallationWorkflowState.Installing:
                    return this.databaseInstallationViewModelFactory.CreateDatabaseInstallationProcessingViewModel();

                case DatabaseInstallationWorkflowState.UpdateRequired:
                case DatabaseInstallationWorkflowState.GeneratingUpdateScript:
                    return this.databaseInstallationViewModelFactory.CreateUpdateDatabaseInstallationActionViewModel();

                case DatabaseInstallationWorkflowState.Updating:
                    return this.databaseInstallationViewModelFactory.CreateDatabaseUpdateProcessingViewModel();

                case DatabaseInstallationWorkflowState.InstallRequired:
                case DatabaseInstallationWorkflowState.GeneratingInstallScript:
                    return this.databaseInstallationViewModelFactory.CreateInstallDatabaseInstallationActionViewModel();

                // Any value outside the listed states, such as an integer cast to the enum,
                // throws. When this is reached from the constructor, construction itself fails.
                default:
                    throw new ArgumentException(
                        $"Cannot determine database installation workflow view model for unknown workflow state '{state}'.");
            }
        }
    }
}
