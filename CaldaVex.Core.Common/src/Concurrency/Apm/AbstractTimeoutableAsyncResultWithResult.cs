using System;
using System.Threading;

namespace CaldaVex.Core.Common.Concurrency.Apm
{
    /// <summary>
    /// An <see cref="AbstractAsyncResult"/> with a result, which completes by itself when its timeout (if any) passes after
    /// processing started: the result is then whatever <see cref="OnTimeout"/> returns and <see cref="TimedOut"/> is set.
    /// The End method is <see cref="AsyncResultHelper.EndOperationReturnResultAndDispose{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the result.</typeparam>
    public abstract class AbstractTimeoutableAsyncResultWithResult<T> : AbstractAsyncResult
    {
        private readonly TimeSpan processTimeout;
        private Timer timeoutTimer;
        private Func<T> resultGetter;
        private volatile bool timedOut;

        /// <summary>
        /// Constructs a new <see cref="AbstractTimeoutableAsyncResultWithResult{T}"/>.
        /// </summary>
        /// <param name="processTimeout">
        /// The time the operation may take once processing has started; <see cref="TimeSpan.Zero"/> (or less) for no timeout.
        /// </param>
        /// <param name="callback">Called once the operation has completed; may be null.</param>
        /// <param name="state">The state of the Begin method.</param>
        protected AbstractTimeoutableAsyncResultWithResult(TimeSpan processTimeout, AsyncCallback callback, object state)
            : base(callback, state)
        {
            this.processTimeout = processTimeout;
        }

        /// <summary>
        /// Gets a value indicating whether the operation ended because its timeout passed.
        /// </summary>
        public bool TimedOut => timedOut;

        /// <summary>
        /// Gets the result; the default value until the operation completes with one.
        /// </summary>
        public T Result => resultGetter != null ? resultGetter() : default(T);

        /// <summary>
        /// Completes the operation with a result.
        /// </summary>
        /// <param name="synchronousResult">True if the operation completed on the thread that began it.</param>
        /// <param name="result">The result.</param>
        /// <returns>True if this call completed the operation, false if it had already completed.</returns>
        protected bool Complete(bool synchronousResult, T result)
        {
            return TryComplete(synchronousResult, () => resultGetter = () => result);
        }

        /// <summary>
        /// Completes the operation with the result that <paramref name="resultGetter"/> gives when it is read.
        /// </summary>
        /// <param name="synchronousResult">True if the operation completed on the thread that began it.</param>
        /// <param name="resultGetter">Gives the result.</param>
        /// <returns>True if this call completed the operation, false if it had already completed.</returns>
        protected bool Complete(bool synchronousResult, Func<T> resultGetter)
        {
            return TryComplete(synchronousResult, () => this.resultGetter = resultGetter);
        }

        /// <summary>
        /// Completes the operation with an exception, running <paramref name="completionAction"/> if this call is the
        /// one that completes it.
        /// </summary>
        /// <param name="synchronousResult">True if the operation completed on the thread that began it.</param>
        /// <param name="completionAction">Run once, if this call completes the operation; may be null.</param>
        /// <param name="exception">The exception, which the End method throws.</param>
        /// <returns>True if this call completed the operation, false if it had already completed.</returns>
        protected bool Complete(bool synchronousResult, Action completionAction, Exception exception)
        {
            if (!Complete(synchronousResult, exception))
            {
                return false;
            }

            completionAction?.Invoke();
            return true;
        }

        /// <summary>
        /// Gives the result of an operation whose timeout passed.
        /// </summary>
        protected virtual T OnTimeout()
        {
            return default(T);
        }

        private protected override void OnStarting()
        {
            if (processTimeout > TimeSpan.Zero)
            {
                timeoutTimer = new Timer(OnTimeoutElapsed, null, processTimeout, Timeout.InfiniteTimeSpan);
            }
        }

        private protected override void OnCompleting()
        {
            timeoutTimer?.Dispose();
        }

        private void OnTimeoutElapsed(object state)
        {
            if (IsCompleted)
            {
                return;
            }

            TryComplete(false, () =>
            {
                timedOut = true;
                T timeoutResult = OnTimeout();
                resultGetter = () => timeoutResult;
            });
        }
    }
}
