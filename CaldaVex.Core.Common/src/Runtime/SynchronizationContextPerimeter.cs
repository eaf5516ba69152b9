using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// Bounds work to a synchronization context: inbound work is posted to the context, outbound
    /// calls run on the calling thread with the context installed as the current one (when so
    /// configured), so that the continuations of the tasks they start come back to the context.
    /// </summary>
    public sealed class SynchronizationContextPerimeter : ISynchronizationContextPerimeter
    {
        private readonly SynchronizationContext synchronizationContext;
        private readonly bool installContextForOutboundCalls;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationContextPerimeter"/> class.
        /// </summary>
        /// <param name="synchronizationContext">The synchronization context that the perimeter bounds work to.</param>
        /// <param name="installContextForOutboundCalls">Whether outbound calls run with the context installed as the current synchronization context.</param>
        public SynchronizationContextPerimeter(SynchronizationContext synchronizationContext, bool installContextForOutboundCalls)
        {
            AssertionHelper.NotNull(synchronizationContext, nameof(synchronizationContext));

            this.synchronizationContext = synchronizationContext;
            this.installContextForOutboundCalls = installContextForOutboundCalls;
        }

        /// <inheritdoc/>
        public TResult RunOutbound<TState, TResult>(Func<TState, TResult> function, TState state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            if (!installContextForOutboundCalls)
            {
                return function(state);
            }

            SynchronizationContext previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(synchronizationContext);
            try
            {
                return function(state);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
        }

        /// <inheritdoc/>
        public void RunOutbound<TState>(Action<TState> action, TState state)
        {
            AssertionHelper.NotNull(action, nameof(action));

            RunOutbound<TState, object>(
                s =>
                {
                    action(s);
                    return null;
                },
                state);
        }

        /// <inheritdoc/>
        public void RunInbound<TState>(Action<TState> action, TState state)
        {
            AssertionHelper.NotNull(action, nameof(action));

            synchronizationContext.Post(
                _ =>
                {
                    try
                    {
                        action(state);
                    }
                    catch (Exception exception) when (!exception.IsCriticalException())
                    {
                        Logger.Error("Inbound action '{0}' with state '{1}' failed on synchronization context perimeter '{2}'.", exception, action.Method, state, this);
                    }
                },
                null);
        }

        /// <inheritdoc/>
        public Task<TResult> RunInboundAsync<TState, TResult>(Func<TState, Task<TResult>> function, TState state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            var completionSource = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            synchronizationContext.Post(
                async _ =>
                {
                    try
                    {
                        completionSource.TrySetResult(await function(state));
                    }
                    catch (OperationCanceledException)
                    {
                        completionSource.TrySetCanceled();
                    }
                    catch (Exception exception)
                    {
                        completionSource.TrySetException(exception);
                    }
                },
                null);
            return completionSource.Task;
        }

        /// <inheritdoc/>
        public void RaiseInboundEvent<T>(object sender, Func<EventHandler<T>> eventHandlerGetter, T eventArgs)
        {
            AssertionHelper.NotNull(eventHandlerGetter, nameof(eventHandlerGetter));

            synchronizationContext.Post(_ => EventUtilities.SafeRaise(sender, eventHandlerGetter(), eventArgs), null);
        }

        /// <inheritdoc/>
        public void RaiseInboundEvent(object sender, Func<EventHandler> eventHandlerGetter, EventArgs eventArgs)
        {
            AssertionHelper.NotNull(eventHandlerGetter, nameof(eventHandlerGetter));

            synchronizationContext.Post(_ => EventUtilities.SafeRaise(sender, eventHandlerGetter(), eventArgs), null);
        }

        /// <inheritdoc/>
        public IProgress<T> CreateInboundProgressHandler<T>(IProgress<T> progressHandler)
        {
            AssertionHelper.NotNull(progressHandler, nameof(progressHandler));

            return new InboundProgress<T>(this, progressHandler);
        }

        public override string ToString()
        {
            return "[Synchronization Context Perimeter: Synchronization Context='" + synchronizationContext + "', Install Context For Outbound Calls='" + installContextForOutboundCalls + "']";
        }

        /// <summary>
        /// Reports progress to a progress handler on the perimeter's synchronization context.
        /// </summary>
        private sealed class InboundProgress<T> : IProgress<T>
        {
            private readonly SynchronizationContextPerimeter perimeter;
            private readonly IProgress<T> progressHandler;

            public InboundProgress(SynchronizationContextPerimeter perimeter, IProgress<T> progressHandler)
            {
                this.perimeter = perimeter;
                this.progressHandler = progressHandler;
            }

            public void Report(T value)
            {
                perimeter.RunInbound(v => progressHandler.Report(v), value);
            }
        }
    }
}
