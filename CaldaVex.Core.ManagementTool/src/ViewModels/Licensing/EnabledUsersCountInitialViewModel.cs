using System.Linq.Expressions;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;


namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// View model for UI content displayed during the Idle enabled user counting workflow states.
    /// </summary>
    internal class EnabledUsersCountInitialViewModel
        : AbstractEnabledUsersCountActionViewModel
    {
        #region Public Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="EnabledUsersCountInitialViewModel"/> class.
        /// </summary>
        /// <param name="enabledUsersCountWorkflowManager">Manager/facade for executing enabled user counting.</param>
        /// <param name="ucmaConfiguration">Read-only view of the current UCMA configuration.</param>
        public EnabledUsersCountInitialViewModel(IEnabledUsersCountWorkflowManager enabledUsersCountWorkflowManager, IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration)
            : base(enabledUsersCountWorkflowManager, ucmaConfiguration)
        {
        }
        #endregion
    }
}
