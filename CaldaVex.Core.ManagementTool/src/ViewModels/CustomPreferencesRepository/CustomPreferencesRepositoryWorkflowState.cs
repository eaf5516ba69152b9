/*
 * States that the workflow manager reports through State and StateChanged.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    internal enum CustomPreferencesRepositoryWorkflowState
    {
        Initial,
        Inspecting,
        Valid,
        RightsAssignmentRequired,
        AssigningRights,
    }
}
