using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    ///     Defines a view model for the state of the custom preferences repository setup workflow
    ///     corresponding to that the configuration is valid.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryValidViewModel
        : AbstractCustomPreferencesRepositoryBackableViewModel
    {
        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="workflowManager">
        ///     The custom preferences repository workflow manager.
        /// </param>
        public CustomPreferencesRepositoryValidViewModel(ICustomPreferencesRepositoryWorkflowManager workflowManager)
            : base(workflowManager, TextResources.CustomPreferencesRepositoryValidText)
        {
        }
    }
}
