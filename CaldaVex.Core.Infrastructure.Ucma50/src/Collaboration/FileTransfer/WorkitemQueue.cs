using System.Threading;
using Microsoft.Rtc.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// A serialization queue of execution work items.
    /// </summary>
    internal class WorkitemQueue : SerializationQueue<IWorkitem>
    {
        /// <summary>
        /// Default sync operation queue; NULL.
        /// </summary>
        internal const WorkitemQueue DefaultInternalQueue = null;

        /// <summary>
        /// Initializes a new instance of the WorkitemQueue class.
        /// </summary>
        /// <param name="owner">Owner.</param>
        public WorkitemQueue(object owner)
            : base(owner, processAsync: true)
        {
        }

        /// <summary>
        /// Processes work items in a loop until no items remain, then ends processing.
        /// </summary>
        protected sealed override void ProcessItems()
        {
            try
            {
                IWorkitem item;
                while (this.TryDequeue(out item))
                {
                    try
                    {
                        // Records the item only when no other item is current, so cancel logic in
                        // the base class can find it.
                        Interlocked.CompareExchange(ref m_currentWorkItem, item, null);
                        // processing for real.
                        item.Process();
                    }
                    finally
                    {
                        // Clears the slot only if it still holds this item, leaving any other
                        // value untouched.
                        Interlocked.CompareExchange(ref m_currentWorkItem, null, item);
                    }
                }
            }
            finally
            {
                // Placed in finally to catch exceptions at item-level error handling.
                // ideally we handle exceptions within each item.
                this.EndProcessing();
            }
        }
    }
}
