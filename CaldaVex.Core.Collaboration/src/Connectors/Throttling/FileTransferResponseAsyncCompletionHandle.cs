/*
 * Completion handle that also exposes its completion as an event. When the base reports
 * completion, OnCompleted raises FileTransferCompleted through SafeRaise.
 */
using System;

using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling {

	internal sealed class FileTransferResponseAsyncCompletionHandle : AsyncCompletionHandle, IFileTransferCompletionNotifier {

		public event EventHandler<EventArgs> FileTransferCompleted;

		protected override void OnCompleted() {
			this.SafeRaise(ref FileTransferCompleted, EventArgs.Empty);
		}

	}

}
