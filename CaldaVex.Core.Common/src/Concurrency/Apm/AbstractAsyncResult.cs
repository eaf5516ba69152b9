using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Apm
{
    /// <summary>
    /// Base of the <see cref="IAsyncResult"/> objects handed out by Begin methods. The work is started by
    /// <see cref="AsyncResultHelper.Process(AbstractAsyncResult)"/>, which runs <see cref="Process"/>; a subclass
    /// ends it with <see cref="Complete(bool)"/> or <see cref="Complete(bool, Exception)"/>. The first completion wins:
    /// it runs <see cref="OnComplete"/>, signals the wait handle and calls the callback. The End method is
    /// <see cref="AsyncResultHelper.EndOperationAndDispose"/>.
    /// </summary>
    public abstract class AbstractAsyncResult : IAsyncResult, IDisposable
    {
        private readonly object completionLock = new object();
        private readonly AsyncCallback callback;
        private readonly ConcurrentFlag completionFlag = new ConcurrentFlag();
        private ManualResetEvent waitHandle;
        private Exception exception;
        private volatile bool isCompleted;
        private volatile bool completedSynchronously;

        /// <summary>
        /// Constructs a new <see cref="AbstractAsyncResult"/>.
        /// </summary>
        /// <param name="callback">Called once the operation has completed; may be null.</param>
        /// <param name="state">The state of the Begin method.</param>
        protected AbstractAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        /// <see cref="IAsyncResult.AsyncState"/>
        public object AsyncState { get; }

        /// <see cref="IAsyncResult.AsyncWaitHandle"/>
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (completionLock)
                {
                    return waitHandle ?? (waitHandle = new ManualResetEvent(isCompleted));
                }
            }
        }

        /// <see cref="IAsyncResult.CompletedSynchronously"/>
        public bool CompletedSynchronously => completedSynchronously;

        /// <see cref="IAsyncResult.IsCompleted"/>
        public bool IsCompleted => isCompleted;

        /// <summary>
        /// Rethrows the exception the operation completed with, if any.
        /// </summary>
        public virtual void ThrowException()
        {
            if (exception != null)
            {
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        /// <summary>
        /// Releases the wait handle.
        /// </summary>
        public void Dispose()
        {
            lock (completionLock)
            {
                waitHandle?.Dispose();
                waitHandle = null;
            }
        }

        /// <summary>
        /// Does the work of the operation; every outcome must end in a completion.
        /// </summary>
        protected abstract void Process();

        /// <summary>
        /// Called once, by the completion that ends the operation, before waiters are released.
        /// </summary>
        protected virtual void OnComplete()
        {
        }

        /// <summary>
        /// Completes the operation successfully.
        /// </summary>
        /// <param name="synchronousResult">True if the operation completed on the thread that began it.</param>
        /// <returns>True if this call completed the operation, false if it had already completed.</returns>
        protected bool Complete(bool synchronousResult)
        {
            return Complete(synchronousResult, null);
        }

        /// <summary>
        /// Completes the operation with an exception, which the End method throws.
        /// </summary>
        /// <param name="synchronousResult">True if the operation completed on the thread that began it.</param>
        /// <param name="exception">The exception; null for success.</param>
        /// <returns>True if this call completed the operation, false if it had already completed.</returns>
        protected bool Complete(bool synchronousResult, Exception exception)
        {
            return TryComplete(synchronousResult, () => this.exception = exception);
        }

        private protected bool TryComplete(bool synchronousResult, Action setOutcome)
        {
            if (!completionFlag.TrySet())
            {
                return false;
            }

            setOutcome();
            completedSynchronously = synchronousResult;
            OnCompleting();

            try
            {
                OnComplete();
            }
            finally
            {
                lock (completionLock)
                {
                    isCompleted = true;
                    waitHandle?.Set();
                }

                callback?.Invoke(this);
            }

            return true;
        }

        private protected virtual void OnStarting()
        {
        }

        private protected virtual void OnCompleting()
        {
        }

        internal void Start()
        {
            OnStarting();

            try
            {
                Process();
            }
            catch (Exception processException)
            {
                if (ExceptionHelper.IsCriticalException(processException))
                {
                    throw;
                }

                Logger.Error("Completing asynchronous result '{0}' with the exception thrown while processing it. See the exception for details.", processException, this);
                Complete(true, processException);
            }
        }

        internal void WaitForCompletion()
        {
            if (!isCompleted)
            {
                AsyncWaitHandle.WaitOne();
            }
        }
    }
}
