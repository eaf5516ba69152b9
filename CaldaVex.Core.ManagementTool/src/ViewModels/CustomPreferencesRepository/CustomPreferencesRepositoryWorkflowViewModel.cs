using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    /// Provides a view model for a custom preferences repository workflow.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryWorkflowViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The state management component.
        /// </summary>
        private readonly ICustomPreferencesRepositoryWorkflowManager workflowManager;

        /// <summary>
        /// A factory for view models for workflow states.
        /// </summary>
        private readonly ICustomPreferencesRepositoryViewModelFactory customPreferencesRepositoryViewModelFactory;

        /// <summary>
        /// The field for the <see cref="CurrentStateViewModel"/> property.
        /// </summary>
        private ViewModelBase currentStateViewModel;


        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPreferencesRepositoryWorkflowViewModel"/> class.
        /// </summary>
        /// <param name="workflowManager">
        /// The workflow manager.
        /// </param>
        /// <param name="customPreferencesRepositoryViewModelFactory">
        /// The factory for updating the current workflow view model.
        /// </param>
        public CustomPreferencesRepositoryWorkflowViewModel(ICustomPreferencesRepositoryWorkflowManager workflowManager, ICustomPreferencesRepositoryViewModelFactory customPreferencesRepositoryViewModelFactory)
        {
            AssertionHelper.NotNull(workflowManager, "workflowManager");
            AssertionHelper.NotNull(customPreferencesRepositoryViewModelFactory, "customPreferencesRepositoryViewModelFactory");
            this.customPreferencesRepositoryViewModelFactory = customPreferencesRepositoryViewModelFactory;

            this.workflowManager = workflowManager;
            // The handler is subscribed before the initial state is read, so a change that happens
            // in between is still delivered.
            this.workflowManager.StateChanged += WorkflowManagerOnStateChanged;
            // This sets the starting view from the manager's current state. It throws
            // ObjectDisposedException if the manager is already disposed.
            CurrentStateViewModel = GetWorkflowStateViewModel(this.workflowManager.State);
        }


        /// <summary>
        /// Gets the view model for the current custom preferences repository workflow state.
        /// </summary>
        public ViewModelBase CurrentStateViewModel
        {
            get { return this.currentStateViewModel; }

            private set
            {
                // Factory calls return new instances, so this reference check only suppresses an
                // assignment of the very same object.
                if (value == this.currentStateViewModel)
                {
                    return;
                }

                this.currentStateViewModel = value;
                this.RaisePropertyChanged("CurrentStateViewModel");
            }
        }


        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // This only unsubscribes. Disposing the workflow manager remains the job of whoever
            // owns it.
            this.workflowManager.StateChanged -= WorkflowManagerOnStateChanged;
        }


        /// <summary>
        /// Handles the change of workflow state.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="stateChangedEventArgs">
        /// A <see cref="StateChangedEventArgs{TState}"/> instance containing the event data.
        /// </param>
        private void WorkflowManagerOnStateChanged(object sender, StateChangedEventArgs<CustomPreferencesRepositoryWorkflowState> stateChangedEventArgs)
        {
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;
            // A new view model is built for every change, including a return to a state visited
            // before, so any state held by the previous one is discarded.
            var newStateViewModel = GetWorkflowStateViewModel(newState);
            Logger.Verbose("Handling change of custom preferences repository state from '{0}' to '{1}' by updating current workflow view model to '{2}'.", previousState, newState, newStateViewModel);
            this.CurrentStateViewModel = newStateViewModel;
        }


        /// <summary>
        /// Gets the view model corresponding to the specified state.
        /// </summary>
        /// <param name="state">
        /// The state to get a view model for.
        /// </param>
        /// <returns>
        /// The view model for the specified state.
        /// </returns>
        private ViewModelBase GetWorkflowStateViewModel(CustomPreferencesRepositoryWorkflowState state)
        {
            switch (state)
            {
                case CustomPreferencesRepositoryWorkflowState.Initial:
                    return this.customPreferencesRepositoryViewModelFactory.CreateCustomPreferencesRepositoryTestViewModel();

                case CustomPreferencesRepositoryWorkflowState.Inspecting:
                    return this.customPreferencesRepositoryViewModelFactory.CreateCustomPreferencesRepositoryInspectProcessingViewModel();

                case CustomPreferencesRepositoryWorkflowState.Valid:
                    return this.customPreferencesRepositoryViewModelFactory.CreateCustomPreferencesRepositoryValidViewModel();

                case CustomPreferencesRepositoryWorkflowState.AssigningRights:
                    return this.customPreferencesRepositoryViewModelFactory.CreateCustomPreferencesRepositoryAssignRightsProcessingViewModel();

                case CustomPreferencesRepositoryWorkflowState.RightsAssignmentRequired:
                    return this.customPreferencesRepositoryViewModelFactory.CreateCustomPreferencesRepositoryActionViewModel();
            }

            // States are matched by explicit cases, so a new workflow state without a case here
            // reaches this exception at run time.
            throw new ArgumentException(string.Format("Cannot determine custom preferences repository workflow view model for unknown workflow state '{0}'.", state));
        }
    }
}
