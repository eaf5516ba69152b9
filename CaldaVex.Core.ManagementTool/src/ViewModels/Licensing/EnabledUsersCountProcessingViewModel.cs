using System.Linq.Expressions;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// View model for UI content displayed while an enabled user count is in progress.
    /// </summary>
    internal sealed class EnabledUsersCountProcessingViewModel
        : ViewModelBase
    {
        #region Public Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="EnabledUsersCountProcessingViewModel"/> class.
        /// </summary>
        public EnabledUsersCountProcessingViewModel()
        {
        }
        #endregion
    }
}
