/*
 * Shows the fixed DatabaseInstallationValidText resource as its description and offers only the
 * Back command inherited from the base class.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using CaldaVex.Core.ManagementTool.Properties;

   internal sealed class DatabaseInstallationValidViewModel : AbstractDatabaseInstallationBackableViewModel
   {
      public DatabaseInstallationValidViewModel(IDatabaseInstallationWorkflowManager workflowManager)
         : base(workflowManager, TextResources.DatabaseInstallationValidText)
      {
      }
   }
}
