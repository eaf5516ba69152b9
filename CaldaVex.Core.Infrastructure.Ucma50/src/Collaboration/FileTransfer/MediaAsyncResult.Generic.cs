/*
 * Tracks one asynchronous media operation whose failure is recorded as an exception of type TEx.
 * Complete moves the state from Pending through Completing to Completed exactly once, stores the
 * exception, sets the wait event if it exists, and then runs MakeCallback inline or on a
 * thread-pool thread. MakeCallback calls the CompleteCore hook and then the user callback, going
 * through the work item queue when one is set. Callers can block in WaitForCompletion and then
 * call ThrowIfFailed to rethrow the stored exception.
 */
using System;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal class MediaAsyncResult<TEx> : MediaAsyncResultBase
       where TEx : Exception
    {
        /// <summary>
        /// Holds an AsyncResultState value as an int so that Interlocked and VolatileRead can act
        /// on it.
        /// </summary>
        private int m_completionState;
        private AsyncCallback m_externalCallback;
        private readonly object m_externalState;
        /// <summary>
        /// Made in the constructor when no callback is given, otherwise on the first
        /// AsyncWaitHandle read.
        /// </summary>
        private ManualResetEvent m_completedWaitHandle;
        private readonly object m_syncRoot;
        private TEx m_exception;
        private readonly bool m_callbackUsesWorkerThread;
        private bool m_completedSynchronously;

        private WorkitemQueue m_workItemQueue;

        public override object AsyncState
        {
            get { return m_externalState; }
        }

        public override bool IsCompleted
        {
            get { return (Thread.VolatileRead(ref m_completionState) == (int)AsyncResultState.Completed); }
        }

        public override bool CompletedSynchronously
        {
            get { return m_completedSynchronously; }
        }

        public override WaitHandle AsyncWaitHandle
        {
            get
            {
                if (m_completedWaitHandle == null)
                {
                    var mres = new ManualResetEvent(false);
                    // When threads race to create the event, only the first one published is kept;
                    // a loser closes its own.
                    if (Interlocked.CompareExchange<ManualResetEvent>(ref m_completedWaitHandle, mres, null) != null)
                    {
                        mres.Close();
                    }
                    else
                    {
                        // If Complete ran before the event existed, it had nothing to set, so the
                        // event is set here or waiters would block forever.
                        if (IsCompleted)
                        {
                            if (!m_completedWaitHandle.Set())
                            {
                                Environment.FailFast("Internal Error");
                            }
                        }
                    }
                }
                return m_completedWaitHandle;
            }
        }

        public bool Failed
        {
            get
            {
                return m_exception != null;
            }
        }

        /// <summary>
        /// Gets or sets the work item queue on which the user callback 
        /// will be queued.
        /// </summary>
        public WorkitemQueue Queue
        {
            get { return m_workItemQueue; }
            set { m_workItemQueue = value; }
        }

        /// <summary>
        /// Gets the exception that occured during the (asynchronous) operation 
        /// represented by this instance.  If no exception occurred or no 
        /// operation was started, <c>null</c> is returned.
        /// </summary>
        public TEx Exception
        {
            get { return m_exception; }
        }

        protected bool CallbackUsesWorkerThread
        {
            get { return m_callbackUsesWorkerThread; }
        }

        protected object SyncRoot
        {
            get { return m_syncRoot; }
        }

        /// <summary>
        /// The shorter constructors chain to the five-argument one, passing null for owner and
        /// operation id and false for callbackUsesWorkerThread where these are omitted.
        /// </summary>
        public MediaAsyncResult(AsyncCallback userCallback, Object state, bool callbackUsesWorkerThread, Object owner)
           : this(userCallback, state, callbackUsesWorkerThread, owner, null)
        {
        }

        public MediaAsyncResult(AsyncCallback userCallback, Object state, bool callbackUsesWorkerThread)
           : this(userCallback, state, callbackUsesWorkerThread, null)
        {
        }

        public MediaAsyncResult(AsyncCallback userCallback, Object state)
           : this(userCallback, state, false)
        {
        }

        /// <param name="state">User state object</param>
        /// <param name="callbackUsesWorkerThread">Controls whether callback 
        /// will be invoked on its own worker thread or the thread that called
        /// Complete
        /// </param>
        public MediaAsyncResult(AsyncCallback userCallback, Object state, bool callbackUsesWorkerThread, Object owner, string operationId)
            : base(owner, operationId)
        {
            m_externalCallback = userCallback;
            m_externalState = state;
            m_callbackUsesWorkerThread = callbackUsesWorkerThread;
            // With no callback the caller can only wait, so the event exists from the start.
            if (userCallback == null)
            {
                m_completedWaitHandle = new ManualResetEvent(false);
            }

            m_syncRoot = new object();
        }

        public void Complete()
        {
            this.Complete(default);
        }


        public void Complete(TEx ex)
        {
            this.Complete(ex, false);
        }

        public void Complete(TEx ex, bool synchronousCompletion)
        {
            // Only the first call that finds the state Pending has any effect; later or racing
            // calls return quietly, so the exception is recorded and the callback run once.
            if (Interlocked.CompareExchange(ref m_completionState, (int)AsyncResultState.Completing, (int)AsyncResultState.Pending) == (int)AsyncResultState.Pending)
            {
                m_exception = ex;
                // Marked Completed before the event is set and the callback runs, so anything they
                // wake already sees IsCompleted as true.
                m_completionState = (int)AsyncResultState.Completed;
                m_completedSynchronously = synchronousCompletion;

                ManualResetEvent mreTmp = m_completedWaitHandle;
                if (mreTmp != null)
                {
                    SafeWaitHandle swh = mreTmp.SafeWaitHandle;
                    // Skips an event that has already been closed after a wait.
                    if (swh != null &&
                        !swh.IsClosed)
                    {
                        if (!mreTmp.Set())
                        {
                            Environment.FailFast("Internal Error");
                        }
                    }
                }

                // With a worker thread, Complete returns before the callback runs; otherwise the
                // callback runs on the completing thread. The exception travels as the work-item
                // state.
                if (CallbackUsesWorkerThread)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(MakeCallback, m_exception);
                }
                else
                {
                    MakeCallback(m_exception);
                }
            }
        }

        public void MakeCallback(Object state)
        {
            // A null state, or one that is not a TEx, yields a null exception.
            TEx ex = state as TEx;

            CompleteCore(ex);

            if (m_externalCallback != null)
            {
                //Switch to client's context.
                if (Queue != null)
                {
                    // With a queue set, the callback is wrapped in a CompletionCallbackWorkItem
                    // and given to the queue rather than called here.
                    Queue.EnqueueAndProcess(new CompletionCallbackWorkItem(this, m_externalCallback));
                }
                else
                {
                    m_externalCallback(this);
                }

                // Cleared after dispatch so that a repeated MakeCallback does not call it again.
                m_externalCallback = null;
            }
        }

        public override void ThrowIfFailed()
        {
            if (Failed)
            {
                // Rethrowing the stored object this way resets its stack trace to this point.
                throw m_exception;
            }
        }

        public override void WaitForCompletion()
        {
            if (!IsCompleted)
            {
                // AsyncWaitHandle, if the event doesn't exist, will always create one
                // which makes this wait safe against the race condition in which
                // the completion status changes just after the check above
                AsyncWaitHandle.WaitOne();
                AsyncWaitHandle.Close();
            }
        }

        /// <summary>
        /// Subclass hook that runs before the user callback, on whichever thread MakeCallback runs
        /// on.
        /// </summary>
        protected virtual void CompleteCore(TEx ex)
        {
        }
    }
}
