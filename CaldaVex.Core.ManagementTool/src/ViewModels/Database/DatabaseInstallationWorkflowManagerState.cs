/*
 * Manager states with explicit values that skip some numbers. Disposed is 0, so a field left at
 * its default value reads as Disposed, not Initial.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    internal enum DatabaseInstallationWorkflowManagerState
    {
        Disposed = 0,

        Initial = 1,

        Inspecting = 2,
        Valid = 3,

        UpdateRequired = 5,
        Updating = 6,

        InstallRequired = 8,
        Installing = 9,

        GeneratingUpdateScript = 11,
        GeneratingInstallScript = 12
    }
}
