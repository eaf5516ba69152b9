using System;
using System.IO;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling {

	/// <summary>
	/// Implementation of a connector which decorates a given connector to limit the amount of concurrent file transfer operations on the connector, beginning operations immediately where possible and rejecting them when not to limit resources consumed.
	/// </summary>
	public sealed class ConcurrentFileTransferThrottlingConnector : AbstractDecoratorConnector {

		/// <summary>
		/// Buffer that runs the waits for download completion; disposing the connector cancels
		/// everything queued in it.
		/// </summary>
		private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
		private readonly IConcurrentFileTransferThrottlingConnectorAsyncOperationFactory concurrentFileTransferThrottlingConnectorAsyncOperationFactory;

		/// <summary>
		/// Volatile so that each transfer reads the policy set most recently from any thread; each
		/// call reads it once and uses that copy throughout.
		/// </summary>
		private volatile IUntargetedThrottlePolicy fileDownloadThrottlePolicy;
		private volatile IUntargetedThrottlePolicy fileUploadThrottlePolicy;

		/// <summary>
		/// Creates a new connector with the given arguments.
		/// </summary>
		/// <param name="connector">A connector the operations of which will be throttled by this connector.</param>
		/// <param name="asyncOperationBuffer">A buffer that will be used to control the number of concurrent operations to be processed by each policy.</param>
		/// <param name="concurrentFileTransferThrottlingConnectorAsyncOperationFactory">A factory that will be used by this connector to create the operation require to throttle the connector by concurrent file transfer operations.</param>
		public ConcurrentFileTransferThrottlingConnector(IShimmableConnector connector, ISimpleAsyncOperationBuffer asyncOperationBuffer, IConcurrentFileTransferThrottlingConnectorAsyncOperationFactory concurrentFileTransferThrottlingConnectorAsyncOperationFactory) : base(connector, "Concurrent File Transfer Throttling Connector") {
			AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
			AssertionHelper.NotNull(concurrentFileTransferThrottlingConnectorAsyncOperationFactory, "concurrentFileTransferThrottlingConnectorAsyncOperationFactory");
			this.asyncOperationBuffer = asyncOperationBuffer;
			this.concurrentFileTransferThrottlingConnectorAsyncOperationFactory = concurrentFileTransferThrottlingConnectorAsyncOperationFactory;
		}

		/// <summary>
		/// The throttle policy to use to control concurrent file download operations.
		/// </summary>
		/// <remarks>
		/// This property is thread-safe when retrieving the policy. If due care is not taken when setting the size it is possible to introduce a race condition.
		/// </remarks>
		/// <value>A throttle policy limiting the number of concurrency file transfer operations that can occur in parallel at any one time.</value>
		public IUntargetedThrottlePolicy FileDownloadThrottlePolicy {
			get {
				return fileDownloadThrottlePolicy;
			}
			set {
				fileDownloadThrottlePolicy = value;
				LogPolicyChange("File Download", value);
			}
		}

		/// <summary>
		/// The throttle policy to use to control concurrent file uploa operations.
		/// </summary>
		/// <remarks>
		/// This property is thread-safe when retrieving the policy. If due care is not taken when setting the size it is possible to introduce a race condition.
		/// </remarks>
		/// <value>A throttle policy limiting the number of concurrency file transfer operations that can occur in parallel at any one time.</value>
		public IUntargetedThrottlePolicy FileUploadThrottlePolicy {
			get {
				return fileUploadThrottlePolicy;
			}
			set {
				fileUploadThrottlePolicy = value;
				LogPolicyChange("File Upload", value);
			}
		}

		public override async Task<FileTransferResponse> DownloadFileAsync(IFileId fileId, string chatId) {
			AssertNotDisposed("download file");
			// Read once so a policy swapped during the call does not change which policy this
			// operation is begun and ended against.
			var throttlePolicy = FileDownloadThrottlePolicy;
			// A null result means either no policy, or a policy that was disposed; both let the
			// transfer run without throttling.
			var throttlePolicyOperation = throttlePolicy != null ? SafeExecutePolicyFunction(throttlePolicy.TryBeginOperation) : null;
			
			if(throttlePolicyOperation == null) {
				Logger.Verbose("Allowing operation to download file '{0}' from '{1}' on connector '{2}' as no throttling policy has been configured.", fileId, chatId, Connector);
				return await base.DownloadFileAsync(fileId, chatId);
			}

			// A rejected policy operation still has to be ended so that it is not counted against
			// the limit.
			if(throttlePolicyOperation.IsRejected) {
				Logger.Info("Operation to download file '{0}' from '{1}' on connector '{2}' as the operation has violated file download throttle policy '{3}'. The throttle policy operation will be immediately ended.", fileId, chatId, Connector, throttlePolicy);
				throttlePolicyOperation.EndOperation();
				throw new OperationThrottledException(string.Format("Failed to download file '{0}' from chat '{1}' as the operation violated file download throttle policy '{2}'.", fileId, chatId, throttlePolicy), ThrottleReason.ConcurrentOperationLimitExceeded);
			}

			Logger.Verbose("Processing operation to download file '{0}' from '{1}' on connector '{2}' as the operation did not violate file download throttle policy '{3}'.", fileId, chatId, Connector, throttlePolicy);

			FileTransferResponse fileTransferResponse;

			try {
				fileTransferResponse = await base.DownloadFileAsync(fileId, chatId);
			} catch(Exception exception) {
				if(ExceptionHelper.IsCriticalException(exception)) {
					throw;
				}
				Logger.Verbose("Handling failure to download file '{0}' from '{1}' on connector '{2}' by immediately ending associated throttle policy operation and propagating exception.", fileId, chatId, Connector);
				// On failure no response exists to wait for, so the slot is released here.
				throttlePolicyOperation.EndOperation();
				throw;
			}

			Logger.Verbose("Handling retrieval of file transfer response '{0}' from operation to download file '{1}' from '{2}' on connector '{3}' by beginning awaiting for completion.", fileTransferResponse, fileId, chatId, Connector);
			// A download returns before its content is transferred, so the slot is held until the
			// caller's completion handle completes, not until this method returns.
			var adHocCompletionHandle = new FileTransferResponseAsyncCompletionHandle();
			// The caller gets a copy whose handle also completes the extra handle, which raises
			// the event that ends the throttle operation.
			var newFileTransferResponse = new FileTransferResponse(fileTransferResponse.FileId, fileTransferResponse.ChatId, fileTransferResponse.Metadata, new CompositeAsyncCompletionHandle(adHocCompletionHandle, fileTransferResponse.CompletionHandle));
			// Not awaited on purpose; the response goes back at once and the slot is released
			// later in the background.
			AwaitCompletionAndEndThrottlePolicyOperation(fileTransferResponse, adHocCompletionHandle, throttlePolicyOperation);
			return newFileTransferResponse;
		}

		public override async Task<FileTransferResponse> UploadFileAsync(string fileName, string chatId, Stream content) {
			AssertNotDisposed("upload file");
			var throttlePolicy = FileUploadThrottlePolicy;
			var throttlePolicyOperation = throttlePolicy != null ? SafeExecutePolicyFunction(throttlePolicy.TryBeginOperation) : null;

			if(throttlePolicyOperation == null) {
				Logger.Verbose("Allowing operation to upload file '{0}' from '{1}' on connector '{2}' as no throttling policy has been configured.", fileName, chatId, Connector);
				// Uploads call the wrapped connector directly, whereas downloads go through the
				// base class.
				return await Connector.UploadFileAsync(fileName, chatId, content);
			}

			if(throttlePolicyOperation.IsRejected) {
				Logger.Info("Operation to upload file '{0}' from '{1}' on connector '{2}' as the operation has violated file upload throttle policy '{3}'. The throttle policy operation will be immediately ended.", fileName, chatId, Connector, throttlePolicy);
				throttlePolicyOperation.EndOperation();
				throw new OperationThrottledException(string.Format("Failed to upload file '{0}' from chat '{1}' as the operation violated file upload throttle policy '{2}'.", fileName, chatId, throttlePolicy), ThrottleReason.ConcurrentOperationLimitExceeded);
			}

			Logger.Verbose("Processing operation to upload file '{0}' from '{1}' on connector '{2}' as the operation did not violate file upload throttle policy '{3}'.", fileName, chatId, Connector, throttlePolicy);

			// Unlike a download, an upload holds its slot only until this call finishes.
			try {
				var result = await Connector.UploadFileAsync(fileName, chatId, content);
				Logger.Verbose("Handling completion to upload file '{0}' from '{1}' on connector '{2}' by immediately ending associated throttle policy operation.", fileName, chatId, Connector);
				throttlePolicyOperation.EndOperation();
				return result;
			} catch(Exception exception) {
				// Critical exceptions are rethrown without ending the policy operation, so the
				// slot is not released on those paths.
				if(ExceptionHelper.IsCriticalException(exception)) {
					throw;
				}
				Logger.Verbose("Handling failure to upload file '{0}' from '{1}' on connector '{2}' by immediately ending associated throttle policy operation and propagating exception.", fileName, chatId, Connector);
				throttlePolicyOperation.EndOperation();
				throw;
			}
		}

		protected override void DoDispose(bool disposing) {
			if(disposing) {
				// Cancelling the pending waits ends their throttle operations through the
				// cancellation branch of the await method.
				asyncOperationBuffer.CancelAll(true);
			}
			base.DoDispose(disposing);
		}

		/// <summary>
		/// Turns a policy disposed while in use into no throttling rather than a failed transfer;
		/// other exceptions still propagate.
		/// </summary>
		private static IThrottlePolicyOperation SafeExecutePolicyFunction(Func<IThrottlePolicyOperation> function) {
			AssertionHelper.NotNull(function, "function");

			try {
				return function();
			} catch(ObjectDisposedException) {
				return null;
			}
		}

		/// <summary>
		/// Async void: exceptions other than cancellation raised after the first await are not
		/// caught here and are not returned to any caller.
		/// </summary>
		private async void AwaitCompletionAndEndThrottlePolicyOperation(FileTransferResponse fileTransferResponse, IFileTransferCompletionNotifier fileTransferCompletionNotifier, IThrottlePolicyOperation throttlePolicyOperation) {
			AssertionHelper.NotNull(fileTransferResponse, "fileTransferResponse");
			AssertionHelper.NotNull(fileTransferCompletionNotifier, "fileTransferCompletionNotifier");
			AssertionHelper.NotNull(throttlePolicyOperation, "throttlePolicyOperation");
			var asyncOperation = concurrentFileTransferThrottlingConnectorAsyncOperationFactory.CreateAwaitFileDownloadResponseCompletionAsyncOperation(fileTransferResponse, fileTransferCompletionNotifier);

			try {
				await asyncOperationBuffer.EnqueueAsync(asyncOperation);
				Logger.Verbose("Handling completion of await operation for completion of file download response '{0}' from operation to download file by completing throttle policy operation.", fileTransferResponse);
				throttlePolicyOperation.EndOperation();
			} catch(OperationCanceledException) {
				Logger.Verbose("Handling cancellation of await operation for completion of file download response '{0}' from operation to download file by completing throttle policy operation.", fileTransferResponse);
				throttlePolicyOperation.EndOperation();
			}
		}

		private void LogPolicyChange(string policyName, IThrottlePolicy newPolicy) {
			AssertionHelper.NotNull(policyName, "policyName");
			// A null policy is logged as disabled.
			Logger.Info("{0} throttling policy for connector '{1}' has been set to '{2}'.", policyName, Connector, newPolicy?.ToString() ?? "disabled");
		}
		
	}
	
}
