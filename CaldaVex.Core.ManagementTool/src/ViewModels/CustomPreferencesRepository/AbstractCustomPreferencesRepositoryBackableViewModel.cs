using System.Windows.Input;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    ///     Defines a base class for custom preferences repository workflow view models providing
    ///     read-only state that support backing out of the custom preferences repository setup workflow.
    /// </summary>
    internal abstract class AbstractCustomPreferencesRepositoryBackableViewModel
        : ViewModelBase
    {
        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="workflowManager">
        ///     The custom preferences repository workflow manager.
        /// </param>
        /// <param name="description">
        ///     The description of the custom preferences repository setup workflow state supported by this view model.
        /// </param>
        protected AbstractCustomPreferencesRepositoryBackableViewModel(
            ICustomPreferencesRepositoryWorkflowManager workflowManager,
            string description)
        {
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));
            // Null is rejected, but an empty description is accepted.
            AssertionHelper.NotNull(description, nameof(description));

            this.WorkflowManager = workflowManager;
            this.Description = description;
            this.BackCommand = new ViewModelRelayCommand(this.Back);
        }

        /// <summary>
        ///     Gets the description of the custom preferences repository setup workflow state supported by this view model.
        /// </summary>
        public string Description { get; }

        /// <summary>
        ///     Gets the back command.
        /// </summary>
        public ICommand BackCommand { get; }

        /// <summary>
        ///     Gets the custom preferences repository workflow manager.
        /// </summary>
        protected ICustomPreferencesRepositoryWorkflowManager WorkflowManager { get; }

        private void Back()
        {
            Logger.Verbose(
                "Handling invocation of back command by backing out of the custom preferences repository setup workflow.");

            // The manager decides which state backing out returns to; the resulting state change
            // replaces this screen.
            this.WorkflowManager.Back();
        }
    }
}
