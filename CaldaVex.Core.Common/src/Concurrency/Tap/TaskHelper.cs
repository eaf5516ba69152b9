using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Helpers for tasks.
    /// </summary>
    public static class TaskHelper
    {
        /// <summary>
        /// Runs a task-returning function as one with a (null) result.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <returns>A task that completes with null when the function's task completes, or fails as it does.</returns>
        public static async Task<object> ExecuteAsNonVoidOperationAsync(this Func<Task> function)
        {
            AssertionHelper.NotNull(function, nameof(function));

            await function();
            return null;
        }

        /// <summary>
        /// Runs a task-returning function of a state as one with a (null) result.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="state">The state handed to the function.</param>
        /// <returns>A task that completes with null when the function's task completes, or fails as it does.</returns>
        public static async Task<object> ExecuteAsNonVoidOperationAsync<TState>(this Func<TState, Task> function, TState state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            await function(state);
            return null;
        }

        /// <summary>
        /// Waits for all tasks to complete, calling <paramref name="onTaskCompleted"/> with each one's state and the
        /// number still running as it completes; fails with the first task's failure as soon as one fails or is cancelled.
        /// </summary>
        /// <param name="taskStatePairs">The tasks with their states.</param>
        /// <param name="onTaskCompleted">Called for each task that completes successfully.</param>
        public static async Task WhenAllCompleteOrFirstException<TState>(IEnumerable<TaskStatePair<TState>> taskStatePairs, Action<TState, int> onTaskCompleted)
        {
            AssertionHelper.NotNull(taskStatePairs, nameof(taskStatePairs));
            AssertionHelper.NotNull(onTaskCompleted, nameof(onTaskCompleted));

            List<TaskStatePair<TState>> remaining = taskStatePairs.ToList();
            while (remaining.Count > 0)
            {
                Task completedTask = await Task.WhenAny(remaining.Select(pair => pair.Task));
                TaskStatePair<TState> completedPair = remaining.First(pair => pair.Task == completedTask);
                remaining.Remove(completedPair);

                // Rethrows the failure or cancellation of the task.
                await completedTask;
                onTaskCompleted(completedPair.State, remaining.Count);
            }
        }

        /// <summary>
        /// Waits for all tasks to settle, whether they succeed, fail or are cancelled, calling
        /// <paramref name="onTaskSettled"/> with each pair and the number still running as it settles.
        /// </summary>
        /// <param name="taskStatePairs">The tasks with their states.</param>
        /// <param name="onTaskSettled">Called for each task as it settles.</param>
        public static async Task WhenAllSettled<TState, TResult>(IEnumerable<TaskStatePair<TState, TResult>> taskStatePairs, Action<TaskStatePair<TState, TResult>, int> onTaskSettled)
        {
            AssertionHelper.NotNull(taskStatePairs, nameof(taskStatePairs));
            AssertionHelper.NotNull(onTaskSettled, nameof(onTaskSettled));

            List<TaskStatePair<TState, TResult>> remaining = taskStatePairs.ToList();
            while (remaining.Count > 0)
            {
                Task<TResult> settledTask = await Task.WhenAny(remaining.Select(pair => pair.Task));
                TaskStatePair<TState, TResult> settledPair = remaining.First(pair => pair.Task == settledTask);
                remaining.Remove(settledPair);

                onTaskSettled(settledPair, remaining.Count);
            }
        }

        /// <summary>
        /// Presents a task as the <see cref="IAsyncResult"/> of a Begin method: the returned task carries
        /// <paramref name="state"/> as its async state and <paramref name="callback"/> is called once it completes.
        /// The End method casts the result back to <see cref="Task{TResult}"/>.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="callback">The callback of the Begin method; may be null.</param>
        /// <param name="state">The state of the Begin method.</param>
        public static Task<TResult> ToApm<TResult>(this Task<TResult> task, AsyncCallback callback, object state)
        {
            AssertionHelper.NotNull(task, nameof(task));

            var completionSource = new TaskCompletionSource<TResult>(state);
            task.ContinueWith(completedTask =>
            {
                if (completedTask.IsFaulted)
                {
                    completionSource.TrySetException(completedTask.Exception.InnerExceptions);
                }
                else if (completedTask.IsCanceled)
                {
                    completionSource.TrySetCanceled();
                }
                else
                {
                    completionSource.TrySetResult(completedTask.Result);
                }

                callback?.Invoke(completionSource.Task);
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

            return completionSource.Task;
        }
    }
}
