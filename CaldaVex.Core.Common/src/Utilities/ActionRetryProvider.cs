using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Executes asynchronous actions and retries them up to a maximum number of times; the delay
    /// before the first retry (none by default) doubles with each further retry.
    /// </summary>
    public sealed class ActionRetryProvider : IActionRetryProvider
    {
        private const int DefaultMaxRetries = 3;

        private readonly int maxRetries;
        private readonly TimeSpan retryFirstDelay;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionRetryProvider"/> class.
        /// </summary>
        /// <param name="maxRetries">The maximum number of retries after the first attempt.</param>
        /// <param name="retryFirstDelay">The delay before the first retry, in seconds; 0 for none.</param>
        public ActionRetryProvider(int maxRetries = DefaultMaxRetries, int retryFirstDelay = 0)
        {
            AssertionHelper.InRange(0, int.MaxValue, maxRetries, nameof(maxRetries));
            AssertionHelper.InRange(0, int.MaxValue, retryFirstDelay, nameof(retryFirstDelay));

            this.maxRetries = maxRetries;
            this.retryFirstDelay = TimeSpan.FromSeconds(retryFirstDelay);
        }

        /// <inheritdoc/>
        public async Task<TResult> ExecuteAndRetryAsync<TState, TResult>(TState state, Func<TState, Task<TResult>> action, Func<Exception, bool> shouldRetry, Func<TState, Task<TState>> refreshStateAsync, string actionDescription)
        {
            AssertionHelper.NotNull(action, nameof(action));
            AssertionHelper.NotNull(shouldRetry, nameof(shouldRetry));
            AssertionHelper.NotNull(refreshStateAsync, nameof(refreshStateAsync));

            TimeSpan delay = retryFirstDelay;
            for (int retry = 0; ; retry++)
            {
                try
                {
                    return await action(state).ConfigureAwait(false);
                }
                catch (Exception exception) when (retry < maxRetries && !exception.IsCriticalException() && shouldRetry(exception))
                {
                    Logger.Warn("Retrying action '{0}' ({1} of at most {2} retries) after a delay of '{3}' as it failed. See the exception for details.", exception, actionDescription, retry + 1, maxRetries, delay);
                }

                if (delay > TimeSpan.Zero)
                {
                    await Task.Delay(delay).ConfigureAwait(false);
                    delay = TimeSpan.FromTicks(delay.Ticks * 2);
                }

                state = await refreshStateAsync(state).ConfigureAwait(false);
            }
        }

        public override string ToString()
        {
            return "[Action Retry Provider: Max Retries='" + maxRetries + "', Retry First Delay='" + retryFirstDelay + "']";
        }
    }
}
