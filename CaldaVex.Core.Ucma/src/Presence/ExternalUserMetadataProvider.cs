using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Represents a provider that can provide external user presence metadata
    /// </summary>
    internal sealed class ExternalUserMetadataProvider : IExternalUserMetadataProvider
    {
        /// <summary>
        /// The presence subscription manager.
        /// </summary>
        private readonly IPresenceSubscriptionManager presenceSubscriptionManager;

        /// <summary>
        /// The async operation buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// The factory for getting external user metadata.
        /// </summary>
        private readonly IGetExternalUsersMetadataAsyncOperationFactory getExternalUsersMetadataAsyncOperationFactory;

        /// <summary>
        /// The disposal flag to use when disposing the managed state of the object.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("ExternalUserMetadataProvider");

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalUserMetadataProvider"/> class.
        /// </summary>
        public ExternalUserMetadataProvider(
            IPresenceSubscriptionManager presenceSubscriptionManager,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IGetExternalUsersMetadataAsyncOperationFactory getExternalUsersMetadataAsyncOperationFactory)
        {
            AssertionHelper.NotNull(presenceSubscriptionManager, "presenceSubscriptionManager");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(getExternalUsersMetadataAsyncOperationFactory, "getExternalUsersMetadataAsyncOperationFactory");
            this.presenceSubscriptionManager = presenceSubscriptionManager;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.getExternalUsersMetadataAsyncOperationFactory = getExternalUsersMetadataAsyncOperationFactory;
        }

        /// <summary>
        /// Disposes the external user metadata provider.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            // Queued operations are cancelled before the subscription manager they use is
            // disposed, so none starts against a disposed manager.
            this.asyncOperationBuffer.CancelAll(true);
            // This provider disposes the subscription manager passed to its constructor, so that
            // manager must not be used again elsewhere after this call.
            this.presenceSubscriptionManager.Dispose();
        }

        /// <summary>
        /// Gets external user metadata asynchronously.
        /// </summary>
        /// <param name="externalUserIds">External user IDs to get the metadata for.</param>
        /// <param name="progress">Handler of progress to get the latest results immediately as they're resolved.</param>
        /// <returns><see cref="IncrementalOperationResult{TKey,TValue}" /> of key as the external user ID, and value <see cref="IUserMetadataUpdate" /> as the external user metadata.</returns>
        /// <exception cref="ArgumentNullException">One or more required arguments is null.</exception>
        /// <exception cref="InvalidOperationException">The async collaboration metadata provider has been disposed.</exception>
        /// <exception cref="OperationCanceledException">The task has been cancelled.</exception>
        /// <exception cref="NotInitializedException">The external user metadata provider has not been initialized.</exception>
        /// <exception cref="AggregateException">
        /// Raised if an error occurs when resolving the metadata. See the inner exceptions for details.
        /// <para><see cref="InternalServerErrorException" />: Raised if the server is in an expected state and is unable to fulfil the request, for example, due to server internal issues.</para>
        /// <para><see cref="PresencePublishSubscribeException" />: Raised if an error occurs when subscribingto presence before querying. See the inner exception for details.</para>
        /// <para><see cref="UcmaAggregateException" />: Raised if an error occurs when subscribingto presence before querying and multiple operations failed. See the inner exception for details.</para>
        /// </exception>
        public Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetExternalUserMetadataAsync(IEnumerable<string> externalUserIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progress)
        {
            AssertionHelper.NotNull(externalUserIds, "externalUserIds");
            this.disposalFlag.AssertNotDisposed("Cannot get external user metadata as the external user metadata provider has been disposed.");
            // Each call builds its own operation around the shared subscription manager; the
            // operation, not this class, decides how the users are subscribed and queried.
            IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> getMetadataAsyncOperation = this.getExternalUsersMetadataAsyncOperationFactory.CreateGetExternalUsersMetadataAsyncOperation(
                this.presenceSubscriptionManager,
                externalUserIds,
                progress);
            // Lookups run through the buffer, not directly, so Dispose can cancel any still
            // waiting, and the returned task completes when the buffer runs this operation.
            return this.asyncOperationBuffer.EnqueueAsync(getMetadataAsyncOperation);
        }
    }
}
