using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Runs the operations handed to it in the order they were enqueued, as many at a time as the buffer allows.
    /// </summary>
    public interface ISimpleAsyncOperationBuffer
    {
        /// <summary>
        /// Queues an operation and returns a task that completes with it once the buffer has run it.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns>A task with the operation's result; cancelled if the operation is cancelled.</returns>
        Task<TResult> EnqueueAsync<TResult>(IAsyncOperation<TResult> operation);

        /// <summary>
        /// Cancels the queued and the running operations.
        /// </summary>
        /// <param name="andDetach">True to let go of running operations at once, rather than when they end.</param>
        void CancelAll(bool andDetach);
    }
}
