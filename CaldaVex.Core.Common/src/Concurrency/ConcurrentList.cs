using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// A list whose members may be called from any thread; after <see cref="Dispose"/> they throw
    /// <see cref="ObjectDisposedException"/>.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public sealed class ConcurrentList<T> : IDisposable
    {
        private readonly object itemsLock = new object();
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(ConcurrentList<T>));
        private readonly List<T> items;

        /// <summary>
        /// Constructs a new empty <see cref="ConcurrentList{T}"/>.
        /// </summary>
        public ConcurrentList()
        {
            items = new List<T>();
        }

        /// <summary>
        /// Constructs a new <see cref="ConcurrentList{T}"/> holding the given items.
        /// </summary>
        /// <param name="items">The initial items.</param>
        public ConcurrentList(IEnumerable<T> items)
        {
            this.items = new List<T>(items);
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int Count
        {
            get
            {
                lock (itemsLock)
                {
                    disposalFlag.AssertNotDisposed();
                    return items.Count;
                }
            }
        }

        /// <summary>
        /// Adds an item.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(T item)
        {
            lock (itemsLock)
            {
                disposalFlag.AssertNotDisposed();
                items.Add(item);
            }
        }

        /// <summary>
        /// Removes the first occurrence of an item.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>True if the item was found and removed.</returns>
        public bool Remove(T item)
        {
            lock (itemsLock)
            {
                disposalFlag.AssertNotDisposed();
                return items.Remove(item);
            }
        }

        /// <summary>
        /// Removes the first occurrence of an item if there is one.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void RemoveIfExist(T item)
        {
            Remove(item);
        }

        /// <summary>
        /// Returns a copy of the items, safe to enumerate while the list changes.
        /// </summary>
        public IEnumerable<T> ShallowCopy()
        {
            lock (itemsLock)
            {
                disposalFlag.AssertNotDisposed();
                return items.ToArray();
            }
        }

        /// <summary>
        /// Returns a copy of the items and empties the list in one step.
        /// </summary>
        public IList<T> ShallowCopyAndClear()
        {
            lock (itemsLock)
            {
                disposalFlag.AssertNotDisposed();
                T[] copy = items.ToArray();
                items.Clear();
                return copy;
            }
        }

        /// <summary>
        /// Empties the list and refuses further use.
        /// </summary>
        public void Dispose()
        {
            lock (itemsLock)
            {
                if (disposalFlag.TrySet())
                {
                    items.Clear();
                }
            }
        }
    }
}
