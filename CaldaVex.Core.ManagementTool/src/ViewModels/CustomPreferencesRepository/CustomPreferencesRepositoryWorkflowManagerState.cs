/*
 * Manager states: the public workflow states, with Disposed added at the end.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    internal enum CustomPreferencesRepositoryWorkflowManagerState
    {
        Initial,
        Inspecting,
        Valid,
        RightsAssignmentRequired,
        AssigningRights,
        Disposed,
    }
}
