using Microsoft.Rtc.Collaboration;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// A producer-consumer queue with a processing state state machine to ensure that only
    /// one thread is processing requests at a time.
    /// Adaptor thread pools may be tight enough that waiting on thread pool thread for 
    /// completion of item processing can result in a deadlock. We recommended that
    /// items processing is performed either on an internal thread or on a thread that triggers
    /// the same operation on the network eventually.
    /// </summary>
    /// <typeparam name="T">Item type in the queue.</typeparam>
    internal abstract class SerializationQueue<T> where T : IWorkitem
    {
        #region producer-consumer producer queue

        /// <summary>
        /// Not thread-safe by itself; every access goes through a lock on this instance, which is
        /// also exposed as SyncRoot.
        /// </summary>
        private SporadicQueue<T> m_q = new SporadicQueue<T>();

        #endregion

        #region ProcessingState

        /// <summary>
        /// Transitions are Idle to Queued in BeginProcessing, Queued to Processing in
        /// ResumeProcessing, and Processing to Idle in EndProcessing, each via CompareExchange so
        /// only one thread wins.
        /// </summary>
        static class ProcessingState
        {
            // Not processing. Can start processing.
            public const int Idle = 0;

            // Have started processing, but processing has not yet entered the processing body.
            public const int Queued = 1;

            // Started processing inside ProcessItems().
            public const int Processing = 2;
        }

        // see ProcessingState class.
        private int m_processingState;

        // If <c>true</c>, processing is performed on the thread pool.
        // Otherwise it is performed on the thread that calles Process();
        private bool m_processAsync;

        #endregion ProcessingState

        #region SyncOperationTiming


        protected T m_currentWorkItem;

        // Owner of this queue
        private readonly object m_owner;

        // Subclasses need to override this method to implement item-specific processing.
        // The member <c>m_currentWorkItem</c> will be set to the item being currently processed 
        // so that cancel logic can be implemented properly. A reference may be needed to
        // implement cancellation.
        // Implementers of this method are expected to call EndProcessing when done, i.e.
        // processing loop is shut down.
        protected abstract void ProcessItems();

        /// <summary>
        /// Gets the owner of this queue.
        /// </summary>
        public object Owner
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Gets the number of request items within the queue.
        /// </summary>
        /// <value>The number of request items within the queue.</value>
        public int Count
        {
            get
            {
                lock (m_q)
                {
                    return m_q.Count;
                }
            }
        }

        /// <summary>
        /// Subclasses must lock this object when touching the queue so they share the lock used by
        /// Enqueue and TryDequeue.
        /// </summary>
        protected object SyncRoot { get { return m_q; } }

        public bool ProcessAsync { get { return m_processAsync; } }

        #endregion SyncOperationTiming

        #region SerializationQueue()

        /// <summary>
        /// Initializes a new instance of <see cref="SerializationQueue{T}" />.
        /// </summary>
        /// <param name="owner">Owner of this queue.</param>
        public SerializationQueue(
            object owner,
            bool processAsync)
        {
            m_owner = owner;
            m_processAsync = processAsync;
        }
        #endregion SerializationQueue()

        #region Enqueue

        /// <summary>
        /// Enqueues the specified item.
        /// </summary>
        /// <param name="item">I.</param>
        public void Enqueue(T item)
        {
            lock (m_q)
            {
                // Runs under the queue lock before the item is added, so overrides see the queue
                // without the item and must not block.
                this.EnqueueCore(item);
                m_q.Enqueue(item);
            }
        }

        public virtual void EnqueueCore(T item) { }

        /// <summary>
        /// Enqueues the specified items.
        /// </summary>
        /// <param name="items">Items.</param>
        public void Enqueue(System.Collections.Generic.List<T> items)
        {
            lock (m_q)
            {
                // Unlike the single-item overload, EnqueueCore is not called for these items.
                items.ForEach(item => m_q.Enqueue(item));
            }
        }

        /// <summary>
        /// Enqueues and process the specified item.
        /// </summary>
        /// <param name="item">I.</param>
        public void EnqueueAndProcess(T item)
        {
            Enqueue(item);
            // If another thread is already processing, this returns at once and that thread picks
            // the item up.
            Process();
        }

        /// <summary>
        /// Processes the queue by invoking ProcessItems().
        /// </summary>
        public void Process()
        {
            Process(m_processAsync);
        }

        /// <summary>
        /// Processes the queue by invoking ProcessItems().
        /// </summary>
        /// <param name="processAsync">Process.</param>
        public void Process(bool processAsync)
        {
            BeginProcessing(processAsync);
        }

        /// <summary>
        /// Trydequeues the specified item.
        /// </summary>
        /// <param name="item">I.</param>
        /// <returns>true if succeeded</returns>
        protected bool TryDequeue(out T item)
        {
            // Caller gets default(T) whenever false is returned.
            item = default(T);

            lock (m_q)
            {
                if (0 < m_q.Count)
                {
                    item = m_q.Dequeue();
                    return true;
                }

                return false;
            }
        }
        #endregion Enqueue

        #region ProcessingState

        private void ResumeProcessing()
        {
            // Only proceeds if this thread still owns the Queued state; otherwise another thread
            // has already entered processing.
            if (ProcessingState.Queued
                == Interlocked.CompareExchange(ref m_processingState,
                                               ProcessingState.Processing,
                                               ProcessingState.Queued))
            {
                ProcessItems();
            }
        }

        private void BeginProcessing(bool async)
        {
            // Only the caller that moves the state from Idle to Queued starts processing; everyone
            // else returns, relying on the active processor to drain the queue.
            if (Interlocked.CompareExchange(ref m_processingState,
                                            ProcessingState.Queued,
                                            ProcessingState.Idle)
                != ProcessingState.Idle)
            {
                // processing is being taken care of.
                return;
            }

            if (async)
            {
                bool startedAsync = false;
                try
                {
                    ThreadPool.QueueUserWorkItem(ResumeProcessingCallback);
                    startedAsync = true;
                }
                finally
                {
                    // If queuing to the thread pool throws, the state goes back to Idle so a later
                    // call can retry; otherwise the queue would stay Queued forever and never be
                    // processed.
                    if (!startedAsync)
                    {
                        // can't start processing
                        Interlocked.CompareExchange(ref m_processingState,
                                                    ProcessingState.Idle,
                                                    ProcessingState.Queued);
                    }
                }
            }
            else
            {
                ResumeProcessing();
            }
        }

        /// <summary>
        /// Ends the processing by setting the processing state back to idle/not processing. 
        /// Hook up item specific-processing to resume processing when new items are available.
        /// After setting the state to idle to serve the next item waiting to be handled,
        /// the last reference to the item just processed will be lost.
        /// </summary>
        protected void EndProcessing()
        {
            // The state must be Idle before the count is checked: an item enqueued after the last
            // dequeue would otherwise see a busy state, skip processing, and be stranded.
            Interlocked.CompareExchange(ref m_processingState,
                                        ProcessingState.Idle,
                                        ProcessingState.Processing);

            int count = 0;
            lock (m_q)
            {
                count = m_q.Count;
            }

            if (0 >= count)
            {
                return;
            }

            // Always restarts on the thread pool, so the processing thread unwinds instead of
            // recursing.
            BeginProcessing(true);
        }

        private void ResumeProcessingCallback(object state)
        {
            this.ResumeProcessing();
        }
        #endregion ProcessingState
    }
}
