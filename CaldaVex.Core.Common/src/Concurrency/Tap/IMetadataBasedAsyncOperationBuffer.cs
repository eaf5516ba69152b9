using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Runs operations in the order they were enqueued where their metadata conflicts, and side by side where it does not.
    /// </summary>
    /// <typeparam name="TMetadata">The type of the metadata.</typeparam>
    public interface IMetadataBasedAsyncOperationBuffer<TMetadata>
    {
        /// <summary>
        /// Queues an operation with its metadata and returns a task that completes with it once the buffer has run it.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="metadata">The metadata that decides which operations it must not overlap.</param>
        /// <returns>A task with the operation's result; cancelled if the operation is cancelled.</returns>
        Task<TResult> EnqueueAsync<TResult>(IAsyncOperation<TResult> operation, TMetadata metadata);

        /// <summary>
        /// Cancels the queued and the running operations.
        /// </summary>
        /// <param name="andDetach">True to let go of running operations at once, rather than when they end.</param>
        void CancelAll(bool andDetach);
    }
}
