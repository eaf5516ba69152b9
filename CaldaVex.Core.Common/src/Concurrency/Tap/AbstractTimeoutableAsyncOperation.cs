using System;
using System.Threading;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An <see cref="AbstractAsyncOperation{TResult}"/> whose processing is ended by <see cref="OnTimeout"/> when it
    /// has not completed within its timeout, counted from <see cref="AbstractAsyncOperation{TResult}.ProcessAsync"/>.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public abstract class AbstractTimeoutableAsyncOperation<TResult> : AbstractAsyncOperation<TResult>, ITimeoutableAsyncOperation<TResult>
    {
        /// <summary>
        /// Constructs a new <see cref="AbstractTimeoutableAsyncOperation{TResult}"/>.
        /// </summary>
        /// <param name="timeout">The time the operation may take once processing has started.</param>
        protected AbstractTimeoutableAsyncOperation(TimeSpan timeout) : base(timeout, CancellationToken.None)
        {
        }

        /// <summary>
        /// Called when the timeout expires before the operation completed; ends the operation with a
        /// <see cref="TimeoutException"/>.
        /// </summary>
        protected virtual void OnTimeout()
        {
            CompleteWithException(new TimeoutException($"The operation '{this}' did not complete within its timeout."));
        }

        private protected override void HandleTimeout()
        {
            OnTimeout();
        }
    }
}
