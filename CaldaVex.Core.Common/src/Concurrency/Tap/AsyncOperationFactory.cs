using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Makes asynchronous operations out of functions, so that they can be run by an operation buffer.
    /// </summary>
    public static class AsyncOperationFactory
    {
        /// <summary>
        /// Makes an operation whose work is <paramref name="function"/>.
        /// </summary>
        public static IAsyncOperation<TResult> FromFunction<TResult>(Func<Task<TResult>> function)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return new WrappedActionAsyncOperation<TResult>(function);
        }

        /// <summary>
        /// Makes an operation whose work is <paramref name="function"/> called with <paramref name="state"/>.
        /// </summary>
        public static IAsyncOperation<TResult> FromFunction<TState, TResult>(Func<TState, Task<TResult>> function, TState state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return new WrappedActionAsyncOperation<TResult>(() => function(state));
        }

        /// <summary>
        /// Makes an operation, with a null result, whose work is <paramref name="function"/> called with <paramref name="state"/>.
        /// </summary>
        public static IAsyncOperation<object> FromFunction<TState>(Func<TState, Task> function, TState state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return new WrappedActionAsyncOperation<object>(() => function.ExecuteAsNonVoidOperationAsync(state));
        }

        /// <summary>
        /// Makes an operation, with a null result, whose work is <paramref name="function"/> called with both states.
        /// </summary>
        public static IAsyncOperation<object> FromFunction<TState1, TState2>(Func<TState1, TState2, Task> function, TState1 state1, TState2 state2)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return new WrappedActionAsyncOperation<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(() => function(state1, state2)));
        }
    }
}
