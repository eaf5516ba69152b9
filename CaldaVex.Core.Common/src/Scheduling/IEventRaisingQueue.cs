using System;

namespace CaldaVex.Core.Common.Scheduling
{
    /// <summary>
    /// Raises events one after another, in the order they were enqueued, away from the code that enqueues them.
    /// </summary>
    public interface IEventRaisingQueue : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the queue has been started and not yet disposed.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Gets the number of events waiting to be raised.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Starts raising events; events enqueued before are raised now.
        /// </summary>
        void Start();

        /// <summary>
        /// Queues an event; the handler is read when the event is raised, so handlers added in between receive it.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandlerGetter">Reads the event's handler.</param>
        /// <param name="eventArgs">The arguments of the event.</param>
        void Enqueue<TEventArgs>(object sender, Func<EventHandler<TEventArgs>> eventHandlerGetter, TEventArgs eventArgs);
    }
}
