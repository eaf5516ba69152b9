/*
 * Manager states for counting enabled users, with Disposed added last.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    internal enum EnabledUsersCountWorkflowManagerState
    {
        Idle,
        Counting,
        Successful,
        Disposed
    }
}
