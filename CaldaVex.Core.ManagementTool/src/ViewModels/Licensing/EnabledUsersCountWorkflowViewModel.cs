using System;
using System.Linq;
using System.Linq.Expressions;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// View model for UI content related to the enabled user counting workflow.
    /// </summary>
    internal sealed class EnabledUsersCountWorkflowViewModel
        : ViewModelBase
    {
        #region Private Fields

        private readonly IEnabledUsersCountWorkflowManager workflowManager;
        private readonly ILicenseConfigurationEnabledUsersCountViewModelFactory enabledUsersCountViewModelFactory;
        private ViewModelBase currentStateViewModel;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="EnabledUsersCountWorkflowViewModel"/> class.
        /// </summary>
        /// <param name="workflowManager">Object responsible for managing enabled users count workflow state and content.</param>
        /// <param name="enabledUsersCountViewModelFactory">Factory for creation of state view models within the workflow.</param>
        public EnabledUsersCountWorkflowViewModel(IEnabledUsersCountWorkflowManager workflowManager, ILicenseConfigurationEnabledUsersCountViewModelFactory enabledUsersCountViewModelFactory)
        {
            // Check parameters
            AssertionHelper.NotNull(workflowManager, "workflowManager");
            AssertionHelper.NotNull(enabledUsersCountViewModelFactory, "enabledUsersCountViewModelFactory");

            this.workflowManager = workflowManager;
            // The StateChanged handler is attached before the initial state is read.
            this.enabledUsersCountViewModelFactory = enabledUsersCountViewModelFactory;

            // Listen for events on workflow manager state
            this.workflowManager.StateChanged += WorkflowManagerOnStateChanged;

            // Attempt to get current view model given the current state
            CurrentStateViewModel = GetWorkflowStateViewModel(this.workflowManager.State);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The current state as a view model.
        /// </summary>
        public ViewModelBase CurrentStateViewModel
        {
            get { return currentStateViewModel; }
            private set
            {
                // Check no difference
                if (value == currentStateViewModel)
                {
                    // This is a reference comparison. The factory builds a new view model for each
                    // state lookup, so every state change replaces the content.
                    return;
                }

                // Update field value
                currentStateViewModel = value;

                // Raise property changed
                RaisePropertyChanged("CurrentStateViewModel");
            }
        }

        /// <summary>
        /// Unregisters the event handler to the workflow manager events.
        /// </summary>
        public void Dispose()
        {
            // Must be called to remove the subscription, because the workflow manager's event
            // holds a reference to this view model.
            workflowManager.StateChanged -= WorkflowManagerOnStateChanged;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Callback when state changes on the underlying state machine.
        /// </summary>
        /// <param name="sender">State machine sender which publishes the event.</param>
        /// <param name="stateChangedEventArgs">State change event containing old and new states.</param>
        private void WorkflowManagerOnStateChanged(object sender, StateChangedEventArgs<EnabledUsersCountWorkflowState> stateChangedEventArgs)
        {
            // Get state change data
            EnabledUsersCountWorkflowState prevState = stateChangedEventArgs.PreviousState;
            EnabledUsersCountWorkflowState currentState = stateChangedEventArgs.NewState;

            // Get the associated view model for the current state
            ViewModelBase currentStateViewModel = GetWorkflowStateViewModel(currentState);

            Logger.Verbose("Handling change of enabled users count workflow state from '{0}' to '{1}' by updating current workflow view model to '{2}'.", prevState, currentState, currentStateViewModel);

            CurrentStateViewModel = currentStateViewModel;
        }

        /// <summary>
        /// Attempts to create a view model for the given workflow state.
        /// </summary>
        /// <param name="state">State for which a view model representation is required.</param>
        /// <returns>A view model for the given workflow state.</returns>
        private ViewModelBase GetWorkflowStateViewModel(EnabledUsersCountWorkflowState state)
        {
            switch (state)
            {
                case EnabledUsersCountWorkflowState.Idle:
                    return enabledUsersCountViewModelFactory.CreateEnabledUsersCountInitialViewModel();

                case EnabledUsersCountWorkflowState.Counting:
                    return enabledUsersCountViewModelFactory.CreateEnabledUsersCountProcessingViewModel();

                case EnabledUsersCountWorkflowState.Successful:
                    // The complete view model throws unless the manager state is Successful, so
                    // this mapping must stay in step with that check.
                    return enabledUsersCountViewModelFactory.CreateEnabledUsersCountCompleteViewModel();

                default:
                    // Any state not listed here throws, both from the constructor and from the
                    // state change handler. This includes states added to the enum later.
                    throw new ArgumentException(String.Format("Cannot determine enabled users count workflow view model for unknown workflow state '{0}'.", state));
            }
        }

        #endregion
    }
}
