/*
 * Produces a status text from the configuration manager state and from whether the configuration
 * has unsaved changes.
 */
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    internal interface IApplicationStatusDescriptionUtilities
    {
        string GetStatusDescription(
            ConfigurationManagerState configurationManagerState,
            bool configurationIsDirty);
    }
}
