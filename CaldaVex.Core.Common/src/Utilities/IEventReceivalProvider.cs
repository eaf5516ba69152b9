using System;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Passes received events on to the parties (typically pending operations) waiting for them, and
    /// tells whether one of them consumed the event.
    /// </summary>
    /// <typeparam name="T">The type of the event data.</typeparam>
    public interface IEventReceivalProvider<T>
    {
        /// <summary>
        /// Raised for each event received; a handler that handles the event marks it consumed.
        /// </summary>
        event EventHandler<ConsumableEventArgs<T>> EventReceived;

        /// <summary>
        /// Notifies that an event was received.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <returns>True when a handler consumed the event.</returns>
        bool NotifyEventReceived(T eventData);
    }
}
