using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Executes incremental (per key) operations and retries the keys whose outcome may be cured by a retry.
    /// </summary>
    public interface IIncrementalOperationRetryProvider
    {
        /// <summary>
        /// Executes an incremental operation for a set of keys, then again for the keys whose value or
        /// error should be retried, until no key is left to retry or the retries are used up.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="keys">The keys.</param>
        /// <param name="progressHandler">Receives the values and errors as they are settled (not those that will be retried).</param>
        /// <param name="operation">The operation, for some keys and a progress handler.</param>
        /// <param name="shouldRetryValue">Tells whether the key of a value should be retried.</param>
        /// <param name="shouldRetryError">Tells whether the key of an error should be retried.</param>
        /// <param name="shouldRetryException">Tells whether the operation as a whole should be retried when it throws an exception.</param>
        /// <param name="operationDescription">Describes the operation, for the log.</param>
        /// <returns>The settled values and errors of every key, and the global errors of every attempt.</returns>
        Task<IncrementalOperationResult<TKey, TValue>> ExecuteAndRetryAsync<TKey, TValue>(
            IEnumerable<TKey> keys,
            IProgress<QueryProgressNotification<TKey, TValue>> progressHandler,
            Func<IEnumerable<TKey>, IProgress<QueryProgressNotification<TKey, TValue>>, Task<IncrementalOperationResult<TKey, TValue>>> operation,
            Func<TValue, bool> shouldRetryValue,
            Func<Exception, bool> shouldRetryError,
            Func<Exception, bool> shouldRetryException,
            string operationDescription);
    }
}
