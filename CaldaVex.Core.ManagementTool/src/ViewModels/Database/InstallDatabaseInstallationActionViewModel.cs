using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a view model for the state of the database installation workflow corresponding to
    ///     an action to create a new database installation.
    /// </summary>
    internal sealed class InstallDatabaseInstallationActionViewModel
        : AbstractDatabaseInstallationActionViewModel
    {
        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="workflowManager">
        ///     The database installation workflow manager.
        /// </param>
        /// <param name="databaseCredentialsViewModel">
        ///     The database login credentials view model.
        /// </param>
        /// <param name="messageDisplayService">
        ///     The message display service.
        /// </param>
        public InstallDatabaseInstallationActionViewModel(
            IDatabaseInstallationWorkflowManager workflowManager,
            DatabaseCredentialsViewModel databaseCredentialsViewModel,
            IMessageDisplayService messageDisplayService)
            : base(
                workflowManager,
                databaseCredentialsViewModel,
                TextResources.DatabaseInstallRequiredDescription,
                TextResources.DatabaseInstallAction,
                TextResources.GenerateInstallScriptAction,
                "install",
                "generate install script",
                TextResources.InstallDatabasePromptTitle,
                TextResources.InstallDatabasePromptText,
                TextResources.InstallDatabaseErrorPromptTitle,
                TextResources.InstallDatabaseInvalidStateErrorPromptTextTemplate,
                TextResources.InstallDatabaseGenericErrorPromptTextTemplate,
                messageDisplayService)
        {
        }

        /// <inheritdoc />
        protected override void DoWorkflowAction(IDatabaseInstallationWorkflowManager workflowManager)
        {
            // Called by the base class for the primary action; installs the schema into the
            // database.
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));

            workflowManager.Install();
        }

        /// <inheritdoc />
        protected override void DoWorkflowSecondaryAction(IDatabaseInstallationWorkflowManager workflowManager)
        {
            // Called by the base class for the secondary action; writes the install script instead
            // of changing the database.
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));

            workflowManager.GenerateInstallScript();
        }
    }
}
