using System;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    /// <summary>
    /// Utilities for determining the status description corresponding to the current application
    /// state.
    /// </summary>
    internal sealed class ApplicationStatusDescriptionUtilities : IApplicationStatusDescriptionUtilities
    {
        /// <summary>
        /// Gets the description for the specified configuration manager state.
        /// </summary>
        /// <param name="configurationManagerState">
        /// The configuration manager state.
        /// </param>
        /// <param name="configurationIsDirty">
        /// A value indicating whether the configuration is in a dirty state, reflecting unsaved
        /// changes.
        /// </param>
        /// <returns>
        /// The status description.
        /// </returns>
        public string GetStatusDescription(ConfigurationManagerState configurationManagerState, bool configurationIsDirty)
        {
            switch (configurationManagerState)
            {
                case ConfigurationManagerState.Initial:
                    return TextResources.AppInitialStatusDescription;
                case ConfigurationManagerState.Loading:
                    return TextResources.AppLoadingStatusDescription;
                case ConfigurationManagerState.LoadFailed:
                    return TextResources.AppLoadFailedStatusDescription;
                case ConfigurationManagerState.LoadedAndUpToDate:
                    // Only the two loaded states, up to date and pending first save, distinguish
                    // dirty from clean. Every other state ignores configurationIsDirty.
                    return configurationIsDirty ? TextResources.AppLoadedDirtyStatusDescription : TextResources.AppLoadedStatusDescription;
                case ConfigurationManagerState.LoadedAndPendingFirstSave:
                    return configurationIsDirty ? TextResources.AppPendingFirstSaveDirtyStatusDescription : TextResources.AppPendingFirstSaveStatusDescription;
                case ConfigurationManagerState.LoadedAndPendingUpdate:
                    return TextResources.AppPendingUpdateDescription;
                case ConfigurationManagerState.Inspecting:
                    return TextResources.AppInspectingStatusDescription;
                case ConfigurationManagerState.Saving:
                    return TextResources.AppSavingStatusDescription;
                default:
                    // A ConfigurationManagerState value without a case here throws rather than
                    // showing blank status text.
                    throw new ArgumentException(string.Format("Cannot determine status description for unrecognized state '{0}'.", configurationManagerState), "configurationManagerState");
            }
        }
    }
}
