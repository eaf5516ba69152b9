/*
 * Runs one batch file upload under an untargeted throttle policy as an asynchronous operation.
 * DoProcess first asks the policy for an operation; a rejection completes with a throttled result,
 * otherwise the connector's upload is awaited and the operation completes with a non-throttled
 * result or the thrown exception. The policy operation is kept in a field so OnComplete can end it
 * once the promise settles, whether by completion or cancellation.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using System;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;
    using System.Diagnostics;

    internal sealed class ThrottledFileUploadAsyncOperation : AbstractAsyncOperation<ThrottledFileUploadResult>
    {
        private readonly IUntargetedThrottlePolicy fileUploadPolicy;
        private readonly IConnector connector;
        private readonly IBatchFileUploadRequest batchRequest;
        /// <summary>
        /// Set by DoProcess and read by OnComplete; stays null if the policy could not supply an
        /// operation.
        /// </summary>
        private IThrottlePolicyOperation throttlePolicyOperation;
        public ThrottledFileUploadAsyncOperation(IBatchFileUploadRequest batchRequest, IConnector connector, IUntargetedThrottlePolicy fileUploadPolicy)
        {
            AssertionHelper.NotNull(batchRequest, nameof(batchRequest));
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(fileUploadPolicy, nameof(fileUploadPolicy));

            this.batchRequest = batchRequest;
            this.connector = connector;
            this.fileUploadPolicy = fileUploadPolicy;
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            // Null when the policy was disposed; a rejected operation is stored before the
            // rejection check, so it is non-null and is ended here too.
            if (this.throttlePolicyOperation != null)
            {
                Logger.Verbose("Ending operation to upload file batch '{0}' to chat '{1}' on connector '{2}' as the upload has {3}.", this.batchRequest.BatchId, this.batchRequest.ChatId, this.connector, this.Promise.IsCanceled ? "been canceled" : "completed");
                throttlePolicyOperation.EndOperation();
            }
        }

        protected async override void DoProcess()
        {
            this.throttlePolicyOperation = SafeExecutePolicyFunction(() => this.fileUploadPolicy.TryBeginOperation());
            // A null result means TryBeginOperation threw ObjectDisposedException; the method logs
            // and returns without setting a result.
            if (this.throttlePolicyOperation == null)
            {
                Logger.Debug("DoProcess aborting - RequestOperation failed, policy disposed"); return;
            }

            if (this.throttlePolicyOperation.IsRejected)
            {
                Logger.Info("Operation to upload file batch '{0}' to chat '{1}' on connector '{2}' has been throttled due to violation of '{3}'.", this.batchRequest.BatchId, this.batchRequest.ChatId, this.connector, this.fileUploadPolicy);
                // Passing true marks the result as throttled, so the connector is never called for
                // this batch.
                this.CompleteWithResult(new ThrottledFileUploadResult(true));
                return;
            }

            // The batch is sent only after a slot is held, which keeps concurrent uploads within
            // the policy's limits. Upload failures are reported by the connector's own events, so
            // only a throw from the connector fails this operation.
            try
            {
                await this.connector.UploadFilesAsync(this.batchRequest);
            }
            catch (Exception e) when (!ExceptionHelper.IsCriticalException(e))
            {
                // Non-critical exceptions from the connector fail the operation; critical ones are
                // not caught here.
                this.CompleteWithException(e);
                return;
            }

            // Already ended (cancelled meanwhile) leaves the first outcome in place.
            this.CompleteWithResult(new ThrottledFileUploadResult(false));
        }

        /// <summary>
        /// Converts an ObjectDisposedException from the policy into a null return; any other
        /// exception still propagates to the caller.
        /// </summary>
        private static IThrottlePolicyOperation SafeExecutePolicyFunction(Func<IThrottlePolicyOperation> function)
        {
            try
            {
                return function.Invoke();
            }
            catch (ObjectDisposedException)
            {
                // Policy has been terminated. Ignoring.
            }

            return default;
        }
    }

}
