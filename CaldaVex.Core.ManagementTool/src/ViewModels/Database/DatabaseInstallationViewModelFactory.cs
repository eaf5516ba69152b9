/*
 * Builds a fresh view model for each state of the database installation workflow from a fixed set
 * of dependencies captured once in the constructor. The workflow manager and the same credentials
 * view model instance go to every test and action view model it creates, so login credentials
 * entered in one state are still there in the next. The processing states share a single view
 * model type and differ only in the text they show.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a database installation view model factory that creates view models for each state of the
    ///     database installation workflow.
    /// </summary>
    internal sealed class DatabaseInstallationViewModelFactory
        : IDatabaseInstallationViewModelFactory
    {
        private readonly IDatabaseInstallationWorkflowManager workflowManager;
        private readonly IMessageDisplayService messageDisplayService;
        /// <summary>
        /// One instance is reused by all the view models this factory creates. Creating a new one
        /// per call would lose what the user has typed whenever the workflow moves between states.
        /// </summary>
        private readonly DatabaseCredentialsViewModel credentialsViewModel;
        /// <summary>
        /// Only the test view model needs this, to read the connection string when its command
        /// runs.
        /// </summary>
        private readonly IDatabaseConnectionConfiguration configuration;

        /// <summary>
        ///     Initialises the factory.
        /// </summary>
        /// <param name="configuration">
        ///     The configuration.
        /// </param>
        /// <param name="workflowManager">
        ///     The database installation workflow manager.
        /// </param>
        /// <param name="messageDisplayService">
        ///     The message display service.
        /// </param>
        /// <param name="credentialsViewModel">
        ///     The database installation login credentials input view model.
        /// </param>
        public DatabaseInstallationViewModelFactory(
            IDatabaseConnectionConfiguration configuration,
            IDatabaseInstallationWorkflowManager workflowManager,
            IMessageDisplayService messageDisplayService,
            DatabaseCredentialsViewModel credentialsViewModel)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));
            AssertionHelper.NotNull(messageDisplayService, nameof(messageDisplayService));
            AssertionHelper.NotNull(credentialsViewModel, nameof(credentialsViewModel));

            this.configuration = configuration;
            this.workflowManager = workflowManager;
            this.messageDisplayService = messageDisplayService;
            this.credentialsViewModel = credentialsViewModel;
        }

        /// <inheritdoc />
        public ViewModelBase CreateDatabaseInstallationProcessingViewModel()
        {
            // Each call returns a new instance, so the caller gets a distinct object even when the
            // same state is reached again.
            return new DatabaseInstallationProcessingViewModel(
                TextResources.DatabaseInstallationProcessingText);
        }

        /// <inheritdoc />
        public ViewModelBase CreateDatabaseUpdateProcessingViewModel()
        {
            return new DatabaseInstallationProcessingViewModel(
                TextResources.DatabaseUpdateProcessingText);
        }

        /// <inheritdoc />
        public ViewModelBase CreateDatabaseInspectProcessingViewModel()
        {
            return new DatabaseInstallationProcessingViewModel(
                TextResources.DatabaseInspectProcessingText);
        }

        /// <inheritdoc />
        public ViewModelBase CreateDatabaseInstallationValidViewModel()
        {
            // The valid state needs only the workflow manager, with no credentials or message
            // service.
            return new DatabaseInstallationValidViewModel(this.workflowManager);
        }

        /// <inheritdoc />
        public ViewModelBase CreateDatabaseTestViewModel()
        {
            // The test view model receives the configuration itself, so the connection string is
            // read at test time rather than here.
            return new DatabaseTestViewModel(
                this.configuration,
                this.workflowManager,
                this.credentialsViewModel,
                this.messageDisplayService);
        }

        /// <inheritdoc />
        public ViewModelBase CreateInstallDatabaseInstallationActionViewModel()
        {
            // The install and update action view models take identical arguments. Their
            // state-specific texts and the operation each one triggers are fixed in their own
            // constructors.
            return new InstallDatabaseInstallationActionViewModel(
                this.workflowManager,
                this.credentialsViewModel,
                this.messageDisplayService);
        }

        /// <inheritdoc />
        public ViewModelBase CreateUpdateDatabaseInstallationActionViewModel()
        {
            return new UpdateDatabaseInstallationActionViewModel(
                this.workflowManager,
                this.credentialsViewModel,
                this.messageDisplayService);
        }
    }
}
