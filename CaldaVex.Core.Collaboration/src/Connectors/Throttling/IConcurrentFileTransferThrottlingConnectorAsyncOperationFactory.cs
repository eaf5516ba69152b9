using System;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling
{
    /// <summary>
    ///     Defines an interface for a concurrent file transfer throttling connector asynchronous operation factory.
    /// </summary>
    public interface IConcurrentFileTransferThrottlingConnectorAsyncOperationFactory
    {
        /// <summary>
        /// Creates the await file download response completion asynchronous operation.
        /// </summary>
        /// <param name="fileTransferResponse">The file transfer response.</param>
        /// <param name="fileTransferCompletionNotifier">The file transfer completion notifier.</param>
        /// <returns>
        /// A newly created await file download response completion asynchronous operation instance.
        /// </returns>
        [NotNull]
        IAsyncOperation<object> CreateAwaitFileDownloadResponseCompletionAsyncOperation([NotNull] FileTransferResponse fileTransferResponse, [NotNull] IFileTransferCompletionNotifier fileTransferCompletionNotifier);
    }
}
