/*
 * Creates the initial, processing and complete view models for the enabled users count.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    internal interface ILicenseConfigurationEnabledUsersCountViewModelFactory
    {
        ViewModelBase CreateEnabledUsersCountInitialViewModel();
        ViewModelBase CreateEnabledUsersCountProcessingViewModel();
        ViewModelBase CreateEnabledUsersCountCompleteViewModel();
    }
}
