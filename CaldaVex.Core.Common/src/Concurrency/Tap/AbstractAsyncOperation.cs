using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Base of the asynchronous operations: a subclass does its work in <see cref="DoProcess"/> and ends it
    /// with <see cref="CompleteWithResult"/>, <see cref="CompleteWithException"/> or <see cref="Cancel"/>.
    /// The first of these wins; <see cref="OnComplete"/> then runs once, before the <see cref="Promise"/> completes.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public abstract class AbstractAsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly TaskCompletionSource<TResult> promiseSource = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly ConcurrentFlag processingFlag = new ConcurrentFlag();
        private readonly ConcurrentFlag completionFlag = new ConcurrentFlag();
        private readonly CancellationToken cancellationToken;
        private readonly TimeSpan? timeout;
        private CancellationTokenRegistration cancellationRegistration;
        private Timer timeoutTimer;

        /// <summary>
        /// Constructs a new <see cref="AbstractAsyncOperation{TResult}"/> that is only ended by itself.
        /// </summary>
        protected AbstractAsyncOperation() : this(null, CancellationToken.None)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="AbstractAsyncOperation{TResult}"/> that is cancelled when
        /// <paramref name="cancellationToken"/> is.
        /// </summary>
        /// <param name="cancellationToken">The token that cancels the operation.</param>
        protected AbstractAsyncOperation(CancellationToken cancellationToken) : this(null, cancellationToken)
        {
        }

        private protected AbstractAsyncOperation(TimeSpan? timeout, CancellationToken cancellationToken)
        {
            this.timeout = timeout;
            this.cancellationToken = cancellationToken;
        }

        /// <see cref="IAsyncOperation{TResult}.Promise"/>
        public Task<TResult> Promise => promiseSource.Task;

        /// <see cref="IAsyncOperation{TResult}.ProcessAsync"/>
        public Task<TResult> ProcessAsync()
        {
            // An operation that has already ended, for example one cancelled while it was queued, is not processed.
            if (!processingFlag.TrySet() || completionFlag.IsSet)
            {
                return Promise;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                Logger.Verbose("Cancelling operation '{0}' before processing as its cancellation token has been cancelled.", this);
                Cancel();
                return Promise;
            }

            if (cancellationToken.CanBeCanceled)
            {
                cancellationRegistration = cancellationToken.Register(() => Cancel());
            }

            // A negative timeout, such as Timeout.InfiniteTimeSpan, means the operation never times out.
            if (timeout.HasValue && timeout.Value >= TimeSpan.Zero)
            {
                timeoutTimer = new Timer(OnTimeoutElapsed, null, timeout.Value, System.Threading.Timeout.InfiniteTimeSpan);
            }

            // Cancelled from another thread meanwhile: the completion may have missed the timer and registration.
            if (completionFlag.IsSet)
            {
                timeoutTimer?.Dispose();
                cancellationRegistration.Dispose();
                return Promise;
            }

            try
            {
                DoProcess();
            }
            catch (Exception exception)
            {
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                CompleteWithException(exception);
            }

            return Promise;
        }

        /// <see cref="IAsyncOperation{TResult}.Cancel"/>
        public bool Cancel()
        {
            return Complete(() => promiseSource.TrySetCanceled());
        }

        /// <summary>
        /// Does the work of the operation; every outcome must end in one of the completion methods.
        /// </summary>
        protected abstract void DoProcess();

        /// <summary>
        /// Called once when the operation ends, whichever way, before the <see cref="Promise"/> completes.
        /// </summary>
        protected virtual void OnComplete()
        {
        }

        /// <summary>
        /// Ends the operation with a result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>True if this call ended the operation, false if it had already ended.</returns>
        protected bool CompleteWithResult(TResult result)
        {
            return Complete(() => promiseSource.TrySetResult(result));
        }

        /// <summary>
        /// Ends the operation with an exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>True if this call ended the operation, false if it had already ended.</returns>
        protected bool CompleteWithException(Exception exception)
        {
            AssertionHelper.NotNull(exception, nameof(exception));

            return Complete(() => promiseSource.TrySetException(exception));
        }

        private protected virtual void HandleTimeout()
        {
            CompleteWithException(new TimeoutException($"The operation '{this}' did not complete within its timeout of '{timeout}'."));
        }

        private void OnTimeoutElapsed(object state)
        {
            if (Promise.IsCompleted)
            {
                return;
            }

            Logger.Verbose("Handling expiry of timeout '{0}' of operation '{1}'.", timeout, this);
            HandleTimeout();
        }

        private bool Complete(Action setPromise)
        {
            if (!completionFlag.TrySet())
            {
                return false;
            }

            timeoutTimer?.Dispose();
            cancellationRegistration.Dispose();

            try
            {
                OnComplete();
            }
            finally
            {
                setPromise();
            }

            return true;
        }
    }
}
