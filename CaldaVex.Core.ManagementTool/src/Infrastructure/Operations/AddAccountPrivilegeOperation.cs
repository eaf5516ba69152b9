/*
 * Grants a named privilege to a Windows account as a conditional management operation flagged as
 * security related. ShouldExecute checks the account and its current privileges through the
 * privileges manager, and DoExecute performs the grant and logs it. Rollback does nothing, so a
 * privilege granted here stays in place if a later operation fails.
 */
namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations {
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Model;

    internal sealed class AddAccountPrivilegeOperation 
        : AbstractConditionalManagementOperation {
        #region Fields

        private readonly string privilege;
        private readonly IAccountPrivilegesManager accountPrivilegesManager;

        #endregion

        #region Constructors and Destructor

        public AddAccountPrivilegeOperation(
            IAccountPrivilegesManager accountPrivilegesManager,
            IWindowsAccount account, 
            string privilege) {
            Account = account;
            this.privilege = privilege;
            this.accountPrivilegesManager = accountPrivilegesManager;
        }

        #endregion

        #region Properties

        public IWindowsAccount Account {
            get;
        }

        #endregion

        #region IManagementOperation Members

        /// <summary>
        /// Skipped for the local system account, and skipped when the account already holds the
        /// privilege, so running the operation twice grants the privilege at most once.
        /// </summary>
        public override bool ShouldExecute {
            get { return !Account.IsLocalSystem && !this.accountPrivilegesManager.HasPrivilege(this.privilege, Account); }
        }

        public override bool IsSecurityOperation {
            get { return true; }
        }

        public override string ToString() {
            return string.Format("[AddAccountPrivilegeOperation: Privilege='{0}', Account='{1}']", this.privilege, Account);
        }

        #endregion

        #region Overrides of AbstractConditionalManagementOperation

        /// <summary>
        /// No undo step: the privilege is not revoked on rollback.
        /// </summary>
        protected override IManagementOperation GetRollbackManagementOperation() {
            return EmptyOperation.Operation;
        }

        protected override void DoExecute() {
            try {
                this.accountPrivilegesManager.AddPrivilege(this.privilege, Account);
                Logger.Info("Granted privilege '{0}' to '{1}'.", this.privilege, Account);
            } catch (System.Exception exception) {
                throw new ManagementOperationException(
                    string.Format(
                        "Could not assign privilege '{0}' to account '{1}'. See the inner exception for details.", 
                        this.privilege,
                        Account),
                    exception);
            }
        }

        #endregion
    }
}
