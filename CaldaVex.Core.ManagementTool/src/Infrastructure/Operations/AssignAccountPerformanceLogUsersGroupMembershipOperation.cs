/*
 * Adds a Windows account to the local performance log users group as a conditional management
 * operation flagged as security related. ShouldExecute asks the group membership manager whether
 * the account is already a member, and DoExecute adds it through the same manager. Rollback is
 * empty, so membership granted here is left in place.
 */
namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations {
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.ManagementTool.Model;

    internal sealed class AssignAccountPerformanceLogUsersGroupMembershipOperation : AbstractConditionalManagementOperation {
        #region Fields

        private readonly ILocalGroupMembershipManager localGroupMembershipManager;

        #endregion

        #region Constructors and Destructor

        public AssignAccountPerformanceLogUsersGroupMembershipOperation(
                    ILocalGroupMembershipManager localGroupMembershipManager, 
                    IWindowsAccount windowsAccount) {
            // Both arguments are checked for null here, so Account is non-null for every later
            // call, including ToString and the error message in DoExecute.
            AssertionHelper.NotNull(localGroupMembershipManager, "localGroupMembershipManager");
            AssertionHelper.NotNull(windowsAccount, "windowsAccount");
            this.localGroupMembershipManager = localGroupMembershipManager;
            Account = windowsAccount;
        }

        #endregion

        #region Properties

        public IWindowsAccount Account {
            get;
        }

        #endregion

        #region IManagementOperation Members

        public override bool IsSecurityOperation {
            get { return true; }
        }

        public override bool ShouldExecute {
            get { 
                // A failed membership lookup is logged and treated as nothing to do. The operation
                // is then skipped instead of failing, so the account can end up without the
                // membership while no error reaches the caller.
                try {
                    return !this.localGroupMembershipManager.IsInLocalPerformanceLogUsersGroup(Account); 
                } 
                catch (LocalGroupMembershipManagementException exception) {
                    Logger.Error(
                        "Could not determine whether assigning account performance log users group membership operation should execute as determining existing membership failed. See the exception for details.",
                        exception);
                    return false;
                }
            }
        }

        #endregion

        #region Overrides of AbstractConditionalManagementOperation

        public override string ToString() {
            return string.Format(
                "[AssignAccountPerformanceLogUsersGroupMembershipOperation: Account='{0}']",
                Account);
        }

        protected override void DoExecute() {
            try {
                this.localGroupMembershipManager.AddToLocalPerformanceLogUsersGroup(Account);
            } catch (LocalGroupMembershipManagementException exception) {
                throw new ManagementOperationException(
                    "Failed to add the account '" + Account.UserName + "' to the local performance log users group. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// No undo step: the account stays in the group on rollback.
        /// </summary>
        protected override IManagementOperation GetRollbackManagementOperation() {
            return EmptyOperation.Operation;
        }

        #endregion
    }
}
