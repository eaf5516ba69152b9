using System.Linq.Expressions;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// Factory for creating state view models for the enabled user counting workflow within the license configuration UI.
    /// </summary>
    internal class LicenseConfigurationEnabledUsersCountViewModelFactory
        : ILicenseConfigurationEnabledUsersCountViewModelFactory
    {
        #region Private Fields

        private readonly IEnabledUsersCountWorkflowManager workflowManager;
        private readonly IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="LicenseConfigurationEnabledUsersCountViewModelFactory"/> class.
        /// </summary>
        /// <param name="workflowManager">Manager/facade for enabled user counting.</param>
        /// <param name="ucmaConfiguration">Configuration applied to view models to set user counting context.</param>
        public LicenseConfigurationEnabledUsersCountViewModelFactory(IEnabledUsersCountWorkflowManager workflowManager, IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration)
        {
            // No null checks are made here. The created view models check their own arguments, so
            // a null only surfaces when an initial or complete view model is created.
            this.workflowManager = workflowManager;
            this.ucmaConfiguration = ucmaConfiguration;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a view model for the initial enabled user counting state.
        /// </summary>
        /// <returns>A view model for the initial enabled user counting state.</returns>
        public ViewModelBase CreateEnabledUsersCountInitialViewModel()
        {
            // Each call creates a new instance. Nothing is cached, so the content reflects the
            // manager at the time of creation.
            return new EnabledUsersCountInitialViewModel(workflowManager, ucmaConfiguration);
        }

        /// <summary>
        /// Creates a view model for the processing enabled user counting state.
        /// </summary>
        /// <returns>A view model for the processing enabled user counting state.</returns>
        public ViewModelBase CreateEnabledUsersCountProcessingViewModel()
        {
            // Takes no context, because it only shows that counting is in progress.
            return new EnabledUsersCountProcessingViewModel();
        }

        /// <summary>
        /// Creates a view model for the complete enabled user counting state.
        /// </summary>
        /// <returns>A view model for the complete enabled user counting state.</returns>
        public ViewModelBase CreateEnabledUsersCountCompleteViewModel()
        {
            // Throws unless the manager is in the Successful state at the moment of the call.
            return new EnabledUsersCountCompleteViewModel(workflowManager, ucmaConfiguration);
        }

        #endregion
    }
}
