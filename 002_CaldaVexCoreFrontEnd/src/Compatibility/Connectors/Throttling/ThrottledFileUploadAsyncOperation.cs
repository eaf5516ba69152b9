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

    /// <summary>
    /// Uploads one file batch through the connector, but only after the upload policy has granted a
    /// throttle operation. That operation is ended when this async operation completes.
    /// </summary>
    internal sealed class ThrottledFileUploadAsyncOperation : AbstractAsyncOperation<ThrottledFileUploadResult>
    {
        private readonly IUntargetedThrottlePolicy fileUploadPolicy;
        private readonly IConnector connector;
        private readonly IBatchFileUploadRequest batchRequest;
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

        /// <summary>
        /// The base completion runs before the throttle slot is released. That way the policy is
        /// told only after this operation has finished.
        /// </summary>
        protected override void OnComplete()
        {
            base.OnComplete();

            // The field stays null if the policy was disposed before granting a slot, or if
            // processing never started. In both cases there is nothing to end.
            if (this.throttlePolicyOperation != null)
            {
                Logger.Verbose("Ending operation to upload file batch '{0}' to chat '{1}' on connector '{2}' as the upload has {3}.", this.batchRequest.BatchId, this.batchRequest.ChatId, this.connector, this.Promise.IsCanceled ? "been canceled" : "completed");
                // This releases the slot on both completion and cancellation. Without it the
                // policy would keep counting this batch as in flight.
                throttlePolicyOperation.EndOperation();
            }
        }

        protected async override void DoProcess()
        {
            // The promise is captured before awaiting. A different promise after the await means
            // this run has been superseded, and its result must not be delivered.
            var thisPromise = this.Promise;

            // The promise is passed so the policy can relate the granted operation to this run.
            this.throttlePolicyOperation = SafeExecutePolicyFunction(() => this.fileUploadPolicy.BeginOperation(this.batchRequest, this.connector, this.Promise));
            if (this.throttlePolicyOperation == null)
            {
                // The method returns without completing the promise. Completion is left to
                // whatever disposed the policy or cancels the operation.
                Logger.Debug("DoProcess aborting - RequestOperation failed, policy disposed"); return;
            }

            // The batch is sent only after a slot is held, which keeps concurrent uploads within
            // the policy's limits.
            var fileUploadResult = await this.connector.PostFilesBatchAsync(this.batchRequest, -1, true);

            var promise = this.Promise;
            if (thisPromise == promise)
            {
                // IsThrottled is true only for the Throttled status. Every other status, including
                // failures, is reported as not throttled.
                promise.Complete(new ThrottledFileUploadResult(fileUploadResult.Status == FileUploadRequestStatus.Throttled));
            }
        }

        /// <summary>
        /// Only ObjectDisposedException is absorbed, and in that case default (null) is returned.
        /// Any other exception from the policy propagates to the caller.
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
