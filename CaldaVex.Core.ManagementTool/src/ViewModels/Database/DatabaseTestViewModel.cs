/*
 * Handles the test step of the database installation workflow. Its test command reads the
 * connection string from configuration and asks the workflow manager to inspect that database. It
 * also exposes the shared credentials view model so the view can show the login inputs on this
 * screen. An empty connection string only causes a log entry. Failures from Inspect are logged and
 * shown in an error dialog, with a separate text for invalid-state errors, while exceptions the
 * exception helper deems critical are rethrown.
 */
using System;
using System.Windows.Input;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a view model for the state of the database installation workflow
    ///     corresponding to database tests.
    /// </summary>
    internal sealed class DatabaseTestViewModel
        : ViewModelBase
    {
        private readonly IDatabaseInstallationWorkflowManager databaseInstallationWorkflowManager;
        private readonly IMessageDisplayService messageDisplayService;
        /// <summary>
        /// The connection string is read from here on every test, so the latest value is always the
        /// one used.
        /// </summary>
        private readonly IDatabaseConnectionConfiguration configuration;

        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="configuration">
        ///     The configuration.
        /// </param>
        /// <param name="databaseInstallationWorkflowManager">
        ///     The database installation workflow manager.
        /// </param>
        /// <param name="databaseCredentialsViewModel">
        ///     The database credentials view model.
        /// </param>
        /// <param name="messageDisplayService">
        ///     The message display service.
        /// </param>
        public DatabaseTestViewModel(
            IDatabaseConnectionConfiguration configuration,
            IDatabaseInstallationWorkflowManager databaseInstallationWorkflowManager,
            DatabaseCredentialsViewModel databaseCredentialsViewModel,
            IMessageDisplayService messageDisplayService)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(databaseInstallationWorkflowManager, nameof(databaseInstallationWorkflowManager));
            AssertionHelper.NotNull(databaseCredentialsViewModel, nameof(databaseCredentialsViewModel));
            AssertionHelper.NotNull(messageDisplayService, nameof(messageDisplayService));

            this.configuration = configuration;
            this.databaseInstallationWorkflowManager = databaseInstallationWorkflowManager;
            this.messageDisplayService = messageDisplayService;
            // The credentials view model is exposed for binding only. Test never reads it, so the
            // credentials are not part of the Inspect call.
            this.DatabaseCredentialsViewModel = databaseCredentialsViewModel;
            this.TestCommand = new ViewModelRelayCommand(this.Test);
        }

        /// <summary>
        ///     Gets the test command.
        /// </summary>
        public ICommand TestCommand { get; }

        /// <summary>
        ///     Gets the view model for the database login credentials inputs.
        /// </summary>
        public DatabaseCredentialsViewModel DatabaseCredentialsViewModel { get; }

        private void Test()
        {
            var connectionString = this.configuration.DatabaseConnectionString;
            // Null and empty strings both stop here, for example before the user has entered a
            // connection string. Nothing is inspected and no dialog is shown.
            if (string.IsNullOrEmpty(connectionString))
            {
                Logger.Verbose("Ignoring invocation of test command as no connection string has been supplied.");
                return;
            }

            try
            {
                Logger.Verbose("Handling invocation of test command by inspecting database.");

                this.databaseInstallationWorkflowManager.Inspect(connectionString);
            }
            catch (InvalidOperationException exception)
            {
                // This handler has to come before the general one, which would otherwise catch
                // this type first. It selects the invalid-state template so the user is told the
                // test is not available in the current state.
                Logger.Error(
                    "Could not inspect the database connection as it cannot be inspected in the current state. See the exception for details.",
                    exception);
                // The exception is formatted through its ToString output, which carries its type,
                // message and stack trace into the dialog text.
                var message =
                    string.Format(TextResources.TestDatabaseInvalidStateErrorPromptTextTemplate, exception);

                this.messageDisplayService.ShowError(TextResources.TestDatabaseErrorPromptTitle, message);
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown unchanged with a bare throw. All others become
                // an error dialog that uses the generic template.
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("Failed to inspect the database connection. See the exception for details.", exception);
                var message = string.Format(TextResources.TestDatabaseGenericErrorPromptTextTemplate, exception);

                this.messageDisplayService.ShowError(TextResources.TestDatabaseErrorPromptTitle, message);
            }
        }
    }
}
