/*
 * Async operation that stays pending until a file transfer completion notifier raises its event,
 * then completes with a null result. It subscribes in the constructor and unsubscribes in
 * OnComplete, so the handler is attached for the whole life of the operation and detached once it
 * finishes. DoProcess itself only logs, leaving completion entirely to the event.
 */
using System;

using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling {
	internal sealed class AwaitFileDownloadResponseCompletionAsyncOperation : AbstractAsyncOperation<object> {

		/// <summary>
		/// Kept only for log messages.
		/// </summary>
		private readonly FileTransferResponse fileTransferResponse;
		private readonly IFileTransferCompletionNotifier fileTransferCompletionNotifier;

		public AwaitFileDownloadResponseCompletionAsyncOperation(FileTransferResponse fileTransferResponse, IFileTransferCompletionNotifier fileTransferCompletionNotifier) {
			AssertionHelper.NotNull(fileTransferResponse, "fileTransferResponse");
			AssertionHelper.NotNull(fileTransferCompletionNotifier, "fileTransferCompletionNotifier");
			this.fileTransferResponse = fileTransferResponse;
			this.fileTransferCompletionNotifier = fileTransferCompletionNotifier;
			fileTransferCompletionNotifier.FileTransferCompleted += OnFileTransferCompleted;
		}

		protected override void OnComplete() {
			// Removing the handler drops the notifier's reference to this operation once it has
			// completed.
			fileTransferCompletionNotifier.FileTransferCompleted -= OnFileTransferCompleted;
		}

		protected override void DoProcess() {
			Logger.Verbose("Beginning processing of operation to await completion of file transfer response '{0}'.", fileTransferResponse);
			// The subscription starts at construction, so a completion raised before the buffer
			// begins processing has already completed this operation, and the buffer finds it
			// completed when it starts it.
		}

		private void OnFileTransferCompleted(object sender, EventArgs eventArgs) {
			Logger.Verbose("Handling completion of file transfer response '{0}' by declaring this instance as completed.", fileTransferResponse);
			// The null result carries no data; completing is the only signal the caller needs.
			CompleteWithResult(null);
		}

	}

}
