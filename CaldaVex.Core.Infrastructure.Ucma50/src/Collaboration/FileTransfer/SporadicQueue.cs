using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// A light-weight non-thread-safe implementation of a queue.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    internal class SporadicQueue<T>
    {
        /// <summary>
        /// Created lazily and dropped again when emptied, so an idle queue holds no buffer.
        /// </summary>
        private Queue<T> m_wrappedQueue;

        /// <summary>
        /// Gets the internal need-to-be-cached wrapped queue.
        /// </summary>
        /// <value>The internal instance of wrapped queue.</value>
        private Queue<T> WrappedQueue
        {
            get
            {
                if (null == m_wrappedQueue)
                {
                    m_wrappedQueue = new Queue<T>();
                }
                return m_wrappedQueue;
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the queue.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                if (null != m_wrappedQueue)
                {
                    return m_wrappedQueue.Count;
                }

                return 0;
            }
        }

        #region constructor
        /// <summary>
        /// Initializes a new instance of the Queue class that contains elements copied
        /// from the specified collection and has sufficient capacity to accommodate 
        /// the number of elements copied.
        /// </summary>
        /// <param name="collection">Collection.</param>
        public SporadicQueue(IEnumerable<T> collection)
        {
            m_wrappedQueue = new Queue<T>(collection);
        }

        /// <summary>
        /// Initializes a new instance of the Queue class that is empty
        /// and has the default initial capacity.
        /// </summary>
        public SporadicQueue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Queue class that is empty
        /// and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">Capacity.</param>
        public SporadicQueue(int capacity)
        {
            m_wrappedQueue = new Queue<T>(capacity);
        }
        #endregion constructor

        /// <summary>
        /// Returns the item at the beginning of the Queue.
        /// </summary>
        /// <returns>T</returns>
        public T Peek()
        {
            // An empty queue creates a fresh wrapper, and Queue<T>.Peek then throws
            // InvalidOperationException.
            return this.WrappedQueue.Peek();
        }

        /// <summary>
        /// Adds an item to the end of the queue.
        /// </summary>
        /// <param name="item">Item.</param>
        public void Enqueue(T item)
        {
            this.WrappedQueue.Enqueue(item);
        }

        /// <summary>
        /// Removes and returns the object at the beginning of the Queue.
        /// </summary>
        /// <returns>T.</returns>
        public T Dequeue()
        {
            // Queue<T>.Dequeue throws on an empty queue; after the last item is removed the
            // wrapper is released.
            T queueItem = this.WrappedQueue.Dequeue();
            this.TrimQueueSize();
            return queueItem;
        }

        /// <summary>
        /// Removes all objects from the Queue.
        /// </summary>
        public void Clear()
        {
            this.WrappedQueue.Clear();
            this.TrimQueueSize();
        }

        /// <summary>
        /// Copies the Queue to a new array.
        /// </summary>
        /// <returns>array</returns>
        public T[] ToArray()
        {
            // Returns null, not an empty array, when the queue is empty.
            T[] returnArray = null;
            if ((null != m_wrappedQueue) && (0 < m_wrappedQueue.Count))
            {
                returnArray = m_wrappedQueue.ToArray();
            }

            return returnArray;
        }

        // Trim queue to save memory
        private void TrimQueueSize()
        {
            if (this.WrappedQueue.Count != 0)
            {
                return;
            }

            m_wrappedQueue = null;
        }
    }

}
