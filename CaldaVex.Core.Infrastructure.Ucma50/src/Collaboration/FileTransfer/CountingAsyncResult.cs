/*
 * Async result that completes once a set number of wrapped operations have finished. Callers raise
 * the expected count through IncrementOperationCount. Each wrapped operation's completion is
 * routed to WrappedOperationComplete, which runs that operation's own callback, taken from its
 * AsyncState, and then calls Complete when the completed count equals the expected count.
 */
using System;
using System.Threading;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal class CountingAsyncResult : MediaAsyncResult
    {
        private int m_completedOperationCount;
        private int m_operationCount;

        public CountingAsyncResult(AsyncCallback asyncCallback, object state, object owner)
            : this(asyncCallback, state, owner, null)
        {
        }

        public CountingAsyncResult(AsyncCallback asyncCallback, object state, object owner, string operationId)
            : base(asyncCallback, state, false, owner, operationId)
        {
        }

        public int OperationCount
        {
            get
            {
                return m_operationCount;
            }
        }

        public void WrappedOperationComplete(IAsyncResult asyncResult)
        {
            // Interlocked gives each concurrent completion a distinct count, so with 3 expected
            // operations only the third completion sees 3 and completes.
            var completedOperationCount = Interlocked.Increment(ref m_completedOperationCount);

            // Retrieve and invoke the original task's callback with the callback's async result (a MediaAsyncResult object).
            var wrappedAsyncCallback = asyncResult == null ? null : asyncResult.AsyncState as AsyncCallback;
            if (wrappedAsyncCallback != null)
            {
                // Exceptions from the wrapped callback are swallowed so the count check below
                // still runs.
                try
                {
                    wrappedAsyncCallback(asyncResult);
                }
                catch (Exception)
                {
                }
            }

            if (m_operationCount != completedOperationCount)
            {
                return;
            }

            Complete();
        }

        /// <summary>
        /// The count must be raised to its full value before the last wrapped operation completes,
        /// or the equality check never matches.
        /// </summary>
        public void IncrementOperationCount(int count)
        {
            Interlocked.Add(ref m_operationCount, count);
        }
    }
}
