using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// Bounds work to a synchronization context: inbound work (calls, events and progress reports
    /// coming in from other threads) is marshalled onto the context, and outbound calls (made from
    /// the context to an object outside it) run with the context as the current one, so that their
    /// asynchronous continuations come back to it.
    /// </summary>
    public interface ISynchronizationContextPerimeter
    {
        /// <summary>
        /// Calls out of the perimeter and returns the result.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the function.</typeparam>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="state">The state handed to the function.</param>
        /// <returns>The result of the function.</returns>
        TResult RunOutbound<TState, TResult>(Func<TState, TResult> function, TState state);

        /// <summary>
        /// Calls out of the perimeter.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the action.</typeparam>
        /// <param name="action">The action.</param>
        /// <param name="state">The state handed to the action.</param>
        void RunOutbound<TState>(Action<TState> action, TState state);

        /// <summary>
        /// Runs an action on the perimeter's synchronization context.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the action.</typeparam>
        /// <param name="action">The action.</param>
        /// <param name="state">The state handed to the action.</param>
        void RunInbound<TState>(Action<TState> action, TState state);

        /// <summary>
        /// Runs an asynchronous function on the perimeter's synchronization context.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the function.</typeparam>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="state">The state handed to the function.</param>
        /// <returns>A task that completes as the task returned by the function completes.</returns>
        Task<TResult> RunInboundAsync<TState, TResult>(Func<TState, Task<TResult>> function, TState state);

        /// <summary>
        /// Raises an event on the perimeter's synchronization context; the handler list is read there, at raise time.
        /// </summary>
        /// <typeparam name="T">The type of the event arguments.</typeparam>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandlerGetter">Gets the event's handler list.</param>
        /// <param name="eventArgs">The event arguments.</param>
        void RaiseInboundEvent<T>(object sender, Func<EventHandler<T>> eventHandlerGetter, T eventArgs);

        /// <summary>
        /// Raises an event on the perimeter's synchronization context; the handler list is read there, at raise time.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandlerGetter">Gets the event's handler list.</param>
        /// <param name="eventArgs">The event arguments.</param>
        void RaiseInboundEvent(object sender, Func<EventHandler> eventHandlerGetter, EventArgs eventArgs);

        /// <summary>
        /// Creates a progress handler that reports to another one on the perimeter's synchronization context.
        /// </summary>
        /// <typeparam name="T">The type of the progress values.</typeparam>
        /// <param name="progressHandler">The progress handler reported to.</param>
        /// <returns>The progress handler that reports on the context.</returns>
        IProgress<T> CreateInboundProgressHandler<T>(IProgress<T> progressHandler);
    }
}
