/*
 * Lifecycle states of the application view model, numbered Idle 0 to Initialized 2.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    internal enum ApplicationViewModelState
    {
        Idle = 0,
        Initializing = 1,
        Initialized = 2,
    }
}
