/*
 * Public counting states, numbered like the first three manager states.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    internal enum EnabledUsersCountWorkflowState
    {
        Idle,
        Counting,
        Successful,
    }
}
