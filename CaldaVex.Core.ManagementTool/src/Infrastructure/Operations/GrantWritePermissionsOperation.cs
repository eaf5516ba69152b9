namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
    #region Using Directives

    using System.IO;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.ManagementTool.Model;
    using CaldaVex.Core.ManagementTool.Properties;

    #endregion

    /// <summary>
    /// Defines the operation to grant write permissions on an existing file or directory for a <see cref="IWindowsAccount" />.
    /// </summary>
    internal sealed class GrantWritePermissionsOperation : AbstractConditionalManagementOperation
    {
        #region Fields

        private readonly IFileUtilities fileUtilities;
        private readonly IWindowsAccount account;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="GrantWritePermissionsOperation" /> instance.
        /// </summary>
        public GrantWritePermissionsOperation(IFileUtilities fileUtilities, string path, IWindowsAccount account)
        {
            this.fileUtilities = fileUtilities;
            Path = path;
            this.account = account;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the flag which indicates whether the operation should be executed.
        /// </summary>
        public override bool ShouldExecute
        {
            get
            {
                try
                {
                    // The order matters: a missing path stops the check before its rights are
                    // read, so a path that is not there yet is skipped rather than logged as a
                    // failure. Unlike the certificate step, Local System is tested last, so its
                    // rights are still read first.
                    return fileUtilities.Exists(Path) && !fileUtilities.HasFullRightsPermissions(Path, account) && !account.IsLocalSystem;
                }
                catch (FileSystemException exception)
                {
                    Logger.Error("Could not determine whether grant write permissions operation should execute as inspection of the existing rights for account '{0}' on path '{1}' failed. See the exception for details.", exception, account, Path);
                    // An unreadable access list means the step is skipped instead of stopping the
                    // whole run; the error stays in the log.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the flag which indicates whether the operation performs a security action.
        /// </summary>
        public override bool IsSecurityOperation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        public string Path { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the text representation of the operation.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[GrantWritePermissionsOperation: Path='{0}', Account='{1}']", Path, account);
        }

        /// <summary>
        /// Gets the rollback management operation. 
        /// </summary>
        protected override IManagementOperation GetRollbackManagementOperation()
        {
            return EmptyOperation.Operation;
        }

        /// <summary>
        /// Executes the operation.
        /// </summary>
        protected override void DoExecute()
        {
            try
            {
                // Despite the class name, this grants full rights, which is also what
                // ShouldExecute tests for, so a path with only write access is still updated.
                fileUtilities.GrantFullRightsPermissions(Path, account);
                Logger.Info("Granted write permission file for user '{0}' to path '{1}'.", account, Path);
            }
            catch (FileSystemException exception)
            {
                // The message shows the resolved absolute path, while the log above and ToString
                // show the path as given.
                throw new ManagementOperationException(string.Format("Could not grant write permissions for user '{0}' to path '{1}'. See the inner exception for details.", account, System.IO.Path.GetFullPath(Path)), exception);
            }
        }

        #endregion
    }
}
