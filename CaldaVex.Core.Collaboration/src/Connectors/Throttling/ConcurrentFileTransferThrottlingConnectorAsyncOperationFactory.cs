/*
 * Factory that builds the operation which waits for a file transfer to finish, so the connector
 * obtains it through an interface.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling {
	public sealed class ConcurrentFileTransferThrottlingConnectorAsyncOperationFactory : IConcurrentFileTransferThrottlingConnectorAsyncOperationFactory {

		public IAsyncOperation<object> CreateAwaitFileDownloadResponseCompletionAsyncOperation(FileTransferResponse fileTransferResponse, IFileTransferCompletionNotifier fileTransferCompletionNotifier) {
			AssertionHelper.NotNull(fileTransferResponse, "fileTransferResponse");
			// Only the response is checked here; the operation's own constructor checks the
			// notifier.
			return new AwaitFileDownloadResponseCompletionAsyncOperation(fileTransferResponse, fileTransferCompletionNotifier);
		}

	}
	
}
