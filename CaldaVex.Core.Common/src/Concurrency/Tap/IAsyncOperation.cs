using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An operation that is processed once and whose outcome is held by its <see cref="Promise"/>.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public interface IAsyncOperation<TResult>
    {
        /// <summary>
        /// Gets the task that completes once, with the operation's result, exception or cancellation.
        /// </summary>
        Task<TResult> Promise { get; }

        /// <summary>
        /// Starts processing the operation, if it has not started yet.
        /// </summary>
        /// <returns>The <see cref="Promise"/>.</returns>
        Task<TResult> ProcessAsync();

        /// <summary>
        /// Ends the operation as cancelled, if it has not completed yet.
        /// </summary>
        /// <returns>True if this call ended the operation.</returns>
        bool Cancel();
    }
}
