/*
 * Copies a single file to a destination path, creating the destination's directory when it is
 * missing, as a conditional management operation that is not flagged as security related.
 * ShouldExecute checks only the destination through the file utilities, and DoExecute performs the
 * directory check, the copy and the logging. Rollback is empty, so a copied file or a created
 * directory is not removed.
 */
namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations {
    using System;
    using System.IO;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.ManagementTool.Model;

    internal sealed class CopyFileOperation : AbstractConditionalManagementOperation {
        private readonly IFileUtilities fileUtilities;
        private readonly string sourceFilePath;
        private readonly string destinationFilePath;

        public CopyFileOperation(
            IFileUtilities fileUtilities,
            string sourceFilePath,
            string destinationFilePath) {
            this.fileUtilities = fileUtilities;
            this.sourceFilePath = sourceFilePath;
            this.destinationFilePath = destinationFilePath;
        }

        /// <summary>
        /// An existing destination file means the operation is skipped, so it never overwrites; the
        /// source is not checked here.
        /// </summary>
        public override bool ShouldExecute {
            get { return !this.fileUtilities.Exists(this.destinationFilePath); }
        }

        public override bool IsSecurityOperation {
            get { return false; }
        }

        public override string ToString() {
            // Relative paths are shown resolved against the current working directory, so a.txt
            // run from C:\work appears as C:\work\a.txt.
            return "[CopyFileOperation: SourcePath='" + System.IO.Path.GetFullPath(this.sourceFilePath) + "', DestinationPath='" + System.IO.Path.GetFullPath(this.destinationFilePath) + "']";
        }

        protected override IManagementOperation GetRollbackManagementOperation() {
            return EmptyOperation.Operation;
        }

        protected override void DoExecute() {
            try {
                // The parent directory is created first, so a file can still be copied into a
                // folder that does not exist yet.
                var directory = Path.GetDirectoryName(this.destinationFilePath);
                if (!this.fileUtilities.Exists(directory)) {
                    Logger.Verbose(
                        "Creating directory '{0}' as part of copy operation from '{1}' to '{2}'.",
                        directory,
                        this.sourceFilePath,
                        this.destinationFilePath);
                    this.fileUtilities.CreateDirectory(directory);
                }

                this.fileUtilities.CopyFile(this.sourceFilePath, this.destinationFilePath);
                Logger.Info("Copied file from '{0}' to '{1}'.", this.sourceFilePath, this.destinationFilePath);
            } catch (Exception exception) {
                throw new ManagementOperationException(
                    "Could not copy file from '" + this.sourceFilePath + "' to '" + this.destinationFilePath + "'. See the inner exception for details.",
                    exception);
            }
        }
    }
}
