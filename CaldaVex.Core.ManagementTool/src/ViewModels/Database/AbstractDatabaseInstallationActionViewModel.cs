/*
 * Provides the shared base for database installation steps that offer a main and a secondary
 * action. The constructor turns the workflow manager's required operations into display strings
 * for DetailsList and wires both commands. Derived classes supply the actual work through
 * DoWorkflowAction and DoWorkflowSecondaryAction. The main command asks the user for confirmation
 * first, while the secondary one does not. Both commands turn invalid-state failures and other
 * non-critical failures into an error prompt instead of letting them escape the command.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using System;
   using System.Collections.ObjectModel;
   using System.Linq;
   using System.Windows;
   using System.Windows.Input;

   using CaldaVex.Core.Common.Logging;
   using CaldaVex.Core.Common.Runtime;

   internal abstract class AbstractDatabaseInstallationActionViewModel : AbstractDatabaseInstallationBackableViewModel
   {
      /// <summary>
      /// These texts are used only for log messages (the two operation descriptions) and for the
      /// confirmation and error prompts, and all are checked for null in the constructor.
      /// </summary>
      private readonly string operationDescription;
      private readonly string secondaryOperationDescription;
      private readonly string confirmationPromptTitle;
      private readonly string confirmationPromptText;
      private readonly string errorPromptTitle;
      /// <summary>
      /// Both templates are formatted with the caught exception as argument {0}, so they receive
      /// its ToString text, which includes the exception type, message and stack trace.
      /// </summary>
      private readonly string invalidStateErrorPromptTextTemplate;
      private readonly string genericErrorPromptTextTemplate;

      private readonly IMessageDisplayService messageDisplayService;

      protected AbstractDatabaseInstallationActionViewModel(
         IDatabaseInstallationWorkflowManager workflowManager,
         DatabaseCredentialsViewModel databaseCredentialsViewModel,
         string description,
         string installUpdateButtonDescription,
         string generateInstallUpdateScriptButtonDescription,
         string operationDescription,
         string secondaryOperationDescription,
         string confirmationPromptTitle,
         string confirmationPromptText,
         string errorPromptTitle,
         string invalidStateErrorPromptTextTemplate,
         string genericErrorPromptTextTemplate,
         IMessageDisplayService messageDisplayService)
         : base(workflowManager, description)
      {
         // workflowManager and description are checked by the base constructor, which runs before
         // this body.
         AssertionHelper.NotNull(databaseCredentialsViewModel, "databaseCredentialsViewModel");
         AssertionHelper.NotNull(installUpdateButtonDescription, "installUpdateButtonDescription");
         AssertionHelper.NotNull(generateInstallUpdateScriptButtonDescription, "generateInstallUpdateScriptButtonDescription");
         AssertionHelper.NotNull(operationDescription, "operationDescription");
         AssertionHelper.NotNull(secondaryOperationDescription, "secondaryOperationDescription");
         AssertionHelper.NotNull(confirmationPromptTitle, "confirmationPromptTitle");
         AssertionHelper.NotNull(confirmationPromptText, "confirmationPromptText");
         AssertionHelper.NotNull(errorPromptTitle, "errorPromptTitle");
         AssertionHelper.NotNull(invalidStateErrorPromptTextTemplate, "invalidStateErrorPromptTextTemplate");
         AssertionHelper.NotNull(genericErrorPromptTextTemplate, "genericErrorPromptTextTemplate");
         AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");

         // The list is built once from the operations required at construction time, which works
         // because the base constructor has already set WorkflowManager. An operation type that
         // GetDescriptionText does not recognise throws ArgumentException out of this constructor.
         this.DetailsList = new ObservableCollection<string>(this.WorkflowManager.RequiredInstallationOperations.Select(GetDescriptionText));
         this.DatabaseCredentialsViewModel = databaseCredentialsViewModel;
         this.InstallUpdateButtonDescription = installUpdateButtonDescription;
         this.GenerateInstallScriptButtonDescription = generateInstallUpdateScriptButtonDescription;
         this.MainActionCommand = new ViewModelRelayCommand(MainAction);
         this.SecondaryActionCommand = new ViewModelRelayCommand(SecondaryAction);

         this.messageDisplayService = messageDisplayService;
         this.secondaryOperationDescription = secondaryOperationDescription;
         this.operationDescription = operationDescription;
         this.confirmationPromptText = confirmationPromptText;
         this.confirmationPromptTitle = confirmationPromptTitle;
         this.errorPromptTitle = errorPromptTitle;
         this.invalidStateErrorPromptTextTemplate = invalidStateErrorPromptTextTemplate;
         this.genericErrorPromptTextTemplate = genericErrorPromptTextTemplate;
      }

      public DatabaseCredentialsViewModel DatabaseCredentialsViewModel
      {
         get;
      }

      public ObservableCollection<string> DetailsList
      {
         get;
      }

      public string InstallUpdateButtonDescription
      {
         get;
      }

      public string GenerateInstallScriptButtonDescription
      {
         get;
      }

      public ICommand MainActionCommand
      {
         get;
      }

      public ICommand SecondaryActionCommand
      {
         get;
      }

      /// <summary>
      /// MainAction calls this only after the user confirms. Throwing InvalidOperationException
      /// selects the invalid-state error text, and other non-critical exceptions select the generic
      /// text.
      /// </summary>
      protected abstract void DoWorkflowAction(IDatabaseInstallationWorkflowManager workflowManager);

      /// <summary>
      /// SecondaryAction calls this without any confirmation prompt, and exceptions are handled the
      /// same way as for the main action.
      /// </summary>
      protected abstract void DoWorkflowSecondaryAction(IDatabaseInstallationWorkflowManager workflowManager);

      private static string GetDescriptionText(IDatabaseInstallationOperationDescription databaseInstallationOperationDescription)
      {
         AssertionHelper.NotNull(databaseInstallationOperationDescription, "databaseInstallationOperationDescription");

         // Matches on the runtime type, and only migration descriptions carry data. Their
         // TargetMigrationId fills placeholder {0} of the update template, while create and
         // install map to fixed resource texts.
         switch (databaseInstallationOperationDescription)
         {
            case CreateDatabaseOperationDescription _:
               return Properties.TextResources.CreateDatabaseOperationDescription;

            case InstallDatabaseOperationDescription _:
               return Properties.TextResources.InstallDatabaseOperationDescription;

            case MigrateDatabaseSchemaOperationDescription migrateDatabaseSchemaOperationDescription:
               return string.Format(Properties.TextResources.UpdateDatabaseOperationDescriptionTemplate, migrateDatabaseSchemaOperationDescription.TargetMigrationId);

            default:
               throw new ArgumentException(string.Format("Cannot determine description text for unknown description '{0}'.", databaseInstallationOperationDescription));
         }
      }

      /// <summary>
      /// Flow: log, ask a yes/no query, run the derived action, and report failures through the
      /// message service rather than throwing.
      /// </summary>
      private void MainAction()
      {
         Logger.Verbose("Handling invocation of action command to {0} database by showing confirmation prompt.", this.operationDescription);

         var confirmed = this.messageDisplayService.ShowYesNoQuery(this.confirmationPromptTitle, this.confirmationPromptText);
         // A No answer returns without calling into the workflow at all.
         if (!confirmed)
         {
            Logger.Verbose("Abandoning handling action command to {0} database as the user rejected the confirmation prompt.", this.operationDescription);
            return;
         }

         try
         {
            DoWorkflowAction(this.WorkflowManager);
         }
         catch (InvalidOperationException ioe)
         {
            // This catch must stay ahead of the general Exception catch, or invalid-state failures
            // would be shown with the generic message.
            Logger.Error(
               "Could not {0} database as the operation cannot be performed in the current state. See the exception for details.",
               ioe,
               this.operationDescription);

            var messageText = string.Format(this.invalidStateErrorPromptTextTemplate, ioe);
            this.messageDisplayService.ShowError(this.errorPromptTitle, messageText);
         }
         catch (Exception e)
         {
            // Exceptions judged critical by IsCriticalException are rethrown without logging.
            // Everything else is logged and shown to the user, so it does not propagate out of the
            // command.
            if (e.IsCriticalException())
            {
               throw;
            }

            Logger.Error("Failed to {0} the database. See the exception for details.", e, this.operationDescription);

            string messageText = string.Format(this.genericErrorPromptTextTemplate, e);
            this.messageDisplayService.ShowError(this.errorPromptTitle, messageText);
         }
      }

      /// <summary>
      /// Uses the same error handling as MainAction but no confirmation query, so the secondary
      /// workflow step runs as soon as the command is invoked.
      /// </summary>
      private void SecondaryAction()
      {
         Logger.Verbose("Handling invocation of action command to {0} database by showing confirmation prompt.", this.secondaryOperationDescription);

         try
         {
            DoWorkflowSecondaryAction(this.WorkflowManager);
         }
         catch (InvalidOperationException ioe)
         {
            Logger.Error(
               "Could not {0} database as the operation cannot be performed in the current state. See the exception for details.",
               ioe,
               this.secondaryOperationDescription);

            var messageText = string.Format(this.invalidStateErrorPromptTextTemplate, ioe);
            this.messageDisplayService.ShowError(this.errorPromptTitle, messageText);
         }
         catch (Exception e)
         {
            if (e.IsCriticalException())
            {
               throw;
            }

            Logger.Error("Failed to {0} the database. See the exception for details.", e, this.secondaryOperationDescription);

            string messageText = string.Format(this.genericErrorPromptTextTemplate, e);
            this.messageDisplayService.ShowError(this.errorPromptTitle, messageText);
         }
      }
   }
}
