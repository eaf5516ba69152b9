/*
 * Exposes the database credential settings of the installation workflow for data binding. Each
 * property reads and writes straight through to the workflow manager, so this view model keeps no
 * copy of the values. Any other view model sharing the same manager sees the same data, and this
 * class adds only change notification on top.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using System;
   using System.Linq;
   using System.Windows.Data;

   using CaldaVex.Core.Common.Runtime;
   using CaldaVex.Core.Host.Data.Configuration;

   internal sealed class DatabaseCredentialsViewModel : ViewModelBase
   {
      private readonly IDatabaseInstallationWorkflowManager databaseInstallationWorkflowManager;
      
      public DatabaseCredentialsViewModel(IDatabaseInstallationWorkflowManager databaseInstallationWorkflowManager)
      {
         AssertionHelper.NotNull(databaseInstallationWorkflowManager, "databaseInstallationWorkflowManager");

         this.databaseInstallationWorkflowManager = databaseInstallationWorkflowManager;

         // Lists every value of DatabaseAuthenticationMethod in declaration order and is built
         // once, while the chosen value is read and written through SelectedAuthenticationMethod.
         this.AuthenticationMethods = new ListCollectionView(Enum.GetValues(typeof(DatabaseAuthenticationMethod)).Cast<DatabaseAuthenticationMethod>().ToList());
      }

      public bool IsCredentialOverrideEnabled
      {
         get
         {
            return this.databaseInstallationWorkflowManager.OverrideCredentials;
         }
         set
         {
            // Assigning the current value does nothing, so no PropertyChanged event is raised for
            // it.
            if (value == this.IsCredentialOverrideEnabled)
            {
               return;
            }

            this.databaseInstallationWorkflowManager.OverrideCredentials = value;
            this.RaisePropertyChanged("IsCredentialOverrideEnabled");
         }
      }

      public string UserName
      {
         get
         {
            return this.databaseInstallationWorkflowManager.UserName;
         }
         set
         {
            // The comparison is ordinal, so a change in letter case alone counts as a new value
            // that is written through and announced.
            if (string.Equals(this.UserName, value, StringComparison.Ordinal))
            {
               return;
            }

            this.databaseInstallationWorkflowManager.UserName = value;
            this.RaisePropertyChanged("UserName");
         }
      }

      public string Password
      {
         get
         {
            return this.databaseInstallationWorkflowManager.Password;
         }
         set
         {
            // Null and empty are different values here, so replacing a null password with an empty
            // one still writes through and raises a change.
            if (string.Equals(this.Password, value, StringComparison.Ordinal))
            {
               return;
            }

            this.databaseInstallationWorkflowManager.Password = value;
            this.RaisePropertyChanged("Password");
         }
      }

      public CollectionView AuthenticationMethods
      {
         get;
      }

      public DatabaseAuthenticationMethod SelectedAuthenticationMethod
      {
         get
         {
            return this.databaseInstallationWorkflowManager.SelectedAuthenticationMethod;
         }
         set
         {
            if (this.databaseInstallationWorkflowManager.SelectedAuthenticationMethod == value)
            {
               return;
            }

            this.databaseInstallationWorkflowManager.SelectedAuthenticationMethod = value;
            this.RaisePropertyChanged("SelectedAuthenticationMethod");
         }
      }
   }
}
