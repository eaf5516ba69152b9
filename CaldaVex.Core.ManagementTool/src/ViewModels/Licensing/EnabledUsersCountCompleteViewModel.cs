using System;
using System.Linq;
using System.Linq.Expressions;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// View model for UI content displayed after an attempted enabled user count has been completed.
    /// </summary>
    internal sealed class EnabledUsersCountCompleteViewModel
        : EnabledUsersCountInitialViewModel
    {
        #region Private Fields

        private readonly int countEnabledUsersResult;

        #endregion

        #region Public Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="EnabledUsersCountCompleteViewModel"/> class.
        /// </summary>
        /// <param name="enabledUsersCountWorkflowManager">Manager/facade for executing enabled user counting.</param>
        /// <param name="ucmaConfiguration">Read-only view of the current UCMA configuration.</param>
        public EnabledUsersCountCompleteViewModel(IEnabledUsersCountWorkflowManager enabledUsersCountWorkflowManager, IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration)
            : base(enabledUsersCountWorkflowManager, ucmaConfiguration)
        {
            // Check parameters
            AssertionHelper.NotNull(enabledUsersCountWorkflowManager, "enabledUsersCountWorkflowManager");
            AssertionHelper.NotNull(ucmaConfiguration, "ucmaConfiguration");

            // Construction in any state other than Successful throws, because only a successful
            // count gives a usable EnabledUsersCount.
            if (enabledUsersCountWorkflowManager.State != EnabledUsersCountWorkflowState.Successful)
            {
                throw new ArgumentException(String.Format("Cannot initialize this instance as the state of the given workflow manager '{0}' does not represent a completed count.", enabledUsersCountWorkflowManager.State));
            }

            // Make a copy of the current enabled users count result
            countEnabledUsersResult = enabledUsersCountWorkflowManager.EnabledUsersCount;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Text of the determined enabled user count to display on the UI.
        /// </summary>
        public string EnabledUsersText
        {
            // Uses the count copied at construction, so a later count does not change this text.
            // The number is prepended to the resource with no separator: 42 followed by " users
            // enabled" gives "42 users enabled". Any space must therefore be in the resource.
            get { return String.Concat(countEnabledUsersResult, TextResources.EnabledUsersCountCompleteText); }
        }

        #endregion
    }
}
