/*
 * Builds the view model shown for each step of the custom preferences repository workflow, passing
 * along the configuration, workflow manager and message service captured by the constructor. The
 * action, valid and test view models get the workflow manager, so the commands they expose act on
 * one shared workflow, while the two processing view models get only a display text. Every call
 * returns a new instance.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    /// Provides a factory for creating view models for custom preferences repositories.
    /// </summary>
    internal class CustomPreferencesRepositoryViewModelFactory : ICustomPreferencesRepositoryViewModelFactory
    {
        /// <summary>
        /// Every created view model except the processing ones receives this same instance, so they
        /// all drive and observe one workflow.
        /// </summary>
        private readonly ICustomPreferencesRepositoryWorkflowManager workflowManager;
        private readonly IMessageDisplayService messageDisplayService;
        /// <summary>
        /// Only the test view model uses this configuration.
        /// </summary>
        private readonly IReadOnlyUcmaAdaptorManagementConfiguration configuration;


        public CustomPreferencesRepositoryViewModelFactory(IReadOnlyUcmaAdaptorManagementConfiguration configuration, ICustomPreferencesRepositoryWorkflowManager workflowManager, IMessageDisplayService messageDisplayService)
        {
            // Null arguments fail here, at construction, rather than later inside a created view
            // model.
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(workflowManager, "workflowManager");
            AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");
            this.configuration = configuration;
            this.workflowManager = workflowManager;
            this.messageDisplayService = messageDisplayService;
        }


        public AbstractCustomPreferencesRepositoryBackableViewModel CreateCustomPreferencesRepositoryActionViewModel()
        {
            return new CustomPreferencesRepositoryActionViewModel(workflowManager, messageDisplayService);
        }


        public AbstractCustomPreferencesRepositoryBackableViewModel CreateCustomPreferencesRepositoryValidViewModel()
        {
            return new CustomPreferencesRepositoryValidViewModel(workflowManager);
        }


        public ViewModelBase CreateCustomPreferencesRepositoryTestViewModel()
        {
            return new CustomPreferencesRepositoryTestViewModel(configuration, workflowManager, messageDisplayService);
        }


        public ViewModelBase CreateCustomPreferencesRepositoryInspectProcessingViewModel()
        {
            // Inspecting and assigning rights share one processing view model type and differ only
            // in the text it shows.
            return new CustomPreferencesRepositoryProcessingViewModel(Properties.TextResources.CustomPreferencesRepositoryInspectProcessingText);
        }



        public ViewModelBase CreateCustomPreferencesRepositoryAssignRightsProcessingViewModel()
        {
            return new CustomPreferencesRepositoryProcessingViewModel(Properties.TextResources.CustomPreferencesRepositoryAssignRightsProcessingText);
        }
    }
}
