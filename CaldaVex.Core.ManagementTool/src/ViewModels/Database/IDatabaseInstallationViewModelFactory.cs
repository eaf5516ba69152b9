/*
 * Creates one view model for each database workflow screen: the install and update actions, the
 * valid and test views, and the processing views for installing, updating and inspecting.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    internal interface IDatabaseInstallationViewModelFactory
    {
        ViewModelBase CreateInstallDatabaseInstallationActionViewModel();
        ViewModelBase CreateUpdateDatabaseInstallationActionViewModel();
        ViewModelBase CreateDatabaseInstallationValidViewModel();
        ViewModelBase CreateDatabaseTestViewModel();
        ViewModelBase CreateDatabaseInstallationProcessingViewModel();
        ViewModelBase CreateDatabaseUpdateProcessingViewModel();
        ViewModelBase CreateDatabaseInspectProcessingViewModel();
    }
}
