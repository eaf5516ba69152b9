using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a view model for the state of the database installation workflow corresponding to
    ///     an action to update an existing database installation.
    /// </summary>
    internal sealed class UpdateDatabaseInstallationActionViewModel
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
        public UpdateDatabaseInstallationActionViewModel(
            IDatabaseInstallationWorkflowManager workflowManager,
            DatabaseCredentialsViewModel databaseCredentialsViewModel,
            IMessageDisplayService messageDisplayService)
            : base(
                workflowManager,
                databaseCredentialsViewModel,
                TextResources.DatabaseUpdateRequiredDescription,
                TextResources.DatabaseUpdateAction,
                TextResources.GenerateUpdateScriptAction,
                "update",
                "generate update script",
                TextResources.UpdateDatabasePromptTitle,
                TextResources.UpdateDatabasePromptText,
                TextResources.UpdateDatabaseErrorPromptTitle,
                TextResources.UpdateDatabaseInvalidStateErrorPromptTextTemplate,
                TextResources.UpdateDatabaseGenericErrorPromptTextTemplate,
                messageDisplayService)
        {
        }

        /// <inheritdoc />
        protected override void DoWorkflowAction(IDatabaseInstallationWorkflowManager workflowManager)
        {
            // Called by the base class for the primary action; updates the schema of the existing
            // database.
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));

            workflowManager.Update();
        }

        /// <inheritdoc />
        protected override void DoWorkflowSecondaryAction(IDatabaseInstallationWorkflowManager workflowManager)
        {
            // Called by the base class for the secondary action; writes the update script instead
            // of changing the database.
            AssertionHelper.NotNull(workflowManager, nameof(workflowManager));

            workflowManager.GenerateUpdateScript();
        }
    }
}
