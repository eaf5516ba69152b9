using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An incremental operation over a set of keys that splits them into batches, runs <see cref="ExecuteBatchAsync"/>
    /// for each batch through an operation buffer, and completes once every batch has ended. A batch that fails or is
    /// cancelled adds its exception as a global error.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public abstract class AbstractBatchedIncrementalAsyncOperation<TKey, TValue> : AbstractIncrementalAsyncOperation<TKey, TValue>
    {
        private readonly IEnumerable<TKey> keys;
        private readonly int batchSize;
        private readonly ISimpleAsyncOperationBuffer operationBuffer;

        /// <summary>
        /// Constructs a new <see cref="AbstractBatchedIncrementalAsyncOperation{TKey,TValue}"/>.
        /// </summary>
        /// <param name="keys">The keys to process.</param>
        /// <param name="batchSize">The greatest number of keys in one batch.</param>
        /// <param name="operationBuffer">The buffer that runs the batches.</param>
        /// <param name="progressHandler">The handler that receives each addition; may be null.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="keys"/> or <paramref name="operationBuffer"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="batchSize"/> is below one.</exception>
        protected AbstractBatchedIncrementalAsyncOperation(IEnumerable<TKey> keys, int batchSize, ISimpleAsyncOperationBuffer operationBuffer, IProgress<QueryProgressNotification<TKey, TValue>> progressHandler)
            : base(progressHandler)
        {
            AssertionHelper.NotNull(keys, nameof(keys));
            AssertionHelper.InRange(1, int.MaxValue, batchSize, nameof(batchSize));
            AssertionHelper.NotNull(operationBuffer, nameof(operationBuffer));

            this.keys = keys;
            this.batchSize = batchSize;
            this.operationBuffer = operationBuffer;
        }

        /// <summary>
        /// Processes one batch of keys, adding its results and errors to this operation.
        /// </summary>
        /// <param name="batch">The keys of the batch.</param>
        protected abstract Task ExecuteBatchAsync(IEnumerable<TKey> batch);

        /// <see cref="AbstractAsyncOperation{TResult}.DoProcess"/>
        protected sealed override async void DoProcess()
        {
            List<List<TKey>> batches = keys
                .Select((key, index) => new { key, index })
                .GroupBy(indexedKey => indexedKey.index / batchSize, indexedKey => indexedKey.key)
                .Select(batch => batch.ToList())
                .ToList();

            Logger.Verbose("Processing operation '{0}' in '{1}' batches of at most '{2}' keys.", this, batches.Count, batchSize);
            List<Task> batchTasks = batches
                .Select(batch => (Task)operationBuffer.EnqueueAsync(new WrappedActionAsyncOperation<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(() => ExecuteBatchAsync(batch)))))
                .ToList();

            foreach (Task batchTask in batchTasks)
            {
                try
                {
                    await batchTask;
                }
                catch (Exception exception)
                {
                    if (ExceptionHelper.IsCriticalException(exception))
                    {
                        throw;
                    }

                    AddGlobalError(exception);
                }
            }

            Complete();
        }
    }
}
