using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Executes incremental operations and retries the keys whose outcome should be retried, up to a
    /// maximum number of retries; on the last attempt every outcome is settled as it is.
    /// </summary>
    public sealed class IncrementalOperationRetryProvider : IIncrementalOperationRetryProvider
    {
        private readonly int maxRetries;

        /// <summary>
        /// Initializes a new instance of the <see cref="IncrementalOperationRetryProvider"/> class.
        /// </summary>
        /// <param name="maxRetries">The maximum number of retries after the first attempt.</param>
        public IncrementalOperationRetryProvider(int maxRetries)
        {
            AssertionHelper.InRange(0, int.MaxValue, maxRetries, nameof(maxRetries));

            this.maxRetries = maxRetries;
        }

        /// <inheritdoc/>
        public async Task<IncrementalOperationResult<TKey, TValue>> ExecuteAndRetryAsync<TKey, TValue>(
            IEnumerable<TKey> keys,
            IProgress<QueryProgressNotification<TKey, TValue>> progressHandler,
            Func<IEnumerable<TKey>, IProgress<QueryProgressNotification<TKey, TValue>>, Task<IncrementalOperationResult<TKey, TValue>>> operation,
            Func<TValue, bool> shouldRetryValue,
            Func<Exception, bool> shouldRetryError,
            Func<Exception, bool> shouldRetryException,
            string operationDescription)
        {
            AssertionHelper.NotNull(keys, nameof(keys));
            AssertionHelper.NotNull(progressHandler, nameof(progressHandler));
            AssertionHelper.NotNull(operation, nameof(operation));
            AssertionHelper.NotNull(shouldRetryValue, nameof(shouldRetryValue));
            AssertionHelper.NotNull(shouldRetryError, nameof(shouldRetryError));
            AssertionHelper.NotNull(shouldRetryException, nameof(shouldRetryException));

            var values = new Dictionary<TKey, TValue>();
            var errors = new Dictionary<TKey, Exception>();
            var globalErrors = new List<Exception>();
            List<TKey> pendingKeys = keys.ToList();

            for (int attempt = 0; pendingKeys.Count > 0; attempt++)
            {
                bool isLastAttempt = attempt >= maxRetries;
                var attemptProgressHandler = new SettledOutcomeProgress<TKey, TValue>(progressHandler, isLastAttempt, shouldRetryValue, shouldRetryError);

                IncrementalOperationResult<TKey, TValue> result;
                try
                {
                    result = await operation(pendingKeys, attemptProgressHandler).ConfigureAwait(false);
                }
                catch (Exception exception) when (!isLastAttempt && !exception.IsCriticalException() && shouldRetryException(exception))
                {
                    Logger.Warn("Retrying operation '{0}' for '{1}' keys (retry {2} of at most {3}) as it failed. See the exception for details.", exception, operationDescription, pendingKeys.Count, attempt + 1, maxRetries);
                    continue;
                }

                var retryKeys = new List<TKey>();
                foreach (KeyValuePair<TKey, TValue> value in result.Values)
                {
                    if (!isLastAttempt && shouldRetryValue(value.Value))
                    {
                        retryKeys.Add(value.Key);
                    }
                    else
                    {
                        values[value.Key] = value.Value;
                    }
                }

                foreach (KeyValuePair<TKey, Exception> error in result.Errors)
                {
                    if (!isLastAttempt && shouldRetryError(error.Value))
                    {
                        retryKeys.Add(error.Key);
                    }
                    else
                    {
                        errors[error.Key] = error.Value;
                    }
                }

                globalErrors.AddRange(result.GlobalErrors);
                if (retryKeys.Count > 0)
                {
                    Logger.Verbose("Retrying operation '{0}' for '{1}' of '{2}' keys (retry {3} of at most {4}) as their outcome should be retried.", operationDescription, retryKeys.Count, pendingKeys.Count, attempt + 1, maxRetries);
                }

                pendingKeys = retryKeys;
            }

            return new IncrementalOperationResult<TKey, TValue>(values, errors, globalErrors);
        }

        public override string ToString()
        {
            return "[Incremental Operation Retry Provider: Max Retries='" + maxRetries + "']";
        }

        /// <summary>
        /// Passes on to the caller's progress handler only the outcomes that are settled, i.e. not to be retried.
        /// </summary>
        private sealed class SettledOutcomeProgress<TKey, TValue> : IProgress<QueryProgressNotification<TKey, TValue>>
        {
            private readonly IProgress<QueryProgressNotification<TKey, TValue>> progressHandler;
            private readonly bool isLastAttempt;
            private readonly Func<TValue, bool> shouldRetryValue;
            private readonly Func<Exception, bool> shouldRetryError;

            public SettledOutcomeProgress(IProgress<QueryProgressNotification<TKey, TValue>> progressHandler, bool isLastAttempt, Func<TValue, bool> shouldRetryValue, Func<Exception, bool> shouldRetryError)
            {
                this.progressHandler = progressHandler;
                this.isLastAttempt = isLastAttempt;
                this.shouldRetryValue = shouldRetryValue;
                this.shouldRetryError = shouldRetryError;
            }

            public void Report(QueryProgressNotification<TKey, TValue> value)
            {
                if (isLastAttempt)
                {
                    progressHandler.Report(value);
                    return;
                }

                Dictionary<TKey, TValue> settledValues = value.Values.Where(v => !shouldRetryValue(v.Value)).ToDictionary(v => v.Key, v => v.Value);
                Dictionary<TKey, Exception> settledErrors = value.Errors.Where(e => !shouldRetryError(e.Value)).ToDictionary(e => e.Key, e => e.Value);
                if (settledValues.Count > 0 || settledErrors.Count > 0)
                {
                    progressHandler.Report(new QueryProgressNotification<TKey, TValue>(settledValues, settledErrors));
                }
            }
        }
    }
}
