/*
 * Drives the test step of the custom preferences repository setup. Its test command reads the
 * currently configured repository directory and hands it to the workflow manager's Inspect. If no
 * directory is set, the command does nothing beyond a verbose log entry. Any exception from
 * Inspect is logged and shown in an error dialog, apart from those the exception helper treats as
 * critical, which are rethrown.
 */
using System;
using System.Windows.Input;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    ///     Defines a view model for the state of the custom preferences repository setup workflow
    ///     corresponding to testing of the custom preferences repository directory.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryTestViewModel
        : ViewModelBase
    {
        private readonly ICustomPreferencesRepositoryWorkflowManager customPreferencesRepositoryWorkflowManager;
        private readonly IMessageDisplayService messageDisplayService;
        /// <summary>
        /// This is a read-only view of the configuration. The directory is read from it on each
        /// test rather than captured at construction, so edits made after this view model was
        /// created are still the ones tested.
        /// </summary>
        private readonly IReadOnlyUcmaAdaptorManagementConfiguration ucmaAdaptorConfiguration;

        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="ucmaAdaptorConfiguration">
        ///     The UCMA adaptor configuration.
        /// </param>
        /// <param name="customPreferencesRepositoryWorkflowManager">
        ///     The custom preferences repository workflow manager.
        /// </param>
        /// <param name="messageDisplayService">
        ///     The message display service.
        /// </param>
        public CustomPreferencesRepositoryTestViewModel(
            IReadOnlyUcmaAdaptorManagementConfiguration ucmaAdaptorConfiguration,
            ICustomPreferencesRepositoryWorkflowManager customPreferencesRepositoryWorkflowManager,
            IMessageDisplayService messageDisplayService)
        {
            AssertionHelper.NotNull(ucmaAdaptorConfiguration, nameof(ucmaAdaptorConfiguration));
            AssertionHelper.NotNull(customPreferencesRepositoryWorkflowManager, nameof(customPreferencesRepositoryWorkflowManager));
            AssertionHelper.NotNull(messageDisplayService, nameof(messageDisplayService));

            this.ucmaAdaptorConfiguration = ucmaAdaptorConfiguration;
            this.customPreferencesRepositoryWorkflowManager = customPreferencesRepositoryWorkflowManager;
            this.messageDisplayService = messageDisplayService;
            this.TestCommand = new ViewModelRelayCommand(this.Test);
        }

        /// <summary>
        ///     Gets the test command.
        /// </summary>
        public ICommand TestCommand { get; }

        private void Test()
        {
            var customPreferencesRepositoryDirectory =
                this.ucmaAdaptorConfiguration.CustomPreferencesRepositoryDirectory;
            // IsNullOrEmpty covers both a directory that was never set and one the user has
            // cleared. A whitespace-only path is not caught here and goes on to Inspect.
            if (string.IsNullOrEmpty(customPreferencesRepositoryDirectory))
            {
                Logger.Verbose("Ignoring invocation of test command as no custom preferences directory has been supplied.");
                return;
            }

            try
            {
                Logger.Verbose(
                    "Handling invocation of test command by testing connection to '{0}'.",
                    customPreferencesRepositoryDirectory);

                // The directory string is passed exactly as read above, with no trimming or
                // existence check in this class.
                this.customPreferencesRepositoryWorkflowManager.Inspect(customPreferencesRepositoryDirectory);
            }
            catch (InvalidOperationException exception)
            {
                // This handler is listed before the general one because C# rejects a catch clause
                // that an earlier clause already covers. Both paths end with the same title and
                // template and differ only in the logged text.
                Logger.Error(
                    "Could not inspect the custom preferences directory as it cannot be inspected in the current state. See the exception for details.",
                    exception);

                // Formatting the exception object inserts its ToString output, which includes the
                // type, the message and the stack trace.
                var message =
                    string.Format(TextResources.TestCustomPreferencesRepositoryErrorPromptTextTemplate, exception);

                this.messageDisplayService.ShowError(TextResources.TestCustomPreferencesRepositoryErrorPromptTitle, message);
            }
            catch (Exception exception)
            {
                // Exceptions the helper classes as critical are rethrown with a bare throw, which
                // keeps their stack trace, instead of being turned into a dialog.
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("Failed to test the custom preferences directory for access rights. See the exception for details.", exception);

                var message = string.Format(TextResources.TestCustomPreferencesRepositoryErrorPromptTextTemplate, exception);

                this.messageDisplayService.ShowError(TextResources.TestCustomPreferencesRepositoryErrorPromptTitle, message);
            }
        }
    }
}
