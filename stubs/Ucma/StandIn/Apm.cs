// Stand-in for the asynchronous plumbing of Microsoft UCMA 5.0: every Begin/End pair of the stand-in runs through
// this helper. The IAsyncResult handed out is a Task, End blocks until it completes and rethrows the stored
// (UCMA-typed) exception, and the callback runs once, on the thread pool.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Rtc.StandIn
{
    internal static class Apm
    {
        /// <summary>Runs <paramref name="work"/> on the thread pool and completes the returned result with its value.</summary>
        public static IAsyncResult Run<T>(Func<T> work, AsyncCallback callback, object state)
        {
            var completion = new TaskCompletionSource<T>(state);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    completion.SetResult(work());
                }
                catch (Exception exception)
                {
                    completion.SetException(exception);
                }
                InvokeCallback(callback, completion.Task, state);
            });
            return completion.Task;
        }

        public static IAsyncResult Run(Action work, AsyncCallback callback, object state)
        {
            return Run<object>(() => { work(); return null; }, callback, state);
        }

        /// <summary>Completes the returned result when <paramref name="task"/> completes (used where the peer decides).</summary>
        public static IAsyncResult From<T>(Task<T> task, AsyncCallback callback, object state)
        {
            var completion = new TaskCompletionSource<T>(state);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    completion.SetException(t.Exception.InnerExceptions);
                }
                else if (t.IsCanceled)
                {
                    completion.SetCanceled();
                }
                else
                {
                    completion.SetResult(t.Result);
                }
                InvokeCallback(callback, completion.Task, state);
            }, TaskContinuationOptions.ExecuteSynchronously);
            return completion.Task;
        }

        /// <summary>Runs a user callback; what it throws goes to the platform's unhandled exception hook first.</summary>
        private static void InvokeCallback(AsyncCallback callback, IAsyncResult result, object state)
        {
            try
            {
                callback?.Invoke(result);
            }
            catch (Exception exception) when (Microsoft.Rtc.Collaboration.UnhandledExceptionManager.Ignores(exception, callback, state))
            {
            }
        }

        public static T End<T>(IAsyncResult result)
        {
            if (!(result is Task<T> task))
            {
                throw new ArgumentException("The async result was not returned by the matching Begin method.", nameof(result));
            }
            return task.GetAwaiter().GetResult();
        }

        public static void End(IAsyncResult result)
        {
            if (!(result is Task task))
            {
                throw new ArgumentException("The async result was not returned by the matching Begin method.", nameof(result));
            }
            task.GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// Raises events in the order they were posted, one at a time, on a thread-pool thread: never on the caller's
    /// thread and never under a lock of the stand-in.
    /// </summary>
    internal sealed class EventDispatcher
    {
        private readonly System.Collections.Generic.Queue<Action> pending = new System.Collections.Generic.Queue<Action>();
        private bool draining;

        public void Post(Action action)
        {
            lock (pending)
            {
                pending.Enqueue(action);
                if (draining)
                {
                    return;
                }
                draining = true;
            }
            ThreadPool.QueueUserWorkItem(_ => Drain());
        }

        /// <summary>Posts raising <paramref name="handler"/> with <paramref name="args"/>; nothing when no one listens.</summary>
        public void Raise<TArgs>(object sender, EventHandler<TArgs> handler, TArgs args)
        {
            if (handler != null)
            {
                Post(() => handler(sender, args));
            }
        }

        private void Drain()
        {
            while (true)
            {
                Action next;
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        draining = false;
                        return;
                    }
                    next = pending.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception exception)
                {
                    if (Microsoft.Rtc.Collaboration.UnhandledExceptionManager.Ignores(exception, next, null))
                    {
                        continue;
                    }
                    // The events behind this one are still raised, on another thread.
                    ThreadPool.QueueUserWorkItem(_ => Drain());
                    throw;
                }
            }
        }
    }
}
