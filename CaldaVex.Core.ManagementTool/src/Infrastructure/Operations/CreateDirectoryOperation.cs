namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
    #region Using Directives

    using System;
    using System.IO;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.ManagementTool.Model;
    using CaldaVex.Core.ManagementTool.Properties;

    #endregion

    /// <summary>
    /// Defines the operation to create a new directory.
    /// </summary>
    internal sealed class CreateDirectoryOperation : AbstractConditionalManagementOperation
    {
        #region Fields

        private readonly IFileUtilities fileUtilities;
        private readonly string directoryPath;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="CreateDirectoryOperation" /> instance.
        /// </summary>
        public CreateDirectoryOperation(IFileUtilities fileUtilities, string directoryPath)
        {
            this.fileUtilities = fileUtilities;
            this.directoryPath = directoryPath;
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
                // Existence is the only test, so a file at this path also counts as present and
                // the step is skipped.
                return !fileUtilities.Exists(directoryPath);
            }
        }

        /// <summary>
        /// Gets the flag which indicates whether the operation performs a security action.
        /// </summary>
        public override bool IsSecurityOperation
        {
            get
            {
                // Creating a folder changes no access rules, so this step is not treated as a
                // security action.
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the text representation of the operation.
        /// </summary>
        public override string ToString()
        {
            // The path is made absolute here so a relative path still shows where it resolves;
            // this call can throw on a malformed path.
            return "[CreateDirectoryOperation: DirectoryPath='" + Path.GetFullPath(directoryPath) + "']";
        }

        /// <summary>
        /// Gets the rollback management operation. 
        /// </summary>
        protected override IManagementOperation GetRollbackManagementOperation()
        {
            // A created folder is left in place when a later step fails, so there is nothing to
            // undo.
            return EmptyOperation.Operation;
        }

        /// <summary>
        /// Creates the directory.
        /// </summary>
        protected override void DoExecute()
        {
            try
            {
                fileUtilities.CreateDirectory(directoryPath);
                Logger.Info("Created directory at '{0}'.", Path.GetFullPath(directoryPath));
            }
            catch (Exception exception)
            {
                // Any failure, including unexpected ones, is wrapped so callers only need to
                // handle ManagementOperationException; the message keeps the path as given, not
                // resolved.
                throw new ManagementOperationException("Could not create directory at '" + directoryPath + "'. See the inner exception for details.", exception);
            }
        }

        #endregion
    }
}
