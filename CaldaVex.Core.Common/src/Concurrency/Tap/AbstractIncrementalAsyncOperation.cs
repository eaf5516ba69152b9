using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An operation that gathers a value or an error per key bit by bit, reports each addition to its progress
    /// handler, and completes with an <see cref="IncrementalOperationResult{TKey,TValue}"/> on <see cref="Complete"/>.
    /// A key keeps the first entry it got unless a merge in <see cref="AddResults"/> replaces it.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public abstract class AbstractIncrementalAsyncOperation<TKey, TValue> : AbstractAsyncOperation<IncrementalOperationResult<TKey, TValue>>
    {
        private readonly object entriesLock = new object();
        private readonly Dictionary<TKey, ValueOrError<TValue>> entries = new Dictionary<TKey, ValueOrError<TValue>>();
        private readonly List<Exception> globalErrors = new List<Exception>();
        private readonly IProgress<QueryProgressNotification<TKey, TValue>> progressHandler;

        /// <summary>
        /// Constructs a new <see cref="AbstractIncrementalAsyncOperation{TKey,TValue}"/>.
        /// </summary>
        /// <param name="progressHandler">The handler that receives each addition; may be null.</param>
        protected AbstractIncrementalAsyncOperation(IProgress<QueryProgressNotification<TKey, TValue>> progressHandler)
            : this(progressHandler, null, CancellationToken.None)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="AbstractIncrementalAsyncOperation{TKey,TValue}"/> that ends with a
        /// <see cref="TimeoutException"/> if it has not completed within <paramref name="timeout"/>.
        /// </summary>
        /// <param name="progressHandler">The handler that receives each addition; may be null.</param>
        /// <param name="timeout">The time the operation may take once processing has started.</param>
        protected AbstractIncrementalAsyncOperation(IProgress<QueryProgressNotification<TKey, TValue>> progressHandler, TimeSpan timeout)
            : this(progressHandler, timeout, CancellationToken.None)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="AbstractIncrementalAsyncOperation{TKey,TValue}"/> that is cancelled when
        /// <paramref name="cancellationToken"/> is.
        /// </summary>
        /// <param name="progressHandler">The handler that receives each addition; may be null.</param>
        /// <param name="cancellationToken">The token that cancels the operation.</param>
        protected AbstractIncrementalAsyncOperation(IProgress<QueryProgressNotification<TKey, TValue>> progressHandler, CancellationToken cancellationToken)
            : this(progressHandler, null, cancellationToken)
        {
        }

        private AbstractIncrementalAsyncOperation(IProgress<QueryProgressNotification<TKey, TValue>> progressHandler, TimeSpan? timeout, CancellationToken cancellationToken)
            : base(timeout, cancellationToken)
        {
            this.progressHandler = progressHandler;
        }

        /// <summary>
        /// Adds values; for a key that already has an entry, <paramref name="mergeFunction"/> gets the key, the
        /// entry held and the new value, and returns the entry to keep.
        /// </summary>
        /// <param name="results">The values by key.</param>
        /// <param name="mergeFunction">Merges an entry held with a new one.</param>
        protected void AddResults(IEnumerable<KeyValuePair<TKey, TValue>> results, Func<TKey, ValueOrError<TValue>, ValueOrError<TValue>, ValueOrError<TValue>> mergeFunction)
        {
            AssertionHelper.NotNull(results, nameof(results));
            AssertionHelper.NotNull(mergeFunction, nameof(mergeFunction));

            var addedValues = new Dictionary<TKey, TValue>();
            var addedErrors = new Dictionary<TKey, Exception>();
            lock (entriesLock)
            {
                foreach (KeyValuePair<TKey, TValue> result in results)
                {
                    var newEntry = new ValueOrError<TValue>(result.Value);
                    ValueOrError<TValue> existingEntry;
                    ValueOrError<TValue> entry = entries.TryGetValue(result.Key, out existingEntry) ? mergeFunction(result.Key, existingEntry, newEntry) : newEntry;
                    entries[result.Key] = entry;
                    if (entry.HasValue)
                    {
                        addedValues[result.Key] = entry.Value;
                        addedErrors.Remove(result.Key);
                    }
                    else
                    {
                        addedErrors[result.Key] = entry.Error;
                        addedValues.Remove(result.Key);
                    }
                }
            }

            ReportProgress(addedValues, addedErrors);
        }

        /// <summary>
        /// Adds errors for keys that have no entry yet; a key that already has one keeps it.
        /// </summary>
        /// <param name="errors">The errors by key.</param>
        protected void AddErrors(IEnumerable<KeyValuePair<TKey, Exception>> errors)
        {
            AssertionHelper.NotNull(errors, nameof(errors));

            var addedErrors = new Dictionary<TKey, Exception>();
            lock (entriesLock)
            {
                foreach (KeyValuePair<TKey, Exception> error in errors)
                {
                    if (entries.ContainsKey(error.Key))
                    {
                        Logger.Verbose("Ignoring error for key '{0}' in operation '{1}' as the key already has an entry.", error.Key, this);
                        continue;
                    }

                    entries.Add(error.Key, new ValueOrError<TValue>(error.Value));
                    addedErrors[error.Key] = error.Value;
                }
            }

            ReportProgress(new Dictionary<TKey, TValue>(), addedErrors);
        }

        /// <summary>
        /// Adds an error that concerns no one key.
        /// </summary>
        /// <param name="exception">The error.</param>
        protected void AddGlobalError(Exception exception)
        {
            AssertionHelper.NotNull(exception, nameof(exception));

            lock (entriesLock)
            {
                globalErrors.Add(exception);
            }
        }

        /// <summary>
        /// Ends the operation with everything gathered so far.
        /// </summary>
        /// <returns>True if this call ended the operation, false if it had already ended.</returns>
        protected bool Complete()
        {
            IncrementalOperationResult<TKey, TValue> result;
            lock (entriesLock)
            {
                result = new IncrementalOperationResult<TKey, TValue>(
                    entries.Where(entry => entry.Value.HasValue).ToDictionary(entry => entry.Key, entry => entry.Value.Value),
                    entries.Where(entry => !entry.Value.HasValue).ToDictionary(entry => entry.Key, entry => entry.Value.Error),
                    globalErrors.ToList());
            }

            return CompleteWithResult(result);
        }

        private void ReportProgress(Dictionary<TKey, TValue> addedValues, Dictionary<TKey, Exception> addedErrors)
        {
            if (progressHandler == null || (addedValues.Count == 0 && addedErrors.Count == 0) || Promise.IsCompleted)
            {
                return;
            }

            progressHandler.Report(new QueryProgressNotification<TKey, TValue>(addedValues, addedErrors));
        }
    }
}
