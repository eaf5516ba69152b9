using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    /// <summary>
    /// Tracks whether the folders of the folders model have changed since they were last sent.
    /// A flush returns the model's current folders once per change; a revert makes them pending
    /// again.
    /// </summary>
    internal sealed class FoldersDelta : IFoldersDelta
    {
        private readonly IFoldersModel foldersModel;
        private bool isFlushRequired;

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldersDelta"/> class.
        /// </summary>
        /// <param name="foldersModel">The folders model the delta reads from.</param>
        public FoldersDelta(IFoldersModel foldersModel)
        {
            AssertionHelper.NotNull(foldersModel, nameof(foldersModel));

            this.foldersModel = foldersModel;
            // The client has not been sent any folders yet.
            this.isFlushRequired = true;
            this.foldersModel.FoldersChanged += this.OnFoldersChanged;
        }

        /// <inheritdoc />
        public event EventHandler<EventArgs> DeltaChanged;

        /// <inheritdoc />
        public IEnumerable<Folder> Flush()
        {
            if (!this.isFlushRequired)
            {
                return Enumerable.Empty<Folder>();
            }

            this.isFlushRequired = false;
            var folders = this.foldersModel.Folders.ToList();
            Logger.Verbose("Flushing '{0}' folders.", folders.Count);
            return folders;
        }

        /// <inheritdoc />
        public void Revert()
        {
            this.isFlushRequired = true;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.foldersModel.FoldersChanged -= this.OnFoldersChanged;
        }

        private void OnFoldersChanged(object sender, EventArgs eventArgs)
        {
            this.isFlushRequired = true;
            this.SafeRaise(ref this.DeltaChanged, EventArgs.Empty);
        }
    }
}
