/*
 * Drives the assign-rights step of the custom preferences repository setup. The base class
 * supplies the description and the back command, and this class adds a main action command. That
 * command asks the user for a yes/no confirmation and calls AssignRights on the shared workflow
 * manager only when the user says yes. Failures are logged and shown in an error dialog instead of
 * being propagated, except exceptions that the exception helper classes as critical.
 */
using System;
using System.Windows.Input;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    ///     Defines a view model for the state of the custom preferences repository setup workflow
    ///     that provides an action to assign rights.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryActionViewModel
        : AbstractCustomPreferencesRepositoryBackableViewModel
    {
        /// <summary>
        /// Shared by the confirmation prompt and both error paths of MainAction.
        /// </summary>
        private readonly IMessageDisplayService messageDisplayService;

        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="workflowManager">
        ///     The custom preferences repository workflow manager.
        /// </param>
        /// <param name="messageDisplayService">
        ///     The message display service.
        /// </param>
        public CustomPreferencesRepositoryActionViewModel(
            ICustomPreferencesRepositoryWorkflowManager workflowManager,
            IMessageDisplayService messageDisplayService)
            : base(workflowManager, TextResources.CustomPreferencesRepositoryAssignRightsDescription)
        {
            this.MainActionCommand = new ViewModelRelayCommand(this.MainAction);
            this.messageDisplayService = messageDisplayService;
        }

        /// <summary>
        ///     Gets the main action command.
        /// </summary>
        public ICommand MainActionCommand { get; }

        private void MainAction()
        {
            Logger.Verbose("Handling invocation of action command to assign rights by showing confirmation prompt.");
            // The answer is used right away, so nothing reaches the workflow manager until the
            // user has chosen, and declining leaves it untouched.
            var confirmed = this.messageDisplayService.ShowYesNoQuery(
                TextResources.CustomPreferencesAssignRightsPromptTitle,
                TextResources.CustomPreferencesAssignRightsPromptText);

            if (!confirmed)
            {
                Logger.Verbose(
                    "Abandoning handling action command to assign rights as the user rejected the confirmation prompt.");
                return;
            }

            try
            {
                this.WorkflowManager.AssignRights();
            }
            catch (InvalidOperationException exception)
            {
                // This handler has to come before the general one, because C# rejects a catch
                // clause that an earlier clause already covers. It picks the invalid-state
                // template so the user can tell the step was not allowed right now, rather than
                // that it failed.
                Logger.Error(
                    "Could not assign rights as the operation cannot be performed in the current state. See the exception for details.",
                    exception);
                // Formatting the exception object inserts its ToString output, which carries its
                // type, message and stack trace into the dialog text.
                var message = string.Format(
                    TextResources.CustomPreferencesRepositoryAssignRightsInvalidStateErrorPromptTextTemplate,
                    exception);

                this.messageDisplayService.ShowError(
                    TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptTitle,
                    message);
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown with a bare throw, which keeps the original
                // stack trace.
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("Failed to assign rights. See the exception for details.", exception);
                // This uses the same title as the invalid-state case but the generic failure
                // template.
                var message = string.Format(
                    TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptTextTemplate,
                    exception);

                this.messageDisplayService.ShowError(
                    TextResources.CustomPreferencesRepositoryAssignRightsErrorPromptTitle,
                    message);
            }
        }
    }
}
