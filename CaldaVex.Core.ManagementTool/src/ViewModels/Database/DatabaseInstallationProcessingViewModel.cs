/*
 * Carries the description text shown while an installation step is in progress. It has no
 * commands, and the text cannot change after construction.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using CaldaVex.Core.Common.Runtime;

   internal sealed class DatabaseInstallationProcessingViewModel : ViewModelBase
   {
      public DatabaseInstallationProcessingViewModel(string description)
      {
         AssertionHelper.NotNull(description, "description");

         this.Description = description;
      }

      public string Description
      {
         get;
      }
   }
}
