using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Apm
{
    /// <summary>
    /// Starts <see cref="AbstractAsyncResult"/> objects and ends them for the End methods.
    /// </summary>
    public static class AsyncResultHelper
    {
        /// <summary>
        /// Starts the work of an asynchronous result (and its timeout, if it has one); an exception thrown by the work
        /// completes the result with that exception.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="asyncResult"/> is null.</exception>
        public static void Process(this AbstractAsyncResult asyncResult)
        {
            AssertionHelper.NotNull(asyncResult, nameof(asyncResult));

            asyncResult.Start();
        }

        /// <summary>
        /// Waits for an operation to complete, disposes it and rethrows its exception, if any.
        /// </summary>
        /// <param name="asyncResult">The result returned by the Begin method.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="asyncResult"/> is not an <see cref="AbstractAsyncResult"/>.</exception>
        public static void EndOperationAndDispose(IAsyncResult asyncResult)
        {
            AssertionHelper.OfType(asyncResult, typeof(AbstractAsyncResult), nameof(asyncResult));

            var abstractAsyncResult = (AbstractAsyncResult)asyncResult;
            try
            {
                abstractAsyncResult.WaitForCompletion();
                abstractAsyncResult.ThrowException();
            }
            finally
            {
                abstractAsyncResult.Dispose();
            }
        }

        /// <summary>
        /// Waits for an operation to complete, disposes it, rethrows its exception if any, and returns its result.
        /// </summary>
        /// <param name="asyncResult">The result returned by the Begin method.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="asyncResult"/> is not an <see cref="AbstractTimeoutableAsyncResultWithResult{T}"/>.</exception>
        public static T EndOperationReturnResultAndDispose<T>(IAsyncResult asyncResult)
        {
            AssertionHelper.OfType(asyncResult, typeof(AbstractTimeoutableAsyncResultWithResult<T>), nameof(asyncResult));

            var asyncResultWithResult = (AbstractTimeoutableAsyncResultWithResult<T>)asyncResult;
            try
            {
                asyncResultWithResult.WaitForCompletion();
                asyncResultWithResult.ThrowException();
                return asyncResultWithResult.Result;
            }
            finally
            {
                asyncResultWithResult.Dispose();
            }
        }
    }
}
