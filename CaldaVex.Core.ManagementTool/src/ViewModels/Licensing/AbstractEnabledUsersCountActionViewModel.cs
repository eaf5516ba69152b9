using System;
using System.Linq.Expressions;
using System.Windows.Input;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Licensing
{
    /// <summary>
    /// Abstract view model for supporting UI actions that a user can take while counting enabled users.
    /// </summary>
    internal abstract class AbstractEnabledUsersCountActionViewModel
        : ViewModelBase
    {
        #region Private Fields

        private readonly IEnabledUsersCountWorkflowManager enabledUsersCountWorkflowManager;
        private readonly IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration;

        #endregion

        #region Protected Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="AbstractEnabledUsersCountActionViewModel"/> class.
        /// </summary>
        /// <param name="enabledUsersCountWorkflowManager">Manager/facade for executing enabled user counting.</param>
        /// <param name="ucmaConfiguration">Read-only view of the current UCMA configuration.</param>
        protected AbstractEnabledUsersCountActionViewModel(IEnabledUsersCountWorkflowManager enabledUsersCountWorkflowManager, IReadOnlyUcmaAdaptorManagementConfiguration ucmaConfiguration)
        {
            // Check parameters
            AssertionHelper.NotNull(enabledUsersCountWorkflowManager, "enabledUsersCountWorkflowManager");
            AssertionHelper.NotNull(ucmaConfiguration, "ucmaConfiguration");

            // Set fields
            this.enabledUsersCountWorkflowManager = enabledUsersCountWorkflowManager;
            this.ucmaConfiguration = ucmaConfiguration;

            // Create commands
            CountEnabledUsersCommand = new ViewModelRelayCommand(CountEnabledUsers);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Command for counting the number of users enabled on the server represented by the <see cref="IReadOnlyUcmaAdaptorManagementConfiguration"/>
        /// bound to this view model.
        /// </summary>
        public ICommand CountEnabledUsersCommand { get; private set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initiates process to view enabled users count.
        /// </summary>
        private void CountEnabledUsers()
        {
            Logger.Verbose(
                "Handling execution of count enabled users command by initiating operation to count enabled users on workflow manager '{0}' with clone of current configuration '{1}'.",
                enabledUsersCountWorkflowManager,
                ucmaConfiguration);
            // A clone is passed so the count runs against a snapshot, and edits made to the
            // configuration during counting do not reach it. The configuration must implement
            // ICloneable and return an IReadOnlyUcmaAdaptorConfiguration, or the casts throw
            // InvalidCastException.
            enabledUsersCountWorkflowManager.CountEnabledUsers((IReadOnlyUcmaAdaptorConfiguration)((ICloneable)ucmaConfiguration).Clone());
        }

        #endregion
    }
}
