/*
 * Creates the view models for the steps of the custom preferences repository workflow. The action
 * and valid views come back as AbstractCustomPreferencesRepositoryBackableViewModel, and the test
 * view and both processing views as plain ViewModelBase.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    internal interface ICustomPreferencesRepositoryViewModelFactory
    {
        AbstractCustomPreferencesRepositoryBackableViewModel CreateCustomPreferencesRepositoryActionViewModel();
        AbstractCustomPreferencesRepositoryBackableViewModel CreateCustomPreferencesRepositoryValidViewModel();
        ViewModelBase CreateCustomPreferencesRepositoryTestViewModel();
        ViewModelBase CreateCustomPreferencesRepositoryInspectProcessingViewModel();
        ViewModelBase CreateCustomPreferencesRepositoryAssignRightsProcessingViewModel();
    }
}
