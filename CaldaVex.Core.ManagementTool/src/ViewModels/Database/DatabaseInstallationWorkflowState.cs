/*
 * Public workflow states without Disposed, numbered implicitly, so Initial is 0 here but 1 in the
 * manager enum.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    internal enum DatabaseInstallationWorkflowState
    {
        Initial,

        Inspecting,
        Valid,

        UpdateRequired,
        Updating,

        InstallRequired,
        Installing,

        GeneratingUpdateScript,
        GeneratingInstallScript
    }
}
