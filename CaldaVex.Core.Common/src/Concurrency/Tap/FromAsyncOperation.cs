using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Turns a Begin/End method pair into a task.
    /// </summary>
    public static class FromAsyncOperation
    {
        /// <summary>
        /// Calls <paramref name="beginMethod"/> and returns a task that completes with what <paramref name="endMethod"/>
        /// returns, or fails with what it throws.
        /// </summary>
        /// <param name="beginMethod">Begins the operation with a callback and a state.</param>
        /// <param name="endMethod">Ends the operation.</param>
        public static Task<TResult> Start<TResult>(Func<AsyncCallback, object, IAsyncResult> beginMethod, Func<IAsyncResult, TResult> endMethod)
        {
            AssertionHelper.NotNull(beginMethod, nameof(beginMethod));
            AssertionHelper.NotNull(endMethod, nameof(endMethod));

            return Task<TResult>.Factory.FromAsync(beginMethod, endMethod, null);
        }
    }

    /// <summary>
    /// Turns a Begin/End method pair whose Begin method takes four arguments into a task.
    /// </summary>
    /// <typeparam name="TResult">The type of the result of the End method.</typeparam>
    /// <typeparam name="TArg1">The type of the first argument.</typeparam>
    /// <typeparam name="TArg2">The type of the second argument.</typeparam>
    /// <typeparam name="TArg3">The type of the third argument.</typeparam>
    /// <typeparam name="TArg4">The type of the fourth argument.</typeparam>
    public static class FromAsyncOperation<TResult, TArg1, TArg2, TArg3, TArg4>
    {
        /// <summary>
        /// Calls <paramref name="beginMethod"/> with the arguments and returns a task that completes with what
        /// <paramref name="endMethod"/> returns, or fails with what it throws.
        /// </summary>
        public static Task<TResult> FromAsync(Func<TArg1, TArg2, TArg3, TArg4, AsyncCallback, object, IAsyncResult> beginMethod, Func<IAsyncResult, TResult> endMethod, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
        {
            AssertionHelper.NotNull(beginMethod, nameof(beginMethod));
            AssertionHelper.NotNull(endMethod, nameof(endMethod));

            return Task<TResult>.Factory.FromAsync((callback, state) => beginMethod(arg1, arg2, arg3, arg4, callback, state), endMethod, null);
        }
    }
}
