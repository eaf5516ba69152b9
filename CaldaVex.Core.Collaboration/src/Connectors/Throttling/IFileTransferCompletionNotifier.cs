using System;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling
{
    /// <summary>
    /// Defines an interface for a file transfer completion notifier connector.
    /// </summary>
    public interface IFileTransferCompletionNotifier
    {
        /// <summary>
        /// Raised when file transfer is completed.
        /// </summary>
        event EventHandler<EventArgs> FileTransferCompleted;
    }
}
