using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Base of the operation buffers. An operation starts, on the thread pool, once fewer than the maximum run and it
    /// conflicts with no running operation and no operation queued before it; so conflicting operations run one after
    /// another in the order they were enqueued.
    /// </summary>
    /// <typeparam name="TMetadata">The type of the metadata compared by <see cref="Conflicts"/>.</typeparam>
    public abstract class AbstractAsyncOperationBuffer<TMetadata>
    {
        private readonly object entriesLock = new object();
        private readonly LinkedList<Entry> queuedEntries = new LinkedList<Entry>();
        private readonly List<Entry> runningEntries = new List<Entry>();
        private readonly int maxConcurrentOperations;

        private protected AbstractAsyncOperationBuffer(int maxConcurrentOperations)
        {
            AssertionHelper.InRange(1, int.MaxValue, maxConcurrentOperations, nameof(maxConcurrentOperations));

            this.maxConcurrentOperations = maxConcurrentOperations;
        }

        /// <summary>
        /// Cancels the queued and the running operations.
        /// </summary>
        /// <param name="andDetach">True to let go of running operations at once, rather than when they end.</param>
        public void CancelAll(bool andDetach)
        {
            List<Entry> queued;
            List<Entry> running;
            lock (entriesLock)
            {
                queued = queuedEntries.ToList();
                queuedEntries.Clear();
                running = runningEntries.ToList();
                if (andDetach)
                {
                    runningEntries.Clear();
                }
            }

            Logger.Verbose("Cancelling '{0}' queued and '{1}' running operations in buffer '{2}'.", queued.Count, running.Count, this);
            foreach (Entry entry in queued)
            {
                entry.CancelBeforeStart();
            }

            foreach (Entry entry in running)
            {
                entry.CancelRunning(andDetach);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            lock (entriesLock)
            {
                return $"[{GetType().Name}: Running='{runningEntries.Count}', Queued='{queuedEntries.Count}', Maximum='{maxConcurrentOperations}']";
            }
        }

        /// <summary>
        /// Tells whether an operation with metadata <paramref name="candidate"/> must wait for one with
        /// <paramref name="other"/> that is running or was queued before it.
        /// </summary>
        private protected abstract bool Conflicts(TMetadata other, TMetadata candidate);

        private protected Task<TResult> Enqueue<TResult>(IAsyncOperation<TResult> operation, TMetadata metadata)
        {
            AssertionHelper.NotNull(operation, nameof(operation));

            var entry = new Entry<TResult>(operation, metadata);
            lock (entriesLock)
            {
                queuedEntries.AddLast(entry);
            }

            StartReadyEntries();
            return entry.Task;
        }

        private void StartReadyEntries()
        {
            var readyEntries = new List<Entry>();
            lock (entriesLock)
            {
                var passedEntries = new List<Entry>();
                LinkedListNode<Entry> node = queuedEntries.First;
                while (node != null && runningEntries.Count < maxConcurrentOperations)
                {
                    LinkedListNode<Entry> next = node.Next;
                    Entry entry = node.Value;
                    if (runningEntries.Concat(passedEntries).Any(other => Conflicts(other.Metadata, entry.Metadata)))
                    {
                        passedEntries.Add(entry);
                    }
                    else
                    {
                        queuedEntries.Remove(node);
                        runningEntries.Add(entry);
                        readyEntries.Add(entry);
                    }

                    node = next;
                }
            }

            foreach (Entry entry in readyEntries)
            {
                ThreadPool.QueueUserWorkItem(_ => entry.Start(OnEntryEnded));
            }
        }

        private void OnEntryEnded(Entry entry)
        {
            lock (entriesLock)
            {
                runningEntries.Remove(entry);
            }

            StartReadyEntries();
        }

        private abstract class Entry
        {
            protected Entry(TMetadata metadata)
            {
                Metadata = metadata;
            }

            internal TMetadata Metadata { get; }

            internal abstract void Start(Action<Entry> onEnded);

            internal abstract void CancelBeforeStart();

            internal abstract void CancelRunning(bool andDetach);
        }

        private sealed class Entry<TResult> : Entry
        {
            private readonly IAsyncOperation<TResult> operation;
            private readonly TaskCompletionSource<TResult> completionSource = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);

            internal Entry(IAsyncOperation<TResult> operation, TMetadata metadata) : base(metadata)
            {
                this.operation = operation;
            }

            internal Task<TResult> Task => completionSource.Task;

            internal override void Start(Action<Entry> onEnded)
            {
                Task<TResult> promise;
                try
                {
                    promise = operation.ProcessAsync();
                }
                catch (Exception exception)
                {
                    if (ExceptionHelper.IsCriticalException(exception))
                    {
                        throw;
                    }

                    completionSource.TrySetException(exception);
                    onEnded(this);
                    return;
                }

                promise.ContinueWith(endedPromise =>
                {
                    if (endedPromise.IsFaulted)
                    {
                        completionSource.TrySetException(endedPromise.Exception.InnerExceptions);
                    }
                    else if (endedPromise.IsCanceled)
                    {
                        completionSource.TrySetCanceled();
                    }
                    else
                    {
                        completionSource.TrySetResult(endedPromise.Result);
                    }

                    onEnded(this);
                }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            }

            internal override void CancelBeforeStart()
            {
                operation.Cancel();
                completionSource.TrySetCanceled();
            }

            internal override void CancelRunning(bool andDetach)
            {
                operation.Cancel();
                if (andDetach)
                {
                    completionSource.TrySetCanceled();
                }
            }
        }
    }
}
