/*
 * Provides the base for database installation views that can step back. It stores the workflow
 * manager and description text for derived view models and exposes a BackCommand that hands
 * control back to the workflow manager.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using System.Windows.Input;

   using CaldaVex.Core.Common.Logging;
   using CaldaVex.Core.Common.Runtime;

   internal abstract class AbstractDatabaseInstallationBackableViewModel : ViewModelBase
   {
      protected AbstractDatabaseInstallationBackableViewModel(
         IDatabaseInstallationWorkflowManager workflowManager,
         string description)
      {
         AssertionHelper.NotNull(workflowManager, "workflowManager");
         AssertionHelper.NotNull(description, "description");

         this.WorkflowManager = workflowManager;
         this.Description = description;
         this.BackCommand = new ViewModelRelayCommand(Back);
      }

      public string Description
      {
         get;
      }

      public ICommand BackCommand
      {
         get;
      }

      protected IDatabaseInstallationWorkflowManager WorkflowManager
      {
         get;
      }

      /// <summary>
      /// Moving back is entirely the workflow manager's job, and this view model keeps no
      /// navigation state of its own.
      /// </summary>
      private void Back()
      {
         Logger.Verbose("Handling invocation of back command by backing out of the database installation workflow.");
         this.WorkflowManager.Back();
      }
   }
}
